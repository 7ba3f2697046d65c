/*
 * Shows the confirmation for spending contracts. The constructor mounts it on the back key and
 * adds two buttons: Cancel closes with -1 and Use closes with 1. The back key runs the back
 * callback and then closes with -1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Text = TALVORA.Text.Manager;
using static Peltevex.Common.SE;
using TALVORA.uGUI;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using Peltevex.Scenes.Battle.Talk.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using Dialog = Peltevex.Common.UI.Dialog;

namespace Peltevex.Scenes.Battle.Talk.UI
{
    public class ContractDialog : TALVORA.Scene.IBackKey
    {
		/// <summary>
		/// Index the use button closes with; cancel and the back key close with -1.
		/// </summary>
		public const int BtnClickOK = 1;

		private Common.UI.Dialog.View		view;

		private System.Action		onBack;
		private System.Action<int>	onClosed;

		public System.Action			onClickWall;

		public ContractDialog( int contractNeed ,System.Action back, System.Action<int> closed ) {
			TALVORA.Scene.BackKey.Mount( this );

			this.onBack		= back;
			this.onClosed	= closed;
			this.view = Common.UI.Dialog.View.Create( null, Text.GetText("battle_contract_use_text", contractNeed) ,this.OnClosed, Common.UI.Dialog.Size.S, TALVORA.uGUI.Layer.System, new Common.UI.Dialog.Button[0]);
			var btn = view.TrsButton2RootArray;
            ButtonCommon.Create(ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, Text.GetText("common_cancel"), () => {
				this.Close(-1);
			} ,btn[0],cue: Cue.DecideNormal);
            ButtonResource.Create(Text.GetText("battle_contract_use_btn"), Text.GetText("game_icon_num", "item_ic_contract", contractNeed + ""), ButtonResource.TextColor.Normal, () => {
				this.Close(1);
            }, root:btn[1],btn_size: ButtonResource.Size.Small, cue: Cue.DecideNormal);
			this.view.onClickWall	= () => {
				if( this.onClickWall != null ) {
					this.onClickWall();
				}
			};
		}

		public void OnBackKey() {
			if( this.onBack != null ) this.onBack();
			this.view.Close( -1 );
		}

		public void Close( int idx = -1 ) {
			this.view.Close( idx );
		}

		/// <summary>
		/// Passed to the view as its close callback; it unmounts the back key before handing the
		/// index to the caller's callback.
		/// </summary>
		private void OnClosed( int idx ) {
			TALVORA.Scene.BackKey.Unmount( this );

			if( this.onClosed != null ) this.onClosed( idx );
		}
	}
}
