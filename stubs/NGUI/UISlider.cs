// Replaces the NGUI plug-in (UISlider): a progress bar; this game's copy of NGUI gave it a label to show the value in.
using UnityEngine;

public class UISlider : UIProgressBar
{
    public UILabel label;
}
