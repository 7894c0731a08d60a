// Plays the host's part: loads the plug-in as the loader does, then drives a menu button as the game does.
using System.Reflection;
using BepInEx;
using BepInEx.Unity.IL2CPP;
using CellMenu;

Type pluginType = Assembly.Load("ClickFix").GetTypes().Single(t => t.GetCustomAttribute<BepInPlugin>() != null);
var plugin = (BasePlugin)Activator.CreateInstance(pluginType)!;
plugin.Load();

var button = new CM_TimedButton { m_clickType = eTimedButtonClickType.MediumHold, m_holdButtonDuration = 1.5F };
button.SetupCMItem();
Console.WriteLine($"button after setup: {button.m_clickType}, hold {button.m_holdButtonDuration}");
button.OnBtnPress(null!);

// The game calls the skip timer each frame with the same callback while the skip is held.
var skipText = new PUI_SkipText { m_skipHoldDuration = 2F };
skipText.Setup(null!);
int skips = 0;
var onSkip = new Il2CppSystem.Action(() => skips++);
for (int frame = 0; frame < 5; frame++)
{
    skipText.UpdateSkipTimer(onSkip);
}
Console.WriteLine($"skip text: hold {skipText.m_skipHoldDuration}s, callback ran {skips} time(s) in 5 frames");

Console.WriteLine($"unloaded: {plugin.Unload()}");
