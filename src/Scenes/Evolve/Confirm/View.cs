/*
 * Builds and drives the evolve confirmation screen. Create spawns the prefab, stores the model and
 * lays out one icon per ingredient devil and per unit of ingredient item, using a slot layout
 * chosen by the total count. It shows the cost and blocks confirming when money is short or a
 * locked devil is included. Yes and icon presses go out through public callbacks. Show, Hide, End
 * and Restart toggle the canvas, the character view and the info panel, and a tutorial drama
 * reaches the yes button through its tag.
 */
using TALVORA.uGUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game;
using Peltevex.Game.Drama;
using Peltevex.Game.Devil;
using Peltevex.Game.Facility;
using Peltevex.Http.Devil;
using Peltevex.Http.Item;

namespace Peltevex.Scenes.Evolve.Confirm
{
    using Serif = Peltevex.Game.Facility.Serif;

	public class View: Peltevex.Utility.MVC.View
	{
		//==================================================
		// public
		//==================================================

		public Action onClickYes;
        public Action onClickBack;
        /// <summary>
        /// Receives the devil shown on an ingredient icon; Setup routes both long presses and plain
        /// clicks here.
        /// </summary>
        public Action<SCDevil> onLongPressItem;

		//==================================================
		// private
		//==================================================

        [SerializeField] Animator anim;
        /// <summary>
        /// One slot layout per ingredient count. Setup uses entry total-1 and places icons under
        /// that entry's children in order.
        /// </summary>
        [SerializeField] Transform[] btnRoot;
        [SerializeField] Button btnYes;
        /// <summary>
        /// Shows the cost as a currency icon tag followed by the number.
        /// </summary>
        [SerializeField] TextWithRawImage txtDecrease;
        /// <summary>
        /// Yes-button material: greyMat while any ingredient devil is locked, normMat otherwise.
        /// </summary>
        [SerializeField] Material greyMat;
        [SerializeField] Material normMat;

        [SerializeField] Transform charaRoot;
        [SerializeField] Text charaTxt;
        [SerializeField] private Canvas canvas;
        [SerializeField] private Transform trsResourceRoot;

        public Transform ResourceRoot { get { return this.trsResourceRoot; } }

        /// <summary>
        /// Sized to btnRoot.Length, so slots beyond the placed icons stay null; that is why every
        /// loop over it checks for null.
        /// </summary>
        IconSBtnView[] btns;
        CharaView charaView;
        private GameObject infoObj;
        Model model_;

		/// <summary>
		/// Setup runs after model_ is assigned, because it looks devils, items and cost up through
		/// the model.
		/// </summary>
		public static View Create( Model model, long[] ingredients, Dictionary<int, int> ingredientItems )
		{
			View view = Peltevex.Sys.UI.Manager.Create<View>( "Prefabs/Evolve/evolve_confirm_ui", null, "evolve_confirm", null, TALVORA.uGUI.Layer.UI, true );
            view.model_ = model;
            view.Setup(ingredients, ingredientItems);
            return view;
        }

		/// <summary>
		/// 終了させる
		/// </summary>
        public void End()
        {
            if (infoObj != null)
            {
                infoObj.SetActive(false);
            }
            // Plays the out animation, then Hide disables the canvas and the character view.
            anim.SetTrigger("out");
            Hide();
        }

        /// <summary>
        /// Disables the canvas instead of deactivating the object, so the icons and their state
        /// survive for Show or Restart.
        /// </summary>
        public override void Hide()
        {
            if (charaView != null)
            {
                charaView.Hide();
            }

            canvas.enabled = false;
        }

        public override void Show()
        {
            if (charaView != null)
            {
                charaView.Show();
            }

            canvas.enabled = true;
        }

		/// <summary>
		/// Re-shows the screen after returning to it, re-applies each icon's lock state as Setup
		/// does, restores the info panel and replays the entry animation.
		/// </summary>
		public void Restart()
        {
            Show();

            foreach (var btn in btns)
            {
                if (btn != null)
                {
                    btn.Restart();
                    btn.SetValid(!btn.Devil.is_lck);
                }
            }

            // 錠付きアイテムを素材に使っていたらボタン押下不可
            if (Array.Exists(btns, T => T != null && T.Devil.is_lck))
            {
                btnYes.image.material = greyMat;
            }
            else
            {
                btnYes.image.material = normMat;
            }

            if (charaView != null)
            {
                charaView.Show();
            }

            if (infoObj != null)
            {
                infoObj.SetActive(true);
            }

            // Clearing any unconsumed entry trigger before setting it again leaves the animator
            // with a single pending entry.
            anim.ResetTrigger("entry");
            anim.SetTrigger("entry");
        }

        public enum DramaType
        {
            Normal,
            Tutorial,
        }

        /// <summary>
        /// Dispatches on the drama type; of the four handlers, only the tutorial start does any
        /// work.
        /// </summary>
        public void OnDramaStart(int idx, DramaType type)
        {
            switch (type)
            {
                case DramaType.Normal: OnNormaDramaStart(idx); break;
                case DramaType.Tutorial: OnTutorialDramaStart(idx); break;
            }

        }

        public void OnDramaEnd(int idx, DramaType type)
        {
            switch (type)
            {
                case DramaType.Normal: OnNormaDramaEnd(idx); break;
                case DramaType.Tutorial: OnTutorialDramaEnd(idx); break;
            }
        }

        public void OnNormaDramaStart(int idx)
        {
        }

        public void OnNormaDramaEnd(int idx)
        {
        }

        public void OnTutorialDramaStart(int idx)
        {
            // Gives the yes button a tag that the tutorial drama can look up.
            btnYes.tag = "tutorial_tgt_node_0";
        }

        /// <summary>
        /// For the tutorial tag, removes the tag so the button is not targeted again, then fires
        /// onClick. That runs OnClickYes, including its lock check. Any other tag is ignored.
        /// </summary>
        public void InvokeDramaTap(int idx, string tag)
        {
            switch (tag)
            {
                case "tutorial_tgt_node_0":
                    btnYes.tag = "Untagged";
                    btnYes.onClick.Invoke();
                    break;
            }
        }

        public void OnTutorialDramaEnd(int idx)
        {
        }

		//==================================================
		// unity
		//==================================================

        void Setup( long[] ingredients, Dictionary<int, int> ingredientItems )
		{
            infoObj = Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("master_buildup_confirm_001"), "evolve_confirm").gameObject;
            //ヒエラルキー上でどこに召喚悪魔がでるか決めるのに必要
            int nCnt = ingredients.Count(a => a != 0);
            // Example: ingredients {11, 22, 0} and items {5:2} give nCnt 2 and total 4, so the
            // layout is btnRoot[3]. At least one ingredient is needed, because a total of 0 would
            // index btnRoot[-1].
            int total = nCnt + ingredientItems.Aggregate(0, (sum, a) => sum + a.Value);
            Transform devilRoot = btnRoot[total - 1];

            btns = new IconSBtnView[btnRoot.Length];

            // Reads only the first nCnt entries, so the non-zero ids must come first in the array.
            for (int i = 0; i < nCnt; i++)
            {
                long uniq = ingredients[i];
                SCDevil devil = model_.FindOrgDevil(uniq);
                btns[i] = IconSBtnView.Create(devil, devilRoot.GetChild(i));
                btns[i].onLongPress = OnLongPressItem;
                btns[i].onClick = OnLongPressItem;

                if (model_.isInParty(uniq))
                {
                    btns[i].SetParty(false);
                }

                btns[i].SetValid(!devil.is_lck);
            }

            SCDevilItem[] items = model_.DevilItemDicToArray(ingredientItems);
            // Drops item entries with a zero count so they take no slots.
            items = items.Where(a => 0 < a.num).ToArray();

            // Item icons take the slots that follow the devil icons.
            int count = nCnt;

            //アイテムを追加
            for (int i = 0; i < items.Length; i++)
            {
                SCDevil item = SCDevil.CreateFromDevilItem(items[i]);

                // Places one icon per unit, all sharing the same SCDevil. The j < btns.Length
                // check stops at the layout's capacity, while count still advances by the full
                // amount.
                for (int j = count; j < count + items[i].num; j++)
                {
                    if (j < btns.Length)
                    {
                        btns[j] = IconSBtnView.Create(item, devilRoot.GetChild(j), false);
                        btns[j].onLongPress = OnLongPressItem;
                        btns[j].onClick = OnLongPressItem;
                    }
                }

                count += items[i].num;
            }

            // Cost is forced to 0 in the tutorial; otherwise the model prices it from the base
            // devil.
            int cost = model_.isTutorial ? 0 : model_.Cost(model_.base_devil);
            string type = string.Empty;
            Peltevex.Common.Context.ItemToLocalizeIconTag(model_.CostType(), out type);

            TextManager.SetTextRaw(txtDecrease, type + cost);
            // Only a shortage of money makes the button non-interactable. A locked ingredient only
            // greys it, and OnClickYes rejects the press.
            if (!model_.EnoughMoney(cost))
            {
                btnYes.interactable = false;
            }

            btnYes.onClick.AddListener(OnClickYes);

            // 錠付きアイテムを素材に使っていたらボタン押下不可
            if (Array.Exists(btns, T => T != null && T.Devil.is_lck))
            {
                btnYes.image.material = greyMat;
            }
            else
            {
                btnYes.image.material = normMat;
            }

            anim.SetTrigger("entry");

            // charaTxt gets the line even when charaRoot is null and no character view is created.
            var buildupData = Serif.GetBuildupConfirm(Serif.BuildupConfirm.DevilEvolve);
            charaTxt.text = buildupData.text;
            if (charaRoot != null)
            {
                charaView = CharaView.Create(
                    charaRoot,
                    TALVORA.Text.Manager.GetText("buildup_chara_name"),
                    Peltevex.Scenes.Buildup.Model.CharacterName,
                    "idle",
                    buildupData.voice,
                    buildupData.text,
                    CharaView.Type.Left,
                    false,
                    "drama");
            }
		}

		/// <summary>
		/// A locked ingredient shows a flying text and stops here without raising onClickYes.
		/// </summary>
		void OnClickYes()
		{
            // 錠付きアイテムを素材に使っていたらアウト
            if (Array.Exists(btns,T=>T!=null&&T.Devil.is_lck))
            {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("evolve_confirm_because_lock"));
                return;
            }

            if (onClickYes!=null) onClickYes();
		}

        void OnLongPressItem( SCDevil devil )
        {
            if (onLongPressItem!=null) onLongPressItem( devil );
        }


		//==================================================
		// mono
		//==================================================

		void Start()
		{

		}

		void Update()
		{

		}

		void OnDestroy()
		{

		}
	}
}
