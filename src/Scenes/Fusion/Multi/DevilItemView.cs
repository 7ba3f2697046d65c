/*
 * Shows one ingredient slot of a multi-fusion recipe: an icon button for an owned devil, or a
 * greyed placeholder built from base data when no owned devil fills the slot, plus an optional
 * change button. Create instantiates the prefab, and Setup stores the fusion manager before
 * SetupDevilButton uses it for stock lookups. RefreshDevil rebuilds the icon after a swap, and
 * Restart reapplies lock and status marks. Taps go out through onChange, onLongPress and
 * onLongPressEmpty.
 */
using UnityEngine;
using System;
using TALVORA.Http;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.DevilList;
using Peltevex.Game.Tutorial;
using Peltevex.Http;
using Peltevex.Http.Devil;
using Peltevex.Game;
using Peltevex.Game.Battle;
using Peltevex.Game.Devil;
using Peltevex.Http.Battle;
using Peltevex.Common;
using Peltevex.Game.Fusion;
using Manager = Peltevex.Game.Fusion.Manager;
using SCDevil = Peltevex.Http.Devil.SCDevil;

namespace Peltevex.Scenes.Fusion.Multi  {
	public class DevilItemView : MonoBehaviour
	{
		public Action<long> onChange;
		public Action<SCDevil> onLongPress;
		public Action<SCBD> onLongPressEmpty;
		#region UI Object.
		[SerializeField] UnityEngine.UI.Button		changeBtn        = null;
		[SerializeField] GameObject	changeRoot       = null;
		[SerializeField] Transform	iconRoot         = null;
		IconSBtnView					btn			= null;
		Manager fusionMng;
		#endregion
		public static DevilItemView Create(long uniq,int devil_id,int idx, Transform root,Manager fmng)
		{
			var view = Peltevex.Sys.UI.Manager.Create<DevilItemView>("Prefabs/Fusion/Multi/ingr_item",root,null,null,TALVORA.uGUI.Layer.UI,false);
			view.Setup (uniq,devil_id,idx,fmng);
			return view;
		}

		public void Restart() {
			btn.Restart ();
			SetButtonState ();
		}
	
		public void RefreshDevil(long uniq,int devil_id) {
			SetupDevilButton (uniq, devil_id);
		}

		public void Setup(long uniq,int devil_id,int idx,Manager fmng)
		{
			fusionMng = fmng;
			SetupDevilButton (uniq,devil_id);
		}
		/// <summary>
		/// Status marks take priority in the order gate dungeon, helper, defence, party. The first
		/// three and a lock make the button invalid, while party membership is only shown. A null
		/// devil or uniq 0 leaves the button untouched.
		/// </summary>
		void SetButtonState() {
			var devil = btn.Devil;
			if (devil != null && devil.uniq != 0) {
				if (fusionMng.isArcheBasic (devil.uniq)) {
					btn.EnableValueIcon ();
				}

				bool is_valid = true;
				if (devil.is_lck) {
					is_valid = false;
				} else {
					is_valid = is_valid && true;
				}

				btn.DispLock (devil.is_lck);


				if (fusionMng.isGateDungeon (devil.uniq)) {
					btn.SetDungeon ();
					is_valid = false;
				} else if (fusionMng.isHelper (devil.uniq)) {
					btn.SetHelper ();
					is_valid = false;
				} else if (fusionMng.isDefence (devil.uniq)) {
					btn.SetDefence ();
					is_valid = false;
				} else if (fusionMng.isInParty (devil.uniq)) {
					btn.SetParty (false, false);
				}
				btn.SetValid (is_valid);
			}
		}
		void SetupDevilButton(long uniq,int devil_id) {
			// The previous icon is destroyed first, so refreshes never stack icons under iconRoot.
			if (btn != null) {
				UnityEngine.Object.Destroy (btn.gameObject);
			}
			// uniq 0 means no owned devil; the slot then shows the base data for devil_id.
			if (uniq != 0) {
				SCDevil devil = fusionMng.GetStockDevilUniq (uniq);
				btn = IconSBtnView.Create (devil,iconRoot,IconSBtnView.ViewType.Grade);
				btn.onClick = null;
				// If the stock lookup finds nothing, the icon gets no callbacks and the change
				// button keeps its previous state.
				if (devil != null) {
					// Plain taps and long presses both open the detail view.
					btn.onClick = OnLongPress;
					btn.onLongPress = OnLongPress;

					bool is_change = fusionMng.CanChange(devil.uniq);
					changeRoot.SetActive (is_change);
					if (is_change) {
						changeBtn.onClick.RemoveAllListeners ();
						changeBtn.onClick.AddListener (()=>OnChangeButton(devil.uniq));
					}
					SetButtonState ();
				}
			} else {
				SCBD bd = Context.FindDevil (devil_id);
				SCDevil devil = new SCDevil ();
				devil.createFrom (bd);
				// Rarity 0 and a hidden label mark this icon as a placeholder, and it is always
				// invalid.
				devil.rarity = 0;
				btn = IconSBtnView.Create (devil,iconRoot,IconSBtnView.ViewType.Grade);
				btn.SetValid (false);
				btn.SetLabelActive (false);
				btn.onClick = OnLongPressEmpty;
				btn.onLongPress = OnLongPressEmpty;
				changeRoot.SetActive (false);
			}
		}
		void OnChangeButton(long uniq) {
			if (onChange != null) {
				onChange (uniq);
			}
		}
		void OnLongPress(SCDevil devil)
		{
			if (onLongPress != null) {
				onLongPress (devil);
			}
		}
		void OnLongPressEmpty(SCDevil devil)
		{
			if (onLongPressEmpty != null) {
				onLongPressEmpty (devil.BD);
			}
		}


		void Awake()
		{
		}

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
