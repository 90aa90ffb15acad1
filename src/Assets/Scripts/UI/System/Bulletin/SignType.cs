/// <summary>The kinds of sign-in.</summary>
public enum SignType
{
    DailySign,
    NewerSign,
    ContinueSign,
}
