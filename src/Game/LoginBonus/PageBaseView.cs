/*
 * Base for login bonus calendar pages: subclasses call SetupItems from their own setup, which
 * creates one ItemView per slot and records the indices of today and the next day. The coroutines
 * Entry, Out, PlayStamp and PlayNextStamp each start an animation and poll each frame until its
 * completion signal, speeding it up while a short skip is requested and restoring normal speed
 * afterwards. GetFrameType is virtual so subclasses can choose item frames per page type.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using TALVORA;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.Prize;
using Peltevex.Common.Animation;


namespace Peltevex.Game.LoginBonus
{
	/// <summary>
	/// ページビューベースクラス
	/// </summary>
	public class PageBaseView : MonoBehaviour
	{
		/// <summary>エントリーアニメ終了コールバック処理</summary>
		public System.Action onEntryAnimFinish;

		/// <summary>アウトアニメ終了コールバック処理</summary>
		public System.Action onOutAnimFinish;

		/// <summary>戻るボタンのコールバック処理</summary>
		public System.Action onClose;

		/// <summary>スタンプ演出終了のコールバック処理</summary>
		public System.Action onStamp;

		/// <summary>次日スタンプ演出終了のコールバック処理</summary>
		public System.Action<bool> onNextStamp;

		/// <summary>アニメーション制御オブジェクト</summary>
		[SerializeField]	private Animator anim = default;

		/// <summary>アニメーションイベント制御オブジェクト</summary>
		[SerializeField] private EventReceiver animEvent = default;

		/// <summary>アイテムオブジェクトトランスフォーム</summary>
		[SerializeField]	protected Transform[] trsItems	= default;

		/// <summary>次の日アイテムオブジェクトトランスフォーム</summary>
		[SerializeField]	protected Transform trsNext	= default;

		/// <summary>アイテムのビュー</summary>
		private ItemView[]	itemViews = null;

		/// <summary>戻るボタンオブジェクトのインスタンス</summary>
		private ButtonNext	btnNext = null;

		/// <summary>今日の位置</summary>
		private int todayIndex = -1;

		/// <summary>次の日の位置</summary>
		private int nextdayIndex = -1;

		/// <summary>
		/// エントリー演出
		/// </summary>
		/// <param name="iSkip">スキップ可能か</param>
		public IEnumerator Entry(ISkip iSkip = null)
		{
			bool	isDone = false;

			// The handler is installed before the trigger so the event from this animation ends
			// the wait; any event from the receiver counts.
			animEvent.onEvent = delegate(int d)
				{
					isDone = true;
				};

			anim.SetTrigger("entry");

			while( ! isDone )
			{
				// Checked every frame, so SetShortSkip is reapplied for as long as the short skip
				// stays requested.
				if( ( iSkip != null ) && iSkip.IsShortSkip )
				{
					// スキップ
					SetShortSkip();
				}
				yield return( null );
			}

			// Runs whether or not a skip happened, leaving the animator at speed 1.
			ResetShortSkip();

			yield break;
		}

		/// <summary>
		/// アウト演出
		/// </summary>
		/// <param name="iSkip">スキップ可能か</param>
		public IEnumerator Out(ISkip iSkip = null)
		{
			bool	isDone = false;

			animEvent.onEvent = delegate(int d)
				{
					isDone = true;
				};

			anim.SetTrigger("out");

			while( ! isDone )
			{
				if( ( iSkip != null ) && iSkip.IsShortSkip )
				{
					// スキップ
					SetShortSkip();
				}
				yield return( null );
			}

			ResetShortSkip();

			yield break;
		}

		/// <summary>
		/// スタンプ演出
		/// </summary>
		/// <param name="iSkip">スキップ可能か</param>
		public IEnumerator PlayStamp(ISkip iSkip = null)
		{
			bool	isDone = false;

			// Needs SetupItems to have run with a day from 1 to the number of item views, since
			// todayIndex is day - 1.
			itemViews[todayIndex].PlayStampIcon(
				() =>
				{
					isDone = true;
				}
			);

			while( ! isDone )
			{
				if( ( iSkip != null ) && iSkip.IsShortSkip )
				{
					// スキップ
					itemViews[todayIndex].SetStampSkip();
				}
				yield return( null );
			}

			itemViews[todayIndex].ResetStampSkip();

			yield break;
		}

		/// <summary>
		/// 次日スタンプ演出
		/// </summary>
		/// <param name="iSkip">スキップ可能か</param>
		public IEnumerator PlayNextStamp(ISkip iSkip = null)
		{
			bool	isDone = false;

			// Valid only when IsNextDay returns true, because nextdayIndex is -1 when today is the
			// last shown day.
			itemViews[nextdayIndex].PlayNextIcon(
				() =>
				{
					isDone = true;
				}
			);

			while( ! isDone )
			{
				if( ( iSkip != null ) && iSkip.IsShortSkip )
				{
					// スキップ
					itemViews[nextdayIndex].SetNextStampSkip();
				}
				yield return( null );
			}

			itemViews[nextdayIndex].ResetNextStampSkip();

			yield break;
		}

		/// <summary>
		/// ページ送り待ち
		/// </summary>
		/// <param name="iSkip">スキップ可能か</param>
		public IEnumerator TouchWaitPage(ISkip iSkip = null)
		{
			// With no skip source this returns at once; otherwise it waits until IsShortSkip
			// becomes true.
			if( iSkip != null )
			{
				// ShortSkip
				while( true )
				{
					if( iSkip.IsShortSkip )
					{
						break;
					}
					yield return( null );
				}
			}

			yield break;
		}

		/// <summary>
		/// 次の日のビューがあるか
		/// </summary>
		/// <returns>true：次の日がある false：最終</returns>
		public bool IsNextDay()
		{
			// SetupItems stores -1 for "no next day", so any negative index means today is the
			// last shown item.
			return nextdayIndex < 0 ? false : true;
		}

		/// <summary>
		/// 戻るボタンを使用可能に
		/// </summary>
		public void EnableBackButton()
		{
			this.btnNext.enabled = true;
		}

		/// <summary>
		/// ショートスキップ化
		/// </summary>
		public void SetShortSkip()
		{
			anim.speed = 1000f;
		}

		/// <summary>
		/// ショートスキップ解除
		/// </summary>
		public void ResetShortSkip()
		{
			anim.speed = 1f;
		}

		#region Private
		/// <summary>
		/// アイテムのセットアップ
		/// </summary>
		/// <param name="items">アイテムリスト</param>
		/// <param name="day">日数</param>
		/// <param name="isFrameGold">金枠を表示可能か</param>
		protected void SetupItems(SCPrize[] items, int day, bool isFrameGold = false)
		{
			// Example: 7 items and 7 slots with day 3 give todayIndex 2 and nextdayIndex 3; day 7
			// gives todayIndex 6 and, since 7 is not below 7, nextdayIndex -1.
			this.todayIndex = day - 1;
			this.nextdayIndex = ((this.todayIndex + 1) < Mathf.Min(items.Length, this.trsItems.Length)) ? this.todayIndex + 1 : -1;

			// Items beyond the number of slot transforms, or slots beyond the number of items, get
			// no view.
			int num = Mathf.Min(items.Length, this.trsItems.Length);
			this.itemViews = new ItemView[num];
			for(int i=0; i<num; i++)
			{
				// Only days before today show a stamp up front; today's stamp is left for
				// PlayStamp, e.g. day 3 pre-stamps indices 0 and 1.
				var param = new ItemView.InitParam()
				{
					item = items[i],
					index = i,
					day = i + 1,
					frameType = this.GetFrameType(i, items, isFrameGold),
					isDispStamp = i < this.todayIndex
				};
				itemViews[i] = ItemView.Create(param, trsItems[i]);
			}
		}

		/// <summary>
		/// フレームタイプを取得する
		/// </summary>
		/// <param name="dayIndex">日数</param>
		/// <param name="items">アイテムリスト</param>
		/// <param name="isFrameGold">金枠を表示可能か</param>
		/// <returns>フレームタイプ</returns>
		protected virtual ItemView.FrameType GetFrameType(int dayIndex, SCPrize[] items, bool isFrameGold)
		{
			// 金枠を使用しない
			if( ! isFrameGold )
			{
				// Pages that pass isFrameGold false get no special frames at all.
				return ItemView.FrameType.NONE;
			}

			// 最終日
			if( dayIndex == items.Length - 1 )
			{
				// The last entry of items takes priority over the five-day rule: with 10 items
				// index 9 is LAST even though 9 % 5 is 4, while index 4 (day 5) gets DAY5.
				return ItemView.FrameType.LAST;
			}

			// 5日ごと
			return (dayIndex % 5) == 4 ? ItemView.FrameType.DAY5 : ItemView.FrameType.NONE;
		}
		#endregion

		/// <summary>
		/// テキストメッセージの種別
		/// </summary>
		protected enum TextMessageType
		{
			/// <summary>開始：({name}さん おはようございます！)</summary>
			Start = 0,

			/// <summary>次アイテム：(明日は{nextitem_name}です。)</summary>
			NextItem = 1,

			/// <summary>終了：({name}さんありがとう)</summary>
			Finish = 2,

		}
	}

}   // namespace
