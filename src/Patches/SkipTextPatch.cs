/*
 * Shortens the skip prompt's hold to the ClickPolicy threshold and lets its skip callback run at
 * most once per prompt object. The timer prefix swaps the game's callback for a cached wrapper
 * routed through a shared SkipOnceGate keyed by the object's pointer. The Setup postfix resets
 * that entry so a prompt that is set up again can fire again.
 */
using HarmonyLib;
using UnityEngine;

namespace ClickFix.Patches;

[HarmonyPatch(typeof(PUI_SkipText), nameof(PUI_SkipText.Setup), new Type[] { typeof(Transform) })]
internal static class SkipTextSetupPatch
{
    [HarmonyPostfix]
    private static void Postfix(PUI_SkipText __instance)
    {
        SkipTextPatch.Reset(__instance);
    }
}

[HarmonyPatch(typeof(PUI_SkipText), nameof(PUI_SkipText.UpdateSkipTimer), new Type[] { typeof(Il2CppSystem.Action) })]
internal static class SkipTextPatch
{
    private static readonly object Sync = new();
    // Wrapper cache for each prompt, keyed by native pointer. It is guarded by Sync, which is
    // separate from the gate's own lock.
    private static readonly Dictionary<nint, CallbackCache> Callbacks = new();
    private static readonly SkipOnceGate Gate = new();

    // Caps the hold before the game's timer reads it, and routes the callback through the
    // one-shot gate.
    [HarmonyPrefix]
    private static void Prefix(PUI_SkipText __instance, ref Il2CppSystem.Action __0)
    {
        if (__instance == null || __0 == null)
        {
            return;
        }

        __instance.m_skipHoldDuration = ClickPolicy.ApplySkipHoldDuration(__instance.m_skipHoldDuration);
        nint instancePointer = __instance.Pointer;
        Il2CppSystem.Action source = __0;
        lock (Sync)
        {
            // The game passes the same callback every frame; reuse its wrapper until it changes.
            if (!Callbacks.TryGetValue(instancePointer, out CallbackCache? cache) || cache.SourcePointer != source.Pointer)
            {
                // Captures the pointer and the source, so every call to this wrapper goes through
                // the gate and only the first call since the last reset invokes the game's
                // callback.
                Action wrapped = () => Gate.TryInvoke(instancePointer, source.Invoke);
                cache = new CallbackCache(source.Pointer, wrapped);
                Callbacks[instancePointer] = cache;
            }

            // The game's timer now receives the wrapper instead of its own delegate.
            __0 = cache.Wrapped;
        }
    }

    internal static void Reset(PUI_SkipText? instance)
    {
        if (instance == null)
        {
            return;
        }

        nint instancePointer = instance.Pointer;
        Gate.Reset(instancePointer);
        lock (Sync)
        {
            Callbacks.Remove(instancePointer);
        }
    }

    internal static void Clear()
    {
        Gate.Clear();
        lock (Sync)
        {
            Callbacks.Clear();
        }
    }

    // Pairs the source delegate's pointer with its wrapper so a changed source can be detected.
    private sealed class CallbackCache
    {
        internal CallbackCache(nint sourcePointer, Il2CppSystem.Action wrapped)
        {
            SourcePointer = sourcePointer;
            Wrapped = wrapped;
        }

        internal nint SourcePointer { get; }

        internal Il2CppSystem.Action Wrapped { get; }
    }
}
