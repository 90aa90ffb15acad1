/*
 * Holds the shared separator arrays used to split table cells, and ParseIntLst, which turns a
 * '#'-separated cell into ints.
 */
namespace APP
{
    /// <summary>
    /// 配置表单元格内的分隔符：'#'分组，','分项
    /// </summary>
    public static class CfgStrSeparator
    {
        public static readonly char[] g_strComma = new char[] { ',' };
        public static readonly char[] g_strHash = new char[] { '#' };

        /// <summary>
        /// 配置表单元格"n#n#n"
        /// </summary>
        internal static int[] ParseIntLst(string strCell)
        {
            // Null and empty cells give an empty array. Example: "3#7#12" gives [3,7,12], and any
            // piece that is not a number throws from int.Parse.
            if (string.IsNullOrEmpty(strCell))
            {
                return new int[0];
            }
            return System.Array.ConvertAll(strCell.Split(g_strHash), int.Parse);
        }
    }
}
