// Stand-in for the BepInEx IL2CPP mod loader: only the members the plug-in uses, so it can be
// built and loaded by the example program and tests.
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        // The loader reads the name for the plug-in's log; guid and version are not used here.
        public BepInPlugin(string guid, string name, string version) => Name = name;

        public string Name { get; }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{SourceName}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error  :{SourceName}] {data}");
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        // The loader names the log after the plug-in's attribute.
        protected BasePlugin() =>
            Log = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>()?.Name ?? GetType().Name);

        public ManualLogSource Log { get; }

        public abstract void Load();

        public virtual bool Unload() => false;
    }
}
