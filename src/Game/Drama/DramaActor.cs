/*
 * Manages one speaker slot in a drama scene: a character portrait built under trs_actor, plus a
 * text box. Create rebuilds the portrait when the character changes and only swaps the expression
 * when the character is the same. MovePrefab switches the slot between active (text under the
 * active anchor, white, original position) and inactive (text under the inactive anchor, tinted,
 * pushed back one unit in z). DeleteTalk and DeleteActor return the slot to the empty id -1. Voice
 * and lip-sync calls go to the portrait when there is one, and voice falls back to the shared HCA
 * player otherwise. Create and DeleteTalk start fade states that copy canvas_group's alpha, which
 * this class only reads, into the portrait color each frame.
 */
using Peltevex.Game.Chara;
using System;
using Peltevex.Http.Drama;
using Peltevex.Sys.Sound.Voice;

//ドラマシステム
namespace Peltevex.Game.Drama
{
	public class DramaActor : UnityEngine.MonoBehaviour
	{
		public System.Action<bool> onChange = null;
		/// <summary>
		/// When true, CreateActor builds no portrait but still captures the positions.
		/// </summary>
		public bool isEditor_ = false;

		[UnityEngine.SerializeField]
		UnityEngine.Transform trs_talk_active = null;//会話欄
		[UnityEngine.SerializeField]
		UnityEngine.Transform trs_talk_inactive = null;//会話欄
		[UnityEngine.SerializeField]
		UnityEngine.Transform trs_actor = null;//キャラクター
		[UnityEngine.SerializeField]
		int voicePlayerIndex = 0;//キャラクター

		[UnityEngine.SerializeField]
		UnityEngine.Color inactive_color = default;//会話欄
		[UnityEngine.SerializeField]
		UnityEngine.CanvasGroup canvas_group = null;

		private string faceId_ = null;
		/// <summary>
		/// An id of -1 marks an empty slot. Create compares the incoming character against it.
		/// </summary>
		private SCChara character_ = new SCChara(-1);
		private Chara.View actor_view = null;
		private DramaTextBox text_box = null;
		private bool is_active = false;
		/// <summary>
		/// Both positions are captured once, by SetupPos, when the first portrait is built.
		/// </summary>
		private UnityEngine.Vector3 pos_active = UnityEngine.Vector3.zero;
		private UnityEngine.Vector3 pos_inactive = UnityEngine.Vector3.zero;
		private bool is_set_pos = false;

		//立ち位置. DramaPlayerのactor_の添字を兼ねる.
		public enum Place{
			RIGHT = 0,
			LEFT = 1,
			CENTER = 2,
		}
		private enum State{
			None,
			AlphaChangeAdd,
			AlphaChangeSub,
		}
		private TALVORA.Common.Mode mode_;
		private UnityEngine.Color setAlphaColor = new UnityEngine.Color(1f,1f,1f);

		//============================
		public int Actor_id { get { return character_.id; } }
		/// <summary>
		/// Without a portrait this checks the HCA player at this slot's voicePlayerIndex.
		/// </summary>
		public bool IsVoice{ get{ return actor_view == null ? Sys.Sound.Voice.Player.IsPlayingHCA(voicePlayerIndex) : actor_view.IsPlaying;} }

		/// <summary>
		/// Create
		/// </summary>
		public void Create(SCChara character, string faceId, string voice = null, string cueSheetName = null, CriFsBinder binder = null)
		{
			// A different character means the old portrait is destroyed before a new one is built.
			if (character_.id != character.id)//キャラクターが違うときは再生成
			{
				//すでに生成されている立ち絵を破棄
				if (actor_view != null) {
					Destroy(actor_view.gameObject);
					actor_view = null;
				}
				
				// A character entering an empty slot starts active. Replacing an existing
				// character keeps the current active state.
				if(character_.id == -1)
				{
					is_active = true;
				}
				//立ち絵生成
				CreateActor(character, faceId, voice, cueSheetName, binder);
				// Stored even when CreateActor built nothing because img was empty. A later call
				// with the same id then takes the else branch and tries to build again.
				character_ = character;

				faceId_ = faceId;
			}
			else
			{
				// Same character: the portrait is reused and only its animation changes, and only
				// when the expression differs.
				if (actor_view != null && faceId_ != faceId)//立ち絵は生成されているが表情が違うとき更新
				{
					actor_view.SetAnimation(faceId);
					faceId_ = faceId;
				}
				else if (actor_view == null)//立ち絵が生成されていないとき生成
				{
					CreateActor(character, faceId, voice, cueSheetName, binder);
					
					//出たのはアクティブのやつのはず
					if(actor_view != null)
					{
						//アニメーションセット
						actor_view.SetAnimation(faceId);
					}

					faceId_ = faceId;

					is_active = true;
				}
			}

			//フェードイン開始
			if(canvas_group != null)
			{
				// Fade-in happens only when canvas_group is assigned. The state is stepped by
				// mode_.proc() in Update.
				mode_.set(State.AlphaChangeAdd);
			}

			//UI表示非表示
			show(false);
		}

		/// <summary>
		/// TextBox
		/// </summary>
		public void ChangeText(string text, bool is_auto, int pos = -1, string name = "", float text_speed = 1f)
		{
			if (text_box != null)
			{
				// Reuses the existing box. The first call creates one under the active anchor.
				text_box.ChangeText(text, is_auto, pos, name, text_speed);
			}
			else
			{
				text_box = DramaTextBox.Create(text, is_auto, trs_talk_active, pos, name, false, text_speed, "drama");
			}

		}

		public void MovePrefab()
		{
			if (text_box != null)
			{
				if (is_active) {
					// Without an inactive anchor, the speaker is removed instead of being dimmed.
					if (trs_talk_inactive != null)
					{
						//会話部分を下に
						text_box.MovePrefab(trs_talk_inactive, false);

						//色を変更
						ChangeColor(inactive_color);
						is_active = false;
						// Moves the portrait to the position captured one unit further back in z.
						trs_actor.localPosition = pos_inactive;
					}
					else
					{
						DeleteActor();
					}
				}
				else {
					//会話部分を上を
					text_box.MovePrefab(trs_talk_active, true);

					//色を変更
					ChangeColor(UnityEngine.Color.white);
					is_active = true;
					trs_actor.localPosition = pos_active;
				}
			}
		}

		public void SetActiveActor(bool value)
		{
			if (actor_view != null)
			{
				actor_view.gameObject.SetActive(value);
			}

			if (text_box != null)
			{
				text_box.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// 会話欄を削除
		/// </summary>
		public void DeleteTalk()
		{
			if(text_box != null)
			{
				Destroy(text_box.gameObject);
				text_box = null;
			}

			is_active = false;
			// The portrait is kept, but the id is reset. The next Create with any real character
			// therefore destroys the portrait and rebuilds it.
			character_ = new SCChara(-1);

			//フェードアウト開始
			if(canvas_group != null)
			{
				mode_.set(State.AlphaChangeSub);
			}

		}

		/// <summary>
		/// キャラクターを削除
		/// </summary>
		public void DeleteActor()
		{
			if (actor_view != null)
			{
				Destroy(actor_view.gameObject);
				actor_view = null;
			}

			if (text_box != null)
			{
				Destroy(text_box.gameObject);
				text_box = null;
			}
			is_active = false;
			// Unlike DeleteTalk, this starts no fade, since the portrait is already gone.
			character_ = new SCChara(-1);
		}

		/// <summary>
		/// キャラクター枠表示
		/// </summary>
		public void show(bool enable)
		{
			if (onChange != null)
			{
				onChange(enable);
			}
		}

		//今表示してるテキストを表示する
		public void TextShow(bool value)
		{
			if (text_box != null)
			{
				text_box.Show(value);
			}
		}

		//テキストを段階的に表示する
		public void TextShowAnim(bool value)
		{
			if (text_box != null)
			{
				text_box.ShowAnim(value);
			}
		}

		/// <summary>
		/// アニメーション演出中の場合に全表示状態にする
		/// </summary>
		public void TextShowAll()
		{
			if (text_box != null)
			{
				text_box.ShowAll();
			}
		}

		/// <summary>
		/// アニメーション演出中の場合に演出 or 表示 と全表示される。<br />
		/// アニメーション演出完了の場合に 幕が降りる動作 and 送りマークのアニメーション演出 が走る
		/// </summary>
		public bool TextIsInUpdate()
		{
			if (text_box != null)
			{
				return text_box.IsInUpdate();
			}
			return false;
		}

		/// <summary>
		/// 段階的に表示する演出中かどうか
		/// </summary>
		public bool TextIsInAnim()
		{
			if (text_box != null)
			{
				return text_box.IsInAnim;
			}
			return false;
		}

		//送り矢印を表示するかどうか
		public void TextShowNextArrow(bool value)
		{
			if (text_box != null)
			{
				text_box.ShowNextArrow(value);
			}
		}

		public void TextClear()
		{
			if (text_box != null)
			{
				text_box.Clear();
			}
		}

		public void SetVoice(string voice, string cueSheet)
		{
			if (actor_view != null)
			{
				actor_view.SetVoice(voice, cueSheet, voicePlayerIndex);
			}
		}

		public void SetVoiceHca(string voice, CriFsBinder binder = null)
		{
			if (actor_view != null)
			{
				actor_view.SetVoiceHca(voice, binder, voicePlayerIndex);
			}
			else
			{
				// Without a portrait, the voice plays directly on the shared player at this slot's
				// index.
				Sys.Sound.Voice.Player.PlayHCA(voice, binder, voicePlayerIndex);
			}
		}

		public void StopVoice()
		{
			if (actor_view != null)
			{
				actor_view.StopVoice();
			}
			else
			{
				Sys.Sound.Voice.Player.StopHCA();
			}
		}

		public bool PlayLipSync(string text)
		{
			if (actor_view != null)
			{
				actor_view.PlayLipSync(text);
				// true tells the caller that lip sync started. false means there was no portrait
				// to animate.
				return true;
			}
			return false;
		}

		public void StopLipSync()
		{
			if (actor_view != null)
			{
				actor_view.StopLipSync();
			}
		}

		public void SetEffect()
		{
			if (actor_view != null)
			{
				actor_view.SetEffect();
			}
		}

		public void StopEffect()
		{
			if (actor_view != null)
			{
				actor_view.StopEffect();
			}
		}


		private void CreateActor(SCChara character, string faceId, string voice = null, string cueSheetName = null, CriFsBinder binder = null)
		{
			//キャラクターIDが有効な時行う
			if (!String.IsNullOrEmpty(character.img))
			{
				//立ち絵生成
				if (isEditor_) {
				} else {
					actor_view = Chara.View.Create(character.img, trs_actor, "drama", faceId, voice, cueSheetName, binder);
				}

				//座標取得
				SetupPos();
			}
		}

		private void ChangeColor(UnityEngine.Color color)
		{
			if (actor_view != null)
			{
				actor_view.ChangeColor(color);
			}
		}

		private void SetupPos()
		{
			// Runs only once per component, so later moves made by MovePrefab never overwrite the
			// captured positions.
			if (trs_actor != null && is_set_pos == false)
			{
				pos_active = trs_actor.localPosition;
				// For example, a local position of (0,-100,0) gives an inactive position of
				// (0,-100,1).
				pos_inactive = new UnityEngine.Vector3(trs_actor.localPosition.x, trs_actor.localPosition.y, trs_actor.localPosition.z+1);
				is_set_pos = true;
			}
		}



		/// <summary>
		/// アニメーション開始
		/// </summary>
		private void AlphaChangeAdd_Proc()
		{
			// Copies the group's alpha into a white tint. The state ends once alpha reaches 1.
			setAlphaColor.a = canvas_group.alpha;

			ChangeColor(setAlphaColor);

			if(setAlphaColor.a >= 1)
			{
				mode_.set(State.None);
			}
		}

		private void AlphaChangeSub_Proc()
		{
			setAlphaColor.a = canvas_group.alpha;

			ChangeColor(setAlphaColor);

			// Fade-out ends once alpha reaches 0.
			if(setAlphaColor.a <= 0)
			{
				mode_.set(State.None);
			}
		}

		//==================================================
		void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		void Update()
		{
			mode_.proc();

			//動画のアニメーション補完時のlip
			if (UnityEngine.Time.timeScale == 0f && actor_view != null)
			{
				actor_view.UpdateDeltaTime();
			}
		}

	}
}
