/*
 * Shows one slot of the battle party screen: a devil's icon, level, rarity and order, or an empty
 * placeholder when the slot has no devil. Create instantiates the prefab through the UI manager
 * and runs Setup. Setup can be called again on the same view to show a different devil. Taps and
 * long presses are forwarded to the onClick and onLongPress delegates the owner assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Game.Devil;
using Peltevex.Http;
using Peltevex.Http.Devil;


namespace Peltevex.Game.BattleParty{
	public class DevilView : MonoBehaviour{
		public static DevilView Create(SCDevil devil, int pos, int order, bool duplicate, bool isIgtEdit, Transform root, bool is_limit = false){
			var dview = Peltevex.Sys.UI.Manager.Create<DevilView>("Prefabs/BattleParty/battle_party_devil", root, "battle_party", null, Layer.UI, false);
			dview.Setup(devil, pos, order, duplicate, isIgtEdit, is_limit);
			return dview;
		}

		[SerializeField] LongPressEvent evt;
		[SerializeField] RawImage rimg;
		[SerializeField] GameObject goInfo;
		[SerializeField] Text txtLv;
		[SerializeField] Text txtLvLabel;
		[SerializeField] Texture texDummy;
		[SerializeField] Text txtOrder;
		[SerializeField] Text txtOrderTh;
		[SerializeField] GameObject go_ng;
		[SerializeField] Text txt_ng;
		[SerializeField] GameObject goEmpty;
		[SerializeField] Transform trsRarityRoot;
		[SerializeField] Animator anim;
		[SerializeField] GameObject goLock;
		[SerializeField] IllustView ilstView;

		public Action<int, SCDevil> onClick;
		public Action<SCDevil> onLongPress;

		RarityView rarityView;

		public void End(){
			// Triggers are only set while the view is active in the hierarchy; otherwise End and
			// Restart do nothing.
			if(!gameObject.activeInHierarchy) return;
			anim.SetTrigger("out");
		}

		public void Restart(){
			if(!gameObject.activeInHierarchy) return;
			anim.SetTrigger("entry");
		}

		public void SetVisiblePlus(bool isVisible) {
			// すでに入っていた場合はなしにする
			goEmpty.SetActive(isVisible);
		}

		public void Setup(SCDevil devil, int pos, int order, bool duplicate ,bool isIgtEdit, bool is_limit){
			// Listeners are cleared first so repeated Setup calls do not stack handlers. The click
			// reports the slot position together with the devil, which is null for an empty slot.
			evt.onClick.RemoveAllListeners();
			evt.onClick.AddListener(()=>{
				if(onClick != null) onClick(pos, devil);
			});

			evt.onLongPress.RemoveAllListeners();
			evt.onLongPress.AddListener(()=>{
				if(onLongPress != null) onLongPress(devil);
			});

			txtOrder.text = order.ToString();
			txtOrderTh.text = TALVORA.Text.Manager.GetText("game_order_" + order);

			// When both duplicate and is_limit hold, the limit text is written last and is the one
			// shown.
			go_ng.SetActive(duplicate || is_limit);
			if(duplicate){
				txt_ng.text = TALVORA.Text.Manager.GetText("battle_party_duplicate");
			}
			if(is_limit){
				txt_ng.text = TALVORA.Text.Manager.GetText("battle_party_limit");
			}

			anim.SetTrigger("entry");
			if(devil != null){
				goInfo.SetActive(true);
				txtLv.text = devil.lv.ToString();
				// The level color comes from level and rarity, and the label copies it.
				txtLv.color = Model.GetLevelColor(devil.lv,devil.rarity);
				txtLvLabel.color = txtLv.color;

				SCBD bd = Context.FindDevil(devil.id);
				if(bd != null) {
					ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.DevilMedium, bd.img));
					ilstView.Setup(bd);
				}

				// The rarity view is created on first use and reused on later Setup calls.
				if(rarityView == null){
					rarityView = RarityView.Create(devil.rarity,devil.is_awk,trsRarityRoot);
				}else{
					rarityView.Setup(devil.rarity,devil.is_awk);
				}

				goEmpty.SetActive(false);
			}else{
				// An empty slot turns off the long-press view and shows the dummy texture and the
				// empty marker.
				evt.isLongPressView = false;
				goInfo.SetActive(false);
				rimg.texture = texDummy;
				goEmpty.SetActive(true);
			}

			// ロック状態であれば表示、編成画面からの場合表示しない
			if(Context.IsLock(3) && !isIgtEdit) {
				goLock.SetActive(true);
			}
		}
	}
}
