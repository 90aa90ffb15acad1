/*
 * Positions a pooled track object relative to a waypoint-based road, and through CarUpdate can
 * also move it along that road each frame. place and placeGameObject walk forward from a starting
 * waypoint, subtracting each segment length until the distance fits inside one segment. They then
 * take a world position from the lateral offset, and a heading and pitch from the waypoint's own
 * angles combined with theta. CarUpdate advances the same wpIndex and forward state, smooths the
 * angles through i, and returns the object to the pool near the end of the waypoint list.
 * Collisions go to virtual hooks that subclasses override.
 */
using UnityEngine;

public class RoadItem : MonoBehaviour
{
	[HideInInspector]
	public RoadInfo roadinfo = RoadInfo.Instance;
	[HideInInspector]
	public int wpIndex;
	[HideInInspector]
	public float forward;
	[HideInInspector]
	public float offset;
	[HideInInspector]
	public float theta;
	[HideInInspector]
	public float angleH;
	[HideInInspector]
	public float angleV;
	[HideInInspector]
	public string _name;
	/// <summary>
	/// Earliest Time.time at which the next collision is handled; each handled collision pushes it
	/// timeInter seconds ahead.
	/// </summary>
	float startTime;
	float timeInter = 0.5f;
	
	[HideInInspector]
	public int ownid;
	[HideInInspector]
	public Vector3 pos;
	/// <summary>
	/// When true, moveObj copies the current angles into the last ones once, so the first smoothing
	/// step starts from the target angles rather than from zero.
	/// </summary>
	bool initialStatus;
	float lastAngleV;
	float lastAngleH, iAngleV, iAngleH;
	Vector3 tempVec;
	
	public virtual void OnCollisionEnter (Collision collision)
	{
			
		// Handles at most one collision per 0.5 s window, and the window restarts even when the
		// collider belongs to no car.
		if (Time.time > startTime) {
			startTime = Time.time + timeInter;
			CarCtrl tempCarCtrl = collision.transform.GetComponentInParent<CarCtrl> ();
			if (tempCarCtrl != null) {
				// The local racer goes to BeHittedVirtual with its id, and an AI car goes to
				// BeHittedVirtualAII; any other car is ignored.
				if (tempCarCtrl.carAttri.userId == InGameCtrl.Instance.myRacerID) {
					BeHittedVirtual(tempCarCtrl.carAttri.userId);
				} else if (tempCarCtrl.isArtificialIntelligence) {
					BeHittedVirtualAII (tempCarCtrl);
				}
			}

		}
	}

	public virtual void Init ()
	{
		
	}


	public virtual void BeHittedVirtual(int racerid){}
	public virtual void BeHittedVirtualAII(CarCtrl carCtrl){}

	/// <summary>
	/// 自己碰到道具
	/// </summary>
	public virtual void BeHitted ()
	{
		
	}

	/// <summary>
	/// 别人碰到
	/// </summary>
	public virtual void BeHittedByOther (int n)
	{
		
	}

	/// <summary>
	/// 放置在赛道的指定位置
	/// </summary>
	/// <param name="fo">赛道起始点，0.0是第一段的起始位置</param>
	/// <param name="o">横向偏移</param>
	/// <param name="t">方向偏移</param>
	/// <param name="w">赛道起始点坐标</param>
	public void place (float fo, float o, float t, int w)
	{
		wpIndex = w;
		forward = fo;
		offset = o;
		theta = t;
		// Near the end of the waypoint list the method returns after storing the arguments,
		// leaving the transform where it was.
		if(wpIndex >= RoadInfo.Instance.wpCount - 20)
		{
		   return;
		}
		WayPoint wp = RoadInfo.Instance.roadinfo [wpIndex];
		// Carries the distance into later segments, wrapping the index past wpCount; e.g. forward
		// 12 over segments of length 5 ends two segments after w, with forward 2.
		while (forward >= wp.length) {
			forward -= wp.length;
			wpIndex++;
			if (wpIndex >= RoadInfo.Instance.wpCount) {
				wpIndex -= RoadInfo.Instance.wpCount;
			}
			wp = RoadInfo.Instance.roadinfo [wpIndex];
		}
		Vector3 moveVec = wp.posAside (forward, -offset);
		float costheta = Mathf.Cos (theta);
		// With theta 0 the heading reduces to the waypoint's angleH and the pitch to asin(sinV),
		// so the object lines up with the road.
		angleH = Norm (Mathf.Atan2 (Mathf.Sin (theta), costheta * wp.cosV) + wp.angleH);
		angleV = Norm (Mathf.Asin (costheta * wp.sinV));
		CarCommonMove (moveVec);
	}

	void CarCommonMove(Vector3 moveVec)
	{
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		transform.Translate (moveVec, Space.World);
		// Yaw of (pi/2 - angleH) radians in degrees, then pitch about local x; angleH 0 gives a 90
		// degree yaw.
		transform.Rotate (Vector3.up, (-angleH + 1.5707964f) * 57.295776f);
		transform.Rotate (Vector3.right, -angleV * 57.295776f);
	}

	/// <summary>
	/// 放置在赛道的指定位置
	/// </summary>
	/// <param name="fo">赛道起始点，0.0是第一段的起始位置</param>
	/// <param name="o">横向偏移</param>
	/// <param name="t">方向偏移</param>
	/// <param name="w">赛道起始点坐标</param>
	public void placeGameObject (float fo, float o, float t, int w, Transform gameObjectTranstrom,Vector3 poisitionOffset, Vector3 lookAtPoistion)
	{
		// Works on a local index, so unlike place it leaves wpIndex alone, though forward, offset,
		// theta and both angles are still overwritten.
		int  tempWpIndex = w;
		forward = fo;
		offset = o;
		theta = t;
		if (tempWpIndex >= RoadInfo.Instance.wpCount - 20) {
			return;
		}
		WayPoint wp = RoadInfo.Instance.roadinfo [tempWpIndex];
		while (forward >= wp.length) {
			forward -= wp.length;
			tempWpIndex++;
			if (tempWpIndex >= RoadInfo.Instance.wpCount) {
				tempWpIndex -= RoadInfo.Instance.wpCount;
			}
			wp = RoadInfo.Instance.roadinfo [tempWpIndex];
		}
		Vector3 moveVec = wp.posAside (forward, -offset);
		moveVec += poisitionOffset;
		float costheta = Mathf.Cos (theta);
		angleH = Norm (Mathf.Atan2 (Mathf.Sin (theta), costheta * wp.cosV) + wp.angleH);
		angleV = Norm (Mathf.Asin (costheta * wp.sinV));
		GameObejctCommonMove (moveVec,gameObjectTranstrom,lookAtPoistion);
	}

	void GameObejctCommonMove(Vector3 moveVec,Transform gameObjectTranstrom,Vector3 lookAtPoisition)
	{
		gameObjectTranstrom.position = Vector3.zero;
		gameObjectTranstrom.Translate (moveVec, Space.World);

		// A zero look-at point means none was given, and the road-aligned rotation is used
		// instead.
		if (lookAtPoisition != Vector3.zero) {
			gameObjectTranstrom.LookAt(lookAtPoisition);
		} else {
			gameObjectTranstrom.rotation = Quaternion.identity;
			gameObjectTranstrom.Rotate (Vector3.up, (-angleH + 1.5707964f) * 57.295776f);
			gameObjectTranstrom.Rotate (Vector3.right, -angleV * 57.295776f);
		}

	}
	
	/// <summary>
	/// Wraps an angle into [-pi, pi] by adding or subtracting 2 pi recursively; 4.0 becomes about
	/// -2.28.
	/// </summary>
	float Norm (float paramFloat)
	{
		if (paramFloat < -3.1415927f) {
			paramFloat += 6.283186f;
			return Norm (paramFloat);
		}
		
		if (paramFloat > 3.1415927f) {
			paramFloat -= 6.283186f;
			return Norm (paramFloat);
		}
		
		return paramFloat;
	}
	
	public void CarUpdate(float speed,bool isreverse)
	{

		WayPoint _WayPoint = roadinfo.roadinfo [wpIndex];
		float _costheta = Mathf.Cos (theta);
		float _sintheta = Mathf.Sin (theta);
		float _speedaftertime = speed * Time.deltaTime;
		float _speedx = _speedaftertime * _costheta;
		forward = _speedx + forward;
		
		float _WeyPointLength;
		_WeyPointLength = _WayPoint.getLengthByOffset (-offset, roadinfo.roadHalfWidth);
		
		// The position is taken on the segment before rollover, so on the frame that crosses a
		// segment end, forward can exceed that segment's length.
		pos = _WayPoint.posAside (forward, -offset);
		angleH = Norm (Mathf.Atan2 (_sintheta, _costheta * _WayPoint.cosV) + _WayPoint.angleH);
		angleV = Norm (Mathf.Asin (_costheta * _WayPoint.sinV));

		moveObj ();
		
		//更新WayPoint
		
		_WeyPointLength = _WayPoint.getLengthByOffset (-offset, roadinfo.roadHalfWidth);
		// Rolls over using the length at this lateral offset, so the inner and outer lines of a
		// curve advance at different rates.
		while (forward > _WeyPointLength) {
			forward -= _WeyPointLength;
			wpIndex++;
			//移除没有用的RoadItem
			if(wpIndex >= roadinfo.wpCount - 1)
			{
				MonoSingleton<MyPoolManager>.instance.Despawn(transform);
				return;
			}
			_WayPoint = roadinfo.roadinfo [wpIndex];
			_WeyPointLength = _WayPoint.getLengthByOffset (-offset, roadinfo.roadHalfWidth);
		}
	}

	void moveObj ()
	{
		if (initialStatus) {
			lastAngleV = angleV;
			lastAngleH = angleH;
			initialStatus = false;
		}

		// Because the rotation is reset first, the self-space translation by minus the position
		// lands exactly on the origin before the move to pos.
		transform.rotation = Quaternion.identity;
		// Each frame covers 40 percent of the way to the new pitch and 90 percent of the way to
		// the new heading.
		iAngleV = i (angleV, lastAngleV, 0.4f);
		iAngleH = i (angleH, lastAngleH, 0.9f);
		tempVec = transform.position;
		tempVec *= -1;

		transform.Translate (tempVec);
		transform.Translate (pos.x, pos.y, pos.z);
		transform.Rotate (Vector3.up, (-iAngleH + 1.5707964f) * 57.295776f);
		transform.Rotate (Vector3.right, -iAngleV * 57.295776f);
		lastAngleV = iAngleV;
		lastAngleH = iAngleH;
	}

	float i (float paramFloat1, float paramFloat2, float rate)
	{
		// Blends the short way round: if the angles are more than pi apart, negative ones are
		// shifted by 2 pi first; e.g. 3.0 and -3.0 at rate 0.9 become 3.0 and 3.283, giving about
		// 3.028.
		if (Mathf.Abs (paramFloat1 - paramFloat2) > 3.1415927f) {
			if (paramFloat1 < 0) {
				paramFloat1 += 6.2831855f;
			}
			
			if (paramFloat2 < 0) {
				paramFloat2 += 6.2831855f;
			}
		}
		
		return Norm (rate * paramFloat1 + (1 - rate) * paramFloat2);
	}
}
