/*
 * Builds four room cards from a text layout under one UIClickMoveManager, steps frame time with
 * Run, and checks where each card's Transform ends. A card is chosen either through the static
 * UIClickMoveManager.UpdateChoosen or by a UICamera click, and the chosen card is read back from
 * the shared UIClickMoveManager.instance.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // arena: the chosen room card slides out (UIClickMove, UIClickMoveManager), the one chosen before slides back.
    public class RoomCardTests : GameTest
    {
        /// <summary>
        /// Card i sits at (i*100, 0, 0) and its tween targets a sibling Out i at (i*100, 300, 0),
        /// so Room2 would rise from (200,0,0) to (200,300,0) when chosen; the tweens start
        /// disabled, so nothing moves before a choice.
        /// </summary>
        static GameObject Rooms()
        {
            string layout = "Rooms: UIClickMoveManager\n";
            for (int i = 0; i < 4; i++)
                layout += "Room" + i + ": UIClickMove BoxCollider TweenTransform UIClickMove.trans=@Room" + i + " TweenTransform.to=@Out" + i
                    + " TweenTransform.enabled=false Transform.localPosition=" + i * 100 + ",0,0\n"
                    + "Out" + i + ": Transform.localPosition=" + i * 100 + ",300,0\n";
            return Object.Instantiate(PrefabLayout.Parse(layout));
        }

        [Fact]
        public void ChosenCardSlidesOutAndThePreviousOneBack()
        {
            GameObject rooms = Rooms();
            Transform room1 = rooms.transform.Find("Room1"), room3 = rooms.transform.Find("Room3");
            Run(0.1f);
            UIClickMoveManager.UpdateChoosen(1);
            Run(0.3f + 1.6f);
            Assert.Equal(new Vector3(100, 300, 0), room1.localPosition);

            Assert.True(UICamera.Click(room3.gameObject));
            Run(1.6f);
            Assert.Same(room3.GetComponent<UIClickMove>(), UIClickMoveManager.instance.CurrentClick);
            Assert.Equal(new Vector3(300, 300, 0), room3.localPosition);
            Assert.Equal(new Vector3(100, 0, 0), room1.localPosition);
        }

        [Fact]
        public void HiddenOrSwitchedOffCardCannotBeTapped()
        {
            GameObject rooms = Rooms();
            Run(0.1f);
            GameObject room0 = rooms.transform.Find("Room0").gameObject, room2 = rooms.transform.Find("Room2").gameObject;
            room0.SetActive(false);
            room2.GetComponent<BoxCollider>().enabled = false;
            // An inactive card and a card with its BoxCollider off both make Click return false,
            // so after 1.6 s nothing is chosen and Room2 is still at its start.
            Assert.False(UICamera.Click(room0));
            Assert.False(UICamera.Click(room2));
            Run(1.6f);
            Assert.Null(UIClickMoveManager.instance.CurrentClick);
            Assert.Equal(new Vector3(200, 0, 0), room2.transform.localPosition);
        }
    }
}
