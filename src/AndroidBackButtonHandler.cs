/*
 * Each enabled handler pushes its event to the front of a static list and removes it on disable.
 * HandleLastEvent runs only the newest event, or opens the exit popup when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AndroidBackButtonHandler : MonoBehaviour
{
    public static List<UnityEvent> lists;
    
    public static float invokedTime;
    public UnityEvent myUnityEvent;

   void OnEnable() 
    {
       if (lists == null)
       {
          lists = new List<UnityEvent>();
          invokedTime = Time.time;
       }
       // Inserting at index 0 makes the most recently enabled handler the one HandleLastEvent
       // fires. Each disable removes one matching entry.
       lists.Insert(0, myUnityEvent);  
    }

   void OnDisable() 
   {    
      if (lists != null)
      {
         lists.Remove(myUnityEvent);
      }
   }

   public static void HandleLastEvent()
   {
      if (lists != null && lists.Count > 0 )
      {
         // A press within 0.25 s of the last handled one is dropped. A null front entry leaves
         // invokedTime unchanged.
         if (Time.time - invokedTime > 0.25F)
         {
            var ue = lists[0];
            if (ue != null)
            {
               ue.Invoke();
               invokedTime = Time.time;
            }
         }
      }
      else
      {
         if (Time.time - invokedTime > 0.25F)
         {
            if (IsShowExit())
            {
               ExitPopup.Instance.Show();
            }
            invokedTime = Time.time;
         }
      }
   }

   public static bool IsShowExit()
   {
      return Popup.IsNotWindowShow() && !SettingsPopup.isActive;
   }
}
