/// <summary>The newbie guide: whether a guide step runs now, and the guide flags the server keeps (by number).</summary>
public static class FishGuideFlg
{
    public static bool isDoGuide;

    public const int PANZHUANG_PERSON_OK = 1;
    public const int SSCC_PERSON_OK = 2;
    public const int AD_END = 3;
}
