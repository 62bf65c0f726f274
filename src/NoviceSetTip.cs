/*
 * Waits one second after its object is enabled, then re-arms the shop or level guide hint, chosen
 * by this object's name, once the guide has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoviceSetTip : MonoBehaviour
{
    private void OnEnable() {
        StartCoroutine(nameof(waitInit));
    }

    IEnumerator waitInit()
    {
        yield return new WaitForSeconds(1);
        if (name == "badge") {
            if (NoviceGuidePopup.Instance.isNovicEnd) {
                NoviceGuidePopup.Instance.setShopNovice();
            }
        } else if (name == "Level Up button") {
            if (NoviceGuidePopup.Instance.isNovicEnd) {
                NoviceGuidePopup.Instance.setLevelNovice();
            }
        }
        
        Debug.Log(name);

    } 
    
}
