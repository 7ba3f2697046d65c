/*
 * One choice button of a drama dialog. Setup plays the entry animation, stores a one-based
 * select_id and wires a one-shot click handler. That handler plays an animation and a sound,
 * reports select_id through onSelect, and switches mode_ to Term. Update runs mode_ every frame.
 * In Term, Term_Proc waits for the button's out state, then reports select_id through onAnimEnd
 * and returns the mode to None.
 */
using System;
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Sound;
using Peltevex.Sys.UI;
using TALVORA;
using TALVORA.Ab;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Peltevex.Sys.Sound.SE;
using View = Peltevex.Game.Chara.View;

namespace Peltevex.Game.Drama
{
	public class DramaSelectItem : MonoBehaviour
	{
		/// <summary>アニメ.</summary>
		[SerializeField]
		private Animator            anim;
		
		/// <summary>メッセージテキスト.</summary>
		[SerializeField]
		private TextWithRawImage    btn_text;
		
		/// <summary>ボタン</summary>
		[SerializeField]
		private UnityEngine.UI.Button           btn;

		/// <summary>タブの番号</summary>
		private int select_id;

		/// <summary>モード.</summary>
		private TALVORA.Common.Mode   mode_;

		/// <summary>タブが既に選ばれているかどうか</summary>
		private bool is_selected;
		
		/// <summary>選択したとき.</summary>
		public Action<int> onSelect;
		
		/// <summary>アニメが終了したとき.</summary>
		public Action<int> onAnimEnd;
		
		/// <summary>ステート.</summary>
		private enum State : int
		{
			/// <summary>何もしない.</summary>
			None = 0,
			
			/// <summary>終了処理</summary>
			Term,
		}
		
		public static DramaSelectItem Create(int id, string text, int param, Transform trs)
		{
			var dramaSelectItem = Peltevex.Sys.UI.Manager.Create<DramaSelectItem>("Prefabs/Drama/drama_choice_button", trs, "drama", null, TALVORA.uGUI.Layer.UI, false);
			dramaSelectItem.Setup(id, text, param);
			return dramaSelectItem;
		}
		
		public void Close()
		{
			// Disabling the button first stops further clicks while the out animation plays.
			this.btn.enabled = false;
			anim.SetTrigger("out");
		}

		
		public void Selected()
		{
			is_selected = true;
		}

		private void Setup(int id, string text, int param)
		{
			anim.SetTrigger("entry");
			
			// One-based numbering: the item at index 0 reports 1.
			select_id = id + 1;

			btn_text.text = text;

			btn.onClick.AddListener(() =>
			{
				// A previously chosen item plays neutral. Otherwise the sign of param picks the
				// animation and sound: chaos when negative, law when positive, neutral at zero.
				if (is_selected)
				{
					anim.SetTrigger("neutral");
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SELECTOR_DEC);
				}
				else if (param < 0)
				{
				    anim.SetTrigger("chaos");	
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SELECTOR_LNC_DOWN);
				}
				else if (param > 0)
				{
					anim.SetTrigger("law");	
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SELECTOR_LNC_UP);
				}
				else
				{
					anim.SetTrigger("neutral");
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SELECTOR_DEC);
				}
				// Removing the runtime listeners makes the click fire once; later clicks do
				// nothing.
				btn.onClick.RemoveAllListeners();
				
				if (onSelect != null)
				{
					onSelect(select_id);
				}
				// Term is set after onSelect, so the dialog has already closed the other items
				// when polling starts.
				mode_.set(State.Term);
			});
		}

		
		private void Term_Proc()
		{
			// anim終了待ち
			var anim_state = anim.GetCurrentAnimatorStateInfo(0);

			// Term keeps polling each frame until layer 0 reports this state. Then onAnimEnd is
			// raised and the mode goes back to None.
			if (anim_state.IsName("drama_choice_button_out"))
			{
				if (onAnimEnd != null)
				{
					onAnimEnd(select_id);
				}
				mode_.set(State.None);
			}
		}

		
		void Awake()
		{
			// Awake runs when the prefab is instantiated, before Create calls Setup, so mode_
			// exists before any click can set it.
			this.mode_ = TALVORA.Common.Mode.create<State>(this);
			this.mode_.set(State.None);
		}
		
		// Update is called once per frame
		void Update()
		{
			this.mode_.proc();
		}
	}
}
