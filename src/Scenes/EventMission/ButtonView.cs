/*
 * Builds one top-menu button from a prefab. It colors the button image and both texts, shows or
 * hides the badge, plays the entry animation and reports clicks as the given event type through
 * onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TALVORA.Common;
using TALVORA.uGUI;

namespace Peltevex.Scenes.EventMission
{
	public class ButtonView : MonoBehaviour
	{
		public Action<Model.EventType> onClick = null;
		[SerializeField] private Animator anim = null;
		[SerializeField] private Button btn = null;
		[SerializeField] private Image imgBtn = null;
		[SerializeField] private Text txtTitle = null;
		[SerializeField] private Text txtDeco = null;
		[SerializeField] private Transform trsBadge = null;

		public static ButtonView Create(string title, string deco, bool isBadge, Model.EventType type, Color colBtn, Color colTxt, Transform parent)
		{
			ButtonView btnV = Sys.UI.Manager.Create<ButtonView>("Prefabs/EventMission/event_top_button_item", parent);
			btnV.Setup(title, deco, isBadge, type, colBtn, colTxt);
			return btnV;
		}
		private void Setup(string title, string deco, bool isBadge, Model.EventType type, Color colBtn, Color colTxt)
		{
			// Clearing first leaves only this handler on the button. The lambda reads onClick at
			// click time, so the caller may assign it after Create returns.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(() =>
			{
				if (onClick != null)
				{
					onClick(type);
				}
			});
			if (imgBtn != null)
			{
				imgBtn.color = colBtn;
			}
			if (trsBadge != null)
			{
				trsBadge.gameObject.SetActive(isBadge);
			}
			if (txtTitle != null)
			{
				txtTitle.text = title;
				txtTitle.color = colTxt;
			}
			if (txtDeco != null)
			{
				txtDeco.text = deco;
				txtDeco.color = colTxt;
			}

			// Unlike the other fields, anim is not null-checked, so the prefab must assign it.
			anim.SetTrigger("entry");
		}
	}
}
