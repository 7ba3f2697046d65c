/*
 * Builds the confirmation panel. Create instantiates the prefab in the enhance_confirm group and
 * stores the model. Setup then adds one icon per ingredient unit, shows the cost and the character
 * line, and wires the yes button. Icon clicks and long presses go to onLongPressItem, and the yes
 * button goes through OnClickYes, which blocks locked ingredients. End and Restart hide and reshow
 * the panel with out and entry animation triggers, and the drama methods retag the yes button so a
 * tutorial tap can press it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Sys;
using Peltevex.Common.UI;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.Facility;
using Peltevex.Scenes.Buildup;
using Http = Peltevex.Http;
using Devil = Peltevex.Http.Devil;
using Item = Peltevex.Http.Item;

namespace Peltevex.Scenes.Enhance.Confirm {
	public class View : Utility.MVC.View {
		public Action onClickYes;
		public Action onClickNo;
		public Action<Http.Devil.SCDevil> onLongPressItem;

		[SerializeField] Animator anim;
		/// <summary>
		/// Layouts indexed by the total icon count minus one.
		/// </summary>
		[SerializeField] Transform[] btnRoot;
		[SerializeField] Button btnYes;
		[SerializeField] TextWithRawImage decMoney;
		[SerializeField] Material greyMat, normMat;
		[SerializeField] Transform charaRoot;
		[SerializeField] Text charaTxt;
		[SerializeField] Canvas canvas;
		[SerializeField] Transform trsResourceRoot;

		GameObject infoObj;
		Model model_;
		CharaView charaView = null;
		/// <summary>
		/// Devil icons come first, followed by one entry for each unit of each item.
		/// </summary>
		IconSBtnView[] btns;
        
        public enum DramaType {
            Normal,
            Tutorial,
        }

        public Transform ResourceRoot {
            get { return trsResourceRoot; }
        }

		public static View Create(Model model, long[] ingredients, Dictionary<int,int> ingredientItems) {
			var view = Sys.UI.Manager.Create<View>(
				"Prefabs/Enhance/enhance_confirm_ui", null, "enhance_confirm", null, Layer.UI);
			view.model_ = model;
			view.Setup(ingredients, ingredientItems);
			return view;
		}

		public void End() {
			if (infoObj != null) {
				infoObj.SetActive(false);
			}
			anim.SetTrigger("out");
			Hide();
		}

		public override void Hide() {
			if(charaView != null) {
				charaView.Hide();
			}
			canvas.enabled = false;
		}

		public override void Show() {
			if(charaView != null) {
				charaView.Show();
			}
			canvas.enabled = true;
		}

		public void Restart() {
			Show();
			// Lock state can change while a detail scene is open, so each icon is re-validated,
			// and the yes button is greyed if any ingredient is locked.
			foreach(var iter in btns) {
				if(iter != null) {
					iter.Restart();
					iter.SetValid(!iter.Devil.is_lck);
				}
			}

			if ( Array.Exists( btns, ( T ) => { return T.Devil.is_lck; } ) ) {
				btnYes.image.material = greyMat;
			} else {
				btnYes.image.material = normMat;
			}

			if (infoObj != null) {
				infoObj.SetActive(true);
			}
			anim.SetTrigger("entry");
		}
        
        public void OnDramaStart(int idx, DramaType type) {
            switch (type) {
            case DramaType.Normal: OnNormaDramaStart(idx); break;
            case DramaType.Tutorial: OnTutorialDramaStart(idx); break;
            }
        }
        
        public void OnDramaEnd(int idx, DramaType type) {
            switch (type) {
            case DramaType.Normal: OnNormaDramaEnd(idx); break;
            case DramaType.Tutorial: OnTutorialDramaEnd(idx); break;
            }
        }
        
        public void OnNormaDramaStart(int idx) {
        }
        
        public void OnNormaDramaEnd(int idx) {
        }
        
        public void OnTutorialDramaStart(int idx) {
            // InvokeDramaTap matches on this same tag string.
            btnYes.tag = "tutorial_tgt_node_0";
        }
        
        public void InvokeDramaTap(int idx, string tag) {
            switch (tag) {
            case "tutorial_tgt_node_0":
                // The tag is cleared and the drama ended before the listeners fire, the same as
                // for a normal press.
                btnYes.tag = "Untagged";
                ViewOnDrama.End();
                btnYes.onClick.Invoke();
                break;
            }
        }
        
        public void OnTutorialDramaEnd(int idx) {
        }

		void Setup(long[] ingredients, Dictionary<int,int> ingredientItems) {
			infoObj = Peltevex.Common.UI.InfoView.Create(
				TALVORA.Text.Manager.GetText("enhance_info_msg_3"),
				"enhance_confirm").gameObject;

			// Zero uniq values count as empty slots; the loop reads the first ingr_devil_num
			// entries.
			int ingr_devil_num = ingredients.Count(a => a != 0L);
			// For example, {5:2, 9:1} gives 3.
			int ingr_item_num = ingredientItems.Aggregate(0, (sum, a) => sum + a.Value);//重複ありの数を求める。

			// With 2 devils and 3 item units, btnRoot[4] is used: children 0-1 hold devils and
			// children 2-4 hold items.
			var btnParent = btnRoot[ingr_devil_num + ingr_item_num - 1];
			btns = new IconSBtnView[ingr_devil_num + ingr_item_num];

			for (var i = 0; i < ingr_devil_num; ++i) {
				var uniq = ingredients[i];
				var iter = model_.FindOrgDevil(uniq);
				btns[i] = IconSBtnView.Create(iter, btnParent.GetChild(i));
				btns[i].onLongPress = OnLongPressItem;
				btns[i].onClick = OnLongPressItem;

				//パーティーに登録しているデビルかどうか
				if(model_.isInParty(uniq)) {
					btns[i].SetParty(false);
				}
			}

			//アイテムはSCDevilItemを疑似的にSCDevilに直して使う
			var devilItem = model_.DevilItemDicToArray(ingredientItems);
			// Zero-count items are dropped so they take no slot.
			devilItem = devilItem.Where(a => 0 < a.num).ToArray();
			int num = ingr_devil_num;
			for(int i = 0; i < devilItem.Length; ++i) {
				var item = Http.Devil.SCDevil.CreateFromDevilItem(devilItem[i]);
				// num is the next free slot; each unit gets its own icon built from the same
				// converted SCDevil.
				for(int n = num; n < num + devilItem[i].num; ++n) {
					if(n < btns.Length) {
						btns[n] = IconSBtnView.Create(item, btnParent.GetChild(n), false);
						btns[n].onLongPress = OnLongPressItem;
						btns[n].onClick = OnLongPressItem;
					}
				}
				num += devilItem[i].num;
			}

			//消費ゴールド
			int cost = model_.isTutorial ? 0 : model_.Cost(model_.base_devil, ingr_devil_num + ingr_item_num);
			string item_icon_text;
			Peltevex.Common.Context.ItemToLocalizeIconTag(model_.CostType(),out item_icon_text);
            TextManager.SetTextRaw(decMoney, item_icon_text +  cost.ToString());

			// イベント登録
			btnYes.onClick.AddListener(OnClickYes);

			//アニメーション開始
			anim.SetTrigger("entry");

			var serif = Serif.GetBuildupConfirm(Serif.BuildupConfirm.DevilEnhance);
			charaTxt.text = serif.text;
			if(charaRoot != null) {
				charaView = CharaView.Create(charaRoot,
					TALVORA.Text.Manager.GetText("buildup_chara_name"),
					Buildup.Model.CharacterName,
					"idle",
					serif.voice,
					serif.text,
					CharaView.Type.Left,
					false, "drama");
			}
		}

		void OnClickYes() {
			// A locked ingredient shows a floating message instead, so Control never receives a
			// press while any ingredient is locked.
			if ( Array.Exists( btns, ( T ) => { return T.Devil.is_lck; } ) ) {
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "enhance_confirm_because_lock" ) );
				return;
			}
			if(onClickYes != null) {
                onClickYes();
            }
		}
		void OnClickNo() {
			if(onClickNo != null) {
				onClickNo();
			}
		}
		void OnLongPressItem(Http.Devil.SCDevil devil) {
			if(onLongPressItem != null) {
				onLongPressItem(devil);
			}
		}

		void Start() {
		}

		void Update() {
		}

		void OnDestroy() {
		}
	}
}
