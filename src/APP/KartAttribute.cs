/*
 * Stores a kart's four attribute values and derives race values, display values and a combat score
 * from them. ParseByRENNOVEX fills one field per call from a table cell, so a full set needs one
 * call per property.
 */
using System;

namespace APP
{
    /// <summary>
    /// 赛车/部件的四项属性：极速，加速，操控，氮气
    /// </summary>
    public struct KartAttribute
    {
        public float fAttr_mxspeed;
        public float fAttr_accspeed;
        public float fAttr_control;
        public float fAttr_nitro;

        /// <summary>
        /// 速度换成界面显示的公里每小时；nDigits不小于0时按位数取整
        /// </summary>
        public static float ConvertMaxSpeed_Dsp(float fSpeed, int nDigits = -1)
        {
            // Multiplying by 3.6 converts metres per second to km/h, e.g. 50 gives 180.
            float fKmh = fSpeed * 3.6f;
            // An nDigits below 0, the default, skips rounding, as MaxSpeed_Dsp does.
            if (nDigits >= 0)
            {
                fKmh = (float)Math.Round(fKmh, nDigits);
            }
            return fKmh;
        }

        //比赛中使用的值
        public float MaxSpeed
        {
            get { return fAttr_mxspeed; }
        }

        public float AcclSpeed
        {
            get { return fAttr_accspeed; }
        }

        public float TurnSpeed
        {
            // The race turn value is the control stat divided by 100, e.g. 250 gives 2.5.
            get { return fAttr_control / 100f; }
        }

        //界面显示的值
        public float MaxSpeed_Dsp
        {
            get { return ConvertMaxSpeed_Dsp(fAttr_mxspeed); }
        }

        public float AcclSpeed_Dsp
        {
            get { return fAttr_accspeed; }
        }

        public float TurnSpeed_Dsp
        {
            get { return fAttr_control; }
        }

        public float RushSpeed_Dsp
        {
            get { return fAttr_nitro; }
        }

        /// <summary>
        /// 战斗力
        /// </summary>
        public int CalcCompetition()
        {
            // Weights speed and acceleration by 40 and control and nitro by 10, then truncates
            // toward zero, e.g. 30, 20, 50, 10 gives 1200 + 800 + 500 + 100 = 2600.
            return (int)(fAttr_mxspeed * 40 + fAttr_accspeed * 40 + fAttr_control * 10 + fAttr_nitro * 10);
        }

        /// <summary>
        /// carnew表：strPropertyId为属性编号（1极速，2加速，3操控，4氮气），
        /// strValues为该属性各级的值（','分隔），取第一个作为基础值
        /// </summary>
        public void ParseByRENNOVEX(string strPropertyId, string strValues)
        {
            // Only the first comma-separated value is used; an unknown property id leaves every
            // field unchanged.
            float fValue = float.Parse(strValues.Split(CfgStrSeparator.g_strComma)[0]);
            switch (int.Parse(strPropertyId))
            {
                case 1:
                    fAttr_mxspeed = fValue;
                    break;
                case 2:
                    fAttr_accspeed = fValue;
                    break;
                case 3:
                    fAttr_control = fValue;
                    break;
                case 4:
                    fAttr_nitro = fValue;
                    break;
            }
        }
    }
}
