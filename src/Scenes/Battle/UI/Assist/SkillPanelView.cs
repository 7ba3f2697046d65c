/*
 * Builds one assist reward panel from a battle assist selection response. A static factory
 * instantiates the prefab under a parent and immediately runs Setup. Setup applies the lighting
 * and sort-order settings, fills the title and reward texts for either the rescue or the support
 * variant, and fires the animator's entry trigger. After that, OnSelect, OnOut and OnClose only
 * fire further animator triggers, so the animation controller decides what each one shows.
 * SkillRoot exposes the serialized transform so callers can parent other items under it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI.Assist
{
	/// <summary>
	/// 助太刀スキル表示パネル.
	/// </summary>
	public class SkillPanelView : MonoBehaviour
	{
		#region field
		/// <summary>プレハブのパス.</summary>
		public const string PrefabPath = "battle_assist_skill_item";

		/// <summary>アニメーター.</summary>
		[SerializeField]
		private Animator animator_;

		/// <summary>タイトル.</summary>
		[SerializeField]
		private Text txtTitle;

		/// <summary>「を入手！」テキスト.</summary>
		[SerializeField]
		private Text txtGet_;

		/// <summary>報酬名テキスト.</summary>
		[SerializeField]
		private Text txtRewardName_;

		/// <summary>報酬アイコン付き名称テキスト.</summary>
		[SerializeField]
		private TextWithRawImage txtIconComp_;

		/// <summary>スキルを詰める親.</summary>
		[SerializeField]
		private Transform trsSkillRoot_;

		/// <summary>ライトモード.</summary>
		[SerializeField]
		private LightData lightMode_;

		/// <summary>ソートデータ.</summary>
		[SerializeField]
		private SortData sortData_;
		#endregion

		#region private enum
		/// <summary>タイプ.</summary>
		private enum Type
		{
			/// <summary>救援.</summary>
			Rescue = 0,

			/// <summary>応援.</summary>
			Support,
		}
		#endregion

		#region class
		/// <summary>ライトモード.</summary>
		[Serializable]
		public class LightData : LightMode.Data
		{
			/// <summary>
			/// Empty override: the panel adds no step of its own to the light-mode processing that
			/// Setup starts.
			/// </summary>
			protected override void DoProcess() { }
		}

		/// <summary>ソート.</summary>
		[Serializable]
		public class SortData
		{
			[SerializeField]
			private List<Canvas> changeList_;

			[SerializeField]
			private List<ParticleSystem> changeParticleList_;

			/// <summary>
			/// Canvases get this order and particle renderers one above it; with the default value
			/// that is 120 for canvases and 121 for particles.
			/// </summary>
			[SerializeField]
			private int orderId_ = 120;

			/// <summary>処理実行.</summary>
			public void Process()
			{
				// Forcing overrideSorting makes each listed canvas use its own sortingOrder
				// instead of inheriting its parent canvas's order. Null entries in the serialized
				// list are skipped.
				foreach (var canvas in changeList_)
				{
					if (canvas == null) { continue; }
					canvas.overrideSorting = true;
					canvas.sortingOrder = orderId_;
				}

				// Particles get one order higher than the canvases, so within the same sorting
				// layer they draw over them. A particle system with no Renderer is skipped.
				foreach (var particle in changeParticleList_)
				{
					if (particle == null) { continue; }
					var renderer = particle.GetComponent<Renderer>();
					if (renderer == null) { continue; }
					renderer.sortingOrder = orderId_ + 1;
	            }
	        }
	    }
	    #endregion

		#region property
		/// <summary>スキルルート.</summary>
		public Transform SkillRoot
		{
			get
			{
				return this.trsSkillRoot_;
			}
		}
		#endregion

		#region public method
		/// <summary>生成.</summary>
		/// <param name="root">親.</param>
		/// <param name="selectRes">助太刀選択結果.</param>
		public static SkillPanelView CreateWithRescue(Transform root, Peltevex.Http.Battle.BattleAssistSelectResponse selectRes)
		{
			return Create(root, Type.Rescue, selectRes);
		}

		/// <summary>生成.</summary>
		/// <param name="root">親.</param>
		/// <param name="selectRes">助太刀選択結果.</param>
		public static SkillPanelView CreateWithSupport(Transform root, Peltevex.Http.Battle.BattleAssistSelectResponse selectRes)
		{
			return Create(root, Type.Support, selectRes);
		}

		/// <summary>生成.</summary>
		/// <param name="root">親.</param>
		/// <param name="type">生成タイプ.</param>
		/// <param name="selectRes">助太刀選択結果.</param>
		private static SkillPanelView Create(Transform root, Type type, Peltevex.Http.Battle.BattleAssistSelectResponse selectRes)
		{
			var view = Peltevex.Sys.UI.Manager.Create<SkillPanelView>(ResourcePath.createUI(PrefabPath), root, "assist", "battle_assist");
			// Setup runs right after instantiation, so the returned view is already filled and its
			// entry animation has been triggered.
			view.Setup(type, selectRes);
			return view;
		}
		#endregion

		#region private method
		/// <summary>初期化.</summary>
		/// <param name="type">生成タイプ.</param>
		/// <param name="selectRes">助太刀選択結果.</param>
		private void Setup(Type type, Peltevex.Http.Battle.BattleAssistSelectResponse selectRes)
		{
			// Lighting and sort order are applied on every creation, before any text is written.
			this.lightMode_.Process();
			this.sortData_.Process();

			// The shared builder collects prize names, and it is only read in the rescue branch.
			var builder = Peltevex.Utility.SharedStringBuilder.get();

			this.txtGet_.text = TALVORA.Text.Manager.GetText("battle_assist_send_get");
			// The text component renders this markup prefix as an icon, and the fame amount
			// follows it directly; a fame of 30 gives the prefix followed by 30.
			var icon = "[cus icon=item_ic_fame]";
			switch (type)
			{
				case Type.Rescue:
					this.txtTitle.text = TALVORA.Text.Manager.GetText("battle_assist_send_skill_title");

					// A fame of zero or less leaves the icon text as it is in the prefab.
					if (0 < selectRes.assist_fame)
					{
						TextManager.SetTextRaw(this.txtIconComp_, icon + selectRes.assist_fame.ToString());
					}

					// Each prize whose item is found becomes one line. Prizes with no item entry
					// are skipped and leave no blank line.
					if (selectRes.assist_prizes != null && 0 < selectRes.assist_prizes.Length)
					{
						foreach (var prize in selectRes.assist_prizes)
						{
							var item = Peltevex.Common.Context.FindItem(prize.id);
							if (item == null) { continue; }

							// A line break goes before every entry except the first, so the result
							// has no trailing newline.
							if (0 < builder.Length)
							{
								builder.AppendLine();
							}

							// A positive count is prefixed with no separator, so num 3 and name X
							// give "3X". A count of zero or less shows the name alone.
							if (0 < prize.num)
							{
								builder.Append(prize.num.ToString() + item.name);
							}
							else
							{
								builder.Append(item.name);
							}
						}
					}

					// The reward name text is only written in the rescue branch; the support
					// branch leaves it as it is in the prefab.
					this.txtRewardName_.text = builder.ToString();
					break;
				case Type.Support:
					this.txtTitle.text = TALVORA.Text.Manager.GetText("battle_assist_send_other_title");

					// Support shows the yell fame amount instead, again only when it is positive,
					// and shows no prize list.
					if (0 < selectRes.yell_fame)
					{
						TextManager.SetTextRaw(this.txtIconComp_, icon + selectRes.yell_fame.ToString());
					}
					break;
			}

			this.animator_.SetTrigger("entry");
		}

		/// <summary>選択された.</summary>
		public void OnSelect()
		{
			// These handlers only set animator triggers; what each one plays depends on the
			// controller.
			this.animator_.SetTrigger("select");
		}

		/// <summary>アウト開始.</summary>
		public void OnOut()
		{
			this.animator_.SetTrigger("out");
		}

		/// <summary>クローズ開始.</summary>
		public void OnClose()
		{
			this.animator_.SetTrigger("close");
		}
		#endregion
	}
}
