namespace SpeedBoat
{
    /// <summary>
    /// A ship's speed setting, from stopped to full sail.
    /// Only Full takes levels above it, and only Back holds fast reverse.
    /// </summary>
    public enum Setting
    {
        Stop,
        Back,
        Slow,
        Half,
        Full
    }
}
