/*
 * Turns a held press into repeated events. Pointer down marks the press, each selected-update
 * while pressed increases the count, and pointer up or exit resets it. on_long_press_and_repeat
 * fires once the count reaches pressTime, and then again every repeat_interval further updates.
 */
using UnityEngine.EventSystems;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Peltevex.Scenes.Result
{
	/// <summary>
	/// ボタンをクリックしたことにするようイベント.
	/// </summary>
	public class BtnNextEvent :
		MonoBehaviour, IUpdateSelectedHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public bool			isEnter = false;
		public int			pressTime = 30;
		public int			nowPressTime = 0;
		public int			repeat_interval = 20;
		public Action		on_long_press_and_repeat = null;		//!< 長押し＆リピート時のイベント.

		public void OnUpdateSelected(BaseEventData eventData)
		{
			if (isEnter == false)
			{
				return;
			}

			nowPressTime++;

			// 長押しだった
			if (nowPressTime >= pressTime)
			{
				// With the defaults, the action fires at counts 30, 50, 70 and so on. At 30 both
				// checks are true, but it still fires only once.
				bool check = false;
				if (nowPressTime == pressTime)
				{
					check = true;
				}
				if ((nowPressTime - pressTime) % repeat_interval == 0)
				{
					check = true;
				}
				if (check && on_long_press_and_repeat != null)
				{
					on_long_press_and_repeat();
				}
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			isEnter = true;
		}
		public void OnPointerUp(PointerEventData eventData)
		{
			isEnter = false;
			nowPressTime = 0;
		}
		public void OnPointerEnter(PointerEventData eventData)
		{
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			isEnter = false;
			nowPressTime = 0;
		}
	}
}
