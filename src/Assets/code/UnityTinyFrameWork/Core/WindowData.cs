namespace TinyFrameWork
{
    /// <summary>How a window is shown: its type, show mode and collider mode.</summary>
    public class WindowData
    {
        /// <summary>
        /// Defaults: a normal window that hides nothing and blocks no taps; subclasses change them
        /// in InitWindowData.
        /// </summary>
        public UIWindowType windowType = UIWindowType.Normal;
        public UIWindowShowMode showMode = UIWindowShowMode.DoNothing;
        public UIWindowColliderMode colliderMode = UIWindowColliderMode.None;
    }
}
