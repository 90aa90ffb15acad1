/*
 * Passes the parser and row to ParentTableData and adds nothing of its own.
 */
namespace APP
{
    /// <summary>
    /// ActivityMatch表的一行：幸运赛
    /// </summary>
    public class ActivityMatchData : ParentTableData
    {
        public ActivityMatchData(GameDataTableParser p, int nRow)
            : base(p, nRow)
        {
        }
    }
}
