// Replaces the NGUI plug-in (BetterList): NGUI's growing list, as NGUIText fills it.
using System.Collections.Generic;

public class BetterList<T>
{
    readonly List<T> m_list = new List<T>();

    /// <summary>
    /// Read-only here, while NGUI's BetterList indexer can also set.
    /// </summary>
    public T this[int i] { get { return m_list[i]; } }
    public void Add(T item) { m_list.Add(item); }
}
