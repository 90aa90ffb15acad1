
/// <summary>
/// 按条件选择的协议号（其余协议号在调用处直接写数字；应答号 = 请求号 + 1）
/// </summary>
public static class CodeProtocol16P
{
    // 大厅聊天，服务器以 11003 广播
    public const short c2SClientTalk = 11002;
    // 比赛中聊天（游戏服），服务器以 2031 转发
    public const short c2sFriendMessage_f = 2030;
    // 接受/拒绝好友 PK 邀请，应答 11074
    public const short AcceptInvitePK_f = 11073;
    // 处理好友申请邮件，应答 11081
    public const short HandleFriendEmail_F = 11080;
}
