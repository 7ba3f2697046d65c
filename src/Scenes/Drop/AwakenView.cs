/*
 * Shows one prize item. Create loads the item prefab under root, and Setup builds a
 * Peltevex.Game.Prize.Control from the prize, the trsRoot transform and an empty string, then
 * drops the reference.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Http.Devil;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;

namespace Peltevex.Scenes.Drop
{
	/// <summary>
	/// 覚醒素材View
	/// </summary>
	public class AwakenView : MonoBehaviour
	{
		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>The create.</returns>
		public static AwakenView Create(Peltevex.Http.Prize.SCPrize prize, Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<AwakenView> ("Prefabs/Map/DropItem/drop_item_awaken_item", root, layer:TALVORA.uGUI.Layer.UI);
			view.Setup (prize);
			return view;
		}

		/// <summary>
		/// Setup.
		/// </summary>
		private void Setup(Peltevex.Http.Prize.SCPrize prize)
		{
			new Peltevex.Game.Prize.Control(prize, this.trsRoot, string.Empty);
		}

		[SerializeField] private Transform trsRoot;
	}
}
