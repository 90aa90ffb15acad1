/// <summary>
/// 赛车上的部件槽（0..3，即部件小类减一）；只列出界面用到的名字
/// </summary>
public enum ComponentType
{
    engine = 0,
}
