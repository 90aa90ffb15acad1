/*
 * Drives the grand-prix reward window. At setup it caches child widgets, wires button clicks,
 * subscribes to network UI updates, and fills a ticket count and a ranking grid from two
 * asynchronous leaderboard queries. A claim starts at the get-reward button, which opens a panel;
 * that panel's claim button asks the server for the next grand-prix step. The reply arrives in the
 * network handler, which stores it in pReward and opens the shared reward window. When that window
 * hides, its callback reopens this window and rechecks whether the get-reward button stays
 * visible.
 */
using System;
using System.Collections.Generic;
using APP;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIRewardGame : UIBaseWindow
    {
        private UILabel myTicketLabel;
        private UILabel myRankLabel;
        private UIGrid rewardRankGrid;
        private UIButton joinButton;
        private UILabel ruleLabel;
        private UIButton getRewardButton;
        /// <summary>
        /// Set in Init so other code can reach the live window through Instance; it stays null
        /// until the window has been initialized.
        /// </summary>
        private static UIRewardGame instance;
        /// <summary>
        /// Last grand-prix reward received from the server; RewardWindowHideAction reads it again
        /// to find the following tier.
        /// </summary>
        private GrandPrixReward pReward = null;
        private GameObject curRewardObj;
        private UIButton curGetRewardButton;
        private UIButton closeButton;

        public static UIRewardGame Instance
        {
            get { return UIRewardGame.instance; }
        }

        /// <summary>
        /// 打开窗口
        /// </summary>
        public override void ShowWindow()
        {
            base.gameObject.SetActive(true);
            Core.PlayAlphaAnimation(transform.gameObject);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        public override void HideWindow(Action action = null)
        {
            // Hides the arena window as well before the base close runs.
            UIManager.GetInstance().HideWindow(WindowID.WindowID_Arena);
            base.HideWindow(action);
        }


        /// <summary>
        /// 初始化窗口
        /// </summary>
        public override void InitWindowOnAwake()
        {
            this.windowID = WindowID.WindowID_RewardGame;
            base.InitWindowOnAwake();
            this.windowData.showMode = UIWindowShowMode.HideOther;
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.colliderMode = UIWindowColliderMode.Normal;

           // All widget lookups and event wiring happen once here on awake, not on each
           // ShowWindow.
           this.Init();
        }
		private void Init()
		{
			instance = this;
			myTicketLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "MyTicket");
			myRankLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "MyRankLabel");
			rewardRankGrid = GameUtility.FindDeepChild<UIGrid>(this.gameObject, "RewardGrid");
			joinButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "JoinButton");
			getRewardButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "GetRewardButton");
			// The panel and its two buttons are found by path under GetBigRewardObj; GetReward and
			// CloseButton toggle the panel.
			curRewardObj = GameUtility.FindDeepChild(this.gameObject, "GetBigRewardObj").gameObject;

			curGetRewardButton = GameUtility.FindDeepChild<UIButton>(this.gameObject, "GetBigRewardObj/CurGetRewardButton");
			UIEventListener.Get(curGetRewardButton.gameObject).onClick= delegate(GameObject go)
			{
				this.CurGetReward();
			};
			closeButton= GameUtility.FindDeepChild<UIButton>(this.gameObject, "GetBigRewardObj/CloseButton");
			UIEventListener.Get(closeButton.gameObject).onClick= delegate(GameObject go)
			{
				this.CloseButton();
			};

			// Reward claims complete asynchronously: the server reply is delivered through this
			// event to g_pInstance_onNetUpdateUI.
			NetConnection.g_pInstance.onNetUpdateUI += g_pInstance_onNetUpdateUI;

			// Initial visibility follows TipGrandPrixFetchLst alone; RewardWindowHideAction
			// applies the same test plus a next-tier check.
			if (AppConfig.g_pInfo.TipGrandPrixFetchLst())
			{
				getRewardButton.gameObject.SetActive(true);
			}
			else
			{
				getRewardButton.gameObject.SetActive(false);
			}

			UIEventListener.Get(joinButton.gameObject).onClick = delegate(GameObject go)
			{
				this.JoinRewardGame();
			};

			UIEventListener.Get(getRewardButton.gameObject).onClick = delegate(GameObject go)
			{
				this.GetReward();
			};
			ruleLabel = GameUtility.FindDeepChild<UILabel>(this.gameObject, "RuleDescript");

			// On an error message or a null record the callback returns and the ticket label keeps
			// its prefab text; the count shown comes from the grand-prix config, not from pRecord.
			AppConfig.g_pInfo.GetTopLstPlayer_Match1(delegate(TopLstRecord pRecord, string strErrMsg)
				{
					if (!string.IsNullOrEmpty(strErrMsg)
						|| pRecord == null)
					{
						return;
					}

					//显示自身奖券信息
					myTicketLabel.text = AppConfig.g_pInfo.m_pGPrixConfig.GetTickCnt().ToString();
				});


			// Each returned record becomes a row instance parented to the grid, with the loop
			// index appended to the clone name so row names differ.
			AppConfig.g_pInfo.GetTopLst_Match1(1, 10, delegate(List<TopLstRecord> lstResult, string strErrMsg)
				{
					if (!string.IsNullOrEmpty(strErrMsg)
						|| lstResult == null)
					{
						return;
					}

					//显示排名列表
					for (int i = 0; i < lstResult.Count; i++)
					{
						//实例化
						GameObject go = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("NewUIRewardGameRankItem", "UINew/Prefab")) as GameObject;
						go.transform.parent = rewardRankGrid.transform;
						go.transform.localScale = Vector3.one;
						go.name = go.name + i;
						go.GetComponent<UIRewardGameItem>().InitItem(lstResult[i].nRank, lstResult[i].strNickName, lstResult[i].strRegion, lstResult[i].nScore);
					}

					//显示自身排名
					for (int i = 0; i < lstResult.Count; i++)
					{
						// The scan stops at the first record whose user ID matches, and each
						// non-matching record before it sets the off-list text, so the label ends
						// as either the player's rank or that text; an empty list leaves it
						// unchanged.
						if (lstResult[i].strUserID.Equals(AppConfig.g_pInfo.UserID))
						{
							myRankLabel.text = lstResult[i].nRank.ToString();
							break;
						}
						else
						{
							myRankLabel.text = "榜外";
						}
					}
					// Grid layout runs once, after all rows are added.
					rewardRankGrid.Reposition();
				});

		}
        //接收当前奖励的相关网络数据，根据UI显示出来
        private void g_pInstance_onNetUpdateUI(object sender, bool bOk, NetUpdateUICmd cmd, int nFlg, object pData)
        {
            // Only a successful grand-prix reward reply with data is handled; other commands on
            // the shared event are ignored.
            if (cmd== NetUpdateUICmd.Cmd_FetchGrandPrixReward_Obj
                && bOk
                && pData != null)
            {
                pReward = pData as GrandPrixReward;

                GrandPrixReward pPartReward = AppConfig.g_pInfo.m_pGPrixConfig.FindNextReward(pReward);

                // The reward window opens even when no next tier exists, but it is filled and
                // given the hide callback only when FindNextReward returns one.
                UIReward win = UIManager.GetInstance().ShowWindow(WindowID.WindowID_Reward) as UIReward;
                if (pPartReward != null)
                {
                    //为UI传值
                    win.InitBigRewardGameData(pReward.pRewards, pReward.nMinTicketCnt, pPartReward.nMinTicketCnt);
                    
                    //注册回调
                    win.RegisterHideAction(RewardWindowHideAction);
                }
            }
        }
        #region Button
        //参加比赛
        private void JoinRewardGame()
        {
            // The last arena item is used, so the array must be non-empty.
            ArenaItem pArenaItem = AppConfig.g_pInfo.GetArenaItems()[AppConfig.g_pInfo.GetArenaItems().Length - 1];
            NetConnection.g_pInstance.MatchRoom(pArenaItem);
            //打开匹配窗口
            UIMatching uiMathc = (UIMatching)UIManager.GetInstance().ShowWindow(WindowID.WindowID_Matching);
            uiMathc.Init(pArenaItem, false);
            //------------------talkingData统计---------------------
            Dictionary<string, object> createDic = new Dictionary<string, object>();
            // This evaluates left to right as (Length - 1) followed by string concatenation: with
            // 4 arena items it records "3", the same index used above.
            createDic.Add("RoomIndex", AppConfig.g_pInfo.GetArenaItems().Length - 1 + "");
            createDic.Add("PlayerGrade", AppConfig.g_pInfo.PlayerLevel + "");
            TalkingDataGA.OnEvent("StartMatch", createDic);
        }

        //获取奖励
        private void GetReward()
        {
            // Only reveals the claim panel; CurGetReward sends the server request.
            curRewardObj.gameObject.SetActive(true);
        }

        //关闭按钮
        private void CloseButton()
        {
            curRewardObj.gameObject.SetActive(false);
        }

        //领取当前物品按钮
        private void CurGetReward()
        {
            // No local state changes here; the result comes back through
            // g_pInstance_onNetUpdateUI.
            NetConnection.g_pInstance.FetchGrandPrix_StepByStep();
        }

        //奖励弹框的回调，重新显示本窗口
        private void RewardWindowHideAction()
        {
            // Reopens this window, then hides the get-reward button once fetching is no longer
            // flagged or no tier follows the last received reward.
            UIManager.GetInstance().ShowWindow(WindowID.WindowID_RewardGame);
            GrandPrixReward pPartReward = AppConfig.g_pInfo.m_pGPrixConfig.FindNextReward(pReward);
            if (AppConfig.g_pInfo.TipGrandPrixFetchLst() && pPartReward != null)
            {
                getRewardButton.gameObject.SetActive(true);
            }
            else
            {
                getRewardButton.gameObject.SetActive(false);
            }                                
        }
        #endregion
    }
}
