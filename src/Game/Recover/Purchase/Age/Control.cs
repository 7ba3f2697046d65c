/*
 * Runs the age entry flow as a state machine: a confirm dialog, an entry view for year and month,
 * a completion dialog, then termination. Confirm leads to Entry or Term. A successful entry leads
 * to Complete, a negative result code sets the error flag and leads to Term, and any other failure
 * returns to Confirm. Term reports the error flag through onFinished and destroys the instance and
 * its "purchase_age" UI group.
 */
using System;
using UnityEngine;
using Peltevex.Sys.UI;
using TALVORA.Scene;
using Peltevex.Common.UI.Dialog;
using Peltevex.Common.InAppPurchase;
using TALVORA.uGUI;
using TALVORA.Common;

namespace Peltevex.Game.Recover.Purchase.Age
{
	public class Control : MonoBehaviour, IBackKey
	{
		//enum
		private enum State
		{
			Confirm,//確認
			Entry,  //入力
			Complete,
			Term,	//終了
		}

		/// <summary>
		/// The single live instance; Create returns it when it already exists.
		/// </summary>
		private static Control instance;
		//イベント定義
		public Action<bool> onFinished;
		
		//変数定義
		private Mode mode;
		private bool error;
		private View view_;

		public static Control Create()
		{
			if (instance != null)
				return instance;
			
			instance = Peltevex.Sys.UI.Manager.Create<Control>("Prefabs/Recover/Purchase/Age/purchase_age_ctrl", null, "purchase_age", null, TALVORA.uGUI.Layer.Overlay, true);
			
			instance.Setup();
			return instance;
		}
		//インスタンス削除
		public static void Remove()
		{
			// Does nothing with no instance; otherwise the entry view is destroyed before the
			// controller.
			if (instance != null)
			{
				instance.Close();
				GameObject.Destroy(instance.gameObject);
				instance = null;
			}
		}

		public void OnBackKey()
		{
			if (view_ != null)
			{
				view_.Close(-1);
			}
		}

		//セットアップメソッド
		private void Setup()
		{
			//バックキー
			BackKey.Mount(this);

			mode = Mode.create<State>(this);
			mode.set(State.Confirm);
		}

		private void Close()
		{
			if (view_ != null)
			{
				GameObject.Destroy(view_.gameObject);
				view_ = null;
			}
		}

		private void Confirm_Init()
		{
			new Peltevex.Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("purchase_age_title"), TALVORA.Text.Manager.GetText("purchase_age_need_entry"), null,
			                                    (val) => {
					// 1 means Ok; any other answer ends the flow without an error.
					if( val == 1 )
					{
						mode.set(State.Entry);
					}
					else
					{
						this.mode.set(State.Term);
					}
				}, Size.Auto, Button.OkCancel);
		}

		private void Entry_Init()
		{
			view_ = View.Create((year, month) =>
				{
					Peltevex.Common.InAppPurchase.Control.OnAgeEntry(year, month, (success, res_code) =>
					{
						if(success)
						{
							mode.set(State.Complete);
						}
						else if (res_code < 0)
						{
							this.error = true;
							mode.set(State.Term);
						}
						else
						{
							mode.set(State.Confirm);
						}
					});
				}, () =>
				{
					mode.set(State.Term);
				});
		}

		private void Complete_Init()
		{
			new Peltevex.Common.UI.Dialog.Control(TALVORA.Text.Manager.GetText("purchase_age_title"), TALVORA.Text.Manager.GetText("purchase_age_complete"), null, (_ => { mode.set(State.Term); }), Size.Auto, Button.Close);
		}

		private void Term_Init()
		{
			// The flag is false unless the entry request failed with a negative code.
			if (onFinished != null)
				onFinished(this.error);

			Remove();

			TALVORA.uGUI.Manager.ClearGroup("purchase_age");
		}

		private void Update()
		{
			mode.proc();
		}

		private void OnDestroy()
		{
			BackKey.Unmount(this);
		}
	}
}
