using LitJson;

/// <summary>Reads a member of a JSON object, null when it is not there.</summary>
public static class JsonDataExtension
{
    public static JsonData TryGetDict(this JsonData pData, string strKey)
    {
        return pData == null ? null : pData[strKey];
    }
}
