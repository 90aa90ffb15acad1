/*
 * Masks a fixed list of words in text, matching without regard to case. Each word is replaced by
 * as many asterisks as it has characters; for example, a two-character word becomes "**".
 */
using System;

/// <summary>
/// 敏感字过滤：昵称和聊天内容发往服务器前，把敏感词换成同样长度的 *
/// </summary>
public static class MinGanZi
{
    private static readonly string[] m_pWords = { "外挂", "代练", "赌博", "色情", "法轮" };

    public static string censorString(string strText)
    {
        // Null or empty input comes back unchanged.
        if (string.IsNullOrEmpty(strText))
            return strText;

        foreach (string strWord in m_pWords)
        {
            if (strText.IndexOf(strWord, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                strText = strText.Replace(strWord, new string('*', strWord.Length), StringComparison.OrdinalIgnoreCase);
            }
        }
        return strText;
    }
}
