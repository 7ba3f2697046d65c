/*
 * Turns the dungeon's dark-zone fog on while this component is enabled and off when it is
 * disabled.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.MapModel
{
	/// <summary>
	/// 暗闇ゾーン
	/// </summary>
	public class DarkZone : MonoBehaviour
	{
		#region componets

		[SerializeField] private Dungeon dungeon;

		#endregion

		private void Awake()
		{
		}

		private void OnEnable()
		{
			dungeon.DungeonFogSetting(true);
		}

		private void OnDisable()
		{
			dungeon.DungeonFogSetting(false);
		}
	}
}
