/// <summary>
/// 比赛中技能按钮的技能（技能 2 为加速，4 为龙卷风）
/// </summary>
public enum SkillType
{
    None,
    Speed,
    Storm,
    Hurrican,
}
