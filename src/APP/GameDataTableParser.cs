/*
 * Loads a tab-separated UTF-8 table into memory. The first non-empty line becomes a map from
 * column name to index, and every later non-empty line is kept as a row of cells. getItem then
 * reads a cell by column name and zero-based row index. ReadTableFromBytes clears the previous
 * contents first, so one parser can be reused for table after table.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 配置表读取：制表符分隔的文本，第一行是列名，其后每行一条记录
/// </summary>
public class GameDataTableParser : IDisposable
{
    private Dictionary<string, int> m_dictColumn = new Dictionary<string, int>();
    private List<string[]> m_lstRows = new List<string[]>();

    public GameDataTableParser()
    {
    }

    /// <summary>
    /// 读入整张表；nLine 为记录行数（不含列名行），nCol 为列数。bFlg 调用处一律为 false（明文表）
    /// </summary>
    public bool ReadTableFromBytes(byte[] pData, out int nLine, out int nCol, bool bFlg)
    {
        nLine = 0;
        nCol = 0;
        m_dictColumn.Clear();
        m_lstRows.Clear();
        if (pData == null)
            return false;

        // A UTF-8 byte order mark is skipped when present, so it does not end up in the first
        // column name.
        int nSkip = (pData.Length >= 3 && pData[0] == 0xEF && pData[1] == 0xBB && pData[2] == 0xBF) ? 3 : 0;
        string[] pLines = Encoding.UTF8.GetString(pData, nSkip, pData.Length - nSkip).Split('\n');
        for (int i = 0; i < pLines.Length; i++)
        {
            // Trimming '\r' handles CRLF line endings; blank lines are skipped and do not count as
            // rows.
            string strLine = pLines[i].TrimEnd('\r');
            if (strLine.Length == 0)
                continue;

            string[] pCells = strLine.Split('\t');
            if (m_dictColumn.Count == 0)
            {
                for (int c = 0; c < pCells.Length; c++)
                    m_dictColumn[pCells[c].Trim()] = c;
                nCol = pCells.Length;
            }
            else
            {
                m_lstRows.Add(pCells);
            }
        }
        nLine = m_lstRows.Count;
        // Returns false when there is no data or no non-empty line; a header with no rows still
        // returns true, with nLine 0.
        return nCol > 0;
    }

    /// <summary>
    /// 第 nRow 条记录（从 0 起）的 strColumn 列；没有该列时为 null
    /// </summary>
    public string getItem(string strColumn, int nRow)
    {
        int nIndex;
        // An unknown column gives null. Numeric parsers that pass the value to int.Parse throw on
        // that null.
        if (!m_dictColumn.TryGetValue(strColumn, out nIndex))
            return null;
        string[] pCells = m_lstRows[nRow];
        // A row shorter than the header gives an empty string for its missing trailing cells; a
        // row index out of range throws from the list above.
        return nIndex < pCells.Length ? pCells[nIndex] : string.Empty;
    }

    public void Dispose()
    {
        m_dictColumn.Clear();
        m_lstRows.Clear();
    }
}
