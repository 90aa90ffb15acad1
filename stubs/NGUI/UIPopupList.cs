// Replaces the NGUI plug-in (UIPopupList): a drop-down list; value is the chosen item.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    [SerializeField] string mSelectedItem;

    public string value { get { return mSelectedItem; } set { mSelectedItem = value; } }
}
