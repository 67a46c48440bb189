// The prefabs of the developer tools (inspector buttons): blank placeholders carrying the component the tool takes from them.
namespace Host
{
	public static partial class Prefabs
	{
		static partial void RegisterTools()
		{
			// ScriptEngine._Takmis (and the script's missile effect): ScriptEngine.CreateTakmis
			Add<CamFrontTakmis>("Prefab/CamFrontEffectTak", "Tak mParticle");
		}
	}
}
