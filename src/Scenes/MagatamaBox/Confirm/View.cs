/*
 * Builds and animates the confirmation UI from its prefab in the "magatama_box_confirm" draw
 * group. Setup shows either one fixed rarity or a min–max range. It then shows the chosen part and
 * series details, or a list of every possible one when the id is -1, and tints the background from
 * rarity_min. Buttons forward to the public onDecision, onRate and onClose actions that Control
 * assigns and clears. SetResult hides the confirm panel and plays the result entry; Close plays
 * the exit and closes any bead preview.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Text;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Peltevex.Common;
using static Peltevex.Common.SE;
using static Peltevex.Common.Static;
using Peltevex.Common.UI;
using Peltevex.Common.Animation;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sound;
using Peltevex.Game.Magatama;
using Peltevex.Http.Magatama;
using Peltevex.Scenes.MagatamaSimple;

namespace Peltevex.Scenes.MagatamaBox.Confirm
{
	using Icon = Peltevex.Common.Static.Icon;
	//================================================================================
	/// <summary>ビュークラス</summary>
	//================================================================================
	public class View : MonoBehaviour
	{
		public Action onDecision = null;
		public Action onClose = null;
		public Action onRate = null;
		public Transform trs_back = null;

		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private EventReceiver ev_anim = null;

		[SerializeField]
		private GameObject go_confirm = null;

		[SerializeField]
		private GameObject go_min_rarity = null;
		[SerializeField]
		private Transform trs_rarity_min = null;

		[SerializeField]
		private GameObject go_max_rarity = null;
		[SerializeField]
		private Transform trs_rarity_max = null;

		[SerializeField]
		private GameObject go_range = null;
		[SerializeField]
		private GameObject go_only_rarity = null;

		[SerializeField]
		private Transform trs_rarity = null;

		[SerializeField]
		private Text txt_parts_name = null;
		[SerializeField]
		private TextHyphenation txt_parts_detail = null;
		[SerializeField]
		private RawImage img_parts = null;

		[SerializeField]
		private TextHyphenation txt_rand_parts_desc = null;

		[SerializeField]
		private GameObject go_base_parts = null;

		[SerializeField]
		private Text txt_series_name = null;
		[SerializeField]
		private TextHyphenation txt_series_detail = null;
		[SerializeField]
		private RawImage img_series = null;

		[SerializeField]
		private TextHyphenation txt_rand_series_desc = null;

		[SerializeField]
		private GameObject go_base_series = null;

		[SerializeField]
		private Button btn_decision = null;
		[SerializeField]
		private Transform trs_magatama_simple = null;
		[SerializeField]
		private Transform trs_result_back = null;

		[Serializable]
		public class BaseColors
		{
			public int[] set_rarity_min;
			public string label = string.Empty;
			public Color crl_top = Color.black;
			public Color clr_bottom = Color.black;
		}
		[SerializeField]
		private BaseColors[] base_colors = null;
		[SerializeField]
		private UiEffect.GradientColor set_clr_base = null;

		[SerializeField]
		private Button btn_rate = null;
		private MagatamaSimple.View mgtm_simple_view = null;

		/// <summary>
		/// True while layer 0 of the animator is in the "magatama_box_result_entry" state;
		/// Scene.OnBackScene uses this to ignore back during the reveal.
		/// </summary>
		public bool IsAnim => anim.GetCurrentAnimatorStateInfo(0).IsName("magatama_box_result_entry");

		//--------------------------------------------------
		// Static.

		public static View Create(int parts_id, int series_id, int rarity_min, int rarity_max, bool is_buy)
		{
			// The group name passed here is the one Scene clears when it is destroyed.
			View view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/MagatamaBox/magatama_box_confirm_ui", null, "magatama_box_confirm");
			view.Setup(parts_id, series_id, rarity_min, rarity_max, is_buy);
			return view;
		}

		//--------------------------------------------------
		// Public.

		public void SetResult(SCMagatama result, Action end)
		{
			// A null result skips the bead preview, so Close only closes one when it was created.
			if (result != null)
				mgtm_simple_view = MagatamaSimple.View.Create(result, false, false, 1.0f, trs_magatama_simple);
			btn_decision.gameObject.SetActive(false);

			// 戻るボタン.
			ButtonCommon.Create(
				ButtonCommon.Size.Medium,
				ButtonCommon.Color.Blue,
				TALVORA.Text.Manager.GetText("game_close"),
				() => onClose?.Invoke(),
				trs_result_back,
				null,
				Cue.DecideNormal);

			Player.Play(Sound.SE_SYS_CMN.MGTMBOX_OPEN_NRM_ANM01);
			// The end callback runs on the first animation event only, because the handler then
			// removes itself.
			ev_anim.onEvent = (int _i) =>
			{
				end?.Invoke();
				ev_anim.onEvent = null;
			};

			// The result_entry trigger starts the state that IsAnim checks for.
			anim.SetTrigger ("result_entry");
			go_confirm.SetActive (false);
		}

		public void Close()
		{
			if (mgtm_simple_view != null)
			{
				mgtm_simple_view.Close();
			}
			anim.SetTrigger("result_out");
		}

		//--------------------------------------------------
		// Private.

		private void Setup(int parts_id, int series_id, int rarity_min, int rarity_max, bool is_buy)
		{
			//レア度
			if (rarity_min == rarity_max)
			{
				// Equal bounds show a single rarity icon in trs_rarity; different bounds show both
				// ends and the range marker.
				go_min_rarity.SetActive(false);
				go_max_rarity.SetActive(false);
				go_only_rarity.SetActive(true);
				go_range.SetActive(false);
				RarityView.Create(rarity_min, trs_rarity); // 固定レア.
			}
			else
			{
				go_min_rarity.SetActive(true);
				go_max_rarity.SetActive(true);
				go_only_rarity.SetActive(false);
				go_range.SetActive(true);
				RarityView.Create(rarity_min, trs_rarity_min); // 最低レア度.
				RarityView.Create(rarity_max, trs_rarity_max); // 最高レア度.
			}

			//仕様ボタン
			btn_rate.onClick.AddListener(() => onRate?.Invoke());
			// The rate button is only shown for lots marked is_buy, though its listener is always
			// added.
			btn_rate.gameObject.SetActive(is_buy);

			//パーツ
			if (parts_id != -1)
			{
				// The image is requested even if the part record is missing; only the texts fall
				// back to empty.
				ImageLoader.Request(img_parts, GetImageFilePath(Icon.Magatama, Context.MagatamaPartImgName(parts_id)));
				var mgtm = Context.FindMagatamaPart(parts_id);
				if (mgtm != null)
				{
					txt_parts_name.text = mgtm.name;
					txt_parts_detail.Text = mgtm.main_param;
				}
				else
				{
					txt_parts_name.text = string.Empty;
					txt_parts_detail.Text = string.Empty;
				}
				go_base_parts.SetActive(true);
			}
			else
			{
				txt_parts_name.text = string.Empty;
				txt_parts_detail.Text = string.Empty;

				// Names are concatenated with the first one plain and each later one passed
				// through "magatama_box_rand_name"; for parts A, B and C the result is A + fmt(B)
				// + fmt(C), then wrapped by "magatama_box_rand".
				var parts = string.Empty;
				for (int i = 0; i < Context.magatamaPart.Length; i++)
				{
					if (i == 0)
					{
						parts += Context.magatamaPart[i].name;
						continue;
					}

					parts += TALVORA.Text.Manager.GetText("magatama_box_rand_name", Context.magatamaPart[i].name);
				}
				txt_rand_parts_desc.Text = TALVORA.Text.Manager.GetText("magatama_box_rand", parts);

				go_base_parts.SetActive(false);
			}

			//シリーズ
			var series_id_path = "dummy";
			// The series image is requested only when a series record was found, which sets
			// is_series_id_set.
			var is_series_id_set = false;
			if (series_id != -1)
			{
				var mgtm = Context.FindMagatamaSeries(series_id);
				if (mgtm != null)
				{
					txt_series_name.text = mgtm.name;
					// Without a set effect the detail text keeps whatever it held before.
					if (mgtm.set_eff != null)
					{
						var set_num = mgtm.set_eff.num.ToString();
						var set_name = Context.GetMagatamaEffectName(mgtm.set_eff.type);
						var set_value = Context.GetMagatamaEffectValue(mgtm.set_eff);
						txt_series_detail.Text = TALVORA.Text.Manager.GetText("magatama_series_eff_list_percent", set_num, set_name, set_value) + "\n"
							+ mgtm.set_eff.effect_desc;
					}
					series_id_path = GetImageFilePath(Icon.MagatamaSeries, mgtm.img);
					is_series_id_set = true;
				}
				else
				{
					txt_series_name.text = string.Empty;
					txt_series_detail.Text = string.Empty;
				}
				go_base_series.SetActive(true);
			}
			else
			{
				txt_series_name.text = string.Empty;
				txt_series_detail.Text = string.Empty;

				var series = string.Empty;
				// A flag is used instead of i == 0 because hidden series are skipped, so the first
				// visible name may not be at index 0.
				var is_first = true;
				for (int i = 0; i < Context.magatamaSeries.Length; i++)
				{
					if (Context.magatamaSeries[i].is_box_hide == true)
					{
						continue;
					}

					if (is_first)
					{
						series += Context.magatamaSeries[i].name;
						is_first = false;
						continue;
					}

					series += TALVORA.Text.Manager.GetText("magatama_box_rand_name", Context.magatamaSeries[i].name);
				}
				txt_rand_series_desc.Text = TALVORA.Text.Manager.GetText("magatama_box_rand", series);

				go_base_series.SetActive(false);
			}
			if (is_series_id_set == true)
			{
				ImageLoader.Request(img_series, series_id_path);
			}

			//決定ボタン
			btn_decision.onClick.AddListener(() => onDecision?.Invoke());

			//背景色
			SetColor(rarity_min);

			//アニメーション
			anim.SetTrigger ("entry");
		}

		/// <summary>
		/// Entry 0 is the default, and entries from index 1 are scanned for one whose
		/// set_rarity_min contains rarity_min, with the first match winning. For example,
		/// rarity_min 3 with [1] = {1, 2} and [2] = {3, 4} picks [2]; with no match, [0] is used.
		/// </summary>
		private void SetColor(int rarity_min)
		{
			if (base_colors == null || base_colors.Length < 1) { return; }

			BaseColors clr = base_colors[0];

			for (int i = 1; i < base_colors.Length; ++i)
			{
				if (Array.Exists(base_colors[i].set_rarity_min, T => T == rarity_min))
				{
					clr = base_colors[i];
					break;
				}
			}
			if (set_clr_base != null)
			{
				set_clr_base.colorTop = clr.crl_top;
				set_clr_base.colorBottom = clr.clr_bottom;
				set_clr_base.Refresh();
			}
		}
	}
}
