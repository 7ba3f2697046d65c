/*
 * Tints the assigned renderer's material once in Awake; nothing happens if no renderer is set.
 */
using UnityEngine;

namespace Peltevex.Scenes.Dungeon.MapModel
{
	/// <summary>
	/// マップの床
	/// </summary>
	public class MapFloor : MonoBehaviour
	{
		[SerializeField] private Renderer rend;
		[SerializeField] private Color color = Color.white;

		private void Awake()
		{
			if (rend)
			{
				rend.material.color = color;
			}
		}
	}
}
