/*
 * Each test boots the game through BootTest and drives it frame by frame with RunUntil, reading
 * what the loaded layouts show. The first test builds the first scene at one screen size and
 * checks it at another, then polls the cover's dot label, the lamps of two windows and the arena's
 * start glow. The second test needs no scene: it round-trips a list through JsonHelper and calls
 * the TalkData counter twice.
 */
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // small parts: the components on the program's layouts, the JSON helper and the analytics counter
    public class SmallPartsTests : BootTest
    {
        /// <summary>
        /// Public fields, so JsonHelper has members to write and read back.
        /// </summary>
        class Racer { public string name; public int lap; }

        // the UI camera fits a narrow screen; the cover's dots blink; the game city's and the arena's lamps change
        // colour; the arena's start glow fades in again and again
        [Fact]
        public void SmallPartsRunOnTheirLayouts()
        {
            Screen.width = 1024; Screen.height = 768;
            GameHost.BuildFirstScene();
            // The scene is built at 4:3 and checked at 16:9, so the camera must follow the change
            // of screen size.
            Screen.width = 1280; Screen.height = 720;
            // Expected size is (16/9)/(4/3) = 1.3333, compared to 4 decimals.
            Assert.Equal(16f / 9f / (4f / 3f), Find("UIRoot/Camera").GetComponent<Camera>().orthographicSize, 4);
            UILabel dot = Find("UIRoot/UICover/Cover_3/zhezhao/loadInfo/dot").GetComponent<UILabel>();
            HashSet<string> dots = new HashSet<string>();
            // HashSet.Add returns false for a text already seen, so the wait ends only when a
            // third different text appears.
            Assert.True(RunUntil(() => dots.Add(dot.text) && dots.Count == 3));

            BootToMainMenu();
            Assert.Null(GameHost.Execute("open WindowID_GameCity"));
            UISprite lamp = Find("UIRoot/UIPopUpWindowRoot/GameCity(Clone)/HorseLamp/Lamp0").GetComponent<UISprite>();
            // The colour is taken before polling, so any later change passes.
            Color was = lamp.color;
            Assert.True(RunUntil(() => lamp.color != was));

            Assert.Null(GameHost.Execute("open WindowID_Arena"));
            lamp = Find("UIRoot/UINormalWindowRoot/Arena(Clone)/HorseLamp/Lamp4").GetComponent<UISprite>();
            was = lamp.color;
            Assert.True(RunUntil(() => lamp.color != was));
            UISprite glow = Find("UIRoot/UINormalWindowRoot/Arena(Clone)/BtnStart/start").GetComponent<UISprite>();
            // The order matters: first near full, then near zero, so a glow stuck at either end
            // fails.
            Assert.True(RunUntil(() => glow.alpha > 0.9f));
            Assert.True(RunUntil(() => glow.alpha < 0.1f));
        }

        [Fact]
        public void JsonHelperRoundTripsAndCounterCounts()
        {
            string json = JsonHelper.SerializeObject(new List<Racer> { new Racer { name = "小五", lap = 2 } });
            Assert.Equal(2, JsonHelper.DeserializeJsonToList<Racer>(json)[0].lap);
            Assert.Equal("小五", JsonHelper.DeserializeAnonymousType("{\"name\":\"小五\"}", new { name = "" }).name);

            Assert.Equal(1, TalkData.getNumberAndAddCount("BeginLoading"));
            // The same key returns 1 and then 2.
            Assert.Equal(2, TalkData.getNumberAndAddCount("BeginLoading"));
        }
    }
}
