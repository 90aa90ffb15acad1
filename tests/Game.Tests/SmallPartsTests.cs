using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J35 (small parts) on the engine alone: camera fit, head flip, button animation, shader colour, JSON helper, analytics counter
    public class SmallPartsTests : GameTest
    {
        class Racer { public string name; public int lap; }

        [Fact]
        public void UICameraFitsANarrowScreenOnly()
        {
            Screen.width = 1024; Screen.height = 768;
            Camera narrow = new GameObject("UICam", typeof(Camera), typeof(UICameraAdjust)).GetComponent<Camera>();
            Screen.width = 1280; Screen.height = 720;
            Camera wide = new GameObject("UICam2", typeof(Camera), typeof(UICameraAdjust)).GetComponent<Camera>();
            Assert.Equal(16f / 9f / (4f / 3f), narrow.orthographicSize, 4);
            Assert.Equal(1f, wide.orthographicSize);
        }

        [Fact]
        public void HeadFlipsUpAndDownWithinItsRange()
        {
            GameObject head = new GameObject("Head", typeof(HeadFlip));
            float fMin = 0f, fMax = 0f;
            for (int i = 0; i < 60; i++)
            {
                EngineLoop.Step(1f / 30f);
                fMin = Mathf.Min(fMin, head.transform.localPosition.y);
                fMax = Mathf.Max(fMax, head.transform.localPosition.y);
            }
            Assert.InRange(fMax, 0.13f, 0.15f);
            Assert.InRange(fMin, -0.15f, -0.13f);
        }

        [Fact]
        public void ButtonAnimationAndShaderColourPlay()
        {
            GameObject go = PrefabLayout.Parse("Btn: Animation PlayAnimation PlayAnimation.buttonAnim=@\nFx: MeshRenderer");
            go = Object.Instantiate(go);
            go.GetComponent<PlayAnimation>().PlayBtnAnimation();
            Assert.True(go.GetComponent<Animation>().isPlaying);

            UpdateShaderColorTools tools = go.AddComponent<UpdateShaderColorTools>();
            MeshRenderer fx = go.transform.Find("Fx").GetComponent<MeshRenderer>();
            fx.gameObject.SetActive(false);
            tools.colors = new Color32[] { new Color32(0, 0, 0, 255) };
            tools.nextColors = new Color32[] { new Color32(200, 100, 0, 255) };
            tools.meshs = new List<MeshRenderer> { fx };
            tools.SetShadeColor();
            Run(0.5f);
            Color32 c = fx.material.GetColor("_TintColor");
            Assert.True(fx.gameObject.activeSelf);
            Assert.InRange(c.r, 90, 110);
        }

        [Fact]
        public void JsonHelperRoundTripsAndCounterCounts()
        {
            string json = JsonHelper.SerializeObject(new List<Racer> { new Racer { name = "小五", lap = 2 } });
            Assert.Equal(2, JsonHelper.DeserializeJsonToList<Racer>(json)[0].lap);
            Assert.Equal("小五", JsonHelper.DeserializeAnonymousType("{\"name\":\"小五\"}", new { name = "" }).name);

            Assert.Equal(1, TalkData.getNumberAndAddCount("BeginLoading"));
            Assert.Equal(2, TalkData.getNumberAndAddCount("BeginLoading"));
        }
    }
}
