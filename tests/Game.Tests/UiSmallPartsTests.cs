using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J35 (small parts): blinking dots, UV scroll and the arena effect loop, on NGUI widgets.
    public class UiSmallPartsTests : GameTest
    {
        [Fact]
        public void DotsBlinkEveryTwentyFrames()
        {
            UILabel dot = Object.Instantiate(PrefabLayout.Parse("Dot: UILabel DotBlink")).GetComponent<UILabel>();
            string seen = "";
            for (int i = 0; i < 80; i++)
            {
                EngineLoop.Step(1f / 30f);
                if (Time.frameCount % 20 == 0) seen += dot.text + "|";
            }
            Assert.Equal("..|...|.|..|", seen);
        }

        [Fact]
        public void TextureWindowScrollsEachFrame()
        {
            var go = new GameObject("Road", typeof(UITexture), typeof(TextureUVShifter));
            var shifter = go.GetComponent<TextureUVShifter>();
            shifter.size = new Vector2(0.5f, 1f);
            shifter.SpeedX = 0.25f; shifter.SpeedY = 0f;
            for (int i = 0; i < 3; i++) EngineLoop.Step(1f / 30f);
            Rect r = go.GetComponent<UITexture>().uvRect;
            Assert.Equal(0.75f, r.x, 3);
            Assert.Equal(0.5f, r.width);
        }

        [Fact]
        public void ArenaEffectRunsItsCallsOnTheCopyInALoop()
        {
            GameObject prefab = PrefabLayout.Parse(
                "Arena: ArenaEffect ArenaEffect.duration=0.5 ArenaEffect.befores=@Glow:TweenAlpha.ResetToBeginning,@Glow:TweenAlpha.PlayForward"
                + " ArenaEffect.afters=@Pulse:TweenScale.PlayForward\n"
                + "Glow: UISprite TweenAlpha TweenAlpha.from=0 TweenAlpha.to=1 TweenAlpha.duration=0.2 TweenAlpha.enabled=false\n"
                + "Pulse: TweenScale TweenScale.to=2,2,2 TweenScale.duration=0.1 TweenScale.enabled=false");
            GameObject arena = Object.Instantiate(prefab);
            UISprite glow = arena.transform.Find("Glow").GetComponent<UISprite>();
            Transform pulse = arena.transform.Find("Pulse");
            Assert.Equal(0f, glow.alpha);
            Assert.Equal(1f, prefab.transform.Find("Glow").GetComponent<UISprite>().alpha);

            Run(0.3f);
            Assert.Equal(1f, glow.alpha);
            Assert.Equal(Vector3.one, pulse.localScale);

            Run(0.35f);
            Assert.Equal(new Vector3(2, 2, 2), pulse.localScale);
            Assert.InRange(glow.alpha, 0.3f, 0.95f);
        }
    }
}
