// Replaces the NGUI plug-in (UIProgressBar): a bar that shows a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] protected float mValue = 1f;

    public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
