/*
 * Parses one IDSummary row into name, description and resource id strings, and returns the row's
 * integer id through nID so the caller can key the entry by it.
 */
namespace APP
{
    /// <summary>
    /// IDSummary表的一行：id对应的名称、描述和图标资源
    /// </summary>
    public class ResInfo
    {
        public string strName;
        public string strDescription;
        public string strResID;

        public static ResInfo Parse(GameDataTableParser p, int nRow, out int nID)
        {
            nID = int.Parse(p.getItem("id", nRow));
            ResInfo pInfo = new ResInfo();
            pInfo.strName = p.getItem("Name", nRow);
            pInfo.strDescription = p.getItem("Description", nRow);
            pInfo.strResID = p.getItem("ResID", nRow);
            return pInfo;
        }
    }
}
