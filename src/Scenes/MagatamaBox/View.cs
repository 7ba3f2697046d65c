/*
 * Shows the selection UI where the player picks a magatama part and a series before confirming.
 * Create instantiates the prefab, and Setup wires the part buttons, the two-column series scroll,
 * the rate button and the decision button, then tints the gradients by rarity. The part and series
 * handlers each light their area the first time they are used and fill in a title and a
 * description. The decision button only turns on once both kinds have been picked. It then hands
 * onDecision the 1-based part number and the series id.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Http.Magatama;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.MagatamaBox
{
	public class View : MonoBehaviour
	{
		/// <summary>
		/// is_active stops a second click on the part that is already selected from running the
		/// selection again.
		/// </summary>
		[Serializable]
		public class PartButton
		{
			public Animator anim;
			public Button btn;
			public bool is_active;

			public void SetAnim(bool is_active)
			{
				if (is_active)
					anim.SetTrigger("on");
				else
					anim.SetTrigger("off");
			}
		}

		/// <summary>
		/// Entry 0 is the fallback colour pair; a later entry is used when its set_rarity_min
		/// contains the requested rarity.
		/// </summary>
		[Serializable]
		public class BaseColors
		{
			public string label = string.Empty;
			public Color crl_top = Color.black;
			public Color clr_bottom = Color.black;
			public int[] set_rarity_min;
		}

		public static View Create(int rarity_min, bool is_buy, SCBDMagatamaSeries[] series_list)
		{
			var view = Sys.UI.Manager.Create<View>(
				"Prefabs/MagatamaBox/magatama_box_select_ui", null,
				"magatama_box", null, Layer.Overlay);

			view.Setup(rarity_min, is_buy, series_list);

			return view;
		}

		// 演出用処理
		public UiEffect.GradientColor GetClrBase() {
			// Returns the first gradient item, which SetColor has already tinted.
			return set_color_items[0];
		}

		void Setup(int rarity_min, bool is_buy, SCBDMagatamaSeries[] series_list)
		{
			SetupPartsAnim(false);
			for (int i = 0; i < parts.Length; ++i)
			{
				// Copying the index gives each closure its own value instead of the shared loop
				// variable.
				var set_idx = i;
				parts[i].is_active = false;
				parts[i].btn.onClick.AddListener(() => {
					if (!parts[set_idx].is_active)
					{
						OnClickParts(set_idx);
						parts[set_idx].is_active = true;
					}
				});
			}

			SetupSeriesAnim(false);
			this.series_list = series_list;
			rscr.onStartItem = OnItem;
			rscr.onUpdateItem = OnItem;
			if (this.series_list != null)
			{
				// Two series per row, so rows = ceil(n/2); for example 5 series gives 5/2 + 5%2 =
				// 2 + 1 = 3 rows.
				rscr.Setup(this.series_list.Length / 2 + this.series_list.Length % 2, 0);
				scrl_rect.movementType = ScrollRect.MovementType.Clamped;
			}

			this.btn_rate.onClick.AddListener(() => {
				if(this.onRate != null)
				{
					this.onRate();
				}
			});
			this.btn_rate.gameObject.SetActive(is_buy);

			this.anim_decision.ResetTrigger("on");
			this.btn_decision.onClick.AddListener(() => {
				if(this.onDecision != null)
				{
					this.onDecision(set_parts_idx, set_series_id);
				}
			});
			// The decision button starts gray; SetupBtnDecision swaps in mat_normal once both a
			// part and a series are chosen.
			this.img_decision.material = mat_gray;

			SetColor(rarity_min);

			Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.MGTMBOX_START_ANM01);
			this.anim.SetTrigger("entry");
		}

		#region パーツ選択
		[SerializeField] Animator anim;
		[SerializeField] Animator anim_parts;
		[SerializeField] PartButton[] parts;
		[SerializeField] Text txt_parts_title;
		[SerializeField] TextHyphenation txt_parts_desc;

		bool is_set_part;
		/// <summary>
		/// Stays -1 until a part is clicked, then holds the 1-based part number.
		/// </summary>
		int set_parts_idx = -1;

		/// <summary>
		/// Selects one part: it marks only that button active, lights the parts area the first
		/// time, and enables decision if a series was already picked.
		/// </summary>
		void OnClickParts(int active_idx)
		{
			for (int i = 0; i < parts.Length; ++i)
			{
				var is_active = (i == active_idx);
				parts[i].is_active = is_active;
				parts[i].SetAnim(is_active);
			}

			if (!is_set_part)
				SetupPartsAnim(true);

			if (is_set_series)
				SetupBtnDecision();

			// Button index 0 becomes part 1, the number FindMagatamaPart and onDecision expect.
			set_parts_idx = active_idx + 1;

			// A title that is already filled means this replaces an earlier selection, so the
			// "txt_change" trigger is used instead of "txt_entry".
			var is_change = !string.IsNullOrEmpty(txt_parts_title.text);
			var prt = Context.FindMagatamaPart(set_parts_idx);
			if (prt != null)
			{
				txt_parts_title.text = TALVORA.Text.Manager.GetText("magatama_box_select_parts", new object[]{ prt.name });
				txt_parts_desc.Text = prt.main_param;
			}
			else
			{
				txt_parts_title.text = string.Empty;
				txt_parts_desc.Text = string.Empty;
			}

			if (is_change)
				anim_parts.SetTrigger("txt_change");
			else
				anim_parts.SetTrigger("txt_entry");
		}

		void SetupPartsAnim(bool is_select)
		{
			if (is_select)
			{
				anim_parts.SetTrigger("light_on");
				is_set_part = true;
			}
			else
				anim_parts.SetTrigger("light_off");
		}
		#endregion

		#region シリーズセレクト
		[SerializeField] Animator anim_series;
		[SerializeField] ReuseScroll rscr;
		[SerializeField] ScrollRect scrl_rect;
		[SerializeField] Text txt_series_title;
		[SerializeField] TextHyphenation txt_series_desc;
		[SerializeField] Button btn_rate;

		SCBDMagatamaSeries[] series_list;
		LineView line_view;

		bool is_set_series;
		int set_series_id = -1;

		/// <summary>
		/// Fills scroll row idx with series 2*idx on the left and 2*idx+1 on the right; a missing
		/// right slot passes -1. For example, with 5 series row 2 gets the id at index 4 and -1,
		/// and rows past the last are hidden.
		/// </summary>
		void OnItem(int idx, GameObject go)
		{
			line_view = go.GetComponent<LineView>();

			if (this.series_list == null || idx > (this.series_list.Length / 2 - 1 + this.series_list.Length % 2))
			{
				this.line_view.gameObject.SetActive(false);
			}
			else
			{
				this.line_view.gameObject.SetActive(true);

				int id_L = (idx * 2 < this.series_list.Length) ? this.series_list[idx * 2].id : -1;
				int id_R = (idx * 2 + 1 < this.series_list.Length) ? this.series_list[idx * 2 + 1].id : -1;
				this.line_view.Setup(id_L, id_R, this.set_series_id);

				this.line_view.onClick = OnSeriesClick;

				// The first row calls SetBothEndsItem(false) and the last calls it with true; a
				// single row gets both, with true applied last.
				if (idx == 0)
					this.line_view.SetBothEndsItem(false);

				if (idx == (this.series_list.Length / 2 - 1 + this.series_list.Length % 2))
					this.line_view.SetBothEndsItem(true);
			}
		}

		/// <summary>
		/// Stores the id, then refreshes the scroll so each row is set up again with the new
		/// selected id.
		/// </summary>
		void OnSeriesClick(int id)
		{
			this.set_series_id = id;
			rscr.Refresh();

			if (!is_set_series)
				SetupSeriesAnim(true);

			if (is_set_part)
				SetupBtnDecision();

			var is_change = !string.IsNullOrEmpty(txt_series_title.text);
			// Looks up the clicked id in the list given to Setup; if it is missing, the title and
			// description are cleared.
			var series = System.Array.Find(series_list, (T) => { return T.id == id; });
			if (series != null)
			{
				txt_series_title.text = TALVORA.Text.Manager.GetText("magatama_box_select_series", new object[]{ series.name });
				if (series.set_eff != null)
				{
					string num = series.set_eff.num.ToString();	// セット数
					string effType = Context.GetMagatamaEffectName(series.set_eff.type);	// 効果種別
					string effVal = Context.GetMagatamaEffectValue(series.set_eff);	// 効果値
					txt_series_desc.Text = TALVORA.Text.Manager.GetText("magatama_series_eff_list_percent", new object[]{ num, effType, effVal }) + "\n" + series.set_eff.effect_desc;	//  セット［数］:効果種別+効果値
				}
			}
			else
			{
				txt_series_title.text = string.Empty;
				txt_series_desc.Text = string.Empty;
			}

			if (is_change)
				anim_series.SetTrigger("txt_change");
			else
				anim_series.SetTrigger("txt_entry");
		}

		void SetupSeriesAnim(bool is_select)
		{
			if (is_select)
			{
				anim_series.SetTrigger("light_on");
				is_set_series = true;
			}
			else
				anim_series.SetTrigger("light_off");
		}
		#endregion

		#region
		[SerializeField] Animator anim_decision;
		[SerializeField] Button btn_decision;
		[SerializeField] Image img_decision;
		[SerializeField] Material mat_normal;
		[SerializeField] Material mat_gray;

		[SerializeField] UiEffect.GradientColor[] set_color_items;
		[SerializeField] BaseColors[] base_colors;

		public Action<int, int> onDecision;
		public Action onInvalied;
		public Action onRate;

		/// <summary>
		/// Ensures the decision "on" trigger fires only once, however many later selections follow.
		/// </summary>
		bool is_anim_on = false;

		/// <summary>
		/// Picks the first entry from index 1 on whose set_rarity_min contains rarity_min,
		/// otherwise entry 0. It then applies that pair to every non-null gradient item.
		/// </summary>
		void SetColor(int rarity_min)
		{
			if (base_colors == null || base_colors.Length < 1)
				return;

			// 基本の色をセット
			BaseColors colors = base_colors[0];

			for (int i = 1; i < base_colors.Length; ++i)
			{
				if (System.Array.Exists(base_colors[i].set_rarity_min, (T) => { return T == rarity_min; }))
				{
					colors = base_colors[i];
					break;
				}
			}

			for (int i = 0; i < set_color_items.Length; ++i)
			{
				if (set_color_items[i] != null)
				{
					set_color_items[i].colorTop = colors.crl_top;
					set_color_items[i].colorBottom = colors.clr_bottom;
					set_color_items[i].Refresh();
				}
			}
		}

		void SetupBtnDecision()
		{
			if (!is_anim_on)
			{
				anim_decision.SetTrigger("on");
				is_anim_on = true;
			}

			img_decision.material = mat_normal;
		}
		#endregion

		#region カメラ
		public Transform trs_back;
		#endregion
	}
}
