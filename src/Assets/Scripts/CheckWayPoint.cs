/*
 * Steers a racer along the track's waypoint list held by RoadInfo.Instance. UpadteWPIndex moves
 * racer.wpIndex forward to the closest upcoming waypoint by distance. MoveByWP turns rotTrans
 * toward the current waypoint with smoothed yaw and pitch angles, moves the racer 2 units along
 * it, and skips three waypoints ahead once within 4 units. Both paths wrap wpIndex back to 0 near
 * the end of the list. The static angle fields are shared by every racer passed in.
 */
using UnityEngine;

public class CheckWayPoint
{
    /// <summary>
    /// When set true, the next MoveByWP call seeds the last angles from the current direction
    /// instead of blending from zero; it resets itself to false.
    /// </summary>
    static public bool isInit = false;
    static private float lastAngleH;//水平偏移 
    static private float lastAngleV;//垂直偏移 
    //判断下一个波点
    static public void UpadteWPIndex(CarCtrl racer)
    {
        //算距离
        Vector3 curWP = RoadInfo.Instance.GetRoadInfo()[racer.wpIndex].pos;

        Vector3 playerPos = racer.transform.position;
        float curdis = DstXZ(curWP, playerPos);

        //找下一个最近的路点
        FindNextWP(curdis, racer);
    }
    //求取两点的距离
    static float DstXZ(Vector3 wp, Vector3 playerPos)
    {
        return Vector3.Distance(wp, playerPos);
    } 
    //找下一个最近的路点
    static void FindNextWP(float curdis, CarCtrl racer)
    {
        // Wraps at Count-2 so that wpIndex+1 below is always a valid index.
        if (racer.wpIndex >= RoadInfo.Instance.GetRoadInfo().Count - 2)
        {
            racer.wpIndex = 0;
        }
        //从下一个路点算距离
        WayPoint NextWp = RoadInfo.Instance.roadinfo[racer.wpIndex + 1];
        Vector3 nextWP = NextWp.pos;
        Vector3 playerPos = racer.transform.position;
        float disNextWP = DstXZ(nextWP, playerPos);

        //判断距离大小
        if (curdis >= disNextWP)
        {
            racer.wpIndex++;
            FindNextWP(disNextWP, racer);
        }
        else
        {
        }
    }
    static public void MoveByWP(CarCtrl racer, Transform rotTrans)//为了跑道和路标一样时居中 
    {
        Transform trans = racer.transform;
        Vector3 curWP = RoadInfo.Instance.GetRoadInfo()[racer.wpIndex].pos;
        Vector3 playerPos = racer.transform.position;
        //以负z为前进方向
        float dz = curWP[0] - playerPos[0];
        float dy = curWP[1] - playerPos[1];
        float dx = curWP[2] - playerPos[2];
        //水平方向偏移值
        float len = Mathf.Sqrt(dz * dz + dx * dx);
        float angleH = Mathf.Atan2(dx, dz);
        //垂直方向偏移
        float angleV = Mathf.Atan2(dy, len);
        if (isInit)
        {
            lastAngleH = angleH;
            lastAngleV = angleV;
            isInit = false;
        }
        //平滑偏移
        float hoffset = Angle(angleV, lastAngleV, 0.03f);
        float voffset = Angle(angleH, lastAngleH, 0.03f);
        //旋转赛车
        trans.rotation = Quaternion.identity;
        rotTrans.localRotation = Quaternion.identity;
        rotTrans.Rotate(trans.up, (-voffset + Mathf.PI / 2) * Mathf.Rad2Deg);
        rotTrans.Rotate(trans.right, -hoffset * Mathf.Rad2Deg);
        //更改位置
        trans.position += rotTrans.rotation * new Vector3(0, 0, 2.0f);
        // The raw angles are stored, not the smoothed offsets, so the next call blends against
        // this frame's raw direction.
        lastAngleV = angleV;
        lastAngleH = angleH;
        //距离小于一定值时，更改下一个路标路点 
        if (Vector3.Distance(trans.position, curWP) < 4f)
        {
            racer.wpIndex += 3;
            // Uses Count-1 here, unlike FindNextWP, because only wpIndex itself is read
            // afterwards.
            if (racer.wpIndex >= RoadInfo.Instance.GetRoadInfo().Count - 1)
            {
                racer.wpIndex = 0;
            }
        }
    }
    //求一个差值角度
    static private float Angle(float paramFloat1, float paramFloat2, float rate)
    {
        // When the angles straddle ±π, negatives are lifted by 2π so the blend takes the short
        // way. Example: 3.0 and -3.0 give 3.0 and 3.283, blended to 3.2745.
        if (Mathf.Abs(paramFloat1 - paramFloat2) > Mathf.PI)
        {
            if (paramFloat1 < 0)
            {
                paramFloat1 += 2 * Mathf.PI;
            }
            if (paramFloat2 < 0)
            {
                paramFloat2 += 2 * Mathf.PI;
            }
        }
        return Norm(rate * paramFloat1 + (1 - rate) * paramFloat2);
    }
    public static float Norm(float paramFloat)
    {
        // Only raises values below -π. Values above π, such as the 3.2745 above, are returned
        // unchanged.
        while (paramFloat < -3.141593f)
        {
            paramFloat += 6.283186f;
        }
        return paramFloat;
    }
}
