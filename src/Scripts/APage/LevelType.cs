/// <summary>A kart's or part's class, as the tables' Class column names it.</summary>
public enum LevelType
{
    S,
    A,
    B,
    C,
    D,
}
