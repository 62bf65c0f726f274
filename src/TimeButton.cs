/*
 * Hides a close button behind a visible countdown so it cannot be tapped at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TimeButton : MonoBehaviour {

	static int CDTIME_MAX = 3;
	public Button closeButton;
	public Text timeText;
	public GameObject timeButton;

	int coolDownTime ;
	// Use this for initialization
	void Start () {
	
	}


	/// <summary>
	/// 误触发限制判断。
	/// </summary>
	public bool isReadClose=false;
	public void Show()
	{
		isReadClose = false;
		closeButton.gameObject.SetActive(false);
		timeButton.SetActive(true);
		coolDownTime = CDTIME_MAX;
		timeText.text = coolDownTime.ToString();
		// Ticks every second starting after one second: "3", then "2", "1", and "0" at three
		// seconds, when the close button appears and isReadClose turns true.
		InvokeRepeating("onTimeOut",1,1);
	}
	void onTimeOut()
	{
		coolDownTime--;
		timeText.text = coolDownTime.ToString();
		if (coolDownTime <= 0) {
			CancelInvoke("onTimeOut");
			closeButton.gameObject.SetActive(true);
			timeButton.SetActive(false);
			isReadClose = true;
		}
	}
}
