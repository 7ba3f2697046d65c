/*
 * Builds and runs the confirmation dialog for one multi-fusion recipe. Setup stores the recipe and
 * fusion manager and lays out one icon button per ingredient. It greys the Yes button by the
 * manager's check, shows the magnetite cost and adds the resource bar, the info message and a
 * speaking character. Button presses go out through the public callbacks. Restart and UpdateDevil
 * refresh the same buttons when the dialog is shown again or a devil changes. During the tutorial
 * the drama methods tag the Yes button as the tap target and forward the tap to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.uGUI;
using Peltevex.Utility;
using Peltevex.Scenes.Fusion;
using Peltevex.Http.Devil;
using Peltevex.Game.Devil;
using Peltevex.Game.Facility;
using Peltevex.Game.Fusion;
using Peltevex.Game.PlayerInfo;
using Peltevex.Game.Drama;
using Manager = Peltevex.Game.Fusion.Manager;
using Recipe = Peltevex.Game.Fusion.Manager.Recipe;

namespace Peltevex.Scenes.Fusion.Multi.Confirm
{
	public class View : Peltevex.Utility.MVC.View
	{
		public enum DramaType
		{
			Normal,
			Tutorial
		}
		/// <summary>
		/// Receives the magnetite cost to pay, which is 0 during the tutorial; it is raised only
		/// when the strict MultiFusionCheck in OnClickYes passes.
		/// </summary>
		public Action<int> onClickYes;
		public Action onClickNo;
		/// <summary>
		/// Both item callbacks pass the tapped devil's uniq together with the recipe's whole
		/// ingredient array.
		/// </summary>
		public Action<long,SCDevil[]> onClickItem;
		public Action<long,SCDevil[]> onLongPressItem;

		[SerializeField] private Button btnYes;
		/// <summary>
		/// Anchor slots for 3- and 4-ingredient recipes; Setup indexes one of these by ingredient
		/// position, so each array needs at least that many entries.
		/// </summary>
		[SerializeField] private Transform[] btnRoot3;
		[SerializeField] private Transform[] btnRoot4;
		[SerializeField] private TextWithRawImage txtMagnCost;
		[SerializeField] private Animator anim;
		/// <summary>
		/// greyMat goes on the Yes button when MultiFusionCheck fails and normMat when it passes;
		/// the button stays clickable either way, and OnClickYes checks again.
		/// </summary>
		[SerializeField] private Material greyMat;
		[SerializeField] private Material normMat;
		IconSBtnView[] btns;

		GameObject infoObj;
		ResourceView resView;

		Recipe recipe;

		Manager fusionMng = null;

		[SerializeField] private Transform charaRoot;
		CharaView charaView;
		[SerializeField] private Text charaTxt;
		[SerializeField] private Canvas canvas;
		[SerializeField] private Transform trsResourceRoot;

		public static View Create(Recipe recipe, Manager fmng)
		{
			var view = Peltevex.Sys.UI.Manager.Create<View>(
				"Prefabs/Fusion/Multi/multi_confirm_ui",
				null,
				"fusion_multi_confirm",
				null,
				TALVORA.uGUI.Layer.UI,
				true);
			view.Setup (recipe, fmng);
			return view;
		}

		public void End()
		{
			if (infoObj != null) {
				infoObj.SetActive (false);
			}
			Hide ();
		}

		/// <summary>
		/// Disables the canvas rather than the GameObject, so the buttons and their state survive
		/// for Restart.
		/// </summary>
		public override void Hide()
		{
			if(charaView!=null)
			{
				charaView.Hide();
			}
			canvas.enabled = false;
		}

		public override void Show()
		{
			if(charaView!=null)
			{
				charaView.Show();
			}
			canvas.enabled = true;
		}

		/// <summary>
		/// Reuses the buttons built by Setup and recomputes their validity, since helper, lock or
		/// dungeon status may have changed while another scene was on top.
		/// </summary>
		public void Restart()
		{
			Show ();

			foreach (var btn in btns) {
				btn.Restart ();
				if (fusionMng.isHelper (btn.Devil.uniq) || fusionMng.isLock(btn.Devil.uniq) || fusionMng.isGateDungeon(btn.Devil.uniq)) {
					btn.SetValid (false);
				} else {
					btn.SetValid (true);
				}
			}
			btnYes.image.material = fusionMng.MultiFusionCheck (recipe,false) ? normMat : greyMat;
			if (charaView != null) {
				charaView.Show ();
			}
			if (infoObj != null) {
				infoObj.SetActive (true);
			}
			if (resView != null) {
				resView.OnEntry ();
			}
		}

		void Setup(Recipe _recipe,Manager fmng)
		{
			fusionMng = fmng;
			recipe = _recipe;
			var text = Peltevex.Common.UI.InfoView.Create (TALVORA.Text.Manager.GetText ("fusion_multi_confirm_msg"), "fusion_multi_confirm");
			infoObj = text.gameObject;

			btnYes.onClick.RemoveAllListeners ();
			btnYes.onClick.AddListener (OnClickYes);

			Transform[] btnParent = null;
			// Only sizes 3 and 4 have anchor arrays; recipe.size also sets how many entries are
			// read from recipe.ingr.
			switch (recipe.size) {
			case 3:
				btnParent = btnRoot3;
				break;
			case 4:
				btnParent = btnRoot4;
				break;
			}
			btns = new IconSBtnView[recipe.size];
			for (int i = 0; i < recipe.size; i++) {
				SCDevil devil = recipe.ingr [i];
				var btn = IconSBtnView.Create (devil, btnParent [i],IconSBtnView.ViewType.Grade);
				// Party members are only marked, not disabled; helpers, locked devils and
				// gate-dungeon devils are disabled below.
				if (fusionMng.isInParty (devil.uniq)) {
					btn.SetParty (false, false);
				}
				btn.onClick = OnClickItem;
				btn.onLongPress = OnLongPressItem;
				if (fusionMng.isArcheBasic (devil.uniq)) {
					btn.EnableValueIcon ();
				}
				if (fusionMng.isHelper (devil.uniq) || fusionMng.isLock(devil.uniq) || fusionMng.isGateDungeon(devil.uniq)) {
					btn.SetValid (false);
				}
				btns [i] = btn;
			}

			btnYes.image.material = fusionMng.MultiFusionCheck (recipe,false) ? normMat : greyMat;

			// Tutorial fusions show a cost of 0, matching the value OnClickYes reports.
			int mag = fmng.isTutorial () ? 0 : recipe.mag;

			TextManager.SetText (txtMagnCost, "fusion_icon_magnetite", new string[]{mag.ToString ()});

			anim.SetTrigger ("entry");

			resView = ResourceView.CreateDialog (ResourceType.Mag, trsResourceRoot, Layer.Overlay);
			// The looked-up line's text fills charaTxt and is also the character view's speech,
			// played with its voice.
			Peltevex.Game.Facility.Serif.Data serifData = Peltevex.Game.Facility.Serif.GetFusionConfirm(-1);
			charaTxt.text = serifData.text;

			// The character view is created only when the prefab assigns charaRoot, which is why
			// Hide, Show and Restart null-check it.
			if(charaRoot != null) {
				charaView=CharaView.Create(
					charaRoot
					,TALVORA.Text.Manager.GetText("fusion_top_chara_name")
					,Peltevex.Scenes.Fusion.Model.CharacterName
					,"idle"
					,serifData.voice										//voiceID
					,serifData.text
					,CharaView.Type.Left
					,false
					,"drama"
                    ,string.Empty
                    ,string.Empty
				);
			}
		}

		void OnClickYes()
		{
			// The check runs again here with true as its second argument, so a click on the greyed
			// button still reaches it, and nothing is raised when it fails.
			if (fusionMng.MultiFusionCheck (recipe, true)) {
				int mag = fusionMng.isTutorial () ? 0 : recipe.mag;
				if (onClickYes != null) {
					onClickYes (mag);
				}
			}
		}
		void OnClickNo()
		{
			if (onClickNo != null) {
				onClickNo ();
			}
		}
		void OnClickItem(SCDevil devil)
		{
			if (onClickItem != null) {
				onClickItem (devil.uniq,recipe.ingr);
			}
		}
		void OnLongPressItem(SCDevil devil)
		{
			if (onLongPressItem != null) {
				onLongPressItem (devil.uniq,recipe.ingr);
			}
		}
		public void OnDramaStart(int idx,DramaType type) {
			switch (type) {
			case DramaType.Normal:
				OnNormaDramaStart(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaStart(idx);
				break;
			default:
				break;
			}
		}

		public void OnDramaEnd(int idx,DramaType type) {
			switch (type) {
			case DramaType.Normal:
				OnNormaDramaEnd(idx);
				break;
			case DramaType.Tutorial:
				OnTutorialDramaEnd(idx);
				break;
			default:
				break;
			}
		}
		public void OnNormaDramaStart(int idx) {
		}

		public void OnNormaDramaEnd(int idx) {
		}

		/// <summary>
		/// Tutorial step 0 tags the Yes button so the drama can point at it; InvokeDramaTap later
		/// clears the tag.
		/// </summary>
		public void OnTutorialDramaStart(int idx) {
			switch (idx) {
			case 0:
				btnYes.tag = "tutorial_tgt_node_0";
				break;
			default:
				break;
			}
		}

		public void InvokeDramaTap(int idx,string tag) {
			switch (tag) {
			case "tutorial_tgt_node_0":
				btnYes.tag = "Untagged";
				// The tag is removed and the drama ended before the click is forwarded, so
				// OnClickYes runs with the tutorial overlay already gone.
				ViewOnDrama.End ();
				btnYes.onClick.Invoke ();
				break;
			default:
				break;
			}
		}

		public void OnTutorialDramaEnd(int idx) {
			switch (idx) {
			case 0:
				break;
			default:
				break;
			}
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
		/// <summary>
		/// Refreshes the ingredient button whose devil has the same uniq; a devil that is not among
		/// this recipe's ingredients is ignored. Validity here uses the devil's own is_lck flag and
		/// also excludes defence devils, which Setup and Restart do not check.
		/// </summary>
		public void UpdateDevil(SCDevil devil) {
			if (devil == null) {
				return;
			}
			IconSBtnView b = null;
			b=Array.Find (btns,  (t) => {
				return t.Devil.uniq==devil.uniq;
			});
			if (b != null) {
				b.SetNew(devil.is_new);
				b.DispLock(devil.is_lck);
				bool is_valid = !(
					devil.is_lck||
					fusionMng.isHelper(devil.uniq)||
					fusionMng.isGateDungeon(devil.uniq)||
					fusionMng.isDefence(devil.uniq)
				);
				b.SetValid(is_valid);
			}
		}
	}
}
