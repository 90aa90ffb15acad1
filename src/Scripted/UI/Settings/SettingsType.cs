/// <summary>Which text the agreement/help window shows.</summary>
public enum SettingsType
{
    Protocol,
    Help,
    About,
    GetJinhua,
}
