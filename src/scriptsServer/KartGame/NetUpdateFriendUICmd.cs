
/// <summary>
/// NetConnection.onUpdateFriendUI 的命令：名字后缀为两个附带参数的类型
/// </summary>
public enum NetUpdateFriendUICmd
{
    /// <summary>
    /// Values count up from 0 in declaration order: this member is 0 and
    /// Cmd_ResetMyFriendData_null_null is 17. Inserting a member in the middle renumbers every
    /// member after it.
    /// </summary>
    Cmd_UpdateFriendSendMessage_obj_str,
    Cmd_UpdateFriendChatHistroyInitalized_null_null,
    Cmd_UpdateFriendLst_null_null,
    Cmd_UpdateFriendAcceptPK_bool_strOrNull,
    Cmd_UpdateFriendInviteMePK_null_obj,
    Cmd_UpdateFriendLeaveRoom_str_str,
    Cmd_UpdateFriendSearch_bool_objOrStr,
    Cmd_UpdateFriendAddRequest_bool_str,
    Cmd_UpdateFriendEmailLst_null_null,
    Cmd_UpdateFriendAddResult_bool_strOrNull,
    Cmd_UpdateFriendRecvMessage_null_null,
    Cmd_UpdateFriendUnlockKartClr_obj_strOrNull,
    Cmd_UpdateFriendResetKartClr_obj_strOrNull,
    Cmd_UpdateFriendPostFlower_obj_strOrNull,
    Cmd_UpdateFriendUnlockUserIcon_obj_str,
    Cmd_UpdateFriendNearPlayer_int_int,
    Cmd_UpdateFriendInterestPlayer_int_int,
    Cmd_ResetMyFriendData_null_null,
    // 好友列表刷新（UIFriendList、UIChat 用此二名）
    Cmd_UpdateFriendList = Cmd_UpdateFriendLst_null_null,
    Cmd_UpdateFriendInfo_obj_null = Cmd_UpdateFriendLst_null_null,
}
