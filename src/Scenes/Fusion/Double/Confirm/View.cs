/*
 * Confirmation screen for two source devils. Setup creates an icon button for each devil. It marks
 * an icon invalid when the devil is a helper, locked or in a gate dungeon, and greys Yes when
 * either devil is locked or magnetite is short. It also shows the cost, the resource bar, the info
 * panel and a character line. Yes recomputes the cost and hands it to onClickYes. Restart repeats
 * the validity and material checks when the screen returns. The drama methods tag Yes as a
 * tutorial target and replay a real click on it when that target is tapped.
 */
using System;
using UnityEngine;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Http.Quest;
using Peltevex.Game.Devil;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.Scene;
using UI = UnityEngine.UI;
using Peltevex.Game.Fusion;

namespace Peltevex.Scenes.Fusion.Double.Confirm
{
	public class View : Peltevex.Utility.MVC.View
	{
		[SerializeField] UI.Button btnYes			= default(UI.Button);
		[SerializeField] Transform root1			= default(Transform);
		[SerializeField] Transform root2			= default(Transform);
		[SerializeField] GameObject objWarn1		= default(GameObject);
		[SerializeField] GameObject objWarn2		= default(GameObject);
		[SerializeField] UI.Text txtWarn1			= default(UI.Text);
		[SerializeField] UI.Text txtWarn2			= default(UI.Text);
		/// <summary>
		/// Set in Setup; Update animates a warning's alpha only when its devil is in the party.
		/// </summary>
		bool inParty1								= false;
		bool inParty2								= false;
		[SerializeField] TextWithRawImage txtMagnCost = default(TextWithRawImage);
		[SerializeField] Animator anim              = default(Animator);
		[SerializeField] Material greyMat           = default(Material);
		[SerializeField] Material normMat           = default(Material);
		public Action<int> onClickYes;
		public Action onClickNo;
	        public Action<Peltevex.Http.Devil.SCDevil> onClickItem;
		public Action<Peltevex.Http.Devil.SCDevil> onLongPressItem;
		/// <summary>
		/// Index 0 holds devil A and index 1 holds devil B; Control reads their lock flags through
		/// Btns.
		/// </summary>
		IconSBtnView[] btns;
		GameObject infoObj;
		ResourceView resView;
		Peltevex.Game.Fusion.Manager fusionMng;
		[SerializeField] Transform charaRoot                      = null;
		Peltevex.Game.Facility.CharaView charaView                  = null;
		[SerializeField] UI.Text charaTxt			  = null;
		[SerializeField] Canvas canvas			  = default(Canvas);
		[SerializeField] Transform trsResourceRoot		  = default(Transform);

		public IconSBtnView[] Btns {get {return btns;}}

		public static View Create(Peltevex.Http.Devil.SCDevil dvA, Peltevex.Http.Devil.SCDevil dvB, Peltevex.Game.Fusion.Manager fmng) {
			var view = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Fusion/Double/Confirm/fusion_confirm_ui", null, "fusion_double_confirm");
			view.Setup(dvA, dvB, fmng);
		        return view;
		}

		public void End() {
			Hide();
			if(infoObj != null) infoObj.SetActive(false);
		}

		public override void Hide()
		{
			if(charaView != null)
				charaView.Hide();
			canvas.enabled = false;
		}

		public override void Show()
		{
			if(charaView != null)
				charaView.Show();
			canvas.enabled = true;
		}

		/// <summary>
		/// Validity, cost and Yes material are recomputed from the manager rather than reused from
		/// Setup.
		/// </summary>
		public void Restart() {
			Show();
			foreach(var btn in btns) {
				btn.Restart();
				if(fusionMng.isHelper(btn.Devil.uniq) || fusionMng.isLock(btn.Devil.uniq) || fusionMng.isGateDungeon(btn.Devil.uniq))
					btn.SetValid(false);
				else
					btn.SetValid(true);
			}

			var holdMagnetite = fusionMng.getMagnetiteOwn();
		        // The cost is 0 in the tutorial; otherwise the manager prices the pair in button
		        // order.
		        var needMagnetite = (fusionMng.isTutorial() ? 0 : fusionMng.getMagnetite(btns[0].Devil, btns[1].Devil));
		        // Greying changes only the material; the button still fires, and Control repeats
		        // the lock and magnetite checks.
		        if(btns[0].Devil.is_lck || btns[1].Devil.is_lck || holdMagnetite < needMagnetite) {
			       btnYes.image.material = greyMat;
		        } else {
			       btnYes.image.material = normMat;
		        }

			if(charaView != null) charaView.Show();
			if(infoObj != null) infoObj.SetActive(true);
			if(resView != null) resView.OnEntry();
		}

		void Setup(Peltevex.Http.Devil.SCDevil dvA, Peltevex.Http.Devil.SCDevil dvB, Peltevex.Game.Fusion.Manager fmng) {

			fusionMng = fmng;

			infoObj = (Peltevex.Common.UI.InfoView.Create(TALVORA.Text.Manager.GetText("fusion_double_confirm_msg"), "fusion_double_confirm")).gameObject;
			// Listeners are removed first, so OnClickYes is the only listener this code leaves on
			// the button.
			btnYes.onClick.RemoveAllListeners();
			btnYes.onClick.AddListener(OnClickYes);

			var iconView1 = IconSBtnView.Create(dvA, null, IconSBtnView.ViewType.Grade, false, root1, "fusion_double_confirm");
			var iconView2 = IconSBtnView.Create(dvB, null, IconSBtnView.ViewType.Grade, false, root2, "fusion_double_confirm");
			iconView1.onClick = OnClickItem;
			iconView2.onClick = OnClickItem;
			iconView1.onLongPress = OnLongPressItem;
			iconView2.onLongPress = OnLongPressItem;

			// Party members get the party marker, and inParty1 and inParty2 below keep their
			// warning text visible.
			if(fusionMng.isInParty(dvA.uniq)) {
				iconView1.SetParty(false, false);
			}
			if(fusionMng.isArcheBasic(dvA.uniq)) iconView1.EnableValueIcon();

			if(fusionMng.isInParty(dvB.uniq)) {
				iconView2.SetParty(false, false);
			}
			if(fusionMng.isArcheBasic(dvB.uniq)) iconView2.EnableValueIcon();

		        if(fusionMng.isHelper(dvA.uniq) || fusionMng.isLock(dvA.uniq) || fusionMng.isGateDungeon(dvA.uniq))
					iconView1.SetValid(false);
		        if(fusionMng.isHelper(dvB.uniq) || fusionMng.isLock(dvB.uniq) || fusionMng.isGateDungeon(dvB.uniq))
					iconView2.SetValid(false);

			btns = new IconSBtnView[]{ iconView1, iconView2 };

			var holdMagnetite = fusionMng.getMagnetiteOwn();
		        var needMagnetite = (fusionMng.isTutorial() ? 0 : fusionMng.getMagnetite(btns[0].Devil, btns[1].Devil));
		        if(btns[0].Devil.is_lck || btns[1].Devil.is_lck || holdMagnetite < needMagnetite) {
			       btnYes.image.material = greyMat;
		        } else {
			       btnYes.image.material = normMat;
		        }

			inParty1 = fusionMng.isInParty(dvA.uniq);
			inParty2 = fusionMng.isInParty(dvB.uniq);
			// Warnings are only switched off here, so a party member's warning keeps its prefab
			// state.
			if(!inParty1) objWarn1.SetActive(false);
			if(!inParty2) objWarn2.SetActive(false);

			// 価格
			TextManager.SetText(txtMagnCost, "fusion_icon_magnetite", (needMagnetite).ToString());

			// アクション
			anim.SetTrigger("entry");

			resView = ResourceView.CreateSingle(ResourceType.Mag, trsResourceRoot, TALVORA.uGUI.Layer.Overlay);

			// セリフ
			var data = Peltevex.Game.Facility.Serif.GetFusionConfirm(-1);
			charaTxt.text = data.text;

			if(charaRoot != null) {
				charaView = Peltevex.Game.Facility.CharaView.Create(
				                                                  charaRoot,
				                                                  TALVORA.Text.Manager.GetText("fusion_top_chara_name"),
				                                                  Peltevex.Scenes.Fusion.Model.CharacterName,
				                                                  "idle",
				                                                  data.voice,
				                                                  data.text,
				                                                  Peltevex.Game.Facility.CharaView.Type.Left,
				                                                  false,
                                                  						"drama"
				);
			}
		}

		void OnClickYes() {

			// The cost is recomputed at tap time, so it reflects the manager's current state
			// rather than the figure shown in Setup.
			var needMagnetite = (fusionMng.isTutorial() ? 0 : fusionMng.getMagnetite(btns[0].Devil, btns[1].Devil));

			// コールバック
			if(onClickYes != null) onClickYes(needMagnetite);
		}

		void OnClickNo() {

			// コールバック
			if(onClickNo != null) onClickNo();
		}

		void OnClickItem(Peltevex.Http.Devil.SCDevil devil) {

		        if(onClickItem != null) onClickItem(devil);
		}

		void OnLongPressItem(Peltevex.Http.Devil.SCDevil devil) {

		        if(onLongPressItem != null) onLongPressItem(devil);
		}

		public enum DramaType {
			Normal,
			Tutorial,
		}

		public void OnDramaStart(int idx, DramaType type)
		{
			switch(type) {
			case DramaType.Normal:
				OnNormaDramaStart(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart(idx);
				break;
			}
		}

		public void OnDramaEnd(int idx, DramaType type)
		{
			switch(type) {
			case DramaType.Normal:
				OnNormaDramaEnd(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd(idx);
				break;
			}
		}
		
		public void OnNormaDramaStart(int idx) {
		}

		public void OnNormaDramaEnd(int idx) {
		}

		public void OnTutorialDramaStart(int idx)
		{
			switch(idx) {
			case 0:
				// The tag marks Yes as the drama's target. InvokeDramaTap with this tag removes
				// the tag, ends the drama and invokes the button's onClick, which runs the same
				// path as a real tap.
				btnYes.tag = "tutorial_tgt_node_0";
				break;
			}
		}

		public void InvokeDramaTap(int idx, string tag)
		{
			switch(tag) {
			case "tutorial_tgt_node_0":
				btnYes.tag = "Untagged";
				Peltevex.Game.Drama.ViewOnDrama.End();
				btnYes.onClick.Invoke();
				break;
			}
		}

		public void OnTutorialDramaEnd(int idx)
		{
			switch(idx) {
			case 0:
				break;
			}
		}

		void Start()
		{
		}

		void Update() {
			// Time.time % 1 + 0.5 gives 0.5 to 1.5, clamped to 0.5 to 1. At t = 2.3 the alpha is
			// 0.8, and at t = 2.7 it is 1.2 clamped to 1. The text therefore fades in from half
			// over half a second, stays solid and resets each second.
			float alpha = Mathf.Clamp01(Time.time % 1.0f + 0.5f);
			Color col = txtWarn1.color;
			col.a = alpha;
			if(inParty1) txtWarn1.color = col;
			if(inParty2) txtWarn2.color = col;
		}

		void OnDestroy() {
		}

		public void UpdateDevil(Http.Devil.SCDevil devil)
		{
			// A null update is ignored.
			if(devil == null)
				return;

			IconSBtnView iconView = null;
				        var icons = btns;
				        // Icons are matched by unique id. A devil that is neither source changes
				        // nothing, and a locked one is shown locked and made invalid.
				        iconView = Array.Find(icons, (t) => t.Devil.uniq == devil.uniq);

				        if(iconView != null) {
					       iconView.SetNew(devil.is_new);
					       iconView.DispLock(devil.is_lck);
					       iconView.SetValid(!devil.is_lck);
				        }
		}
	}
}
