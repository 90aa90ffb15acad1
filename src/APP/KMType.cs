namespace APP
{
    /// <summary>
    /// 物品大类，取值同时是界面更新标记的位（见AppConfig的nUpdateFlg）
    /// </summary>
    public enum KMType
    {
        KartPrint = 2,      //赛车图纸
        Partment = 4,       //零件
        Component = 8,      //部件
        Kart = 16,          //赛车
        SkillPrint = 32,    //技能书
        Money = 64,         //货币
    }
}
