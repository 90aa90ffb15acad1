/// <summary>The mission window's pages.</summary>
public enum MissionType
{
    Daily,
    Achievement,
    Activity,
}
