using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // race: the track's waypoints are read from res/Resources and made into road segments the cars drive along.
    public class RoadDataTests : GameTest
    {
        [Fact]
        public void CarRunDataSaveLoadsTheBaseRoadIntoRoadInfo()
        {
            // Init must come before LoadCarData. The load fills RoadInfo.Instance as well as
            // car_info_base, which is why the asserts below read both.
            var save = new CarRunDataSave();
            save.Init();
            save.LoadCarData();

            List<WayPoint> road = RoadInfo.Instance.roadinfo;
            Assert.Equal(24, road.Count);
            Assert.Equal(24, RoadInfo.Instance.wpCount);
            Assert.Equal(24, save.car_info_base.Count);
            Assert.Equal(7, road[7].index);
            Assert.True(road[0].pos == new Vector3(60f, 0f, 0f));
            Assert.Equal(save.car_info_base[5].root_position_z, road[5].pos.z);
            // each segment leads to the next waypoint and the last one back to the first: a closed lap
            float lap = 0f;
            for (int i = 0; i < road.Count; i++)
            {
                // posAside with the segment's own length and an offset of 0 must land within 1e-3
                // of the next waypoint. (i + 1) % Count sends the last waypoint back to waypoint
                // 0.
                Assert.True(Vector3.Distance(road[i].posAside(road[i].length, 0f), road[(i + 1) % road.Count].pos) < 1e-3f);
                // distance is the sum of the lengths before it: 0 at waypoint 0, then the running
                // total, compared to 3 decimal places.
                Assert.Equal(lap, road[i].distance, 3);
                lap += road[i].length;
            }
        }
    }
}
