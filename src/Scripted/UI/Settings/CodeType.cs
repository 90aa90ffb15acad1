/// <summary>What the code window asks for: an exchange code, a new nickname or feedback.</summary>
public enum CodeType
{
    Code,
    Nick,
    Feedback,
}
