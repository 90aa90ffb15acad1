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

//比赛界面的 NitroViewer、UITeachInGame 与 ThirdCameraRig 引用了这个命名空间，但不用其中任何东西
namespace GameLogic { }
