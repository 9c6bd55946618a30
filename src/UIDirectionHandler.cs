namespace Creatures
{
    /// <summary>
    /// The UI's small effects.
    /// </summary>
    public static class UIDirectionHandler
    {
        /// <summary>
        /// The flash on a touched portrait or slot: a drawing effect only, and nothing is drawn
        /// headless.
        /// </summary>
        public static void PortraitTouchDirection(SlotBase slot)
        {
        }
    }
}
