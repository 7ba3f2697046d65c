/*
 * Drives the magatama list screen. On the first start it builds the view with the model's sort
 * name and filter flag and shows the info bar. On later starts it re-enables the existing view and
 * may re-sort and restart it. StartControl wires the view's events to handlers that build
 * arguments from the model and open sub-scenes through scene_.OnAddScene. StopControl unwires
 * them. OnEnd receives the ID of the scene being added and sets the flags that decide whether the
 * next OnStart redraws the list. Tutorial steps are played by index through ViewOnDrama.
 */
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.UI.Dialog;
using Peltevex.Game.Chat;
using Peltevex.Game.Drama;
using Peltevex.Game.MainMenu;
using Peltevex.Game.Tutorial;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using Peltevex.Http.Tutorial;
using Peltevex.Scenes.Magatama.BundleSale;
using Peltevex.Scenes.Magatama.Enhance;
using Peltevex.Scenes.Magatama.Remove;
using Peltevex.Scenes.Magatama.Sell;
using Peltevex.Scenes.Magatama.SeriesEffectList;
using Peltevex.Scenes.Magatama.Set;
using Peltevex.Scenes.MagatamaSimple;
using Peltevex.Scenes.SortFilter;
using Peltevex.Sys.Scene;
using Peltevex.Sys.Sound;
using Peltevex.Sys.Sound.Voice;

namespace Peltevex.Scenes.Magatama.List
{
	// 魔石一覧画面のコントロール
	public class Control : MonoBehaviour
	{
		/// <summary>
		/// This is static, so every instance shares it. It is set on the first OnStart from the
		/// object tagged "scene" and cleared in OnDestroy.
		/// </summary>
		public static Transform SceneObject = null;     // シーン空間の親となるトランスフォーム

		// 各コンポーネント
		private Scene scene_;                           // シーン
		private Model model_;                           // モデル
		private View view_;                             // ビュー

		// 表示制御系
		private Peltevex.Game.InfoBarView info_bar;       // 操作説明
		/// <summary>
		/// Holds the index of the tutorial step last started. The Set and Enhance arguments receive
		/// tutorialIdx + 1 as the step to continue from.
		/// </summary>
		private int tutorialIdx;							// チュートリアルのコントローラ

		/// <summary>
		/// Set by OnEnd for DevilSimple, MagatamaSimple and SeriesEffectList. It makes the next
		/// OnStart skip ChangeSort and Restart, and that OnStart clears it again.
		/// </summary>
		private bool noUpdateList;                      // ソート変化無しの場合のフラグ

		// ダイアログボタンの構成データ
		private struct DialogButtonParam
		{
			public Peltevex.Common.UI.ButtonCommon.Size size;
			public Peltevex.Common.UI.ButtonCommon.Color color;
			public string text;
			public DialogButtonParam(Peltevex.Common.UI.ButtonCommon.Size size, Peltevex.Common.UI.ButtonCommon.Color color, string text)
			{
				this.size = size;
				this.color = color;
				this.text = text;
			}
		}

		// 状態を強制的に更新する。
		public bool IsRefresh { get; set; }

		// -------------------------------- 状態制御 --------------------------------

		// 初期化
		public void OnInit()
		{
			// 悪魔初期化
			model_.base_devil = new SCDevil();
		}

		// シーン開始
		public void OnStart()
		{
			// チャットを閉じる
			Peltevex.Game.Chat.Control.Close();

			//メニューを閉じる
			Peltevex.Game.MainMenu.Control.Remove();

			// view_ is null only on the first start, so the view and the info bar are built once.
			// Later starts reuse them.
			if (view_ == null)
			{
				// シーンのルートオブジェクトを設定
				var scene = GameObject.FindGameObjectWithTag("scene");
				// If no object carries the tag, SceneObject keeps its previous value.
				if (scene != null)
				{
					SceneObject = scene.transform;
				}

				// ビューの生成
				view_ = View.Create(model_, model_.MagaSortName, model_.EnableMagaFilter);

				// 操作説明を出す
				info_bar = Peltevex.Game.InfoBarView.Create(TALVORA.Text.Manager.GetText("magatama_list_info"), view_.transform);

				// スタイルによる表示物の更新
				view_.ScreenInfoUpdate();

				// ゲームチュートリアル開始
				if (model_.isTutorial)
				{
					// Step 0 plays the drama numbered "001".
					OnTutorialStart(0);
				}
			}
			else
			{   // ビューをアクティブに戻して更新するフラグを立てる
				// The canvas needs re-enabling because OnEnd disables it for SortFilter and for
				// any scene it does not list.
				view_.GetComponent<Canvas>().enabled = true;
				if (!noUpdateList)
				{
					view_.ChangeSort(model_.MagaSortName, model_.EnableMagaFilter);
					// Restart gets the inverse of IsRefresh. After a sort or sale IsRefresh is
					// true, so Restart(false) is called.
					view_.Restart(!IsRefresh);
				}
				// Both flags are cleared here so each one affects only a single return.
				noUpdateList = false;
				IsRefresh = false;   // 閉じる際に立ててあるこのフラグを元に戻す
			}
		}

		// チュートリアルを開始させる
		private void OnTutorialStart(int idx)
		{
			tutorialIdx = idx;
			// The step index is turned into a three-digit drama number, for example idx 10 becomes
			// "011".
			string no = string.Format("{0:D3}", idx + 1);
			// Any running drama is ended before the new one is created, so only one plays at a
			// time.
			ViewOnDrama.End();
			ViewOnDrama.Create(
				model_.igt,
				no,
				is_skip => OnTutorialEnd(idx, is_skip),
				tag => OnTutorialTap(idx, tag),
				null,
				false
			);
		}

		// チュートリアルタップ
		private void OnTutorialTap(int idx, string tag)
		{
		}

		// チュートリアル終了
		private void OnTutorialEnd(int idx, bool is_skip)
		{
			// Reports the end of the step with the tutorial id and the skip flag, then drops
			// model_.igt.
			TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, is_skip);
			model_.igt = null;
		}

		// リセット
		public void Reset()
		{
			// 演出を止める
			view_.Reset();
		}

		// -------------------------------- シーンイベント --------------------------------

		// 戻るボタン
		private void OnClickBack()
		{
			// Only when the view's OnBack returns true does the scene go back. Otherwise the press
			// is absorbed by the view.
			if (view_.OnBack())
			{
				scene_.OnBackScene();
			}
		}

		// 悪魔選択からの戻り
		private void OnTutorialDevilSelected()
		{
			if (model_.isTutorial)
			{
				OnTutorialStart(1);
			}
		}

		// 魔石装備からの戻り
		public void OnTutorialSetMaga()
		{
			if (model_.isTutorial)
			{
				// Called by Scene after a successful Set result. The tutorial continues at step 6,
				// drama "007".
				OnTutorialStart(6);
			}
		}

		// 魔石強化からの戻り
		public void OnTutorialEnhMaga()
		{
			if (model_.isTutorial)
			{
				OnTutorialStart(10);
			}
		}

		// 魔石リムーブからの戻り
		public void OnTutorialRemMaga()
		{
			if (model_.isTutorial)
			{
				OnTutorialStart(14);
			}
		}

		// -------------------------------- イベント制御 --------------------------------

		// コントロールの開始
		public void StartControl()
		{
			// Hooks up nine view callbacks. StopControl nulls exactly the same nine.
			view_.onClickMagaSort = OnClickMagaSort;
			view_.onClickBack = OnClickBack;
			view_.onLongPressMaga = OnLongPressMaga;
			view_.onSellMaga = OnSellMaga;
			view_.onEnhanceMaga = OnEnhanceMaga;
			view_.onSetEffList = OnSetEffList;
			view_.onChangeSellMode = OnChangeSellMode;
			view_.onSellMagas = OnSellMagas;
			view_.onBundleSale = OnBundleSale;
		}

		// コントロールの終了
		public void StopControl()
		{
			view_.onClickMagaSort = null;
			view_.onClickBack = null;
			view_.onLongPressMaga = null;
			view_.onSellMaga = null;
			view_.onEnhanceMaga = null;
			view_.onSetEffList = null;
			view_.onChangeSellMode = null;
			view_.onSellMagas = null;
			view_.onBundleSale = null;

			// The info bar is created only on the first OnStart, so once it is closed here it does
			// not return on later starts.
			if (info_bar != null)
			{
				info_bar.Close();
				info_bar = null;
			}
		}

		// シーン終了処理
		public void OnEnd(string nextSceneId)
		{
			// nextSceneId is the add_scene value passed by Scene.OnEndScene. It is empty when no
			// sub-scene was added.
			switch (nextSceneId)
			{
				// Dialogs and magatama operation scenes leave both the flags and the canvas
				// unchanged.
				case "Dialog":
				case "Magatama.Confirm":
				case "Magatama.Detail":
				case "Magatama.Enhance":
				case "Magatama.Sell":
				case "Magatama.Set":
				case "Magatama.Remove":
				case "Magatama.BundleSale":
					break;
				case "DevilSimple":
				case "MagatamaSimple":
				case "Magatama.SeriesEffectList":
					// These scenes only display data, so the list is not re-sorted or restarted on
					// return.
					noUpdateList = true;
					break;
				case "SortFilter":
					// A sort or filter change needs a full redraw, so IsRefresh makes OnStart call
					// Restart(false).
					IsRefresh = true;
					// ビューをアンアクティブにして演出再開要求を受け付けなくする
					view_.GetComponent<Canvas>().enabled = false;
					break;
				// This case also covers an empty ID, such as leaving by back or by a scene change.
				default:
					// ビューをアンアクティブにして演出再開要求を受け付けなくする
					view_.GetComponent<Canvas>().enabled = false;
					break;
			}
		}

		// ダイアログボタン生成
		private static Button[] CreateDialogButton(DialogButtonParam[] btn)
		{
			// Copies size, colour and text of each entry into a new Button. An empty input array
			// gives an empty result.
			Button[] res = new Button[btn.Length];
			for (int i = 0; i < btn.Length; i++)
			{
				res[i] = new Button();
				res[i].size = btn[i].size;
				res[i].color = btn[i].color;
				res[i].text = btn[i].text;
			}
			return res;
		}

		private void OnClickMagaSort()
		{
			// Packs the current sort index, order, filter type and the five filter tabs with their
			// localised titles. The chosen values come back through Scene's SortFilter
			// ReceiveResult.
			var arg_sort = Peltevex.Scenes.SortFilter.Argument.Create(
					model_.MagaSortItems,
					(int)model_.MagaSortIndex,
					model_.IsMagaAscend,
					(int)model_.MagaFilterType,
					true,
					model_.MagaFilterIndex1,
					model_.MagaFilterItems1,
					TALVORA.Text.Manager.GetText("magatama_filter_tab_series"),
					model_.MagaFilterIndex2,
					model_.MagaFilterItems2,
					TALVORA.Text.Manager.GetText("magatama_filter_tab_rarity"),
					model_.MagaFilterIndex3,
					model_.MagaFilterItems3,
					TALVORA.Text.Manager.GetText("magatama_filter_tab_main_param"),
					model_.MagaFilterIndex4,
					model_.MagaFilterItems4,
					TALVORA.Text.Manager.GetText("magatama_filter_tab_sub_param"),
					model_.MagaFilterIndex5,
					model_.MagaFilterItems5,
					TALVORA.Text.Manager.GetText("magatama_filter_tab_opt_param"),
					model_.MagaFilterMsg
				);
			scene_.OnAddScene("SortFilter", arg_sort);
		}

		// 長押し（悪魔画面の代わりに使用する）
		private void OnLongPressDevil(SCDevil devil)
		{
			var arg_maga = Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, true);
			scene_.OnAddScene("DevilSimple", arg_maga);
		}

		// 長押し（魔石画面の代わりに使用する）
		private void OnLongPressMaga(SCMagatama maga)
		{
			var arg_maga = new Peltevex.Scenes.MagatamaSimple.Argument(maga);
			scene_.OnAddScene("MagatamaSimple", arg_maga);
		}

		// セットボタンの選択
		private void OnSetMaga(SCMagatama maga)
		{
			// Passes the next tutorial step, tutorialIdx + 1, so the Set scene can continue the
			// tutorial.
			var arg = new Peltevex.Scenes.Magatama.Set.Argument(model_.base_devil, maga, model_.isTutorial, model_.igt, model_.igt.prfx, tutorialIdx + 1);
			scene_.OnAddScene("Magatama.Set", arg);
		}

		// 強化ボタンの選択
		private void OnEnhanceMaga(SCMagatama maga)
		{
			// Outside the tutorial, Enhance receives an empty prefix, a null igt and step 0.
			string tut_prfx = string.Empty;
			SCInGameTutorial igt = null;
			int tut_idx = 0;
			if (model_.isTutorial)
			{
				tut_prfx = model_.igt.prfx;
				igt = model_.igt;
				tut_idx = tutorialIdx + 1;
			}
			var arg_enh = new Peltevex.Scenes.Magatama.Enhance.Argument(
				maga,
				model_.base_devil,
				model_.GetOwnMoney(),
				model_.EnhancePriceTbl(maga),
				model_.GetDiscount(),
				model_.EventEnhanceDiscount(),
				model_.isTutorial,
				igt,
				tut_prfx,
				tut_idx
			);

			scene_.OnAddScene("Magatama.Enhance", arg_enh);
		}

		// 魔石系統効果一覧の呼び出し
		private void OnSetEffList()
		{
			var arg_list = new Peltevex.Scenes.Magatama.SeriesEffectList.Argument();
			scene_.OnAddScene("Magatama.SeriesEffectList", arg_list);
		}


		// 売却モードのトグル
		private void OnChangeSellMode()
		{
			view_.SellModeChange();
		}

		// 単個売却の呼び出し
		private void OnSellMaga(SCMagatama maga)
		{
			// A single magatama is wrapped in a one-element array so Sell takes the same argument
			// as a multi-sale.
			var arg_mgtms = new SCMagatama[] { maga };
			var arg_sell = new Peltevex.Scenes.Magatama.Sell.Argument(arg_mgtms, model_.GetSellBonusRate());
			scene_.OnAddScene("Magatama.Sell", arg_sell);
		}

		// 複数売却の呼び出し
		private void OnSellMagas(long[] uniqs)
		{
			// The view reports selected uniq ids, and the model resolves them to magatama for the
			// Sell scene.
			SCMagatama[] arg_mgtms = model_.GetMagatama(uniqs);
			var arg_sell = new Peltevex.Scenes.Magatama.Sell.Argument(arg_mgtms, model_.GetSellBonusRate());
			scene_.OnAddScene("Magatama.Sell", arg_sell);
		}

		// 一括売却の呼び出し
		private void OnBundleSale()
		{
			// Bundle sale offers the magatama of the part type currently selected in the view.
			SCMagatama[] arg_mgtms = model_.GetMagatamaFromPartType(view_.SelectedPart);
			var arg_bnds = new Peltevex.Scenes.Magatama.BundleSale.Argument(arg_mgtms, model_.GetSellBonusRate());
			scene_.OnAddScene("Magatama.BundleSale", arg_bnds);
		}

		private void OnDestroy()
		{
			// Clears the static so it does not point to a destroyed transform.
			SceneObject = null;
		}
	}
}
