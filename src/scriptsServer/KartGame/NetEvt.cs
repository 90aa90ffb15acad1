
// NetConnection 的事件委托（主线程派发协议时触发）

public delegate void NetEvt_OnUserLogin(object sender, string strUserName, string strUserId, string strState);
public delegate void NetEvt_JoinSuccessUpdate(string strRoomId, int nRacerCnt, bool bStarted);
public delegate void NetEvt_CancelMatch(bool bCanceled);
public delegate void NetEvt_EndMatch();
public delegate void NetEvt_FetchMatchRecord(int nCount, string[] pMatchIds, int[] pRecords);
public delegate void NetEvt_TourMatchUnlock(int nMatchId, string strMatchName, bool bUnlocked);
public delegate void NetEvt_LoadGameScene(object sender, bool bOK, int nLoadMpID, int nItemID);
public delegate void NetEvt_OnSceneLoadingSynced(object sender, string strRacerId, int nPercent);
public delegate void NetEvt_RacerGoGoGo(object sender);
public delegate void NetEvt_OnUpdateRacersInfo(string strRacerID, ref NetRacerData pData);
public delegate void NetEvt_OnUpdateRacersInfo2(string strRacerID, ref RacingMsg pData);
public delegate void NetEvt_OnItemContacted(object sender, long nUUID, int nRacerIndex);
public delegate void NetEvt_OnMatchEnd(string strRoomId, int nRound, string strMatchId, string[] pRacerIds, bool bEnd);
public delegate void NetEvt_OnRacerCompleted(string strRacerID, int nMillisecond);
public delegate void NetEvt_UpdateUI(object sender, bool bSuccess, NetUpdateUICmd nCmd, int nFlg, object pData);
public delegate void NetEvt_PlayerChat(object sender, string strSender, int nType, int nIcon, object pContent);
public delegate void NetEvt_UpdateAnnounce(string strAnnounce);
public delegate void NetEvt_ConnectionLost(int nSrvIndex, bool bActive);
public delegate void NetEvt_RacerOffline(string strRacerId, string strReason);
public delegate void NetEvt_OnMatchCanceled(object sender, string strMsg);
public delegate void NetEvt_InsufficientBalance(object sender, string strTitle, int nItemId, int nItemCnt, string strContent, int nFromType);
public delegate void NetEvt_RacerBidding(string strBankerId, int nBidValue);
public delegate void NetEvt_UpdateFriendUI(object sender, NetUpdateFriendUICmd nCmd, object pObj1, object pObj2);
public delegate void NetEvt_UpdateStakeEndTime(int nEndTime);
public delegate void NetEvt_UpdateGuideStep(bool bIsGuideBack);
public delegate void NetEvt_CoverUpdate(bool bShow, int nValue);
public delegate void NetEvt_EnterCondition(bool bEnterable, string strMsg, int nValue);
public delegate void NetEvt_UpgradePlayerMessage(int nGrowPoint);
public delegate void NetEvt_GetRechargeReward(bool bSuccess, int nRewardId);
public delegate void NetEvt_UpdateRechargeReward();
public delegate void NetEvt_UpdateFirstPackage(bool bBought);
