/*
 * Makes menu timed buttons act on a plain click and limits skip prompts to a near-zero hold, using
 * BepInEx and Harmony patches. EntryPoint checks that the game's click-type enum matches
 * ClickPolicy's constants before applying every patch in the assembly. The patches pass the game's
 * current values through ClickPolicy and write the results back. SkipOnceGate records per object
 * pointer whether a callback already ran, and Unload removes the patches and clears that record.
 */
using BepInEx;
using BepInEx.Unity.IL2CPP;
using CellMenu;
using HarmonyLib;

namespace ClickFix;

internal readonly struct TimedButtonSettings
{
    internal TimedButtonSettings(int clickType, float holdDuration)
    {
        ClickType = clickType;
        HoldDuration = holdDuration;
    }

    internal int ClickType { get; }
    internal float HoldDuration { get; }
}

internal static class ClickPolicy
{
    internal const int Instant = 0;
    internal const int ShortHold = 1;
    internal const int MediumHold = 2;
    internal const int LongHold = 3;
    internal const float ImmediateSkipSeconds = 0.001F;

    internal static bool HasSupportedMenuClickModes(int instant, int shortHold, int mediumHold, int longHold) =>
        instant == Instant && shortHold == ShortHold && mediumHold == MediumHold && longHold == LongHold;

    /// <summary>
    /// Only the menu timed-button target with a click type from 0 to 3 is changed. For example, (2,
    /// 1.5F) becomes (0, 0F), while any other target or an unknown type such as 7 comes back as
    /// given.
    /// </summary>
    internal static TimedButtonSettings ApplyTimedButtonSettings(int currentClickType, float currentHoldDuration, ClickTarget target)
    {
        if (target != ClickTarget.CellMenuTimedButton)
        {
            return new TimedButtonSettings(currentClickType, currentHoldDuration);
        }

        // Target only CellMenu.CM_TimedButton so unrelated prompts and menu actions remain untouched.
        if (currentClickType < Instant || currentClickType > LongHold)
        {
            return new TimedButtonSettings(currentClickType, currentHoldDuration);
        }

        return new TimedButtonSettings(Instant, 0F);
    }

    internal static float ApplySkipHoldDuration(float currentDuration)
    {
        // NaN, infinity, zero and negative values fall back to the threshold. Otherwise the
        // smaller value wins, so 2.0 becomes 0.001 and 0.0005 stays 0.0005.
        if (!float.IsFinite(currentDuration) || currentDuration <= 0F)
        {
            return ImmediateSkipSeconds;
        }

        return Math.Min(currentDuration, ImmediateSkipSeconds);
    }
}

/// <summary>
/// Tracks which object pointers have already had their callback run. An entry stays until Reset or
/// Clear removes it.
/// </summary>
internal sealed class SkipOnceGate
{
    private readonly object _sync = new();
    private readonly HashSet<nint> _completed = new();

    internal bool HasCompleted(nint instance)
    {
        lock (_sync)
        {
            return _completed.Contains(instance);
        }
    }

    internal bool TryInvoke(nint instance, Action callback)
    {
        if (instance == IntPtr.Zero || callback is null)
        {
            return false;
        }

        lock (_sync)
        {
            // Add fails for a pointer that is already recorded, so a second call returns false
            // without running the callback.
            if (!_completed.Add(instance))
            {
                return false;
            }
        }

        // Runs outside the lock, so _sync is not held while the callback executes. The pointer
        // stays recorded even if the callback throws.
        callback();

        return true;
    }

    internal void Reset(nint instance)
    {
        if (instance == IntPtr.Zero)
        {
            return;
        }

        lock (_sync)
        {
            _completed.Remove(instance);
        }
    }

    internal void Clear()
    {
        lock (_sync)
        {
            _completed.Clear();
        }
    }
}

internal static class PluginInfo
{
    internal const string Guid = "SelroTra.ClickFix";
    internal const string Name = "ClickFix";
    internal const string Version = "1.0.3";
    internal const string AssemblyVersion = "1.0.3.0";
    internal const string HarmonyId = Guid;
}

internal enum ClickTarget
{
    CellMenuTimedButton,
    WorldTimedInteraction,
    Other
}

[BepInPlugin(PluginInfo.Guid, PluginInfo.Name, PluginInfo.Version)]
internal sealed class EntryPoint : BasePlugin
{
    private Harmony? _harmony;

    public override void Load()
    {
        // Fail closed if a future game update changes the surface instead of writing unsafe values.
        if (!ClickPolicy.HasSupportedMenuClickModes((int)eTimedButtonClickType.Instant, (int)eTimedButtonClickType.ShortHold,
            (int)eTimedButtonClickType.MediumHold, (int)eTimedButtonClickType.LongHold))
        {
            Log.LogError($"{PluginInfo.Name} {PluginInfo.Version} skipped patches: unexpected eTimedButtonClickType values in this GTFO build.");
            return;
        }

        _harmony = new Harmony(PluginInfo.HarmonyId);
        try
        {
            _harmony.PatchAll(typeof(EntryPoint).Assembly);
        }
        catch (Exception e)
        {
            // Removes any patches applied before the failure so the game is not left partly
            // patched, then rethrows.
            _harmony.UnpatchSelf();
            Log.LogError($"{PluginInfo.Name} {PluginInfo.Version} failed to apply patches: {e}");
            throw;
        }

        Log.LogInfo($"{PluginInfo.Name} {PluginInfo.Version} loaded; menu timed buttons use Instant with zero hold duration; skip callback threshold={ClickPolicy.ImmediateSkipSeconds:0.000}s and one-shot gate; other world timed interactions are unchanged.");
    }

    public override bool Unload()
    {
        _harmony?.UnpatchSelf();
        // Also drops skip-prompt state so a later load does not start with stale pointers marked
        // as done.
        Patches.SkipTextPatch.Clear();

        return true;
    }
}
