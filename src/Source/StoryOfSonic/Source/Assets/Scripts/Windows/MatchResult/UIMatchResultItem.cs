/*
 * Drives one row of the results list. Awake caches the child widgets under a "hide" container and
 * wires the add-friend button. InitItem shows that container and fills it from one RewardData
 * entry, highlighting the row whose racer id equals the logged-in user's id. DeInitItem hides it
 * again. The results window calls DeInitItem and then InitItem for each reward entry.
 */
using UnityEngine;
using APP;

namespace TinyFrameWork
{
    public class UIMatchResultItem : MonoBehaviour
    {
        private Transform hide;
        private UISprite playerIcon;
        private UILabel playername;
        private UISprite playerback;
        private UILabel playertime;
        private UILabel playerexp;
        private UILabel playerreward;
        private UILabel lbRateReward;
        private UILabel playerpoint;
        private UIButton addFriendButton;
        private GameObject rateIcon;


        private string playerid;
        private Color bgColor;


        private string[] stateEnum = new string[]{
            "完成",
            "未完成",
            "掉线"
        };
        private string sys = "系统佣金 ";

        /// <summary>
        /// Most widgets are found by paths under "hide". The rate icon and the friend button are
        /// searched inside the "hide" object itself, and the button starts hidden.
        /// </summary>
        void Awake()
        {
            hide = GameUtility.FindDeepChild(gameObject, "hide");
            playerIcon = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/icon");
            playername = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/name");
            playerback = GameUtility.FindDeepChild<UISprite>(gameObject, "hide/bg1");
            playerexp = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/exp");
            playertime = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/time");
            playerreward = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/reward");
            lbRateReward = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/rate");
            playerpoint = GameUtility.FindDeepChild<UILabel>(gameObject, "hide/point");
            rateIcon = GameUtility.FindDeepChild(hide.gameObject, "Rate_icon").gameObject;
            addFriendButton = GameUtility.FindDeepChild<UIButton>(hide.gameObject, "AddFriendButton");
            addFriendButton.gameObject.SetActive(false);

            if (addFriendButton != null)
                UIEventListener.Get(addFriendButton.gameObject).onClick = (go) =>
                {
                    OnAddFriend();
                };

        }

        public void InitItem(RewardData rewardData, int index, int length)
        {

            hide.gameObject.SetActive(true);

            APP.AppConfig entity = APP.AppConfig.g_pInfo;

            // playerid is the logged-in user's id, not the id of the racer this row shows.
            playerid = entity.UserID;

            playerIcon.spriteName = "btn_youxinei_TX" + entity.GetRoomedRacerIcon(rewardData.nRacerIndexInRoom, rewardData.strRacerID);
            playername.text = entity.GetRoomedRacerName(rewardData.nRacerIndexInRoom, rewardData.strRacerID);
            playerexp.text = rewardData.nRewardExp.ToString();
            int rejibi = rewardData.nRewardType;
            playerreward.text = rejibi.ToString();
            if (rejibi > 0)
            {
                // The commission is the reward times 0.176471, truncated toward zero. A reward of
                // 100 gives 17.6471, which becomes 17 and is shown as "系统佣金 -17". A reward of zero
                // or less clears the label.
                lbRateReward.text = sys + "-" + (int)(rejibi * 0.176471f);
            }
            else
            {
                lbRateReward.text = string.Empty;
            }
            playerpoint.text = rewardData.nRewardBase.ToString();

            //是否显示赚头图标
            APP.ArenaItem arenaItem = entity.pCurrentRoom.GetAreanItem();
            // The rate icon is managed only in rooms with gambling enabled whose arena is not a
            // fish arena, friend match or grand prix. Otherwise the icon keeps its previous active
            // state.
            bool hasSmallFish = APP.AppConfig.g_pInfo.IsGambingEnabled && arenaItem != null && !arenaItem.IsFishArena() && !arenaItem.IsFriendPK() && !arenaItem.IsGrandPrix();
            if (hasSmallFish && null != rateIcon)
            {
                // Within those rooms, only the banker's row shows the icon.
                rateIcon.SetActive(APP.AppConfig.g_pInfo.pCurrentRoom.strBankerID == rewardData.strRacerID);
            }

            Color color = new Color();
            // The user's own row gets yellow text, and other rows get white text. Each gets a
            // different background parsed from a hex string.
            if (rewardData.strRacerID.Equals(playerid))
            {
                Color.TryParseHexString("FD970040", out color);
                playertime.color = Color.yellow;
                playername.color = Color.yellow;
                playerexp.color = Color.yellow;
                playerreward.color = Color.yellow;
                playerpoint.color = Color.yellow;
            }
            else
            {
                Color.TryParseHexString("528BDB28", out color);
                playertime.color = Color.white;
                playername.color = Color.white;
                playerexp.color = Color.white;
                playerreward.color = Color.white;
                playerpoint.color = Color.white;
            }
            playerback.color = color;

            // State 1 shows the finish time, state 2 shows the disconnected text, and any other
            // state shows the unfinished text.
            int state = entity.GetRacer_AtCurrentRoom(rewardData.strRacerID).m_nLocalState;
            switch (state)
            {
                case 1:
                    playertime.text = FormatTime(rewardData.nMillisecond / 1000f);
                    break;
                case 2:
                    playertime.text = "掉线";
                    break;
                default:
                    playertime.text = "未完成";
                    break;
            }

            if (addFriendButton != null)
            {
                addFriendButton.gameObject.SetActive(false);
            }
        }

        public void DeInitItem()
        {
            hide.gameObject.SetActive(false);
        }

        /// <summary>
        /// Splits seconds into minutes, whole seconds and milliseconds. For example, 83.5 gives 1,
        /// 23 and 500, shown as "01:23.500". Minutes of 100 or more print with more than two
        /// digits.
        /// </summary>
        string FormatTime(float t)
        {
            // NOTE: 1 分 = 60 秒 = 6万 毫秒
            int m = (int)(t / 60f);
            int s = (int)t - (m * 60);
            int ms = (int)((t - (int)t) * 1000);

            return string.Format("{0:D2}:{1:D2}.{2:D3}", m, s, ms);
        }

        void OnAddFriend()
        {
            // For an AI id no request is sent. The button is hidden and the sent message is shown.
            if (MatchedRacerInfo.IsAI(playerid))
            {
                if (addFriendButton != null)
                {
                    addFriendButton.gameObject.SetActive(false);
                }
                UIToast.Instance.SetText("好友邀请已发送！");
                return;
            }
            // When the game server accepts the request, the button is hidden and the sent message
            // is set.
            if (NetConnection.g_pInstance.AddNewFriendAtGameSrv(playerid))
            {
                if (addFriendButton != null)
                {
                    addFriendButton.gameObject.SetActive(false);
                }
                UIToast.Instance.SetText("好友邀请已发送！");
            }
            // In every non-AI case this message is set last.
            UIToast.Instance.SetText("已成功发送申请，请等待回复！");
        }
    }
}
