using UnityEngine;
using UnityEngine.UI;
using System;

using Peltevex.Common;
using Peltevex.Common.UI;

using Peltevex.Http.Devil;

namespace Peltevex.Game.Devil {
	/// <summary>
	/// 悪魔の小アイコン(ボタン枠なし). 画像・レアリティ・レベルを表示し、タップと長押しを通知する.
	/// </summary>
	public class IconSView : MonoBehaviour {

		/// <summary>
		/// Read at tap time, so they can be assigned after Create returns.
		/// </summary>
		public Action<SCDevil> onClick = null;
		public Action<SCDevil> onLongPress = null;

		#region Variable Inspector

		[SerializeField]
		LongPressEvent evt = null;

		[SerializeField]
		RawImage rimg = null;

		[SerializeField]
		Animator anim = null;

		[SerializeField]
		Transform trsRarityRoot = null;

		[SerializeField]
		GameObject goLevel = null;

		[SerializeField]
		Text txtLv = null;

		[SerializeField]
		Texture texDummy = null;

		#endregion

		#region Variable Local
		SCDevil scDevil = null;
		RarityView rarityView = null;
		#endregion

		public LongPressEvent LongPress { get { return evt; } }

		public bool IsRaycastTarget {
			set { rimg.raycastTarget = value; }
		}

		#region Public Method
		/// <param name="isLevelOff">レベルを表示しない</param>
		public static IconSView Create(SCDevil devil, Transform root, string group = null, bool isLevelOff = false) {
			var view = Peltevex.Sys.UI.Manager.Create<IconSView>("Prefabs/DevilIcon/devil_ic_s", root, group);
			// With update false, Setup plays the entry animation for a new icon.
			view.Setup(devil, isLevelOff, false);
			return view;
		}

		public static IconSView Create(SCDevilSimple devil, Transform root, string group = null, bool isLevelOff = false) {
			// A simple devil is wrapped into a full devil so the same setup path can be used.
			return Create(new SCDevil(devil), root, group, isLevelOff);
		}

		/// <summary>
		/// マスターデータの悪魔IDから作る. 所持個体がないのでレベルは既定で表示しない.
		/// </summary>
		public static IconSView Create(int id, Transform root, string group = null, bool isLevelOff = true) {
			// If the id has no master data, the icon is still built with an empty devil and keeps
			// the dummy texture.
			var devil = new SCDevil();
			var bd = Context.FindDevil(id);
			if(bd != null) {
				devil.createFrom(bd);
			}
			return Create(devil, root, group, isLevelOff);
		}

		public void Setup(SCDevil devil, bool isLevelOff = false, bool update = true) {
			scDevil = devil;
			// Listeners are cleared before each setup so a reused icon reports only the devil it
			// now shows.
			evt.onClick.RemoveAllListeners();
			evt.onClick.AddListener(() => {
				if(onClick != null) {
					onClick(devil);
				}
			});
			evt.onLongPress.RemoveAllListeners();
			evt.onLongPress.AddListener(() => {
				if(onLongPress != null) {
					onLongPress(devil);
				}
			});

			// The dummy shows until the image request finishes, and stays when no master data is
			// found.
			rimg.texture = texDummy;
			var bd = (devil != null) ? Context.FindDevil(devil.id) : null;
			if(bd != null) {
				ImageLoader.Request(rimg, Static.GetImageFilePath(Static.Icon.DevilSmall, bd.img));
			}

			int rarity = (devil != null) ? devil.rarity : 0;
			// The rarity view is created once and reused by later setups.
			if(rarityView == null) {
				rarityView = RarityView.Create(rarity, false, trsRarityRoot);
			}
			else {
				rarityView.Setup(rarity, false);
			}

			// With a null devil the level text keeps its earlier value, but the level object is
			// hidden below.
			if(devil != null) {
				txtLv.text = devil.lv.ToString();
				txtLv.color = Model.GetLevelColor(devil.lv, devil.rarity);
			}
			goLevel.SetActive(!isLevelOff && devil != null);

			// update true keeps the icon in its stay state; false replays the entry animation.
			if(update) {
				anim.SetTrigger("stay");
			}
			else {
				anim.SetTrigger("entry");
			}
		}

		/// <summary>
		/// レベル表示を消す
		/// </summary>
		public void levelOff() {
			goLevel.SetActive(false);
		}

		public void SetMaterial(Material material) {
			rimg.material = material;
		}

		public void OnEntry() {
			anim.SetTrigger("entry");
		}

		public void OnOut() {
			anim.SetTrigger("out");
		}
		#endregion
	}
}
