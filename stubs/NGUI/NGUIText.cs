// Replaces the NGUI plug-in (NGUIText): text helpers. There are no glyphs here, so a character is fontSize wide when
// it is a wide (CJK) one and half that otherwise, and a line is fontSize high.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Left, Center, Right }

    const int fontSize = 16;
    static readonly Regex s_symbol = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bius]|/?sub|/?sup|/?c|url=[^\]]*|/url)\]");

    public static Font dynamicFont;
    public static Alignment alignment = Alignment.Left;

    /// <summary>The text without its markup: colours ([rrggbb], [-]), styles ([b], [i], [u], [s], [sub], [sup], [c]) and links.</summary>
    public static string StripSymbols(string text)
    {
        return text == null ? null : s_symbol.Replace(text, "");
    }

    static float Advance(char c) { return c >= 0x2E80 ? fontSize : fontSize * 0.5f; }

    /// <summary>For each printed character: two corners (top-left, bottom-right) in verts and its index in indices.
    /// Lines go down from y = 0 and are placed by alignment within the widest line.</summary>
    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
        string[] lines = text.Split('\n');
        float widest = 0f;
        foreach (string line in lines)
        {
            float w = 0f;
            foreach (char c in line) w += Advance(c);
            widest = Mathf.Max(widest, w);
        }
        int index = 0;
        for (int l = 0; l < lines.Length; l++)
        {
            float w = 0f;
            foreach (char c in lines[l]) w += Advance(c);
            float x = alignment == Alignment.Right ? widest - w : alignment == Alignment.Center ? (widest - w) * 0.5f : 0f;
            float y = -l * fontSize;
            // Markup such as colour tags gets positions here like any text, while NGUI skips it
            // when encoding is on.
            foreach (char c in lines[l])
            {
                verts.Add(new Vector3(x, y));
                x += Advance(c);
                verts.Add(new Vector3(x, y - fontSize));
                indices.Add(index++);
            }
            index++;
        }
    }
}
