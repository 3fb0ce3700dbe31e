namespace CoUp.View
{
    /// <summary>
    /// Button helpers of the games.
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// A disabled button stays on screen but takes no clicks.
        /// </summary>
        public static void Enable(UIButton btn, bool enable = true)
        {
            btn.interactable = enable;
        }
    }
}
