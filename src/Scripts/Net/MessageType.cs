
/// <summary>
/// 聊天消息类型（收到时 0 为文字）
/// </summary>
public static class MessageType
{
    public const int MessageType_Audio = 1;
    public const int MessageType_ShortText = 2;
}
