// Replaces the NGUI plug-in (UIRoot): the top of a UI hierarchy; list holds the active roots.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}
