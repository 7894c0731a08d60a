// Stand-in for HarmonyX's UnpatchSelf, which Lib.Harmony lacks: hands on to UnpatchAll for this id.
namespace HarmonyLib;

public static class HarmonyXExtensions
{
    public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
}
