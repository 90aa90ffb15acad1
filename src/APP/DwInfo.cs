/*
 * Reads every row of the MatchingRule table into a list of DwInfo in file order. id and
 * TotalIntegral are parsed as ints, and the name, sprite and race type are kept as strings.
 */
using System.Collections.Generic;

namespace APP
{
    /// <summary>
    /// MatchingRule表的一行：排位赛的段位
    /// raceType为c5_1xinxiu/c5_2jingying/c5_3zhizun/c5_4tuhao，id在各类中依次为1..31，32..62，63..93，94..
    /// </summary>
    public class DwInfo
    {
        public int id;
        public string dwName;
        public int totalIntegral;
        public string dwSpriteName;
        public string raceType;

        public static List<DwInfo> Parse(GameDataTableParser p, int nLine)
        {
            // The list is presized to nLine and gets one entry per row, so index i matches row i.
            // A missing or non-numeric id or TotalIntegral cell throws from int.Parse.
            List<DwInfo> lst = new List<DwInfo>(nLine);
            for (int i = 0; i < nLine; i++)
            {
                DwInfo pInfo = new DwInfo();
                pInfo.id = int.Parse(p.getItem("id", i));
                pInfo.dwName = p.getItem("DwName", i);
                pInfo.totalIntegral = int.Parse(p.getItem("TotalIntegral", i));
                pInfo.dwSpriteName = p.getItem("SpriteName", i);
                pInfo.raceType = p.getItem("RaceType", i);
                lst.Add(pInfo);
            }
            return lst;
        }
    }
}
