namespace TinyFrameWork
{
    /// <summary>What a caller asks of one showing of a window.</summary>
    public class ShowWindowData
    {
        /// <summary>
        /// When set, UIManager.ShowWindow calls the window's ResetWindow before showing it.
        /// </summary>
        public bool forceResetWindow;
    }
}
