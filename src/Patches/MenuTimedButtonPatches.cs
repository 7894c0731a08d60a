/*
 * Forces menu timed buttons into Instant mode with zero hold by running one shared write before
 * and after item setup and again before each press.
 */
using CellMenu;
using HarmonyLib;

namespace ClickFix.Patches;

[HarmonyPatch(typeof(CM_TimedButton), nameof(CM_TimedButton.SetupCMItem), new Type[] { })]
internal static class TimedButtonSetupPatch
{
    [HarmonyPrefix]
    private static void Prefix(CM_TimedButton __instance)
    {
        ApplyInstantMode(__instance);
    }

    [HarmonyPostfix]
    private static void Postfix(CM_TimedButton __instance)
    {
        ApplyInstantMode(__instance);
    }

    // Reads the current click type and hold, lets ClickPolicy decide, and writes both back to the
    // button. A null button is skipped.
    internal static void ApplyInstantMode(CM_TimedButton instance)
    {
        if (instance == null)
        {
            return;
        }

        TimedButtonSettings settings = ClickPolicy.ApplyTimedButtonSettings((int)instance.m_clickType,
            instance.m_holdButtonDuration, ClickTarget.CellMenuTimedButton);
        instance.m_clickType = (eTimedButtonClickType)settings.ClickType;
        instance.m_holdButtonDuration = settings.HoldDuration;
    }
}

[HarmonyPatch(typeof(CM_TimedButton), nameof(CM_TimedButton.OnBtnPress), new Type[] { typeof(iCellMenuInputHandler) })]
internal static class TimedButtonPressPatch
{
    [HarmonyPrefix]
    private static void Prefix(CM_TimedButton __instance)
    {
        TimedButtonSetupPatch.ApplyInstantMode(__instance);
    }
}
