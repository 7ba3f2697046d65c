/*
 * Shows a dungeon's character quests in a scrolling list with two quests per row, and turns row,
 * settings and background clicks into the public callbacks. Create loads the prefab through the UI
 * manager and then calls Setup. Setup stores the dungeon and quest array that the row callbacks
 * OnStartItem and OnUpdateItem read later, then sizes the scroller. Picking a quest sets the "out"
 * animation trigger before onDungeon fires, and Restart replays the "entry" trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Peltevex.Sys;
using Peltevex.Sys.UI;
using Peltevex.Http;
using Peltevex.Http.Map;
using Peltevex.Game.CharaQuestList;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Map.CharaQuestList
{
		using Manager = Peltevex.Sys.UI.Manager;
		public class View  :   Utility.MVC.View
		{
				public	Action							onSetting;								//!<設定
				public	Action							onBack;										//!<戻る
				/// <summary>
				/// Gets the dungeon and the quest index reported by the row; the "out" trigger has
				/// already been set when it fires.
				/// </summary>
				public	Action<SCDungeon, int>				onDungeon;								//!<ダンジョン
				/// <summary>
				/// Raised when a locked quest in a row is clicked.
				/// </summary>
				public	Action							onFlyText;											//!<警告表示
				[SerializeField]
				private	Animator		anim;											//!<アニメータ
				[SerializeField]
				private	Button			btnSetting;										//!<設定ボタン
				[SerializeField]
				private ReuseScroll		rscrV;										//!<リユースリストView

				[SerializeField]
				private	Button			wall;											//!<wallボタン

				private	SCDungeon			dungeon;										//!<ダンジョンデータ
				private SCCharaQuest[]			charaQuestArray;							//!<キャラクエストリスト
				/// <summary>
				/// Holds only the row most recently bound by OnStartItem or OnUpdateItem, since
				/// each call overwrites it.
				/// </summary>
				private	LineView		item;											//!<Itemの塊

				/// <summary>
				/// クエストリスト画面のインスタンス生成
				/// </summary>
				/// <returns>The create.</returns>
				public static View Create(SCDungeon dungeon, Peltevex.Http.Map.SCCharaQuest[] charaQuest, int focus_idx)
				{
						View view = Manager.Create<View>("Prefabs/Map/CharaQuestList/chara_quest_list_ui", null, "chara_quest_list");
						view.Setup(dungeon, charaQuest, focus_idx);
						return	view;
				}

				/// <summary>
				/// 再開
				/// </summary>
				public void	Restart()
				{
						// An inactive view is skipped. Otherwise Rebind resets the animator state
						// so the entry trigger plays from the start.
						if(!gameObject.activeInHierarchy)	return;

						anim.Rebind();
						anim.SetTrigger("entry");
				}

				/// <summary>
				/// 最初に見えている要素の生成
				/// </summary>
				/// <param name="idx">Index.</param>
				/// <param name="go">Go.</param>
				public void	OnStartItem(int idx, GameObject go)
				{
						// Row idx begins at quest idx*2, so row 2 starts at quest index 4.
						int	start_idx = idx * 2;
						if(idx >= charaQuestArray.Length)
						{	// 個数オーバー
								return;
						}

						item										= go.GetComponent<LineView>();
						// Handlers are reassigned on every call so the row object always carries
						// this view's callbacks.
						item.onQuest							= delegate(Peltevex.Http.Map.SCDungeon _dungeon, int _idx)
						{
								anim.SetTrigger("out");
								if(onDungeon != null)	onDungeon(_dungeon, _idx);
						};
						item.onClickLockCharaQuest				= delegate()														//!<クリックイベント(鍵)
						{
							if(onFlyText != null)	onFlyText();
						};
						item.Setup(this.dungeon, charaQuestArray, start_idx);
				}

				/// <summary>
				/// 要素の更新
				/// </summary>
				/// <param name="idx">Index.</param>
				/// <param name="go">Go.</param>
				public void	OnUpdateItem(int idx, GameObject go)
				{
						int	start_idx = idx * 2;
						if(idx >= charaQuestArray.Length)
						{	// 個数オーバー
								return;
						}

						item										= go.GetComponent<LineView>();
						item.onQuest							= delegate(Peltevex.Http.Map.SCDungeon _dungeon, int _idx)
						{
								anim.SetTrigger("out");
								if(onDungeon != null)	onDungeon(_dungeon, _idx);
						};
						item.onClickLockCharaQuest				= delegate()														//!<クリックイベント(鍵)
						{
							if(onFlyText != null)	onFlyText();
						};
						item.Refresh(this.dungeon, charaQuestArray, start_idx);

				}

				/// <summary>
				/// 初期設定
				/// </summary>
				/// <param name="dungeon">Dungeon.</param>
				/// <param name="charaQuest">Chara quest list.</param>
				/// <param name="focus_idx">Focus index.</param>
				private	void	Setup(Peltevex.Http.Map.SCDungeon dungeon, Peltevex.Http.Map.SCCharaQuest[] charaQuest, int focus_idx)
				{
						// These listeners are added, not replaced, so they are registered once per
						// view because only Create calls Setup.
						btnSetting.onClick.AddListener(delegate()					//!< 設定ボタン
						{
								if(onSetting != null)	onSetting();
						});
						wall.onClick.AddListener(delegate()							//!< wallボタン
						{
								if(onBack != null)	onBack();
						});


						// The dungeon and array are stored first because OnStartItem and
						// OnUpdateItem read them.
						this.dungeon					= dungeon;
						this.charaQuestArray			= charaQuest;
						rscrV.onStartItem						= OnStartItem;
						rscrV.onUpdateItem						= OnUpdateItem;
						rscrV.Clear();
						// The row count rounds up, so 5 quests give (5+2-1)/2 = 3 rows, and
						// focus_idx 3 focuses row 3/2 = 1.
						rscrV.Setup
						(
								(charaQuestArray.Length + 2 - 1) / 2,								// Listの個数
								focus_idx / 2
						);
						anim.SetTrigger("entry");
				}
		}
}
