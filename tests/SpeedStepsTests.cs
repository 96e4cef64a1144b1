/*
 * Checks SpeedSteps, which moves a count of extra steps through a ref argument alongside the
 * ship's speed setting. Forward and Backward report whether they took the press. Settle returns
 * the count left for a setting, and Label gives its text.
 */
using SpeedBoat;
using Xunit;

public class SpeedStepsTests
{
    /// <summary>
    /// From Full the count rises by one but stays at 2. From Back, -1 returns to 0, and with a
    /// count of 0 the call returns false and leaves it unchanged.
    /// </summary>
    [Theory]
    [InlineData(Setting.Full, 0, true, 1)]
    [InlineData(Setting.Full, 2, true, 2)]
    [InlineData(Setting.Back, -1, true, 0)]
    [InlineData(Setting.Back, 0, false, 0)]
    public void Forward(Setting setting, int extra, bool handled, int after)
    {
        Assert.Equal(handled, SpeedSteps.Forward(setting, ref extra));
        Assert.Equal(after, extra);
    }

    [Theory]
    [InlineData(Setting.Full, 2, true, 1)]
    [InlineData(Setting.Full, 0, false, 0)]
    [InlineData(Setting.Back, 0, true, -1)]
    public void Backward(Setting setting, int extra, bool handled, int after)
    {
        Assert.Equal(handled, SpeedSteps.Backward(setting, ref extra));
        Assert.Equal(after, extra);
    }

    /// <summary>
    /// A count of 2 survives Full and -1 survives Back, while Half with 2 and Stop with -1 both
    /// settle to 0.
    /// </summary>
    [Theory]
    [InlineData(Setting.Full, 2, 2)]
    [InlineData(Setting.Half, 2, 0)]
    [InlineData(Setting.Back, -1, -1)]
    [InlineData(Setting.Stop, -1, 0)]
    public void Settle(Setting setting, int extra, int settled)
    {
        Assert.Equal(settled, SpeedSteps.Settle(setting, extra));
    }

    [Theory]
    [InlineData(2, "+2")]
    [InlineData(-1, "fast")]
    [InlineData(0, "")]
    public void Label(int extra, string label)
    {
        Assert.Equal(label, SpeedSteps.Label(extra));
    }
}
