/*
 * On screens narrower than 9:16 (aspect below 0.5625), widens the orthographic view and scales the
 * background by the same factor, then has the top bar and plant mover make room.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFix : MonoBehaviour
{
    public CanvasScaler scaler;
    public Camera component;

    public SpriteRenderer background; /*背景图片*/
    
    //宽高比
    void Start()
    {  
        float init_aspect = 0.5625F;
        float curr_aspect = component.aspect;
        if (curr_aspect < init_aspect)
        {
            // For example, aspect 0.45 gives 0.5625 / 0.45 = 1.25, so size and background both
            // grow 1.25 times.
            component.orthographicSize = init_aspect / curr_aspect * component.orthographicSize;
            //背景也要设置
            float s = init_aspect / curr_aspect;
            background.transform.localScale = new Vector3(s, s, 1);

            CreatePlaceForIphoneX();
        }
    }

    public void CreatePlaceForIphoneX()
    {
        TopBar.Instance.MakeSpaceForiPhoneX();
        PlantMover.Instance.MakeSpaceForiPhoneX();
    }
}
