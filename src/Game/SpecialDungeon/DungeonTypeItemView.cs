/*
 * Builds one selectable entry of the special dungeon menu from an SCCategory. Create instantiates
 * the prefab under a parent and runs Setup once. Setup loads the icon, chooses between the locked
 * and the normal presentation, wires the click and an optional countdown, and adds event badges.
 * Clicks and countdown expiry are reported through the public onClick and onTimeout delegates.
 * SetLock reads the load_path that Setup stored, so the lock overlay shows the same icon.
 */
namespace Peltevex.Game.SpecialDungeon {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Peltevex.Common;
	using Peltevex.Common.UI;
	using Peltevex.Game.Event;
	using Peltevex.Http.SpecialDungeon;
	using Peltevex.Sys.UI;
	using Manager = Peltevex.Sys.UI.Manager;
	using TALVORA.uGUI;
	using TALVORA.Common;
	using Sound;
	using Time = TALVORA.Common.Time;

	/// <summary>
	/// スペダン　メニュー選択肢
	/// </summary>
	public class DungeonTypeItemView : MonoBehaviour {
		public System.Action<SCCategory> onClick;
		public System.Action onTimeout;
		[SerializeField]
		private RawImage rimg = null;
		[SerializeField]
		private Text txtDesc = null;
		[SerializeField]
		private Button btn = null;
		[SerializeField]
		private GameObject goBadge = null;
		[SerializeField]
		private GameObject goLock = null;
		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private Transform trsEvBdg = null;
		[SerializeField]
		private RestTimeView rest_time = null;
		[SerializeField]
		private RawImage rimg_lock = null;
		[SerializeField]
		private GameObject go_no_talk = null;

		/// <summary>
		/// Icon path set in Setup only when the category has an image, and read again by SetLock
		/// for the lock overlay.
		/// </summary>
		string load_path = string.Empty;

		/// <summary>
		/// インスタンス生成
		/// </summary>
		/// <param name="category">カテゴリ情報</param>
		/// <param name="root">親に指定するトランスフォーム</param>
		/// <param name="is_active">操作出来るかどうか</param>
		public static DungeonTypeItemView Create(SCCategory category, Transform root, bool is_active = true, bool is_time=false) {
			DungeonTypeItemView view = Manager.Create<DungeonTypeItemView>("Prefabs/SpecialDungeon/special_dungeon_menu_item", root, null);
			view.Setup(category, is_active,is_time);
			return view;
		}


		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="category">カテゴリ情報</param>
		/// <param name="is_time">制限時間があるかどうか</param>
		private void Setup(SCCategory category, bool is_active,bool is_time) {

			if (!string.IsNullOrEmpty(category.img)) {
				load_path = Static.GetImageFilePath(Static.Icon.SpecialCategory, category.img);
				ImageLoader.Request(this.rimg, load_path);
			}
			goBadge.SetActive(category.is_new);

			// Only the category types listed here can start locked, each mapped to an id checked
			// by Context.IsLock; every other type takes the unlocked path with the "entry"
			// animation.
			var dic = new Dictionary<int, int>();
			dic.Add(1, 18);
			dic.Add(2, 20);
			dic.Add(8, 44);//タイトルコラボ
			dic.Add(3, 19);
			dic.Add(4, 19);
			dic.Add(10, 47);//アプリ連携
			if (dic.ContainsKey(category.type) && Context.IsLock(dic[category.type])) {
				SetLock();
			} else {

				goLock.SetActive(false);
				anim.SetTrigger("entry");
			}
			if (is_active) {
				// The listener reads this.onClick at click time, so assigning or clearing the
				// delegate later changes what a click does without rewiring the button.
				btn.onClick.AddListener(() => {
					if (this.onClick != null) {
						this.onClick(category);
					}
				});
				this.txtDesc.text = category.desc;

				if (is_time && category.end_ts > 0) {
					this.rest_time.gameObject.SetActive(true);
					// On expiry the entry locks itself, hides the countdown and clears onClick so
					// the still-attached button listener does nothing, then raises onTimeout last.
					this.rest_time.onTimeout = () => {
						SetLock();
						rest_time.gameObject.SetActive(false);
						rest_time.onTimeout = null;
						onClick = null;
						if (onTimeout != null) onTimeout();
					};
					rest_time.Setup(category.end_ts, null, timeFormat: Static.TimeFormat.HHMMSS);
				} else {
					this.rest_time.gameObject.SetActive(false);
				}
			}
			else {
				// Disabling the Button component and its ButtonSE stops both the click and its
				// sound; go_no_talk below is shown only in this inactive state.
				btn.enabled = false;
				var btnse = btn.GetComponent<ButtonSE>();
				if(btnse != null){
					btnse.enable = false;
				}
				this.rest_time.gameObject.SetActive(false);
			}
            go_no_talk.SetActive(!is_active);

			BadgeView view = null;
			// Only the colosseum, bounty and mission types look for a type-specific badge among
			// the currently open events, each with its own list of event ids.
			var events = Context.GetOpenEvent(Time.Manager.clientTime);
			if (events != null && events.Length > 0) {
				switch (category.type) {
				case 1://コロシアム
					view = BadgeView.CreateWithId(trsEvBdg, events, new int[] { 7, 8, 9 });
					break;
				case 3://賞金首
					view = BadgeView.CreateWithId(trsEvBdg, events, new int[] {5});
					break;
				case 4://ミッション
					view = BadgeView.CreateWithId(trsEvBdg, events, new int[]{6});
					break;
				default:
					break;
				}
			}
			// The generic event badge is the fallback when no type-specific badge was produced and
			// the category is flagged as an event.
			if (view == null && category.is_event) {
				BadgeView.Create(trsEvBdg);
			}

		}

		/// <summary>
		/// ロック
		/// </summary>
		private void SetLock() {
			ImageLoader.Request(this.rimg_lock,this.load_path);
			goLock.SetActive(true);
			anim.SetTrigger("lock");
		}
	}
}
