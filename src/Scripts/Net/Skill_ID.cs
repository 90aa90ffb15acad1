
/// <summary>
/// SkillInfo.nSkillID 的取值
/// </summary>
public enum Skill_ID
{
    Skill_Rocket = 0,
    Skill_Shield = 1,
    Skill_Fog = 2,
    Skill_Change = 4,
}
