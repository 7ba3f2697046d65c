/*
 * Dialog with year and month input fields. Ok hands both parsed values to the ok callback, and any
 * other button calls cancel. Each typed character is checked with CheckChar and dropped by
 * returning '\0' when it fails.
 */
using System;
using UnityEngine;
using Peltevex.Sys.UI;
using Peltevex.Common.UI.Dialog;
using TALVORA.Common;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Game.Recover.Purchase.Age
{
	public class View : Peltevex.Common.UI.Dialog.View
	{
		//フィールド定義
		[SerializeField] private InputField inpYear;
		[SerializeField] private InputField inpMonth;

		private static InputField.OnValidateInput dox;
		
		private static InputField.OnValidateInput doy;

		private int Year
		{
			get
			{
				return this.InputFieldToInt(this.inpYear);
			}
		}

		private int Month
		{
			get
			{
				return this.InputFieldToInt(this.inpMonth);
			}
		}
			
		public static View Create(Action<int, int> ok, Action cancel)
		{
			View script = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/Recover/Purchase/Age/purchase_age_dialog", null, "purchase_age", null, TALVORA.uGUI.Layer.Overlay, true);
			
			script.Setup(ok, cancel);
			return script;
		}

		private void Setup(Action<int, int> ok, Action cancel)
		{
			// ダイアログのセットアップ
			base.Setup(null, null, (int _idx) =>
			{
				// Index 1 is Ok; the values are read only at that moment.
				if (_idx == 1)
				{
					if(ok != null)
						ok(this.Year, this.Month);
				}
				else
				{
					if(cancel != null)
						cancel();
				}
			}, Size.None, Peltevex.Common.UI.Dialog.Button.OkCancel);

			inpYear.onValidateInput = (string text, int charIndex, char addedChar) =>
				{
				if (!Peltevex.Common.Static.CheckChar(addedChar))
						return '\0';
					return addedChar;
				};
			inpMonth.onValidateInput = (string text, int charIndex, char addedChar) =>
				{
					if (!Peltevex.Common.Static.CheckChar(addedChar))
						return '\0';
					return addedChar;
				};
			}
		
		/// <summary>
		/// An empty field falls back to its placeholder text, and text that does not parse gives 0.
		/// For example, an empty field whose placeholder reads 12 gives 12, and "ab" gives 0.
		/// </summary>
		private int InputFieldToInt(InputField inp)
		{
			string text = inp.text;
			if (string.IsNullOrEmpty(text))
			{
				text = inp.placeholder.GetComponent<Text>().text;
			}
			int ret = 0;
			int.TryParse(text, out ret);
			return ret;
		}
	}
}
