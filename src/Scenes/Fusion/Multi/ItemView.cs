/*
 * One row of the multi-fusion list, showing a result devil, up to devilRoot4.Length ingredient
 * slots, a magnetite cost and an optional restriction message. Setup stores the manager and
 * recipe, then builds the result view and the slot buttons. The row material is grey whenever
 * fusionMng.MultiFusionCheck(Recipe, false) fails. Slot and result events are passed up to the
 * owner through the public Action fields. Restart and RefreshDevils use fusionMng and
 * resultDevilView, so Setup must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex;
using Peltevex.Common;
using Peltevex.Http.Devil;
using Peltevex.Scenes.Fusion.Double.FromResult;
using Peltevex.Sys.UI;
using Recipe = Peltevex.Game.Fusion.Manager.Recipe;

namespace Peltevex.Scenes.Fusion.Multi
{
	public class ItemView : MonoBehaviour
	{
		public Action<Recipe> onClick;
		public Action<int, long> onChange;
		public Action<SCDevil> onLongPress;
		public Action<SCBD> onLongPressEmpty;
		public Action<string> onFusionLimit;

		public Recipe Recipe;

		[SerializeField] private Animator anim = null;
		[SerializeField] private Button btnClick = null;
		[SerializeField] private TALVORA.uGUI.TextWithRawImage magTxt = null;
		[SerializeField] private Text txtDecision = null;
		[SerializeField] private Text txtRestriction = null;
		[SerializeField] private Transform[] devilRoot4 = null;
		[SerializeField] private GameObject root4 = null;
		[SerializeField] private Material greyMat = null;
		[SerializeField] private Material normMat = null;
		[SerializeField] private Transform resultRoot = null;

		private DevilItemView[] btns = null;
		private Peltevex.Scenes.Fusion.Double.FromResult.ItemView resultDevilView = null;
		private Game.Fusion.Manager fusionMng;


		public GameObject TutorialDevilNode { get { return resultRoot.gameObject; } }
		/// <summary>
		/// Reads index 1, so devilRoot4 needs at least two entries.
		/// </summary>
		public GameObject TutorialIngrNode { get { return devilRoot4[1].gameObject; } }


		public static ItemView Create(Recipe recipe, Transform contentRoot, Game.Fusion.Manager fmng)
		{
			ItemView obj = Manager.Create<ItemView>("Prefabs/Fusion/Multi/multi_item", contentRoot);
			obj.Setup(recipe, fmng);
			return obj;
		}

		public void Restart()
		{
			anim.SetTrigger("stay");

			// Rechecks against the manager's current state, because ingredients or resources may
			// have changed while the row was hidden.
			var enable = fusionMng.MultiFusionCheck(Recipe, false);
			btnClick.image.material = enable ? normMat : greyMat;

			resultDevilView.Enable(enable);

			foreach (var b in btns)
			{
				// Slots at or past recipe.size are never filled, so they can be null.
				if (b != null)
				{
					b.Restart();
				}
			}
		}

		public void RefreshDevils(Recipe recipe)
		{
			// Only the ingredient slots are rebuilt here; the result view and cost text keep what
			// Setup showed.
			Recipe = recipe;
			SetupDevilButtons(recipe);
			btnClick.image.material = fusionMng.MultiFusionCheck(Recipe, false) ? normMat : greyMat;
		}

		public void Setup(Recipe recipe, Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;
			Recipe = recipe;
			// The list view calls Setup again each time it reuses this row, so old listeners are
			// removed to keep one OnClick per tap.
			btnClick.onClick.RemoveAllListeners();
			btnClick.onClick.AddListener(OnClick);
			TALVORA.uGUI.TextManager.SetText(magTxt, "fusion_icon_magnetite", recipe.mag.ToString());
			SetupResultDevil(recipe.result_id);
			SetupDevilButtons(recipe);

			btnClick.image.material = fusionMng.MultiFusionCheck(Recipe, false) ? normMat : greyMat ;

			anim.SetTrigger("entry");

			GetComponent<TALVORA.uGUI.AlphaMaskItem>().Apply();
		}

		private void SetupResultDevil(int id)
		{
			SCBD bd = Common.Context.FindDevil(id);
			if (resultDevilView != null)
			{
				// Destroys any earlier result view so repeated Setup calls don't stack views under
				// resultRoot.
				Destroy(resultDevilView.gameObject);
			}
			resultDevilView = Peltevex.Scenes.Fusion.Double.FromResult.ItemView.Create(bd, resultRoot, fusionMng, false);
			// Both a tap and a long press on the result open its detail through the empty-slot
			// callback.
			resultDevilView.onClick = OnLongPressEmpty;
			resultDevilView.onLongPress = OnLongPressEmpty;
			resultDevilView.SetArche(0);
			// Both texts are reset on every call so a reused row doesn't keep an earlier recipe's
			// restriction.
			txtDecision.gameObject.SetActive(true);
			txtRestriction.gameObject.SetActive(false);

			if (fusionMng.MultiFusionCheck(Recipe, false))
			{
				resultDevilView.Enable(true);
			}
			else
			{
				resultDevilView.Enable(false);

				// Only the first matching check sets the message, in order: facility, level cap,
				// then level. If none match, the result stays greyed and the decision text stays
				// shown.
				if (fusionMng.IsFacilityLimit(Recipe))
				{
					txtDecision.gameObject.SetActive(false);
					txtRestriction.gameObject.SetActive(true);
					magTxt.text = string.Empty;
					txtRestriction.text = TALVORA.Text.Manager.GetText("fusion_because_limit_facility_level_short");
				}
				else if (fusionMng.IsLevelCapLimit(Recipe.result_id))
				{
					txtDecision.gameObject.SetActive(false);
					txtRestriction.gameObject.SetActive(true);
					magTxt.text = string.Empty;
					txtRestriction.text = TALVORA.Text.Manager.GetText("fusion_because_limit_level_cap_short");
				}
				else if (fusionMng.IsLevelLimit(Recipe.result_id))
				{
					txtDecision.gameObject.SetActive(false);
					txtRestriction.gameObject.SetActive(true);
					magTxt.text = string.Empty;
					SCBD result = Common.Context.FindDevil(Recipe.result_id);
					// The level message shows the result devil's fusion_limit_level.
					txtRestriction.text = TALVORA.Text.Manager.GetText("fusion_because_limit_level_short", result.fusion_limit_level.ToString());
				}
			}
		}

		private void SetupDevilButtons(Recipe recipe)
		{
			var roots = devilRoot4;
			root4.SetActive(true);

			int max = roots.Length;
			if (btns == null)
			{
				// Sized once from the root count; later calls reuse the same array.
				btns = new DevilItemView[max];
			}

			for (int i = 0; i < max; i++)
			{
				if (btns[i] != null)
				{
					Destroy(btns[i].gameObject);
				}
				
				// For example, with recipe.size 3 and four roots, slots 0 to 2 are rebuilt and
				// slot 3 is only cleared.
				if (i < recipe.size)
				{
					long uniq = recipe.uniqs[i];
					btns[i] = DevilItemView.Create(uniq, recipe.ids[i], i, roots[i], fusionMng);
					btns[i].onChange = OnChangeButton;
					btns[i].onLongPress = OnLongPress;
					btns[i].onLongPressEmpty = OnLongPressEmpty;
				}
			}
		}

		private void OnClick()
		{
			string strLimit = string.Empty;
			// The limit check runs first; when it reports, its message is passed on and
			// MultiFusionCheck is not called.
			if (fusionMng.isLimit(out strLimit, Recipe))
			{
				if (onFusionLimit != null)
				{
					onFusionLimit(strLimit);
				}
			}
			else if (fusionMng.MultiFusionCheck(Recipe, true))
			{
				if (onClick != null)
				{
					onClick(Recipe);
				}
			}
		}

		private void OnChangeButton(long uniq)
		{
			if (onChange != null)
			{
				// Adds the recipe id so the owner knows which row's ingredient changed.
				onChange(Recipe.recipe_id, uniq);
			}
		}

		private void OnLongPress(SCDevil devil)
		{
			if (onLongPress != null)
			{
				onLongPress(devil);
			}
		}

		private void OnLongPressEmpty(SCBD bd)
		{
			if (onLongPressEmpty != null)
			{
				onLongPressEmpty(bd);
			}
		}
	}
}
