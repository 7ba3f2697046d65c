/*
 * A Unity button item that switches between two visual states by swapping its Button's animation
 * trigger names on each click. Create builds the item from a prefab and sets it up with a sprite,
 * a text and one click listener. Each click clears queued Animator triggers, flips the trigger
 * pair, then calls onClickBtn. The current pressed trigger name also serves as the edit-mode flag
 * that IsEditMode reads, and EditFinish puts back the starting pair.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.AR
{
	public class EditBtnItem : MonoBehaviour
	{

		[SerializeField] private Animator m_anim;
		[SerializeField] private Button m_btn;
		[SerializeField] private Text m_text;
		[SerializeField] private Image m_image;

		public Action<EditBtnItem> onClickBtn;

		public static EditBtnItem Create(
			Sprite sprite_,
			string text_,
			Transform trs = null)
		{
			var item = Sys.UI.Manager.Create<EditBtnItem>(
				"Prefabs/AR/edit_btn_item", trs, "ar");
			item.SetUp(sprite_, text_);

			return item;
		}

		public bool isEnable()
		{
			return m_btn.interactable;
		}
		
		public void SetEnabled(bool flg)
		{
			ResetTrigger();
			m_btn.interactable = flg;
		}
		
		public bool IsEditMode()
		{
			return m_btn.animationTriggers.pressedTrigger == "pressed_out";
		}

		public void EditFinish()
		{
			m_btn.animationTriggers.normalTrigger = "normal";
			m_btn.animationTriggers.pressedTrigger = "pressed_entry";
		}

		private void SetUp(
			Sprite sprite_,
			string text_)
		{
			m_image.sprite = sprite_;
			m_text.text = text_;

			m_btn.onClick.AddListener(() =>
			{
				// Pending triggers are cleared before the flip so that one queued from an earlier
				// click doesn't fire alongside the new one.
				ResetTrigger();
				ChangeBtnPressedTrigger();
				
				if (onClickBtn != null)
				{
					onClickBtn(this);
				}
			});
		}

		private void ChangeBtnPressedTrigger()
		{
			// On the first click pressedTrigger holds the initial "pressed_entry", so it becomes
			// "pressed_out" and IsEditMode turns true. The next click reverts the pair.
			if (m_btn.animationTriggers.pressedTrigger == "pressed_out")
			{
				m_btn.animationTriggers.normalTrigger = "normal";
				m_btn.animationTriggers.pressedTrigger = "pressed_entry";
			}
			else
			{
				m_btn.animationTriggers.normalTrigger = "normal_pressed";
				m_btn.animationTriggers.pressedTrigger = "pressed_out";
			}
		}

		private void ResetTrigger()
		{
			m_anim.ResetTrigger("pressed_entry");
			m_anim.ResetTrigger("pressed_out");
			m_anim.ResetTrigger("out");
		}
	}

}
