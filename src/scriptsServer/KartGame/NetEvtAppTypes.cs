/*
 * Delegates for match results, kart upgrades and prize awards. The prize box is passed by
 * reference, so a handler can change it.
 */
using APP;

// NetConnection 的事件委托：参数为随 AppConfig 一起进入编译的类型

public delegate void NetEvt_OnRoomMatched(object sender, MatchedRoomInfo pRoomInfo, string strErrMsg, int nState);
public delegate void NetEvt_UpgradeCarAttribute(int nResult, KartInfo pKart);
public delegate void NetEvt_UpgradeCarStair(int nResult, KartInfo pKart);
public delegate void NetEvt_OnAwardPrizes(ref TreasureBox pBox);
