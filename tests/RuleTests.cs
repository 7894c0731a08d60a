/*
 * Tests ClickPolicy's rules and SkipOnceGate directly, with no plug-in loaded and so no patches in
 * play.
 */
using Xunit;

namespace ClickFix.Tests;

public sealed class RuleTests
{
    [Fact]
    public void TimedButtonSettingsPassOutOfRangeAndNonMenuThrough()
    {
        // Type 7 is outside the enum's four values and comes back unchanged, while world
        // interactions keep type 2 and 1.5 s.
        Assert.Equal(7, ClickPolicy.ApplyTimedButtonSettings(7, 1.5F, ClickTarget.CellMenuTimedButton).ClickType);
        TimedButtonSettings world = ClickPolicy.ApplyTimedButtonSettings(2, 1.5F, ClickTarget.WorldTimedInteraction);
        Assert.Equal((2, 1.5F), (world.ClickType, world.HoldDuration));
    }

    /// <summary>
    /// The arguments 0, 2, 1, 3 swap the two middle values of the enum order 0 to 3, and that
    /// mapping is refused.
    /// </summary>
    [Fact]
    public void OtherMenuClickModeMappingIsRefused() =>
        Assert.False(ClickPolicy.HasSupportedMenuClickModes(0, 2, 1, 3));

    [Fact]
    public void SkipHoldIsCappedAtOneMillisecond()
    {
        // Longer holds drop to 0.001 s, shorter positive ones stay, and NaN, infinity, zero and
        // negatives all give 0.001.
        Assert.Equal(0.001F, ClickPolicy.ApplySkipHoldDuration(2F));
        Assert.Equal(0.0005F, ClickPolicy.ApplySkipHoldDuration(0.0005F));
        foreach (float bad in new[] { float.NaN, float.PositiveInfinity, 0F, -1F })
        {
            Assert.Equal(0.001F, ClickPolicy.ApplySkipHoldDuration(bad));
        }
    }

    [Fact]
    public void SkipOnceGateRunsEachPointerOnce()
    {
        var gate = new SkipOnceGate();
        int runs = 0;
        Assert.True(gate.TryInvoke(1, () => runs++));
        Assert.False(gate.TryInvoke(1, () => runs++));
        Assert.True(gate.TryInvoke(2, () => runs++));
        // A zero pointer or a null callback returns false and runs nothing.
        Assert.False(gate.TryInvoke(IntPtr.Zero, () => runs++));
        Assert.False(gate.TryInvoke(3, null!));
        // Reset frees pointer 1 again, so runs ends at 3 from pointers 1, 2 and 1.
        gate.Reset(1);
        Assert.True(gate.TryInvoke(1, () => runs++));
        Assert.Equal(3, runs);

        // The callback's exception still reaches the caller, and pointer 4 counts as completed all
        // the same.
        Assert.Throws<InvalidOperationException>(() => gate.TryInvoke(4, () => throw new InvalidOperationException()));
        Assert.True(gate.HasCompleted(4));
    }
}
