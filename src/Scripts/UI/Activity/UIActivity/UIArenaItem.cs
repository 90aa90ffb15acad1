/*
 * Shows one reward slot in the arena window: InitItem sets the sprite, the optional quality tint
 * and the slot index. Holding the background shows UIArena's info panel for that index, and
 * releasing it hides the panel.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIArenaItem : MonoBehaviour
    {
        private Color backColor;
        private UISprite icon;
        private UISprite color;

        private Transform bg;

        private int index;

        void Awake()
        {
            icon = GameUtility.FindDeepChild<UISprite>(gameObject, "icon");
            color = GameUtility.FindDeepChild<UISprite>(gameObject, "color");
            bg = GameUtility.FindDeepChild(gameObject, "bg");
            UIEventListener.Get(bg.gameObject).onPress += OnPressItem;
        }

        /// <summary>
        /// A negative colornum hides the tint. Otherwise it indexes
        /// GlobalManager.Instance.backColorCol, whose hex string is parsed into the tint colour. i
        /// must match the reward's position in UIArena's allreward.
        /// </summary>
        public void InitItem(string spname, int colornum, int i)
        {
            icon.spriteName = spname;
            if (colornum < 0)
            {
                color.enabled = false;
            }
            else
            {
                Color.TryParseHexString(GlobalManager.Instance.backColorCol[colornum], out backColor);
                color.color = backColor;
                color.enabled = true;
            }

            index = i;
        }

        private void OnPressItem(GameObject g, bool ispress)
        {
            if (ispress)
            {
                UIArena.Instance.ShowInfoPanel(index);
            }
            else
            {
                UIArena.Instance.HideInfoPanel();
            }
        }
    }
}
