namespace TinyFrameWork
{
    /// <summary>A window that animates its showing and hiding.</summary>
    public interface IWindowAnimation
    {
        /// <summary>
        /// Each takes the NGUI callback the caller hands in along with the animation.
        /// </summary>
        void EnterAnimation(EventDelegate.Callback onComplete);
        void QuitAnimation(EventDelegate.Callback onComplete);
        void ResetAnimation();
    }
}
