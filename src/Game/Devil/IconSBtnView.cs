/*
 * Builds and drives a small clickable icon for either an SCDevil record or an SCBD entry. Every
 * static Create overload instantiates one shared prefab and funnels into one of the two Setup
 * methods. Each Setup clears and rewires the click and long-press listeners, so callbacks receive
 * the record from the latest call; the SCDevil click also checks the valid flag to choose between
 * onClick and onInvalid. The SCDevil path looks up its SCBD through Context.FindDevil and falls
 * back to the empty display when either is missing. Otherwise it draws either an item look or a
 * character look with party tag, lock, stat line, attribute and grade. Tag, material, price and
 * skill-point setters overlay extra state afterwards, and each Setup ends by firing the "entry" or
 * "stay" animator trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Peltevex.Common;
using Peltevex.Sys;
using Peltevex.Common.UI;
using TALVORA.uGUI;
using TALVORA.Art.GUI;

using Peltevex.Http.Devil;
using Peltevex.Http.Party;

namespace Peltevex.Game.Devil {
	public class IconSBtnView : MonoBehaviour {

		/// <summary>
		/// Invoked from the click listener with the SCDevil passed to the latest Setup, but only
		/// while valid is true.
		/// </summary>
		public Action<SCDevil> onClick = null;
		/// <summary>
		/// Invoked instead of onClick once the icon has been marked invalid through
		/// SetValid(false), which SetDungeon does.
		/// </summary>
		public Action<SCDevil> onInvalid = null;
		/// <summary>
		/// Raised on long press for the SCDevil setup; long presses ignore the valid flag.
		/// </summary>
		public Action<SCDevil> onLongPress = null;

		/// <summary>
		/// Callbacks for the SCBD Setup; that overload wires these in place of the SCDevil ones, so
		/// only one pair fires for a given setup.
		/// </summary>
		public Action<SCBD> onClickBD = null;
		public Action<SCBD> onLongPressBD = null;
		
		#region Variable Inspector

		/// <summary>
		/// Source of click and long-press events; both Setup overloads remove its listeners before
		/// adding new ones, so a reused icon does not also report an older record.
		/// </summary>
		[SerializeField]
		LongPressEvent evt = null;

		[SerializeField]
		RawImage rimg = null;

		[SerializeField]
		Animator anim = null;

		[SerializeField]
		GameObject goMask = null;

		[SerializeField]
		GameObject goTag = null;

		[SerializeField]
		UiEffect.GradientColor gclrTag = null;
		
		[SerializeField]
		Transform trsRarityRoot = null;

		[SerializeField]
		Text txtTag = null;

		[SerializeField]
		Text txtLvLabel = null;

		[SerializeField]
		Text txtLv = null;

		[SerializeField]
		Text txtNumber = null;

		[SerializeField]
		Text txtString = null;

		[SerializeField]
		GameObject goGrade = null;

		[SerializeField]
		Text txtGrade = null;

		[SerializeField]
		GameObject goMaterial = null;

		[SerializeField]
		Text txtMaterialLabel = null;

		[SerializeField]
		Text txtMaterialNum = null;
		
		[SerializeField]
		GameObject goLevel = null;

		[SerializeField]
		GameObject goEmpty = null;

		[SerializeField]
		GameObject goIsNew = null;

		[SerializeField]
		GameObject goIsLock = null;

		[SerializeField]
		Transform trsArcheRoot = null;

		[SerializeField]
		GameObject goStack = null;

		[SerializeField]
		Text txtStack = null;

		[SerializeField]
		TextWithRawImage txtBottomRight = null;

		/// <summary>
		/// Grade text colours: the subsp colour applies when the SCBD has is_subsp set, the normal
		/// colour otherwise and always in the SCBD setup.
		/// </summary>
		[SerializeField]
		Color gradeNormalTxtColor = Color.clear;

		[SerializeField]
		Color gradeSubspTxtColor = Color.clear;

		[SerializeField]
		UiEffect.GradientColor gclrItem = null;
		
		/// <summary>
		/// Bottom-right text colour for a gold price; SetPriceText uses clrTicket when is_gold is
		/// false.
		/// </summary>
		[SerializeField]
		Color clrPrice = new Color32(255, 255, 98, 255);

		[SerializeField]
		Color clrSp = new Color32(225, 225, 225, 255);

		[SerializeField]
		Color clrTicket = new Color32(225, 225, 225, 255);

		[SerializeField]
		Color clrGeneric = new Color32(225, 225, 225, 255);

		/// <summary>
		/// Number colours picked by SetViewType; each stat case uses one of clrPhy, clrMag or
		/// clrGeneric.
		/// </summary>
		[SerializeField]
		Color clrPhy = new Color32(255, 212, 84, 255);

		[SerializeField]
		Color clrMag = new Color32(128, 208, 255, 255);

		/// <summary>
		/// Top and bottom of the tag gradient applied by SetARTag, replacing those two corners of
		/// whatever SetGcrs last set.
		/// </summary>
		[SerializeField]
		Color clrArTop = new Color32(86, 255, 255, 255);

		[SerializeField]
		Color clrArBottom = new Color32(64, 172, 193, 255);

		/// <summary>
		/// Tag gradient presets read by SetGcrs; every call inside this class asks for index 0.
		/// </summary>
		[SerializeField]
		Gra_Color[] setClrs = null;

		/// <summary>
		/// Placeholder assigned before each ImageLoader request, so the previous image does not
		/// stay visible while the new one loads.
		/// </summary>
		[SerializeField]
		Texture texDummy = null;

		/// <summary>
		/// Click gate read at click time; SetValid sets it and Restart turns it back on.
		/// </summary>
		bool valid = true;

		/// <summary>
		/// One tag gradient preset; SetGcrs copies its four corner colours into gclrTag and does
		/// not read clr_title.
		/// </summary>
		[Serializable]
		public class Gra_Color {
			public string clr_title = string.Empty;
			public Color clr_top = Color.black;
			public Color clr_bottom = Color.black;
			public Color clr_left = Color.black;
			public Color clr_right = Color.black;
		}
		/// <summary>
		/// Chooses what SetViewType writes into the small text line; Unknown, Lv and Grade all
		/// reach the default case and show the level.
		/// </summary>
		public enum ViewType {
			Unknown = -1,	// わからないタイプ
			Lv,				// レベル
			Grade,			// グレード
			PhyAtk,			// 物理攻撃力
			PhyDef,			// 物理防御力
			MagAtk,			// 魔法攻撃力
			MagDef,			// 魔法防御力
			Hp,				// HP
			Race,			// 種族
			Spd,			// 素早さ
			SkillPt			// スキルポイント
		}
		/// <summary>
		/// Kept so Refresh and Restart(SCDevil) redraw with the same type chosen at setup.
		/// </summary>
		ViewType viewType = ViewType.Unknown;

		public enum TagClrType {
			Normal
		}
		#endregion

		#region Variable
		/// <summary>
		/// Set only when Setup(SCDevil) gets past its null and lookup checks; an empty fallback or
		/// Setup(SCBD) leaves the previous value in place.
		/// </summary>
		public SCDevil Devil {
			get {
				return scDevil;
			}
		}
		public SCBD DevilBD {
			get {
				return bdDevil;
			}
		}
		/// <summary>
		/// Needs archeView to exist, which happens only after a Setup(SCDevil) whose record was
		/// found in Context.
		/// </summary>
		public Transform TransformArcheType { get { return archeView.transform; } }
		/// <summary>
		/// Reads the lock marker's own active flag, so it reflects the last DispLock or SetEmpty
		/// call.
		/// </summary>
		public bool IsViewLocked { get { return goIsLock.activeSelf; } }

		#endregion

		#region Variable Local
		/// <summary>
		/// Child views are created on first use under their inspector roots and then reused through
		/// their Setup methods, so repeated setups do not stack duplicates.
		/// </summary>
		SCDevil scDevil = null;
		SCBD bdDevil = null;
		RarityView rarityView = null;
		ArcheView archeView = null;
		AwakenItemView awakenItemView = null;
		#endregion

		#region Public Method
		/// <summary>
		/// Convenience overloads that end at the seven-argument Create: level display, no parties
		/// and unset false unless given.
		/// </summary>
		public static IconSBtnView Create(SCDevil devil, Transform root) {
			return Create(devil, root, ViewType.Lv);
		}
		public static IconSBtnView Create(SCDevil devil, Transform root, ViewType type) {
			return Create(devil, null, type, false, root, null);
		}
		/// <summary>
		/// With unset true the mask is shown; type Unknown still renders the level line through
		/// SetViewType's default case.
		/// </summary>
		public static IconSBtnView Create(SCDevil devil, Transform root, bool unset) {
			return Create(devil, null, ViewType.Unknown, unset, root, null);
		}
		public static IconSBtnView Create(SCDevil devil, SCParty party, ViewType type, bool unset, Transform root, string group = null) {

			return Create(devil, party, null, type, unset, root, group);
		}

		/// <summary>
		/// Instantiates the prefab under root through the UI manager and passes update false, so a
		/// newly created icon plays "entry" rather than "stay".
		/// </summary>
		public static IconSBtnView Create(SCDevil devil, SCParty party1, SCParty party2, ViewType type, bool unset, Transform root, string group = null) {

			var view = Peltevex.Sys.UI.Manager.Create<IconSBtnView>("Prefabs/DevilIcon/devil_ic_s_btn", root, group);

			view.Setup(devil, party1, party2, type, unset, false);

			return view;
		}

		/// <summary>
		/// Wraps the simple record in a full SCDevil, then sets up with no party tags and the level
		/// display.
		/// </summary>
		public static IconSBtnView Create(SCDevilSimple devil, Transform root, string group = null ) {

			var view = Peltevex.Sys.UI.Manager.Create<IconSBtnView>("Prefabs/DevilIcon/devil_ic_s_btn", root, group);

			SCDevil fullDevil = new SCDevil(devil);
			view.Setup(fullDevil, null, null, ViewType.Lv, false, false);

			return view;
		}

		/// <summary>
		/// Setup(SCBD) is called with its default update true, so this icon triggers "stay", unlike
		/// the SCDevil factories.
		/// </summary>
		public static IconSBtnView Create(SCBD devil, Transform root) {
			var view = Peltevex.Sys.UI.Manager.Create<IconSBtnView>("Prefabs/DevilIcon/devil_ic_s_btn", root);

			view.Setup(devil);

			return view;
		}

		/// <summary>
		/// Converts and delegates to Refresh(SCDevil), which reruns Setup with the stored viewType
		/// and no parties.
		/// </summary>
		public void Refresh(SCDevilSimple devil) {

			SCDevil fullDevil = new SCDevil(devil);
			Refresh(fullDevil);
		}

		/// <summary>
		/// Listeners are attached before the null checks, so even an icon that ends up empty
		/// reports clicks with the record given here, which may be null.
		/// </summary>
		public void Setup(SCDevil devil, SCParty party1 = null, SCParty party2 = null, ViewType type = ViewType.Lv, bool unset = false, bool update = true) {
			evt.onClick.RemoveAllListeners();
			evt.onClick.AddListener(() => {
				if(valid) {
					if(onClick != null) {
						onClick(devil);
					}
				}
				else {
					if(onInvalid != null) {
						onInvalid(devil);
					}
				}
				
			});
			evt.onLongPress.RemoveAllListeners();
			evt.onLongPress.AddListener(() => {
				if(onLongPress != null) {
					onLongPress(devil);
				}
			});
			// Cleared first because the early returns below restore it through SetEmpty, which
			// also plays "entry" and so skips the update choice at the end.
			goEmpty.SetActive(false);
			if(devil == null) {
				SetEmpty();
				return;
			}

			// The SCBD is looked up by the record's id; an id with no match is drawn as empty.
			SCBD dbd = Context.FindDevil(devil.id);
			if(dbd == null) {
				SetEmpty();
				return;
			}

			viewType = type;
			scDevil = devil;
			bdDevil = dbd;

			// 未設定を非表示
			goMask.SetActive(unset);
			// goStack may be unassigned; hiding it drops any count from an earlier SetItemNum, so
			// callers show the count again after Setup.
			if(goStack != null) {
				goStack.SetActive(false);
			}

			if(rarityView == null) {
				rarityView = RarityView.Create(devil.rarity, devil.is_awk, trsRarityRoot);
			}
			else {
				rarityView.Setup(devil.rarity, devil.is_awk);
			}

			// Item look: the attribute view is created but hidden, the level label is hidden and
			// the item gradient is enabled; party tag, lock, new marker and grade are not updated
			// in this branch.
			if(devil.isItem) {
				//Item
				if(archeView == null) {
					archeView = ArcheView.Create(devil.arc, trsArcheRoot, ArcheView.Size.S);
				}
				archeView.gameObject.SetActive(false);
				SetLabelActive(false);
				gclrItem.enabled = true;
				rimg.texture = texDummy;
				ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.Item, dbd.img));
			}
			else {
				gclrItem.enabled = false;
				rimg.texture = texDummy;
				ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.DevilSmall, dbd.img));

				// パーティ番号
				if(party1 != null && party2 != null) {
					bool inParty1 = System.Array.Exists( party1.currentDevils, (long t) => {
						return t == devil.uniq;
					});
					bool inParty2 = System.Array.Exists( party2.currentDevils, (long t) => {
						return t == devil.uniq;
					});
					if(inParty1 == true && inParty2 == true) {
						SetParty(true, true);
					}
					else if(inParty1 == true) {

						SetParty(true, false);
					}
					else if(inParty2 == true) {
						SetParty(false, true);
					}
					else {
						EnableTag(false);
					}
				}
				else if(party1 != null && party2 == null) {
					bool inParty1 = System.Array.Exists( party1.currentDevils, (long t) => {
						return t == devil.uniq;
					});
					if(inParty1 == true) {
						// With a single party, membership shows the party tag with an empty number
						// string, since SetParty(false, false) matches none of its cases.
						SetParty(false, false);
					}
					else {
						EnableTag(false);
					}
				}
				else {
					EnableTag(false);
				}

				// ロック設定
				DispLock(devil.is_lck);

				// タイプ別処理
				SetViewType(devil, dbd, type);

				// Created on the first character setup; on reuse it is shown again because the
				// item branch or SetEmpty may have hidden it.
				if(archeView == null) {
					archeView = ArcheView.Create(devil.arc, trsArcheRoot, ArcheView.Size.S);
				}
				else {
					archeView.gameObject.SetActive(true);
					archeView.Setup(devil.arc);
				}

				SetNew(devil.is_new);

				// グレード
				if(goGrade != null) {
					goGrade.SetActive(true);
					if(dbd != null && dbd.is_subsp) {
						txtGrade.color = gradeSubspTxtColor;
					}
					else {
						txtGrade.color = gradeNormalTxtColor;
					}
					txtGrade.text = dbd.grade.ToString();
				}

				SetLabelActive(true);
			}

			// Refresh relies on the default true here, so a redraw plays "stay" instead of
			// replaying the entry animation.
			if(update) {
				Stay();
			}
			else {
				Entry();
			}

		}

		/// <summary>
		/// SCBD carries no instance data, so the view is forced to Race, the lock and tag are
		/// hidden, and scDevil keeps whatever it held before.
		/// </summary>
		public void Setup(SCBD devil, bool update = true) {
			evt.onClick.RemoveAllListeners();
			evt.onClick.AddListener(() => {
				if(onClickBD != null) {
					onClickBD(devil);
				}
			});
			evt.onLongPress.RemoveAllListeners();
			evt.onLongPress.AddListener(() => {
				if(onLongPressBD != null) {
					onLongPressBD(devil);
				}
			});

			viewType = ViewType.Race;
			bdDevil = devil;
			goEmpty.SetActive(false);

			goMask.SetActive(false);

			if(rarityView == null) {
				rarityView = RarityView.Create(devil.rarity, false, trsRarityRoot);
			}
			else {
				rarityView.Setup(devil.rarity, false);
			}

			gclrItem.enabled = false;
			rimg.texture = texDummy;
			ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.DevilSmall, devil.img));

			EnableTag(false);
			// ロック設定
			DispLock(false);
			// A null record works here only because the Race case reads the SCBD alone.
			SetViewType(null, devil, viewType);

			if(goGrade != null) {
				goGrade.SetActive(true);
				txtGrade.color = gradeNormalTxtColor;
				txtGrade.text = devil.grade.ToString();
			}

			if(update) {
				Stay();
			}
			else {
				Entry();
			}
		}

		public void DispLock(bool flag) {
			if(goIsLock != null) {
				goIsLock.SetActive(flag);
			}
		}

		/// <summary>
		/// Each tag setter resets the tag to preset 0 and then shows a localized label; SetDungeon
		/// additionally calls SetValid(false), routing clicks to onInvalid.
		/// </summary>
		public void SetHelper() {
			SetGcrs(0);
			goTag.SetActive(true);
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_helper");
		}

		public void SetDungeon() {
			SetGcrs(0);
			goTag.SetActive(true);
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_gd");
			SetValid(false);
		}

		public void SetDefence() {
			SetGcrs(0);
			goTag.SetActive(true);
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_defence");
		}

		/// <summary>
		/// 属性アイコン表示の有効化
		/// </summary>
		public void EnableValueIcon() {
			if(archeView != null) {
				// Restores the attribute from the stored scDevil, which only Setup(SCDevil) fills.
				archeView.Setup(scDevil.arc);
			}
		}

		/// <summary>
		/// 属性アイコン表示の非表示化
		/// </summary>
		public void DisableValueIcon() {
			if(archeView != null) {
				archeView.Setup(-1);
			}
		}

		/// <summary>
		/// パーティ番号を設定
		/// </summary>
		public void SetParty(bool party1 = false, bool party2 = false) {
			// With both flags false none of the cases match, so the empty string is passed as the
			// party number.
			SetGcrs(0);
			goTag.SetActive(true);
			string partyNum = string.Empty;
			if(party1 == true && party2 == true) {
				partyNum = "1,2";
			}
			else if(party1 == true && party2 == false) {
				partyNum = "1";
			}
			else if(party1 == false && party2 == true) {
				partyNum = "2";
			}
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_party", partyNum);
		}

		/// <summary>
		/// 選択状態にする
		/// </summary>
		public void SetSelected(bool flag) {
			// The label text is written whatever flag is; only the tag's visibility follows it.
			SetGcrs(0);
			goTag.SetActive(flag);
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_selected");
		}

		/// <summary>
		/// タグ表示のアクティブセット
		/// </summary>
		public void EnableTag(bool value) {
			goTag.SetActive(value);
		}

		/// <summary>
		/// "個数"欄の設定
		/// </summary>
		public void SetMaterial(bool active, int value = 1) {
			// The count is written even when hiding, so value only shows once active is true.
			goMaterial.SetActive(active);
            txtMaterialNum.text = value.ToString();
        }

		/// <summary>
		/// "個数"欄ラベルと個数欄を設定(ミッション用)
		/// </summary>
		public void SetMaterialLabel(bool active, string labelText = "", int value = 1) {
			goMaterial.SetActive(active);
			txtMaterialLabel.text = labelText;
			txtMaterialNum.text = value.ToString();
		}

		/// <summary>
		/// 下部テキスト(スキルポイント用)
		/// </summary>
		public void SetSkillPointText(string value) {
			// txtBottomRight is shared with SetPriceText; whichever runs last decides its colour
			// and text.
			txtBottomRight.gameObject.SetActive(true);
			txtBottomRight.color = clrSp;
            TextManager.SetText(txtBottomRight, "devil_skill_learn_pt", value);
		}

		/// <summary>
		/// 軸として設定
		/// </summary>
		public void SetBase(bool active) {
			// Unlike the other tag setters, this does not call SetGcrs, so the tag keeps its last
			// gradient.
			goTag.SetActive(active);
			txtTag.text = TALVORA.Text.Manager.GetText("devil_icon_base");
		}

		/// <summary>
		/// 有効無効
		/// </summary>
		public void SetValid(bool active) {
			// The MaterialChanger is searched under the animator's object and is enabled while
			// invalid; with no changer present, only the flag changes.
			MaterialChanger changer = anim.GetComponentInChildren<MaterialChanger>();
			if(changer != null) {
				changer.enabled = !active;
			}
			valid = active;
		}

		/// <summary>
		/// PT編成おすすめ表示
		/// </summary>
		public void SetARTag(string text, bool active) {
			// Only top and bottom are overwritten; left and right keep the last preset's colours.
			goTag.SetActive(active);
			txtTag.text = text;
			gclrTag.colorTop = clrArTop;
			gclrTag.colorBottom = clrArBottom;

		}

		/// <summary>
		/// 有効無効を取得
		/// </summary>
		public bool GetValid() {
			return valid;
		}

		/// <summary>
		/// 再スタート
		/// </summary>
		public void Restart() {
			// Plays "entry" and re-enables clicks, but leaves the MaterialChanger state set by
			// SetValid.
			Entry();
			valid = true;
		}

		/// <summary>
		/// エントリーアニメーションを行う
		/// </summary>
		public void Entry() {
			anim.SetTrigger( "entry" );
		}

		/// <summary>
		/// アニメーション維持
		/// </summary>
		public void Stay() {
			anim.SetTrigger( "stay" );
		}

		/// <summary>
		/// 変更設定を初期化
		/// </summary>
		public void Clear(SCDevil devil) {
			// Resets the lock marker, the base tag and the material field.
			DispLock(false);
			SetBase(false);
			SetMaterial(false, 1);
		}

		/// <summary>
		/// view再スタート
		/// </summary>
		public void Restart(SCDevil devil) {
			// Redraws rarity and the stat line for the given record with the stored viewType, then
			// restarts; the attribute, the tag and scDevil are left as they were.
			if(rarityView != null) {
				rarityView.Setup(devil.rarity, devil.is_awk);
			}

			SCBD dbd = Context.FindDevil(devil.id);
			SetViewType(devil, dbd, viewType);
			Restart();
		}

		/// <summary>
		/// 個体データの表示を更新する
		/// 設定している適した個体を反映する
		/// </summary>
		public void Refresh(SCDevil devil) {
			// Passing no parties hides the party tag, and the default update plays "stay".
			Setup(devil, null, null, viewType, false);
		}

		/// <summary>
		/// 長押し処理を無効にする
		/// </summary>
		public void DisableLongPress() {
			// Toggles isLongPressView on the event component; false turns off long-press handling
			// there.
			evt.isLongPressView = false;
		}

		/// <summary>
		/// 長押し処理を有効にする
		/// </summary>
		public void EnableLongPress() {
			evt.isLongPressView = true;
		}

		/// <summary>
		/// アイテム所持数の表示
		/// </summary>
		public void SetItemNum(int num) {
			if(goStack != null) {
				goStack.SetActive(true);
			}
			if(txtStack != null) {
				// Example: num 3 shows "x3".
				txtStack.text = "x" + num;
			}
		}

		/// <summary>
		/// 未設定詳細を有効化
		/// </summary>
		public void SetUnsetIcon(bool unset) {
			goMask.SetActive(unset);
		}

		/// <summary>
		/// 価格表示の追加
		/// </summary>
		public void SetPriceText(string text, bool is_gold) {
			// The text and its child RawImages are cleared before the raw text is set, so icons
			// from a previous string do not remain.
			txtBottomRight.gameObject.SetActive(true);
			if(is_gold) {
				txtBottomRight.color = clrPrice;
			}
			else {
				txtBottomRight.color = clrTicket;
			}

			// アイコンをクリア
			txtBottomRight.Clear();
			ClearIcon();
			TextManager.SetTextRaw(txtBottomRight, text);
		}


		public void SetLabelActive(bool flag) {
			goLevel.SetActive(flag);
		}

		/// <summary>
		/// 空表示にする
		/// </summary>
		public void SetEmpty() {
			// goStack and archeView may be missing, so they are checked, while the other markers
			// are used directly; the tag, mask and rarity view keep their state, and "entry"
			// always plays.
			gclrItem.enabled = false;
			goEmpty.SetActive(true);
			goLevel.SetActive(false);
			goIsNew.SetActive(false);
			goIsLock.SetActive(false);
			goGrade.SetActive(false);
			if(goStack != null) {
				goStack.SetActive(false);
			}
			if(archeView != null) {
				archeView.gameObject.SetActive(false);
			}

			Entry();
		}

		/// <summary>
		/// The awaken overlay is created once under this icon, shown when either flag is true and
		/// hidden otherwise.
		/// </summary>
		public void SetAwakenError(bool isDone, bool isLack) {
			if(awakenItemView == null) {
				awakenItemView = AwakenItemView.Create(this.transform);
			}
			if(isDone || isLack) {
				awakenItemView.gameObject.SetActive(true);
				awakenItemView.Setup(isDone, isLack);
			}
			else {
				awakenItemView.gameObject.SetActive(false);
			}
		}
		#endregion

		#region Local
		/// <summary>
		/// NEWを設定
		/// </summary>
		public void SetNew(bool value) {
			if(goIsNew != null) {
				goIsNew.SetActive(value);
			}
		}

		/// <summary>
		/// タイプに従った情報を表示する
		/// </summary>
		void SetViewType(SCDevil devil, SCBD dbd, ViewType type) {
			// Stat cases read the SCDevil and Race reads only the SCBD. Example: PhyAtk with patk
			// 1200 shows "1200" in clrPhy with the label, string and level hidden. The default
			// shows the level coloured by Model.GetLevelColor, with the label tinted to match.
			switch(type) {
				case ViewType.PhyAtk:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.patk.ToString();
					txtNumber.color = clrPhy;
					break;
				case ViewType.PhyDef:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.pdef.ToString();
					txtNumber.color = clrMag;
					break;
				case ViewType.MagAtk:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.matk.ToString();
					txtNumber.color = clrPhy;
					break;
				case ViewType.MagDef:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.mdef.ToString();
					txtNumber.color = clrMag;
					break;
				case ViewType.Hp:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.hp.ToString();
					txtNumber.color = clrGeneric;
					break;
				case ViewType.Race:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(false);
					txtString.gameObject.SetActive(true);
					txtLv.gameObject.SetActive(false);

					txtString.text = Context.FindDevilRaceName(dbd.race);
					txtString.color = clrGeneric;
					break;
				case ViewType.Spd:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.agi.ToString();
					txtNumber.color = clrGeneric;
					break;
				case ViewType.SkillPt:
					txtLvLabel.gameObject.SetActive(false);
					txtNumber.gameObject.SetActive(true);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(false);

					txtNumber.text = devil.spt.ToString();
					txtNumber.color = clrGeneric;
					break;
				default:
					txtLvLabel.gameObject.SetActive(true);
					txtNumber.gameObject.SetActive(false);
					txtString.gameObject.SetActive(false);
					txtLv.gameObject.SetActive(true);

					txtLv.text = devil.lv.ToString();
					txtLv.color = Model.GetLevelColor(devil.lv, devil.rarity);
					txtLvLabel.color = txtLv.color;
					break;
					
			}
		}

		/// <summary>
		/// Does nothing when there are no presets; an index greater than the length falls back to
		/// 0, and a null preset leaves the gradient unchanged.
		/// </summary>
		void SetGcrs(int idx) {
			if(setClrs.Length == 0) {
				return;
			}
			if(idx > setClrs.Length) {
				idx = 0;
			}
			if(setClrs[idx] != null) {
				gclrTag.colorTop = setClrs[idx].clr_top;
				gclrTag.colorBottom = setClrs[idx].clr_bottom;
				gclrTag.colorLeft = setClrs[idx].clr_left;
				gclrTag.colorRight = setClrs[idx].clr_right;
			}
		}

		void ClearIcon() {
			// Empties the text, then destroys each RawImage child's object, which Unity removes at
			// the end of the frame; SetPriceText writes the new text afterwards.
			txtBottomRight.text = string.Empty;
            RawImage[] rawimgs = txtBottomRight.GetComponentsInChildren<RawImage>();
            if(rawimgs != null) {
                for(int i = 0; i < rawimgs.Length; i++) {
                    UnityEngine.GameObject.Destroy(rawimgs[i].gameObject);
                    rawimgs[i] = null;
                }
            }
		}

		#endregion
	}
}
