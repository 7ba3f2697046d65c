/*
 * Runs the magatama enhance confirmation screen, with current stats in the left panel (index
 * BASE_MAGA) and a next-level preview in the right (NEW_MAGA). Create loads the prefab and calls
 * Setup, which wires the Yes and back buttons and the animator event receiver, then fills both
 * panels through SetInfo. EnhanceProc takes a magatama before and after an enhancement and plays
 * an animator trigger chosen from them. It waits for an animation event that sets the shared fire
 * flag, refreshes the panels with the result, and then waits for the return and stay states before
 * restoring the value labels. SetInfo writes the money_enough and max_level flags that decide what
 * the Yes button does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Text;


using Peltevex.Utility;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Common.UI;
using Peltevex.Common.UI.FlyText;
using Peltevex.Sound;
using Peltevex.Sys.Sound.SE;
using Peltevex.Common.Animation;
using Peltevex.Game.Facility;
using Peltevex.Game.Magatama;
using Peltevex.Game.EventBonusBalloon;

using Peltevex.Http.Magatama;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Peltevex.Scenes.Magatama.Enhance
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Indices into every paired left/right array below: 0 is the current magatama, 1 is the
		/// enhanced preview.
		/// </summary>
		readonly int BASE_MAGA = 0;
		readonly int NEW_MAGA = 1;

		public System.Action onClosed;
		public System.Action onOk;
		public System.Action<SCMagatama> onLongPressMaga;
		public Transform trs_res;

		[SerializeField] Animator anim;
		[SerializeField] Button btnYes;
		[SerializeField] Text txtBtnEnh;
		[SerializeField] TextWithRawImage txtDec;

		[Header("マガタマの共通データ")]
		[SerializeField] Text[] maga_name;
		[SerializeField] RawImage[] backImg;
		[SerializeField] RawImage[] iconImg;
		[SerializeField] Transform[] rareRoot;

		[Header("左側（現在の情報）")]
		[SerializeField] Text[] txtLv;
		[SerializeField] Text[] txtMainVal;
		[SerializeField] Text[] txtBaseVal;

		[Header("右側（強化後の情報）")]
		[SerializeField] Text[] txtBaseUpVal;
		[SerializeField] Text[] txtEffOpen;
		[SerializeField] Text[] txtOptionUp;
		[SerializeField] GameObject[] newMagaObj;

		[Header("エフェクトのルート（強化前後）")]
		[SerializeField] Transform[] effRoot;

		[SerializeField] EventReceiver evReceiver;
		[SerializeField] Text txtProbe;
		[SerializeField] Material greyMat;

		[Header("チュートリアルドラマ")]
		[SerializeField]
		Transform charaRoot;
		CharaView charaView;
		[SerializeField] Text charaTxt;

		[SerializeField] Canvas canvas;

		[SerializeField] Transform eventRoot;

		[SerializeField] Transform tutorialTgt;

		/// <summary>
		/// Written by SetInfo on each refresh and read by the Yes button listener added in Setup.
		/// </summary>
		bool money_enough;
		bool max_level;

		Model model_;

		GameObject backButtonObj;

		/// <summary>
		/// Set by OnAnimationEvent, or preset in EnhanceProc on a failed true upgrade; EnhanceProc
		/// polls it each frame.
		/// </summary>
		bool fire;

		public static View Create( Model model )
		{
			var view = Sys.UI.Manager.Create<View>(
				"Prefabs/Magatama/Enhance/magatama_enhance", null, "magatama_enhance", null, TALVORA.uGUI.Layer.UI, true );

			view.Setup( model, null );
			return view;
		}

		public void End()
		{
			Hide();
		}

		/// <summary>
		/// Only the canvas is disabled, so Show or Restart can bring back this same instance with
		/// its panels and flags intact.
		/// </summary>
		public override void Hide()
		{
			if( charaView != null )
			{
				charaView.Hide();
			}
			canvas.enabled = false;
		}

		public override void Show()
		{
			if( charaView != null )
			{
				charaView.Show();
			}
			canvas.enabled = true;
		}


		public void Restart()
		{
			Show();
		}

		/// <summary>
		/// Coroutine; own_maga is passed to SetInfo as its own_money argument, so it decides
		/// money_enough for the next enhancement.
		/// </summary>
		public IEnumerator EnhanceProc( SCMagatama before, SCMagatama after, int own_maga )
		{
			bool is_true_upgrade = false;
			bool is_success = false;

			fire = false;

			string trg = "normal";

			// Uses the before state: a true upgrade succeeds only when the level rose, and on
			// failure fire is preset so the wait below ends at once.
			if( Context.IsMagatamaTrueUpgrade( before.BD.rarity, before.lv ) )
			{
				is_true_upgrade = true;

				if( before.lv < after.lv )
				{
					is_success = true;
					trg = "success";
				}
				else
				{
					trg = "failed";
					fire = true;
				}
			}
			else if( before.effs.Length < after.effs.Length )
			{
				// Picks the trigger from the new effect count, e.g. going from 2 to 3 effects
				// plays "second_option"; any other count keeps "normal".
				switch( after.effs.Length )
				{
				case 2:
					trg = "first_option";
					break;
				case 3:
					trg = "second_option";
					break;
				case 4:
					trg = "third_option";
					break;
				}
			}
			else
			{
				trg = "normal";
			}


			if( is_true_upgrade )
			{
				Sys.Sound.SE.Player.Play( SE_SYS_CMN.BUP_MARK_TRUE_GROW_ANM01 );
			}
			else
			{
				Sys.Sound.SE.Player.Play( SE_SYS_CMN.BUP_MARK_GROW_ANM01 );
			}

			anim.SetTrigger( trg );


			// The animation started by the trigger must raise an event through evReceiver, or this
			// loop never ends.
			while( !fire )
			{
				yield return null;
			}


			if( is_true_upgrade )
			{
				if( is_success )
				{
					Sys.Sound.SE.Player.Play( SE_SYS_CMN.BUP_MARK_TRUE_GROW_SUC );
				}
				else
				{
					Sys.Sound.SE.Player.Play( SE_SYS_CMN.BUP_MARK_TRUE_GROW_FAIL );
				}
			}



			// SetInfo rebuilds both panels from the result and recomputes price, flags and button
			// text, so it has to run before SetUpVal writes the raised values.
			SetInfo( after, own_maga );
			SetUpVal( before, after );


			// Waits for the return state and then the stay state, in that order; these state names
			// must match the animator controller.
			while( !anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "maga_enhance_confirm_ui_eff_return" ) )
			{
				yield return null;
			}
			while( !anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "maga_enhance_confirm_ui_stay" ) )
			{
				yield return null;
			}

			ValueSettled( before, after );
		}

		void OnAnimationEvent( int id )
		{
			fire = true;
		}

		void Setup( Model model, SCMagatama prev )
		{
			model_ = model;

			var arg = model_.arg;

			// The absolute value is shown, so a negative discount displays the same as a positive
			// one.
			if( model.arg.eventDiscount != 0 )
			{
				DiscountView.Create( Mathf.Abs( model.arg.eventDiscount ), eventRoot );
			}
			// The max-level check runs before the money check, so at max level the max-level
			// message is shown whatever the balance.
			btnYes.onClick.AddListener( () =>
			{
				if( !max_level )
				{
					if( money_enough )
					{
						OnOKButtonClicked();
					}
					else
					{
						Peltevex.Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "magatama_enhance_money_not_enough" ) );
					}
				}
				else
				{
					Peltevex.Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "magatama_enhance_max_level" ) );
				}
			} );
			var buttonBack = ButtonBack.Create( this.transform, null );
			buttonBack.onClick = OnClosed;
			backButtonObj = buttonBack.ButtonObj;


			var messageInfo = InfoView.Create( TALVORA.Text.Manager.GetText( "magatama_enhance_msg" ), "magatama_enhance" );

			SCMagatama before_magatama = arg.base_maga;
			maga_name[BASE_MAGA].text = before_magatama.BD.name;

			// Both panels show the base name because the preview is the same magatama at the next
			// level.
			string name = before_magatama.BD.name;
			{
				maga_name[NEW_MAGA].text = name;
			}





			// Both icons and both rarity views come from the base magatama for the same reason.
			Game.Magatama.Utility.LoadImage( iconImg[BASE_MAGA], backImg[BASE_MAGA], before_magatama );
			Game.Magatama.Utility.LoadImage( iconImg[NEW_MAGA], backImg[NEW_MAGA], before_magatama );


			RarityView.Create( before_magatama.BD.rarity, rareRoot[BASE_MAGA] );
			RarityView.Create( before_magatama.BD.rarity, rareRoot[NEW_MAGA] );


			// The serif data returned by SetInfo supplies the character line and voice; its text
			// overwrites what SetInfo put in charaTxt.
			Serif.BuildupData sdata = SetInfo( arg.base_maga, arg.own_money.num );
			anim.SetTrigger( "entry" );

			evReceiver.onEvent = OnAnimationEvent;

			charaTxt.text = sdata.text;
			if( charaRoot != null )
			{
				charaView = CharaView.Create( charaRoot,
						TALVORA.Text.Manager.GetText( "buildup_chara_name" ),
						Scenes.Buildup.Model.CharacterName,
						"idle", sdata.voice, sdata.text,
						CharaView.Type.Left, false, "drama", string.Empty, string.Empty );
			}
		}

		/// <summary>
		/// Fills the price label, the max_level and money_enough flags, both panels, the button
		/// text and the probability label, and returns the character line that fits the state.
		/// </summary>
		Serif.BuildupData SetInfo( SCMagatama maga, int own_money )
		{
			int lv = maga.lv;
			int max_level = Context.GetMagatamaMaxLevel( maga.BD.rarity );
			bool trueup = Context.IsMagatamaTrueUpgrade( maga.BD.rarity, maga.lv );

			string str;
			// The price label is the icon tag returned for id 100 followed by the price; at max
			// level the label is cleared.
			Context.ItemToLocalizeIconTag( 100, out str );
			if( lv < max_level )
			{
				str += model_.GetPrice( maga, lv ).ToString();
				TextManager.SetTextRaw( txtDec, str );
			}
			else
			{
				txtDec.text = string.Empty;
			}

			if( maga.lv >= max_level )
			{
				this.max_level = true;
			}
			else
			{
				this.max_level = false;
			}

			// Needs both a level below max and price <= own_money; e.g. price 500 with 500 owned
			// is enough, 501 is not. Otherwise the button gets the grey material.
			if( lv < max_level && model_.GetPrice( maga, lv ) <= own_money )
			{
				money_enough = true;
			}
			else
			{
				money_enough = false;
				btnYes.image.material = greyMat;
			}

			SetBaseInfo( maga );
			SetEnhInfo( maga );

			// At max level the character and probability texts are cleared, the preview objects
			// are hidden, and the max-level line is returned before the true-upgrade branch.
			if( maga.lv == max_level )
			{
				charaTxt.text = TALVORA.Text.Manager.GetText( "magatama_max_question" );
				charaTxt.text = string.Empty;
				{
					txtProbe.text = string.Empty;
				}
				foreach( var obj in newMagaObj )
				{
					obj.SetActive( false );
				}
				return Serif.GetBuildupMaxLevel( 0 );
			}

			if( trueup )
			{
				txtBtnEnh.text = TALVORA.Text.Manager.GetText( "magatama_true_enhance_btn" );
				charaTxt.text = TALVORA.Text.Manager.GetText( "magatama_true_enhance_question" );

				// The success probability is shown only for true upgrades.
				int probe = Context.GetMagatamaTrueUpgradeProbability( maga.BD.rarity, maga.lv );
				txtProbe.text = TALVORA.Text.Manager.GetText( "magatama_enhance_prob", probe.ToString() );

				return Serif.GetBuildupConfirm( Serif.BuildupConfirm.MagatamaEnhanceTrue );
			}

			txtBtnEnh.text = TALVORA.Text.Manager.GetText( "magatama_enhance_btn" );
			charaTxt.text = TALVORA.Text.Manager.GetText( "master_buildup_confirm_008" );

			return Serif.GetBuildupConfirm( Serif.BuildupConfirm.MagatamaEnhance );
		}

		/// <summary>
		/// Rebuilds the left effect list from scratch and requires at least two effects. Slots 2 to
		/// 4 show the effect if present, or else a locked placeholder with that slot's opening
		/// level.
		/// </summary>
		void SetBaseInfo( SCMagatama maga )
		{
			int lv = maga.lv;
			txtLv[BASE_MAGA].text = TALVORA.Text.Manager.GetText( "game_level", lv.ToString() );


			ObjectUtil.destroyChildren( effRoot[BASE_MAGA] );

			SCMagatamaEffect effect_1 = maga.effs[0];
			SCMagatamaEffect effect_2 = maga.effs[1];

			EffectItemView.Create( effect_1, effRoot[BASE_MAGA], 0 );
			EffectItemView.Create( effect_2, effRoot[BASE_MAGA], 1 );

			if( 2 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[2];
				EffectItemView.Create( effect, effRoot[BASE_MAGA], 2 );
			}
			else
			{
				var effectView = EffectItemView.Create( null, effRoot[BASE_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 2 ) );
			}

			if( 3 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[3];
				EffectItemView.Create( effect, effRoot[BASE_MAGA], 3 );
			}
			else
			{

				var effectView = EffectItemView.Create( null, effRoot[BASE_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 3 ) );
			}

			if( 4 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[4];
				EffectItemView.Create( effect, effRoot[BASE_MAGA], 4 );
			}
			else
			{
				var effectView = EffectItemView.Create( null, effRoot[BASE_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 4 ) );
			}
		}

		/// <summary>
		/// True when lv is in the rarity's sub-effect raise levels.
		/// </summary>
		bool IsSubUpLevel( SCMagatama maga, int lv )
		{
			int[] upLv = Context.GetMatamaEffectSubUpLevel( maga.BD.rarity );
			return Array.Exists( upLv, T => T == lv );
		}

		/// <summary>
		/// True when lv is in the rarity's option raise levels.
		/// </summary>
		bool IsOptionUpLevel( SCMagatama maga, int lv )
		{
			int[] upLv = Context.GetMatamaEffectOptionUpLevel( maga.BD.rarity );
			return Array.Exists( upLv, T => T == lv );
		}

		/// <summary>
		/// Refreshes one preview effect view. An existing slot gets the option-up text when the
		/// next level raises options. A missing slot shows the open text if it opens exactly at the
		/// next level, and otherwise stays locked with its opening level.
		/// </summary>
		void OptionEffectSet( SCMagatama maga, EffectItemView[] effView, int slot, int idx )
		{
			int max_lv = Context.GetMagatamaMaxLevel( maga.BD.rarity );
			// Preview level, clamped so a maxed magatama (e.g. lv 10 of max 10) previews 10 rather
			// than 11.
			int lv = Mathf.Clamp( maga.lv + 1, 1, max_lv );

			string openText = TALVORA.Text.Manager.GetText( "magatama_option_open" );
			// No raise text is offered at max level.
			string upText = maga.lv == max_lv ? string.Empty : TALVORA.Text.Manager.GetText( "magatama_option_up" );

			int openLv = Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, slot );
			if( slot < maga.effs.Length )
			{
				effView[idx].Refresh( maga.effs[slot], -1 );
				if( txtEffOpen[idx] != null )
				{
					txtEffOpen[idx].text = string.Empty;
				}

				if( IsOptionUpLevel( maga, lv ) )
				{
					if( txtOptionUp[idx] != null )
					{
						txtOptionUp[idx].text = upText;
					}
				}
				else
				{
					if( txtOptionUp[idx] != null )
					{
						txtOptionUp[idx].text = string.Empty;
					}
				}
			}
			else
			{
				if( openLv == lv )
				{
					effView[idx].Refresh( null, -1 );
					if( txtEffOpen[idx] != null )
					{
						txtEffOpen[idx].text = openText;
					}
				}
				else
				{
					effView[idx].SetSecret( openLv );
				}
				effView[idx].OnEntry();
			}
		}

		/// <summary>
		/// Copies only the type and replaces the value.
		/// </summary>
		SCMagatamaEffect GetEnhMagaEff( SCMagatamaEffect eff, int value )
		{
			return new SCMagatamaEffect { type = eff.type, val = value };
		}

		/// <summary>
		/// Builds the right-hand preview. The main effect always takes nxt_mval; the sub effect
		/// takes nxt_sval only when the next level is a sub-raise level. Option slots are shown as
		/// they are now.
		/// </summary>
		void SetEnhInfo( SCMagatama maga )
		{
			int lv = Mathf.Clamp( maga.lv + 1, 1, Context.GetMagatamaMaxLevel( maga.BD.rarity ) );
			txtLv[NEW_MAGA].text = TALVORA.Text.Manager.GetText( "game_level", lv.ToString() );


			ObjectUtil.destroyChildren( effRoot[NEW_MAGA] );

			SCMagatamaEffect effect_1 = GetEnhMagaEff( maga.effs[0], maga.nxt_mval );
			SCMagatamaEffect effect_2 = (IsSubUpLevel( maga, lv )) ? GetEnhMagaEff( maga.effs[1], maga.nxt_sval ) : maga.effs[1];

			EffectItemView.Create( effect_1, effRoot[NEW_MAGA], 0 );
			EffectItemView.Create( effect_2, effRoot[NEW_MAGA], 1 );

			if( 2 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[2];
				EffectItemView.Create( effect, effRoot[NEW_MAGA], 2 );
			}
			else
			{
				var effectView = EffectItemView.Create( null, effRoot[NEW_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 2 ) );
			}

			if( 3 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[3];
				EffectItemView.Create( effect, effRoot[NEW_MAGA], 3 );
			}
			else
			{
				var effectView = EffectItemView.Create( null, effRoot[NEW_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 3 ) );
			}

			if( 4 < maga.effs.Length )
			{
				SCMagatamaEffect effect = maga.effs[4];
				EffectItemView.Create( effect, effRoot[NEW_MAGA], 4 );
			}
			else
			{
				var effectView = EffectItemView.Create( null, effRoot[NEW_MAGA], -1 );
				effectView.SetSecret( Context.GetMagatamaEffectOpenLevel( maga.BD.rarity, 4 ) );
			}


		}

		/// <summary>
		/// For each effect in the result, a slot that is new or whose value rose shows the new
		/// value in the raise label and hides the base label. Both label arrays must be at least as
		/// long as after.effs.
		/// </summary>
		void SetUpVal( SCMagatama before, SCMagatama after )
		{
			for( int i = 0; i < after.effs.Length; ++i )
			{
				if( before.effs.Length <= i || before.effs[i].val < after.effs[i].val )
				{
					if( txtBaseUpVal[i] != null )
					{
						txtBaseUpVal[i].text = Context.GetMagatamaEffectValue( after.effs[i] );
					}
					if( txtBaseVal[i] != null )
					{
						txtBaseVal[i].gameObject.SetActive( false );
					}
				}
			}
		}

		/// <summary>
		/// Undoes SetUpVal: clears every raise label and shows the base labels again.
		/// </summary>
		void ValueSettled( SCMagatama before, SCMagatama after )
		{
			for( int i = 0; i < after.effs.Length; ++i )
			{
				if( txtBaseUpVal[i] != null )
				{
					txtBaseUpVal[i].text = string.Empty;
				}

				if( txtBaseVal[i] != null )
				{
					txtBaseVal[i].gameObject.SetActive( true );
				}
			}
		}

		void OnOKButtonClicked()
		{
			if( onOk != null )
			{
				onOk();
			}
		}

		void OnClosed()
		{
			if( onClosed != null )
			{
				onClosed();
			}
		}

		// ドラマ立ち上がり時に 各タグの付け換えを行う
		public void OnTutorialDramaStart( string idx )
		{
			// ドラマ内でのタップが完了しているものを untagged に
			foreach( var buildupObj in GameObject.FindGameObjectsWithTag( "tutorial_tgt_node_0" ) )
			{
				// Objects tapped in the previous drama step lose the tag so the new targets are
				// unique.
				buildupObj.tag = "Untagged";
			}

			switch( idx )
			{
			case "010":
				{
					// 次のドラマで 強化確定ボタン に
					tutorialTgt.tag = "tutorial_tgt_node_0";
					// 次のタップで 強化確定ボタン に
					btnYes.tag = "tutorial_tgt_node_1";
				}
				break;
			case "011":
				{
					if( txtMainVal[BASE_MAGA] != null )
					{
						// 次のドラマで 左側マガタマ情報 に
						txtMainVal[BASE_MAGA].gameObject.tag = "tutorial_tgt_node_0";
					}

					// 次のタップで 左側マガタマ情報 に
					txtLv[BASE_MAGA].gameObject.tag = "tutorial_tgt_node_1";
					// 次のタップで 戻るボタン に
					backButtonObj.tag = "tutorial_tgt_node_2";
				}
				break;
			}
		}

		// 指定したタグのオブジェクトをタップ状態に持っていく
		public void InvokeDramaTap( int idx, string tag )
		{
			// Only one tagged object is found; if there is none, or it has no Button, nothing
			// happens.
			var nodeObj = GameObject.FindGameObjectWithTag( tag );
			if( nodeObj != null )
			{
				var button = nodeObj.GetComponent<Button>();
				if( button != null )
				{
					button.onClick.Invoke();
				}
			}
		}

		// ドラマ終了時
		public void OnTutorialDramaEnd( int idx )
		{
			// Only the Yes button's tag is reset here.
			btnYes.tag = "Untagged";
		}
	}
}
