/*
 * Registers with UIClickMoveManager on Start and, when clicked, becomes the manager's current
 * selection, which plays its tween forward.
 */
using UnityEngine;

public class UIClickMove :MonoBehaviour {

	public Transform target;
	public TweenTransform trans;
	public float duration = 1.5f;
	// Use this for initialization
	void Start () 
	{
		UIClickMoveManager.instance.moves.Add(this);
		trans.duration = duration;
	}

	void  OnClick()
	{
		SetClick();
	}

	public void Reset()
	{
		trans.ResetToBeginning();
	}

	public void  SetClick()
	{
		UIClickMoveManager.instance.CurrentClick = this;
	}
}
