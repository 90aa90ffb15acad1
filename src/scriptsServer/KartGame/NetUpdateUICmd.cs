
/// <summary>
/// NetConnection.onNetUpdateUI 的命令：名字后缀为附带数据的类型
/// </summary>
public enum NetUpdateUICmd
{
    /// <summary>
    /// No member sets a value, so each counts up from 0 by position: this one is 0 and
    /// Cmd_OnLineGetReward is 24; inserting or reordering members renumbers every one after it.
    /// </summary>
    Cmd_AssembleKart_Kart,
    /// <summary>
    /// This one, Cmd_DestroyMaterial, Cmd_TimeGiveGold and Cmd_OnLineGetReward carry no suffix, so
    /// their names state no data type.
    /// </summary>
    Cmd_UpgradeMaterial,
    Cmd_DestroyMaterial,
    Cmd_ExpandStore_Cnt,
    Cmd_UnlockKart_Kart,
    Cmd_BuyKart_Kart,
    Cmd_EnhanceKart_Kart,
    Cmd_UpgradeSkill_Obj,
    Cmd_SetCurrentSkill_Obj,
    Cmd_ResetUserInfo_Flg,
    Cmd_FetchEmlReward_Eml,
    Cmd_UpdateChanging_null,
    Cmd_SignReward_Obj,
    Cmd_CouponCode_StrOrIdPair,
    Cmd_LotteryBought_Obj,
    Cmd_FetchTaskReward_Obj,
    Cmd_ResetTaskArchivementLst_null,
    Cmd_RandomNickName_Str,
    Cmd_AdviceMessage_Flg,
    Cmd_UpdateChargeItem_Obj,
    Cmd_FetchGrandPrixReward_Obj,
    Cmd_ResetFreeAudioTalkCnt_null,
    Cmd_WheelFortuneSpinResult_ObjOrStr,
    Cmd_TimeGiveGold,
    Cmd_OnLineGetReward,
}
