/*
 * Holds one lap of waypoints in a lazily created singleton. InitRoadInfo reads a map's text file
 * into WayPoints and assigns them to roadinfo. The roadinfo setter links each point to the next,
 * wrapping the last point to the first, and gives each point its running distance. wpCount follows
 * the assigned list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 赛道路点表（单例，场景外也可用）：InitRoadInfo 读入地图的路点，给 roadinfo 赋值时算出每一段
/// </summary>
public class RoadInfo
{
    private static RoadInfo instance;

    public static RoadInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RoadInfo();
            }
            return instance;
        }
    }

    public int wpCount;
    public float roadHalfWidth = 4.68f;     //每侧三条车道，车道宽 1.56

    private List<WayPoint> m_lstWayPoint = new List<WayPoint>();

    //首尾相接成一圈
    public List<WayPoint> roadinfo
    {
        get { return m_lstWayPoint; }
        set
        {
            m_lstWayPoint = value;
            wpCount = value.Count;
            float fDistance = 0;
            for (int i = 0; i < wpCount; i++)
            {
                // The modulo closes the loop: with 4 points, point 3 links back to 0. Distances
                // run 0, len0, len0+len1 and so on, and SetNext must run before each length is
                // added.
                value[i].SetNext(value[(i + 1) % wpCount], fDistance);
                fDistance += value[i].length;
            }
        }
    }

    public List<WayPoint> GetRoadInfo()
    {
        return roadinfo;
    }

    /// <summary>
    /// 读入地图的路点：Resources 下 res_c/car_data_base/road_data_地图号，每行 index&x&y&z
    /// </summary>
    public void InitRoadInfo(int mapIndex)
    {
        TextAsset info = (TextAsset)Resources.Load("res_c/car_data_base/road_data_" + mapIndex, typeof(TextAsset));
        // Lines must end in CRLF, and empty lines are dropped.
        string[] mapArr = info.text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        List<WayPoint> road_info = new List<WayPoint>();
        for (int i = 0; i < mapArr.Length; i++)
        {
            string[] linedata = mapArr[i].Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            WayPoint wp = new WayPoint();
            // The index is parsed as a float and truncated, so "3.0" gives 3.
            wp.index = (int)float.Parse(linedata[0]);
            wp.pos = new Vector3(float.Parse(linedata[1]), float.Parse(linedata[2]), float.Parse(linedata[3]));
            road_info.Add(wp);
        }
        roadinfo = road_info;
    }
}
