namespace SpeedBoat
{
    /// <summary>
    /// A ship's speed setting, from stopped to full sail.
    /// </summary>
    public enum Setting
    {
        /// <summary>
        /// Only Full takes levels above it, and only Back holds fast reverse.
        /// </summary>
        Stop,
        Back,
        Slow,
        Half,
        Full
    }
}
