/// <summary>A kart's or part's class to show: its name, its level text and its class.</summary>
public class Level : Item
{
    public string levelLabel;
    public LevelType levelType;
}
