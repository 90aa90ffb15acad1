using UnityEngine;

public class PlayAnimation : MonoBehaviour {


    public Animation buttonAnim;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    //播放动画
	public void PlayBtnAnimation()
    {
        // Plays the default clip; buttonAnim must be assigned first.
        buttonAnim.Play();
    }
}
