/*
 * Road item whose overrides each just call the RoadItem base.
 */
using UnityEngine;


public class SpeedAve : RoadItem
{
	public override void Init()
	{
		base.Init();
	}

	public override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
	}

	public override void BeHitted ()
	{
		base.BeHitted ();
	}
}
