/*
 * Drives a fill bar and a two-digit counter that ease toward the count set by SetGage, with the
 * label following the bar's filled edge.
 */
using UnityEngine;

public class RushGageController : MonoBehaviour {
	public UISprite gageBar;
	public UILabel coinCountLabel;
	
	private float maxCount, nowCount;
	
    private float currentCount;
    public float gageSpeed = 5;
    
	void Awake() {
        currentCount = 0f;
		coinCountLabel.text = "00";
		coinCountLabel.transform.localPosition = Vector3.zero;
	}
	
	public void SetGage(int nowCount, int maxCount) {
		this.maxCount = maxCount;
		this.nowCount = nowCount;

		UIHelper.ResetForwardTweener(gageBar.gameObject, true, true);
	}
	
	public void ResetGage() {
		nowCount = 0f;
        currentCount = 0f;
		coinCountLabel.text = "00";
		gageBar.fillAmount = 0f;
		
		coinCountLabel.transform.localPosition = Vector3.zero;
	}
	
	void Update() {
		// Idle while the target is zero or the shown integer already matches it.
		if(nowCount == 0 || (int)currentCount == (int)nowCount)
			return;
		
		currentCount = Mathf.Lerp(currentCount, nowCount, Time.deltaTime * gageSpeed);
		// Lerp only approaches the target, so within 0.1 it snaps: target 10 turns 9.95 into 10. A
		// lower target snaps at once.
		if(currentCount + 0.1 > nowCount)
			currentCount = nowCount;	// int 형변환 문제에 대한 방안 임시조치

		coinCountLabel.text = ((int)currentCount).ToString("00");
		gageBar.fillAmount = currentCount/maxCount;
		coinCountLabel.transform.localPosition = new Vector3(gageBar.width * (gageBar.fillAmount - 0.03f), 0,0);
	}
}
