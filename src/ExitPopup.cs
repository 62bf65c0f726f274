/*
 * Popup whose exit action saves data, then quits the application.
 */
using UnityEngine;

public class ExitPopup : Popup
{
    public static ExitPopup Instance;

    void Awake()
    {

        // The most recently awakened popup replaces any earlier static instance.
        Instance = this;
    }

    public void Exit()
    {
        Main.Instance.SaveData();
        Application.Quit();
    }

}
