/*
 * The multi-fusion list screen. It fills a reuse scroll with ItemView rows built from recipes and
 * relays row events upward through its Action fields. It also owns an info banner, a magnetite
 * resource view and an exp bar. End saves the scroll position and hides the banner; Restart
 * restores both and refreshes the lock state of devil icons. Create runs Setup, which must come
 * before the other calls.
 */
using System;
using UnityEngine;
using Peltevex.Http.Devil;
using Peltevex.Sys.UI;
using Recipe = Peltevex.Game.Fusion.Manager.Recipe;

namespace Peltevex.Scenes.Fusion.Multi
{
	public class View : Peltevex.Utility.MVC.View
	{
		public Action<Recipe> onRecipeSelect;
		public Action<int, long> onChange;
		public Action<SCDevil> onLongPressDevil;
		public Action<SCBD> onLongPressEmpty;
		public Action<string> onFusionLimit;

		[SerializeField] private Animator anim = null;
		[SerializeField] private Transform content = null;
		[SerializeField] private Transform expRoot = null;
		private Game.PlayerInfo.ResourceView resView = null;
		private Game.Fusion.Manager fusionMng = null;
		[SerializeField] private TALVORA.uGUI.ReuseScroll rscr = null;
		/// <summary>
		/// Created in Setup, hidden by End and shown again by Restart or RestartInfo.
		/// </summary>
		GameObject infoObj = null;

		public Action<Peltevex.Http.DevilSkill.SCSkill, bool> onClickSkill = null;

		/// <summary>
		/// Written by End and read back by Restart so the list returns to the same offset.
		/// </summary>
		private Vector2 content_pos = Vector2.zero;

		public static View Create(Recipe[] recipe, Game.Fusion.Manager fmng)
		{
			View obj = Manager.Create<View>("Prefabs/Fusion/Multi/fusion_multi_ui", null, "fusion_multi");

			obj.Setup(recipe, fmng);

			return obj;
		}

		public void End()
		{
			if (infoObj != null)
			{
				infoObj.SetActive(false);
			}

			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}

		public void Restart()
		{
			content.GetComponent<RectTransform>().anchoredPosition = content_pos;

			// Recreated only when it is missing.
			if (resView == null)
			{
				resView = Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Mag, transform, TALVORA.uGUI.Layer.Overlay);
			}
			if (infoObj != null)
			{
				infoObj.SetActive(true);
			}

			foreach (var view in content.GetComponentsInChildren<Game.Devil.IconSBtnView>())
			{
				// Only icons whose shown lock differs from the devil's lock are updated. A locked
				// devil is marked invalid, so it can't be picked.
				if (view.Devil.is_lck != view.IsViewLocked)
				{
					view.DispLock(view.Devil.is_lck);
					view.SetValid(!view.Devil.is_lck);
					view.Restart();
				}
			}
		}

		public void RestartInfo()
		{
			if (infoObj != null)
			{
				infoObj.SetActive(true);
			}
		}

		public void Reset(Peltevex.Game.Fusion.Manager.Recipe[] recipes)
		{
			// Reset passes a null manager, so no focus search runs and the list opens at index 0.
			// Rows still use the stored fusionMng.
			Peltevex.Utility.ObjectUtil.destroyChildren(content);
			CreateList(recipes, null);
		}

		private void Setup(Recipe[] recipes, Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;

			// 融合画面１行目の説明
			infoObj = Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("fusion_multi_msg"), "fusion_multi").gameObject;

			CreateList(recipes, fmng);

			resView = Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Mag, transform, TALVORA.uGUI.Layer.Overlay);


			anim.SetTrigger("entry");

			int nowLv = fmng.User.lv;
			// For example, with exp 1500, clv_exp 1200 and nlv_exp 2000, the bar shows 300 of 800
			// within the current level.
			int nowExp = fmng.User.exp - fmng.User.clv_exp;
			int nextExp = fmng.User.nlv_exp - fmng.User.clv_exp;
			Game.PlayerInfo.ExpView.Create(nowLv, expRoot, nowExp, nextExp);
		}

		private void CreateList(Recipe[] recipes, Game.Fusion.Manager fmng)
		{
			rscr.Clear();

			int max = recipes.Length;

			// The closure captures this array, so a later CreateList with a new array doesn't
			// change rows built from the old one.
			var tmp = recipes;
			// The same handler serves new and recycled rows, which is why ItemView.Setup can run
			// many times on one object.
			rscr.onStartItem = rscr.onUpdateItem = (idx, go) =>
			{
				if (idx < tmp.Length)
				{
					var item = go.GetComponent<ItemView>();
					item.Setup(tmp[idx], fusionMng);
					item.onClick = OnClickFusion;
					item.onChange = OnChange;
					item.onLongPress = OnLongPressDevil;
					item.onLongPressEmpty = OnLongPressEmpty;
					item.onFusionLimit = OnFusionLimit;

					// Only the first row is tagged as the tutorial target.
					if (fusionMng.isTutorial() && idx == 0)
					{
						item.TutorialDevilNode.tag =  "tutorial_tgt_node_1";
						item.TutorialIngrNode.tag = "tutorial_tgt_node_0";
					}
				}
			};

			// For example, if focus_multi is 105 and recipes[2].result_id is 105, focus becomes 2.
			// The first match wins, and focus stays 0 if there is no match or focus_multi is 0.
			int focus = 0;
			if (fmng != null && fmng.focus_multi != 0)
			{
				for (int i = 0; i < max; i++)
				{
					if (recipes[i].result_id == fmng.focus_multi)
					{
						focus = i;
						break;
					}
				}
			}

			rscr.Setup(max, focus);
		}

		private void OnClickSkill(Peltevex.Http.DevilSkill.SCSkill skill, bool is_awk)
		{
			onClickSkill(skill, is_awk);
		}

		private void OnClickFusion(Recipe recipe)
		{
			if (onRecipeSelect != null)
			{
				onRecipeSelect(recipe);
			}
		}

		private void OnFusionLimit(string str)
		{
			if (onFusionLimit != null)
			{
				onFusionLimit(str);
			}
		}

		private void OnChange(int recipeId, long uniq)
		{
			if (onChange != null)
			{
				onChange(recipeId, uniq);
			}
		}

		public void OnLongPressDevil(SCDevil devil)
		{
			if (onLongPressDevil != null)
			{
				onLongPressDevil(devil);
			}
		}

		public void OnLongPressEmpty(SCBD devil)
		{
			if (onLongPressEmpty != null)
			{
				onLongPressEmpty(devil);
			}
		}

		public void RefreshRecipe(Recipe recipe)
		{
			// Searches only rows that currently exist under content and refreshes the first one
			// with the same recipe_id.
			foreach (var item in content.GetComponentsInChildren<ItemView>())
			{
				if (item.Recipe.recipe_id == recipe.recipe_id)
				{
					item.RefreshDevils(recipe);
					break;
				}
			}
		}

		public void OnDramaStart(int idx)
		{
		}

		public void InvokeDramaTap(int idx, string tag)
		{
		}

		public void OnDramaEnd(int idx)
		{
		}

		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void OnDestroy()
		{
		}

		private void OnDisable()
		{
		}

        public void UpdateDevil(SCDevil devil)
        {
            // A null devil or uniq 0 is ignored.
            if (devil == null || devil.uniq == 0)
            {
                return;
            }

            Game.Devil.IconSBtnView target = null;

            // Stops at the first row holding an icon with the same uniq. If no live row holds it,
            // nothing changes.
            foreach (var devilObj in rscr.ItemList)
            {
                var devilBtns = devilObj.GetComponentsInChildren<Game.Devil.IconSBtnView>();
                target = System.Array.Find(devilBtns, t => t.Devil.uniq == devil.uniq);
                if (target != null)
                {
                    break;
                }
            }
            if (target != null)
            {
                target.SetNew(devil.is_new);
                target.DispLock(devil.is_lck);
                target.SetValid(!devil.is_lck);
                target.Restart();
            }
        }
    }
}
