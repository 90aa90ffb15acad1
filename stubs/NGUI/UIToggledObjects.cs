// Replaces the NGUI plug-in (UIToggledObjects): on a toggle (a tab), shows its objects (the tab's page) while the
// toggle is on and hides them while it is off; a toggle's onChange calls Toggle.
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
    public List<GameObject> activate = new List<GameObject>();

    public void Toggle()
    {
        foreach (GameObject go in activate)
            go.SetActive(UIToggle.current.value);
    }
}
