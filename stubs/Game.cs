// Stand-in for the game's interop types that the plug-in patches. In the game these methods are
// native calls; NoInlining keeps the JIT from inlining them past the patches.
using System.Runtime.CompilerServices;
using Il2CppInterop.Runtime.InteropTypes;

namespace CellMenu
{
    public enum eTimedButtonClickType
    {
        Instant,
        ShortHold,
        MediumHold,
        LongHold
    }

    public interface iCellMenuInputHandler
    {
    }

    public class CM_TimedButton : Il2CppObjectBase
    {
        public eTimedButtonClickType m_clickType;
        public float m_holdButtonDuration;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupCMItem()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnBtnPress(iCellMenuInputHandler inputHandler)
        {
        }
    }
}

public class PUI_SkipText : Il2CppObjectBase
{
    // One frame at 60 fps stands in for the game's frame time.
    private const float FrameSeconds = 1F / 60F;

    public float m_skipHoldDuration;
    private float _timer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(UnityEngine.Transform parent) => _timer = 0F;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSkipTimer(Il2CppSystem.Action onSkip)
    {
        _timer += FrameSeconds;
        if (_timer >= m_skipHoldDuration)
        {
            onSkip.Invoke();
        }
    }
}
