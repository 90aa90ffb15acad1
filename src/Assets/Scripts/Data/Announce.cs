/*
 * Holds one announcement record: a numeric type, a title and content text.
 */
using UnityEngine;

public class Announce
{
    public int type;
    public string title;
    public string content;
}
