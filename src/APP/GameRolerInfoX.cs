using Newtonsoft.Json;

namespace APP
{
    /// <summary>
    /// 登录后交给SDK的角色信息；非ASCII字符以\uXXXX写出
    /// </summary>
    public class GameRolerInfoX
    {
        public string Role_Id;
        public string Role_Name;
        public int Role_Grade;

        public string ToJsonString()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // Without this, non-ASCII characters in the role name would be written as they are.
            settings.StringEscapeHandling = StringEscapeHandling.EscapeNonAscii;
            return JsonConvert.SerializeObject(this, settings);
        }
    }
}
