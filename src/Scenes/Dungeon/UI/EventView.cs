/*
 * Runs the dungeon event UI: skit text that closes on a timer or a tap, moon messages, description
 * boxes, multiple-choice questions, social battle helper panels and the devil-receive effect.
 * TextDisp and MoonTextDisp share the text_disp counter, so only one skit text shows at a time.
 * The full-screen wall button blocks input and, through wallclick, ends the timed waits early.
 * Question and Description set canRestartUI to false; EndQuestion's coroutine and EndDescription
 * set it back. EndSocialReceive destroys the icon that SocialReceive created, so SocialReceive
 * must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Game.Devil;
using Peltevex.Game.Drama;
using Peltevex.Game.UserInfo;
using Peltevex.Http.Devil;
using Peltevex.Http.Dungeon;
using Peltevex.Utility;
using Peltevex.Common;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Touch;
using TALVORA.Common;

namespace Peltevex.Scenes.Dungeon.UI {
	public class EventView : MonoBehaviour {
		[SerializeField]
		private Transform trnDescription = null;

		[SerializeField]
		private Button btnWall = null;

		[SerializeField]
		private TextWithRawImage txtText = null;

		[SerializeField]
		private Animator animSkit = null;

		[SerializeField]
		private Transform[] questionRoot = null;

		[SerializeField]
		private Transform userRoot = null;
		[SerializeField]
		private Transform socialBattleRoot = null;
		[SerializeField]
		private Transform trnMoonText = null;
		[SerializeField]
		private TextWithRawImage txtMoonTitle = null;
		[SerializeField]
		private TextWithRawImage txtMoonMsg = null;

		/// <summary>
		/// Display slot counter. A text coroutine waits while it is above zero, takes the slot by
		/// incrementing it, and releases the slot by decrementing it when done.
		/// </summary>
		private int text_disp = 0;

		public bool isQuestionClosing = false;

		/// <summary>文章表示中か</summary>
		public static bool isTextDiplaying = false;

		private const float textDispTime = 1.0f;
		private const float moonTextDispTime = 2.0f;

		private bool wallclick = false;

		private Game.UserInfo.View userView = null;

		public bool canRestartUI = true;

		/// <summary>テキスト表示</summary>
		/// <param name="str">テキスト</param>
		/// <param name="style">テキストスタイル</param>
		public IEnumerator TextDisp(string str, TextStyle style) {
			isTextDiplaying = true;

			while (0 < text_disp) { yield return null; }

			text_disp++;

			// Cleared so that a wall tap made during an earlier text does not skip this one.
			wallclick = false;

			btnWall.gameObject.SetActive(true);

			txtText.gameObject.SetActive(true);

			txtText.SetTextRaw(str);
			animSkit.SetTrigger("entry");

			if (style == TextStyle.TapWait) {
				// ユーザーの入力を待つ
				bool touch = false;
				// The tap handler sets the captured local flag. It is unregistered after the first
				// tap, so later taps do not reach this closure.
				TALVORA.Touch.Manager.SingleAction onTouch = (TALVORA.Touch.Info touch_info) => {
					touch = true;
				};
				TALVORA.Touch.Manager.RegisterTap(onTouch);

				while (!touch) { yield return null; }

				TALVORA.Touch.Manager.UnRegisterTap(onTouch);

			} else {
				// 一定時間まつ
				float t = UnityEngine.Time.time + textDispTime;
				// For example, a call starting at time 10.0 leaves this loop at 11.0, or sooner on
				// a wall click. TapWait ignores the wall button and waits for the touch manager
				// instead.
				while (UnityEngine.Time.time < t) {
					if (wallclick) { break; }
					yield return null;
				}
			}

			// After the out trigger, the code yields until animator layer 0 reaches the out state,
			// then hides the text and the wall.
			animSkit.SetTrigger("out");

			// アニメ終了まで待つ
			while (!animSkit.GetCurrentAnimatorStateInfo(0).IsName("dungeon_txt_skit_out")) {
				yield return null;
			}

			txtText.gameObject.SetActive(false);
			btnWall.gameObject.SetActive(false);

			isTextDiplaying = false;

			// Releases the slot so a queued TextDisp or MoonTextDisp can start.
			text_disp--;
		}

		/// <summary>
		/// Uses the same slot as TextDisp but leaves isTextDiplaying unchanged. It waits up to 2.0
		/// s, then allows a fixed 0.5 s for the out animation instead of polling the animator
		/// state.
		/// </summary>
		public IEnumerator MoonTextDisp(string title, string msg) {
			while (0 < text_disp) { yield return null; }

			text_disp++;
			wallclick = false;
			trnMoonText.gameObject.SetActive(true);
			btnWall.gameObject.SetActive(true);

			txtMoonTitle.SetTextRaw(title);
			txtMoonMsg.SetTextRaw(msg);
			animSkit.SetTrigger("entry");

			// 一定時間まつ
			float t = UnityEngine.Time.time + moonTextDispTime;
			while (UnityEngine.Time.time < t) {
				if (wallclick) { break; }
				yield return null;
			}

			animSkit.SetTrigger("out");

			yield return new WaitForSeconds(0.5f);

			trnMoonText.gameObject.SetActive(false);
			btnWall.gameObject.SetActive(false);
			text_disp--;
		}

		/// <summary>
		/// wall_block sets whether the wall button covers the screen, and next chooses between the
		/// box with a next arrow and the box without one. The box stays until EndDescription
		/// destroys the children of trnDescription.
		/// </summary>
		public void Description(string str, string name = "", bool wall_block = true, bool next = true) {

			canRestartUI = false;

			btnWall.gameObject.SetActive(wall_block);

			if (next) {
				DramaTextBox desc = DramaTextBox.Create(str, false, trnDescription, 2, name);
				desc.Show(true);
			} else {
				DramaTextBox desc = DramaTextBox.CreateWithoutNextArrow(str, false, trnDescription, 2, name);
				desc.Show(true);
			}
		}

		public void EndDescription() {

			canRestartUI = true;

			btnWall.gameObject.SetActive(false);
			ObjectUtil.destroyChildren(trnDescription);
		}

		private void Awake() {
			// Clears existing listeners so the wall button only sets wallclick.
			btnWall.onClick.RemoveAllListeners();
			btnWall.onClick.AddListener(OnWallClicked);
		}

		private void OnWallClicked() {
			wallclick = true;
		}

		public void Question(string[] str, Action<int> action) {

			canRestartUI = false;

			// Option i goes into questionRoot[i], so str must not have more entries than
			// questionRoot.
			for (int i = 0; i < str.Length; i++) {
				questionRoot[i].gameObject.SetActive(true);
				var view = DungeonButtonView.Create(str[i], questionRoot[i]);
				// Copies i so each closure keeps its own index. Clearing onClick makes further
				// taps on that button do nothing.
				int id = i;
				view.onClick = () => {
					view.onClick = null;
					action(id);
				};
			}
		}

		public void EndQuestion(int select) {
			// Stays true until QuestionEndProc has destroyed the buttons.
			isQuestionClosing = true;
			StartCoroutine(QuestionEndProc(select));
		}

		private IEnumerator QuestionEndProc(int select) {
			// 選択した以外のものを消す
			for (int i = 0; i < questionRoot.Length; i++) {
				if (i != select) {
					questionRoot[i].gameObject.SetActive(false);
				}
			}

			// The chosen option stays on screen alone for 0.5 s. Then every root is hidden and
			// emptied, including roots Question did not use.
			yield return new WaitForSeconds(0.5f);

			// ルートごと
			for (int i = 0; i < questionRoot.Length; i++) {
				questionRoot[i].gameObject.SetActive(false);
				ObjectUtil.destroyChildren(questionRoot[i]);
			}

			isQuestionClosing = false;

			canRestartUI = true;
		}

		/// <summary>ソーシャルバトルの入力補助作成</summary>
		public void CreateSocialBattle(SCSocialBattleInfo info) {
			SocialBattleView.Create(info, socialBattleRoot);
		}

		/// <summary>ソーシャルバトルの入力補助削除</summary>
		public void DeleteSocialBattle() {
			ObjectUtil.destroyChildren(socialBattleRoot);
		}

		/// <summary>ソーシャルバトルの入力補助作成</summary>
		public void CreateSocialUser(SCSocialUser user) {

			// Stops a pending delayed delete by name, because DeleteSocialUser starts it with the
			// string overload. Without this, the delete could destroy the new view.
			if (userView != null) {
				StopCoroutine("DeleteSocWait");
				Destroy(userView.gameObject);
				userView = null;
			}

			var param = new Game.UserInfo.View.InitParam {
				devils = null,
				devil_id = user.devils,
				rank = user.rank,
				rankName = user.rank_name,
				level = user.user_lv,
				summonerID = user.summoner_id,
				summonerName = Context.FindSummoner(user.summoner_id).HN,
				userName = user.name
			};

			// A leader_id of 0 means the user has no helper devil.
			if (user.leader_id != 0) {
				param.helper = new SCDevilSimple {
					id = user.leader_id,
					rarity = user.leader_rare,
					lv = user.leader_lv
				};
			} else {
				param.helper = null;
			}

			param.isFriend = user.is_friend;

			param.button = false;

			userView = Game.UserInfo.View.Create(param, userRoot, "dungeon");
		}

		[SerializeField]
		private float socDeleteWait = 0.5f;

		/// <summary>少しウェイトを入れてから削除</summary>
		IEnumerator DeleteSocWait() {
			yield return new WaitForSeconds(socDeleteWait);
			if (userView != null) {
				Destroy(userView.gameObject);
				userView = null;
			}
		}

		/// <summary>ソーシャルバトルの入力補助削除</summary>
		public void DeleteSocialUser() {
			if (userView != null) {
				// Plays the view's exit, then destroys it after socDeleteWait seconds.
				userView.OnOut();
				StartCoroutine("DeleteSocWait");
			}
		}

		[SerializeField]
		private Transform recvDevilRoot = null;

		[SerializeField]
		private Transform recvEffRoot = null;

		[SerializeField]
		// 再生演出のアニメ
		private Animator recvAnim = null;

		private Peltevex.Game.Devil.IconSView recvIcon;

		/// <summary>悪魔を受け取ったとき</summary>
		/// <param name="recv">Receive.</param>
		/// <param name="devil">Devil.</param>
		public IEnumerator SocialReceive(SCSocialBattleReceive recv, SCDevil devil) {

			// Also shows the sending user's panel, which EndSocialReceive removes through
			// DeleteSocialUser.
			CreateSocialUser(recv.user);

			recvAnim.gameObject.SetActive(true);
			recvIcon = Peltevex.Game.Devil.IconSView.Create(devil, recvDevilRoot, "dungeon");
			recvAnim.SetTrigger("entry");

			// 演出作成
			var prefab = TALVORA.Ab.Manager.LoadAsset("eff_ui_dungeon_rebirth.prefab") as GameObject;
			// If the prefab does not load, the coroutine ends here with the icon and animation
			// still shown but no effect.
			if (prefab == null) { yield break; }
			var gob = Instantiate(prefab);
			gob.transform.SetParent(recvEffRoot);
			gob.transform.localPosition = Vector3.zero;
			gob.transform.localRotation = Quaternion.identity;

			// The effect object is destroyed after recvEffTime (3.0 s by default). The icon and
			// animator stay until ReceiveOutProc runs.
			yield return new WaitForSeconds(recvEffTime);

			Destroy(gob);
		}

		public float recvEffTime = 3.0f;

		/// <summary>取得後退場演出</summary>
		private IEnumerator ReceiveOutProc() {
			recvAnim.SetTrigger("out");
			// Allows 0.2 s for the out animation before removing the icon and hiding the animator.
			yield return new WaitForSeconds(0.2f);
			Destroy(recvIcon.gameObject);
			recvAnim.gameObject.SetActive(false);
		}

		/// <summary>悪魔受け取り終了</summary>
		public void EndSocialReceive() {
			DeleteSocialUser();
			StartCoroutine(ReceiveOutProc());
		}

		public void TutorialTap() {
			// Fires the second option's click as if tapped. This requires Question to have been
			// called with at least two options, so a DungeonButtonView exists under
			// questionRoot[1].
			questionRoot[1].GetComponentInChildren<DungeonButtonView>().OnClick();
		}

		public Transform TutorialTapNode() {
			return questionRoot[1];
		}

		/// <summary>
		/// In TextDisp only TapWait changes behavior. Normal and FloorStart both use the timed
		/// wait.
		/// </summary>
		public enum TextStyle {
			Normal,
			FloorStart,
			TapWait,
		}
	}
}

namespace Peltevex.Scenes.Dungeon.UI.HealDialog {
	/// <summary>
	/// Holds the prize to show and the callback that receives an int when the dialog closes.
	/// </summary>
	public class Argument {
		public Http.Prize.SCPrize item;
		public Action<int> closed;

		public Argument(Http.Prize.SCPrize item, Action<int> closed) {
			this.item = item;
			this.closed = closed;
		}
	}
}
