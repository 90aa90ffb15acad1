/*
 * Bobs the object's local Y up and down around its starting height by 0.01 units per frame. It
 * reverses direction once it drifts 0.15 units above or below the start.
 */
using UnityEngine;


public class HeadFlip : MonoBehaviour 
{
	private float startY;
	private float flipRange;
	private Vector3 pos;
	private bool isDown;

	void Start () 
	{
		pos = transform.localPosition;
		startY = pos.y;
		isDown = false;
		flipRange = 0.15f;
	}
	
	void Update () 
	{
		if(isDown == true)
		{
			pos.y = pos.y - 0.01f;
			// On the frame the limit is reached, only the direction flips and the position is not
			// written, so the object stays just inside the ±0.15 range.
			if((startY-pos.y) >= flipRange)
			{
				isDown = false;
			}
			else
			{
				transform.localPosition = pos;
			}
			
		}
		else
		{
			pos.y = pos.y + 0.01f;
			if((pos.y-startY) >= flipRange)
			{
				isDown = true;
			}
			else
			{
				transform.localPosition = pos;
			}
		}
	}
}
