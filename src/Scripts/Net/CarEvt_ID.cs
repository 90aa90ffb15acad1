
/// <summary>
/// 带内容的 RacingMsg 状态号
/// </summary>
public enum CarEvt_ID
{
    evt_ID_Crashed = 5,
    evt_ID_Skill = 8,
}
