/// <summary>
/// 换挡结果：数值同换挡消息的状态号
/// </summary>
public enum ChangeSportEvent
{
    Perfect = 1,    //完美
    early = 2,      //过早（失败）
    late = 3,       //过晚
}
