// Stand-in for the Il2CppInterop runtime and the interop assemblies of Il2Cpp mscorlib and Unity:
// managed objects with a unique non-zero number in place of the native pointer.
namespace Il2CppInterop.Runtime.InteropTypes
{
    public abstract class Il2CppObjectBase
    {
        private static long _lastPointer;

        public IntPtr Pointer { get; } = (IntPtr)Interlocked.Increment(ref _lastPointer);
    }
}

namespace Il2CppSystem
{
    public sealed class Action : Il2CppInterop.Runtime.InteropTypes.Il2CppObjectBase
    {
        private readonly System.Action _action;

        public Action(System.Action action) => _action = action;

        public void Invoke() => _action();

        public static implicit operator Action(System.Action action) => new(action);
    }
}

namespace UnityEngine
{
    public class Transform : Il2CppInterop.Runtime.InteropTypes.Il2CppObjectBase
    {
    }
}
