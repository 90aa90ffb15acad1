/*
 * Controls a tornado road item. Fire binds it to its owner's car and places it a few waypoints
 * ahead of that car. Each frame it moves along the track, and for another racer's tornado it may
 * warn the local player once. The hit overrides handle the local car, AI cars and remote racers: a
 * shielded car is skipped, while an unshielded car gets a Tornado slowdown and shared hit effects.
 * The tornado is then returned to the pool.
 */
using System.Collections.Generic;

using UnityEngine;
using TinyFrameWork;

public class Hurrican : RoadItem 
{
	public Dictionary<int, CarAttri> cars;  
	private int myid;
	private CarCtrl car;
	private CarCtrl mycar;
	private List<WayPoint> roadInfo;
	private bool isShowWarn;

	public void Fire(int ownerId, long itemBaseId)
	{
		// Fire must be called before the first Update, because Update reads car and mycar, which
		// are only set here.
		roadInfo = RoadInfo.Instance.roadinfo;
		cars = InGameCtrl.Instance.carTab;
		myid = InGameCtrl.Instance.myRacerID;
		car = cars[ownerId].aiCarCtrl;
		mycar = InGameCtrl.Instance.carCtrl;
		offset = car.offset;
		
		float speed = mycar.trulySpeed;
		// The start point is based on the local car's speed, not the owner's. For example, at 35
		// the tornado starts 3 waypoints ahead of the owner, and at 20 it starts 2 ahead.
		if(speed > 30.0f)
		{
			wpIndex = car.wpIndex + 3;
		}
		else
		{
			wpIndex = car.wpIndex + 2;
		}
		
		// Registers the item under itemBaseId. Dictionary.Add throws if the same id is already
		// registered.
		RoadItemManager.Instance.roadItemDict.Add(itemBaseId,gameObject.transform);
		// The id is stored as _name and later parsed back with long.Parse when the collision is
		// broadcast.
		_name = itemBaseId.ToString();
		ownid = ownerId;
		isShowWarn = false;
	}
	
	public override void OnCollisionEnter(Collision collision)
	{
		base.OnCollisionEnter(collision);
	}

	public override void Init ()
	{
		base.Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(InGameCtrl.Instance != null)
		{
			// The tornado moves at twice the owner's speed, with a floor of 50. For example, an
			// owner at 20 gives 40, which is raised to 50, and an owner at 30 gives 60.
			float xSpeed = car.trulySpeed *2;
			if(xSpeed<50)
			{
				xSpeed=50;
			}
			CarUpdate(xSpeed,false);
			// The warning only applies to other racers' tornadoes that are in the same lane offset
			// as the local car.
			if(ownid!=myid)
			{
				//同向
				if(offset == mycar.offset)
				{
					//是否超过我车辆的位置
					if(wpIndex<mycar.wpIndex-10)
					{
						//超过
						float distance = roadInfo[mycar.wpIndex].distance - roadInfo[wpIndex].distance;
						// Warns when the tornado is more than 10 waypoints behind the local car
						// but within 200 track-distance units of it. isShowWarn limits this to one
						// warning per Fire.
						if(distance<=200)
						{
							if(isShowWarn==false)
							{
								isShowWarn = true;
								UIInGame.Instance.ShowAttackWarn();
							}
							
						}
					}
				}
			}
		}
			
	}
	
	
	public override void BeHittedVirtual (int racerid)
	{
		base.BeHittedVirtual (racerid);
		
		// The warning is hidden on any hit, even when the local shield then blocks the effect.
		UIInGame.Instance.HideAttackWarn();
		
		if(InGameCtrl.Instance.carCtrl.carAttri.isShield == true)
		{
			return;
		}
		//同步碰撞sigleton
		RoadItemManager.Instance.BroadCastCollisionSigleton(long.Parse(_name),racerid,PropType.Hurrican,wpIndex);
		
		// This child is switched back on in BeHittedEffect before despawning, so the instance
		// returns to the pool with it active.
		transform.FindChild("Tornado1").gameObject.SetActive(false);
		
	}
	public override void BeHittedVirtualAII (CarCtrl c)
	{	
		base.BeHittedVirtualAII (c);
		// An AI car is slowed only when it has no shield, and the slowdown is credited to that
		// car's own userId.
		if(c.carAttri.isShield == false)
		{
			c.SpeedDown(SpeedDownTypeEnum.Tornado,c.Sport,c.carAttri.userId);
			BeHittedEffect(c);
		}
	}	
	public override void BeHitted()
	{
		base.BeHitted();

		//无敌护盾
		if(InGameCtrl.Instance.carCtrl.carAttri.isShield == true)
		{
			return;
		}

		// Vibration and the slowdown only happen after the shield check has passed. The slowdown
		// is credited to the tornado's owner.
		APP.AppConfig.g_pInfo.NativeVibrate(1000);

		InGameCtrl.Instance.carCtrl.SpeedDown(SpeedDownTypeEnum.Tornado,InGameCtrl.Instance.carCtrl.Sport,ownid);
		InGameCtrl.Instance.UpdateSpeedDownBlock(SpeedDownTypeEnum.Tornado,ownid);

		BeHittedEffect(InGameCtrl.Instance.carCtrl);
	}
	public override void BeHittedByOther (int n)
	{
		base.BeHittedByOther (n);
		// Looks up racer n in carTab; an unknown id throws KeyNotFoundException.
		CarCtrl car = InGameCtrl.Instance.carTab[n].aiCarCtrl;
		if(car.carAttri.isShield == false)
		{
			string name = InGameCtrl.Instance.carTab[n].userName;
			DelayManager.Instance.AddToSequenceTime(0,1,name);
			BeHittedEffect(car);
		}
	}	
	
	private void BeHittedEffect(CarCtrl c)
	{
		// Plays the hit shock and three 3-second effects on the hit car, reactivates Tornado1, and
		// despawns this transform into the "Default" pool. It then queues a delay entry under the
		// hit car's user name.
		c.PlayHurricanHitShock();
		( MonoSingleton<EffectManager>.instance as EffectManager).PlaySkidMark(c.transform,3f);
		( MonoSingleton<EffectManager>.instance as EffectManager).PlayHurricanHit(c.transform,3f);
		( MonoSingleton<EffectManager>.instance as EffectManager).PlayHurricanHitCar(c.transform,3f);
		transform.FindChild("Tornado1").gameObject.SetActive(true);
		(MonoSingleton<MyPoolManager>.instance as MyPoolManager).Despawn(transform,"Default");
		DelayManager.Instance.AddToSequenceTime(0,1,c.carAttri.userName);
	}
}
