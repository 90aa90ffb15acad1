/*
 * Keeps one UIClickMove selected at a time: setting CurrentClick to a different item reverses the
 * previous item's tween and plays the new one forward. Disabling clears the selection and reverses
 * every tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIClickMoveManager :MonoBehaviour {
	
	public static UIClickMoveManager instance;
	public List<UIClickMove> moves = new List<UIClickMove>();
	private UIClickMove currentClick ;
	public System.Action<UIClickMove,UIClickMove> OnClickChanged;
	
	public bool isClick = false;

	public UIClickMove CurrentClick {
		get {
			return currentClick;
		}
		set {
		    if(currentClick != value	 && OnClickChanged != null)
			OnClickChanged(currentClick,value);

			currentClick = value;

		}
	}
	void Awake()
	{
		instance = this;
		isClick = false;

		OnClickChanged += OnChangeEvent;
	}
	void OnDisable()
	{
		// Assigns the field directly, so OnClickChanged does not fire.
		currentClick = null;

		for(int i = 0; i < moves.Count;i++)
		{
			moves[i].trans.PlayReverse();
		}
	}

	public void UpdateSelect(int index)
	{
		StartCoroutine(waitForNotEmpty(index));
	}

	IEnumerator waitForNotEmpty(int index)
	{
		while(true)
		{
			yield return new WaitForSeconds(0.2f);
			
			// Checks every 0.2 s until at least four items have registered; index must be below
			// moves.Count.
			if(moves.Count >= 4)
			{
				Debug.Log("收个");
				moves[index].SetClick();
				break;
			}
		}
	}
	
	void OnChangeEvent(UIClickMove last,UIClickMove next)
	{
		if(last != null)
		    last.trans.PlayReverse();

		next.trans.PlayForward();
		
	}
	
	public static void UpdateChoosen(int index)
	{
		if(instance != null)
		{
			instance.UpdateSelect(index);
		}
	}
}
