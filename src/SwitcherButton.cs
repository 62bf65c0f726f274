/*
 * Switches the background between two sprites to show an on or off state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwitcherButton : MonoBehaviour {
    public Image bg;
    public RectTransform switcher;

    public Sprite onImage;
    public Sprite offImage;

    public void Set(bool isOn){
        if (isOn) {
            bg.sprite = onImage;
        } else {
            bg.sprite = offImage;
        }
    }
}
