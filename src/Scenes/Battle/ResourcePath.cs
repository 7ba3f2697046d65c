/*
 * Builds battle resource paths by putting the UI or Start folder in front of a name. loadUI loads
 * a UI prefab from Resources under that path.
 */
using Peltevex.Utility;
namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// リソースへのパスを集約
	/// </summary>
	public static class ResourcePath
	{
		public const string UIPath = "Prefabs/Battle/UI/";
		public const string StartPath = "Prefabs/Battle/Start/";

		public static string createUI(string name)
		{
			return SharedStringBuilder.get().Append(UIPath).Append(name).ToString();
		}

		public static string createStart(string name)
		{
			return SharedStringBuilder.get().Append(StartPath).Append(name).ToString();
		}

		public static UnityEngine.GameObject loadUI(string name)
		{
			return UnityEngine.Resources.Load<UnityEngine.GameObject>(createUI(name));
		}
	}
}
