namespace Common
{
    /// <summary>
    /// 引导配置：Id 为引导语音（AudioManager 的 npc 语音编号）
    /// </summary>
    public static class TgcConfig
    {
        public enum Id
        {
            PLAYER_AD_4 = 7,    //新手广告引导的第四段语音
        }
    }
}
