namespace TinyFrameWork
{
    /// <summary>Normal windows take the screen (one at a time with HideOther); PopUp windows show over them.</summary>
    public enum UIWindowType
    {
        /// <summary>
        /// Only Normal windows set curWindowID and get hidden when another window hides the others.
        /// </summary>
        Normal,
        PopUp,
    }

    /// <summary>What showing a window does to the others: nothing, hide them and remember them for ReturnWindow, or hide them for good.</summary>
    public enum UIWindowShowMode
    {
        DoNothing,
        HideOther,
        NoNeedBack,
    }

    /// <summary>Whether a collider (and a dark background) behind the window stops taps on what is under it.</summary>
    public enum UIWindowColliderMode
    {
        None,
        Normal,
        /// <summary>
        /// WithBg also adds a half-transparent black sprite under the collider.
        /// </summary>
        WithBg,
    }
}
