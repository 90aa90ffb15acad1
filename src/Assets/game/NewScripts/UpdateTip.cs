/*
 * Shows a random tip from GlobalManager's tipContent on its label at start, then switches to
 * another random tip every 3 seconds. tipContent must be non-empty, since Random.Range(0, 0)
 * returns 0.
 */
using UnityEngine;

public class UpdateTip : MonoBehaviour {

	/// <summary>
	/// 文本框
	/// </summary>
	private UILabel lbTip;
	/// <summary>
	/// 切换倒计时
	/// </summary>
	private float startTime;

	private void Start()
	{
		lbTip = GetComponent<UILabel>();


		int currentIndex = UnityEngine.Random.Range(0, GlobalManager.Instance.tipContent.Length);
		lbTip.text = GlobalManager.Instance.tipContent[currentIndex];
		startTime = 3;
	}
	
	private void Update () {
		// Counts down the 3-second timer; when it runs out, a new random tip is shown and the
		// timer restarts.
		startTime -= Time.deltaTime;

		if (startTime <= 0)
		{
			int currentIndex = UnityEngine.Random.Range(0, GlobalManager.Instance.tipContent.Length);
			lbTip.text = GlobalManager.Instance.tipContent[currentIndex];
			startTime = 3;
		}
	}
}
