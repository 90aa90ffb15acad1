/*
 * Serializable settings struct. NewWithDefault turns music, sound effects and vibration on (2|4|8
 * = 14), leaves bit 16 clear and selects the first kart.
 */
using System;

namespace APP
{
    /// <summary>
    /// 本地设置，BinaryFormatter存为setting.bytes
    /// nSysSetting的位：2音乐，4音效，8震动，16操控方式
    /// </summary>
    [Serializable]
    public struct AppSettingDt
    {
        public int nSysSetting;
        public int nSelectedKartIndex;

        public static AppSettingDt NewWithDefault()
        {
            AppSettingDt dt = new AppSettingDt();
            dt.nSysSetting = 2 | 4 | 8;
            dt.nSelectedKartIndex = 0;
            return dt;
        }
    }
}
