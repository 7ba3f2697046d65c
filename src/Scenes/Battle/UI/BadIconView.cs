/*
 * Icon for a devil's bad-status ailment, built on IconBaseView. It names its prefab, shows its
 * black mask object when shown and hides it when closed. The status to display comes from
 * Const.Devil.GetAilmentBad for the given devil.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Devil;

namespace Peltevex
{
	namespace Scenes.Battle.UI
	{
		/// <summary>
		/// 悪魔の不調アイコン.
		/// </summary>
		public class BadIconView : IconBaseView<BadIconView>
		{
			#region public 定数、列挙値
			/// <summary>プレハブ名取得.</summary>
			public static string PrefabName() { return "battle_enemy_bad_status"; }
			#endregion

			[SerializeField]
			private GameObject gobMask_;    // マスク用の黒背景オブジェクト


			protected override void DoShow()
			{
                this.gobMask_.gameObject.SetActive(true);
			}

			protected override void DoClose()
			{
                this.gobMask_.gameObject.SetActive(false);
			}

			protected override Const.Devil.Status DoIconUpdate(ModelDevil devil)
			{
				return Const.Devil.GetAilmentBad(devil);
			}
		}
	}
}
