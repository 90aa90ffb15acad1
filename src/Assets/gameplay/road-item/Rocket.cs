/*
 * Rocket road item fired by a car. Fire binds it to the owner car, registers it with
 * RoadItemManager and parks the warning marker off-track. Update then moves the rocket along
 * waypoints in two phases, growing and shrinking it, and places the warning marker near the car
 * when the flight ends. The hit handlers cover the local player, remote racers and AI cars; each
 * one skips shielded cars and otherwise slows the car, plays effects and returns the item to the
 * pool through Despawn.
 */
using TinyFrameWork;
using UnityEngine;


public class Rocket : RoadItem
{
	Transform rocket;
	Transform warn;
	CarCtrl car;
	AnimatorStateInfo animatorState;

	int beginWPIndex;
	float beginFireMoveTime = 0;
	int lastWPindex = 0;
	bool isFirstInit = true;

	public void Fire(int noff, int wp, int ownerId, long itemBaseId)
	{
		// noff selects the lateral offset. _name keeps itemBaseId as text so that BeHittedVirtual
		// can parse it back for its broadcast.
		beginFireMoveTime = Time.time;
		beginWPIndex = wp;
		car = InGameCtrl.Instance.carTab[ownerId].aiCarCtrl;
		offset = RoadItemManager.Instance.GetOffset(noff);

		calcWPIndex();

		RoadItemManager.Instance.roadItemDict.Add(itemBaseId, transform.parent.transform);

		_name = itemBaseId.ToString();
		ownid = ownerId;

		warn = transform;
		transform.Rotate(new Vector3(0, 1, 0), 90, Space.Self);
		rocket = GameUtility.FindDeepChild(transform.parent.gameObject, "rocket");
		rocket.gameObject.SetActive(true);

		// warn is this transform. It is parked at (-100, -100, -100) until Update places it.
		warn.transform.position = new Vector3(-100, -100, -100);

		isFirstInit = true;

	}

	void calcWPIndex()
	{
		float speed = car.trulySpeed;
		float sumLength = 0;

		// Walks waypoints from the car's index until the summed segment lengths exceed speed *
		// 0.7. wpIndex ends as the car's current waypoint index, raised to 0 if it is negative.
		float dis = speed * 0.7f;

		for (int i = car.wpIndex; i < RoadInfo.Instance.roadinfo.Count - 1; i++)
		{
			sumLength += Vector3.Distance(RoadInfo.Instance.roadinfo[i].pos, RoadInfo.Instance.roadinfo[i + 1].pos);

			wpIndex = i;

			if (sumLength > dis)
			{
				break;
			}
		}

		wpIndex = car.wpIndex;
		if (wpIndex < 0)
		{
			wpIndex = 0;
		}
	}
	
	public override void Init()
	{
		base.Init();
	}

	public override void OnCollisionEnter (Collision collision)
	{
		base.OnCollisionEnter (collision);
	}

	void Update()
	{
		// percent grows by 2.5 per second, so the first phase, which lerps from the firing
		// waypoint to the car's current one, lasts 0.4 s.
		float percent = (Time.time - beginFireMoveTime) * 2.5f;
		float moveNum = 0;
		int nowwpindex = wpIndex;
		float s = 1;
		float time = 0.5f;
		if (percent < 1)
		{
			nowwpindex = (int)Mathf.Lerp(beginWPIndex, car.wpIndex, percent);
		}
		else
		{
			if (isFirstInit)
			{
				// On the first frame of the second phase, the car's waypoint is captured as
				// lastWPindex.
				lastWPindex = car.wpIndex;
				isFirstInit = false;
			}

			calcWPIndex();

			percent = (percent - 1) * 1;
			nowwpindex = (int)Mathf.Lerp(lastWPindex, wpIndex, percent);
			if (wpIndex != lastWPindex)
			{
				// Rebases percent on the whole waypoints covered between lastWPindex and wpIndex.
				// Mathf.Lerp clamps its fraction to the range 0 to 1.
				percent = (float)(nowwpindex - lastWPindex) / 1 / (float)(wpIndex - lastWPindex);
			}
			// The scale s rises from 1 to 3 over the first half and falls back to 1 over the
			// second. At percent 0.25, s = Lerp(1, 3, 0.5) = 2.
			if (percent < time)
			{
				s = Mathf.Lerp(1, 3, percent * 2);
			}
			else if (percent < 1)
			{
				s = Mathf.Lerp(3, 1, (percent - time) * 2);
			}
			else
			{
				// When the flight ends, the rocket is hidden. The warning is placed at half the
				// car parent's local x and z, just below the rocket, or the whole item is hidden
				// if the car is shielded.
				rocket.gameObject.SetActive(false);
				if (!car.carAttri.isShield)
				{
					warn.transform.localPosition = new Vector3(car.transform.parent.localPosition.x / 2, rocket.transform.localPosition.y - 0.5f,
																car.transform.parent.localPosition.z / 2);
				}
				else {
					warn.transform.parent.gameObject.SetActive(false);
				}
			}
		}

		// Position passed to placeGameObject: 4 units above warn by default, at warn itself past
		// the halfway point of the second phase, and zero during the first phase.
		Vector3 dp = new Vector3(warn.transform.position.x, warn.transform.position.y + 4, warn.transform.position.z);
		if (percent > time && !isFirstInit)
		{
			dp = new Vector3(warn.transform.position.x, warn.transform.position.y, warn.transform.position.z);
		}
		else if (percent < 1 && isFirstInit) {
			dp = Vector3.zero;
		}

		placeGameObject(0, offset, moveNum, nowwpindex, rocket.transform, new Vector3(0, s, 0), dp);

		// Returns the item to the pool after the flight, once the car's waypoint is at least 3
		// past wpIndex.
		if (car.wpIndex - 3 >= wpIndex && percent >= 1)
		{
			Despawn();

			return;
		}
	}

    public override void BeHittedVirtual(int racerid)
    {
        base.BeHittedVirtual(racerid);

        if (InGameCtrl.Instance.carCtrl.carAttri.isShield)
        {
            return;
        }
        // Broadcasts the hit with the item id parsed back from _name. It returns without
        // broadcasting while the local player's car has a shield.
        RoadItemManager.Instance.BroadCastCollisionSigleton(long.Parse(_name), racerid, PropType.Rocket, wpIndex);
        warn.GetChild(0).gameObject.SetActive(false);
    }



    public override void BeHittedVirtualAII(CarCtrl c)
    {
        base.BeHittedVirtualAII(c);
        if (c.carAttri.isShield)
        {
            return;
        }
        // An unshielded AI car is slowed, marked with a skid, queued in the delay sequence and
        // shaken, and then the item is pooled and hidden.
        c.SpeedDown(SpeedDownTypeEnum.Missiled, c.Sport);
        MonoSingleton<EffectManager>.instance.PlaySkidMark(c.transform, 3f);
        DelayManager.Instance.AddToSequenceTime(0, 0, c.carAttri.userName);
        c.PlayRocketHitShock();

        Despawn();
        warn.transform.parent.gameObject.SetActive(false);
    }

	void Despawn()
	{
		// Re-enables the rocket and the warning's first child before pooling, so a reused instance
		// starts visible.
		rocket.gameObject.SetActive(true);
		warn.GetChild(0).gameObject.SetActive(true);
		MonoSingleton<MyPoolManager>.instance.Despawn(transform.parent.transform, "Default");
	}

	public override void BeHitted ()
	{
		base.BeHitted ();

		if (InGameCtrl.Instance.carCtrl.carAttri.isShield)
		{
			return;
		}

		// A local player hit vibrates the device, shakes the car and camera, adds a skid mark,
		// slows the car and records a speed-down block credited to the owner.
		APP.AppConfig.g_pInfo.NativeVibrate(1000);
		InGameCtrl.Instance.carCtrl.PlayRocketHitShock();
		MonoSingleton<EffectManager>.instance.PlaySkidMark(RoadItemManager.Instance.PlayerTransform, 3f);
		InGameCtrl.Instance.cameraCtrl.CarCollisionHitShockCameraAction();
		InGameCtrl.Instance.carCtrl.SpeedDown(SpeedDownTypeEnum.Missiled, InGameCtrl.Instance.carCtrl.Sport);
		InGameCtrl.Instance.UpdateSpeedDownBlock(SpeedDownTypeEnum.Missiled, ownid);
        Despawn();
		InGameCtrl.Instance.carCtrl.lockMineObj.SetActive(false);

		warn.transform.parent.gameObject.SetActive(false);
	}

    public override void BeHittedByOther(int n)
    {
        base.BeHittedByOther(n);

		// Same effects for the racer at index n, unless that car is shielded.
		CarCtrl car = InGameCtrl.Instance.carTab[n].aiCarCtrl;

		if (car.carAttri.isShield)
        {
            return;
        }
		car.PlayRocketHitShock();
		MonoSingleton<EffectManager>.instance.PlaySkidMark(car.effectTransform, 3f);
		string userName = InGameCtrl.Instance.carTab[n].userName;
		DelayManager.Instance.AddToSequenceTime(0, 0, userName);
		Despawn();
		warn.transform.parent.gameObject.SetActive(false);
    }

}
