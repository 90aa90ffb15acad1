/*
 * Stores one waypoint and, once RoadInfo calls SetNext, the segment to the following point: its
 * length, running distance, heading and slope. posAside turns a forward distance and a sideways
 * offset into a world point along that segment. getLengthByOffset measures between this point and
 * the next, both shifted by the same offset.
 */
using UnityEngine;

/// <summary>
/// 赛道上的一个路点：位置，以及到下一个路点这一段的长度、朝向和坡度（由 RoadInfo 算出）
/// </summary>
public class WayPoint
{
    public int index;
    public Vector3 pos;
    public float length;        //到下一个路点的长度
    public float distance;      //从第一个路点起的累计长度
    public float angleH;        //水平朝向（弧度，x 轴起，向 z 轴转）
    public float cosV;          //坡度
    public float sinV;

    private WayPoint next;

    //由 RoadInfo 调用：按下一个路点算出这一段
    internal void SetNext(WayPoint pNext, float fDistance)
    {
        next = pNext;
        distance = fDistance;
        Vector3 dir = next.pos - pos;
        length = dir.magnitude;
        float lenH = Mathf.Sqrt(dir.x * dir.x + dir.z * dir.z);
        angleH = Mathf.Atan2(dir.z, dir.x);
        // cosV and sinV are the horizontal and vertical shares of the segment length.
        cosV = lenH / length;
        sinV = dir.y / length;
    }

    //沿本段前进 forward，向右横移 offset（负值向左）
    public Vector3 posAside(float forward, float offset)
    {
        Vector3 dir = new Vector3(Mathf.Cos(angleH) * cosV, sinV, Mathf.Sin(angleH) * cosV);
        // right is the heading turned a quarter turn clockwise seen from above. A heading along +x
        // (angleH 0) gives (0, 0, -1).
        Vector3 right = new Vector3(Mathf.Sin(angleH), 0, -Mathf.Cos(angleH));
        return pos + dir * forward + right * offset;
    }

    public Vector3 posAside(float offset)
    {
        return posAside(0, offset);
    }

    //横移 offset 的车道上这一段的长度（弯道外侧长，内侧短）
    public float getLengthByOffset(float offset, float roadHalfWidth)
    {
        // Offsets beyond either road edge are measured at that edge.
        offset = Mathf.Clamp(offset, -roadHalfWidth, roadHalfWidth);
        return Vector3.Distance(posAside(offset), next.posAside(offset));
    }
}
