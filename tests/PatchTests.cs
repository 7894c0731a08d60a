using CellMenu;
using Xunit;

namespace ClickFix.Tests;

// Patches are process-wide, so every test that loads the plug-in stays in this one class.
public sealed class PatchTests : IDisposable
{
    private readonly EntryPoint _plugin = new();

    public PatchTests() => _plugin.Load();

    public void Dispose() => _plugin.Unload();

    private static CM_TimedButton HeldButton() =>
        new() { m_clickType = eTimedButtonClickType.MediumHold, m_holdButtonDuration = 1.5F };

    [Fact]
    public void SetupMakesHeldButtonInstant()
    {
        CM_TimedButton button = HeldButton();
        button.SetupCMItem();
        Assert.Equal((eTimedButtonClickType.Instant, 0F), (button.m_clickType, button.m_holdButtonDuration));
    }

    [Fact]
    public void PressMakesHeldButtonInstant()
    {
        CM_TimedButton button = HeldButton();
        button.OnBtnPress(null!);
        Assert.Equal((eTimedButtonClickType.Instant, 0F), (button.m_clickType, button.m_holdButtonDuration));
    }

    [Fact]
    public void UnloadRemovesPatches()
    {
        // Unload reports true here, and Dispose then calls Unload a second time after this test.
        Assert.True(_plugin.Unload());
        CM_TimedButton button = HeldButton();
        button.SetupCMItem();
        Assert.Equal((eTimedButtonClickType.MediumHold, 1.5F), (button.m_clickType, button.m_holdButtonDuration));
    }

    [Fact]
    public void SkipTextRunsCallbackOncePerSetup()
    {
        var skipText = new PUI_SkipText { m_skipHoldDuration = 2F };
        int runs = 0;
        var onSkip = new Il2CppSystem.Action(() => runs++);
        for (int frame = 0; frame < 5; frame++)
        {
            skipText.UpdateSkipTimer(onSkip);
        }

        // The first frame's 1/60 s already passes the 0.001 s hold, yet the test expects only one
        // run over five frames.
        Assert.Equal((1, 0.001F), (runs, skipText.m_skipHoldDuration));
        // Setup starts a new round, so the same callback is expected to run once more.
        skipText.Setup(null!);
        skipText.UpdateSkipTimer(onSkip);
        Assert.Equal(2, runs);
    }
}
