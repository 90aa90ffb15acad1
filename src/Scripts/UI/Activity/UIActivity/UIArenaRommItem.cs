/*
 * Runs one room button in the arena list: Awake finds its widgets and routes a background click to
 * UIArena.UpdateChosen with this button's index. InitItem fills in the name, sprite, coin icon and
 * online count. UpdateChosenState then marks the button as selected or not whenever any room is
 * chosen.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIArenaRommItem : MonoBehaviour
    {
        private Transform tBG;          //如果选中当前比赛类型，背景发亮
        private UISprite spBG;          //比赛选择上方出现的背景，以及比赛类型图片
        private string spName;

        private int index;

        private UILabel lbPeopleNum;        //当前在线人数
        private UILabel startEndTime;       //比赛开始或结束时间
        private UISprite lockSprite;        //开始或结束时间之外时候出现的锁
        private UISprite selectSprite;      //比赛类型被选定时候出现的闪光

        private UILabel modeLabel;      //显示比赛类型

        private int enterCnt;

        private Color selectColor;      //文字选定并且未选定时候的颜色

        private UISprite[] spCoinSprites = new UISprite[5];


        void Awake()
        {

            tBG = GameUtility.FindDeepChild(gameObject, "background");
            // The click handler reads index when it fires, so it uses the value InitItem set
            // later, not the default from Awake.
            UIEventListener.Get(tBG.gameObject).onClick = delegate(GameObject gg)
            {
                UIArena.Instance.UpdateChosen(index);
            };


            spBG = GameUtility.FindDeepChild<UISprite>(gameObject, "ModeSprite");

            for (int i = 0; i < spCoinSprites.Length; i++)
            {
                spCoinSprites[i] = GameUtility.FindDeepChild<UISprite>(gameObject, "ModeCoinSprite" + i);
            }

            modeLabel = GameUtility.FindDeepChild<UILabel>(gameObject, "ModeLabel");
            selectSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "SelectSprite");

            lbPeopleNum = GameUtility.FindDeepChild<UILabel>(gameObject, "peoplenum");
            startEndTime = GameUtility.FindDeepChild<UILabel>(gameObject, "StartEndTime");
            startEndTime.gameObject.SetActive(false);

            lockSprite = GameUtility.FindDeepChild<UISprite>(gameObject, "LockSprite");
            
        }

        //初始化比赛类型按钮（名称、图片、在线人数）/(roomName,spname(图片编号),cnt(入场数量),i(第几个比赛类型),people(在线人数))
        public void InitItem(string roomName, int spname, int cnt, int i, int people, bool isFriend = false)
        {
            //切换比赛地图
            spBG.spriteName = "c5OL_sszb_" + spname;
            // The coin icon is chosen by position modulo 5, for example i = 6 turns on
            // ModeCoinSprite1. This method only turns icons on, never off.
            spCoinSprites[i % 5].gameObject.SetActive(true);
            modeLabel.text = roomName;
            index = i;
            spName = "c5OL_sszb_" + spname;

            lbPeopleNum.text = "当前在线人数：" + people;
        }

        /// <summary>
        /// 渲染 匹配按钮
        /// </summary>
        /// <param name="i">当前选定的模式标志（最后一个为好友PK）</param>
        public void UpdateChosenState(int i)
        {
            // Every button gets the same selected index. Only the one whose index matches shows
            // the selection sprite, and the label colour is parsed from one of two fixed hex
            // strings.
            if (i == index)
            {
                selectSprite.gameObject.SetActive(true);
                Color.TryParseHexString("ffd800ff", out selectColor);
            }
            else
            {
                selectSprite.gameObject.SetActive(false);
                Color.TryParseHexString("d3d3d3ff", out selectColor);
            }

            modeLabel.color = selectColor;
        }

        public void SetScrollView(UIScrollView s)
        {
            tBG.gameObject.GetComponent<UIDragScrollView>().scrollView = s;
        }
    }
}
