/*
 * Runs the category menu for special dungeons. The control builds the background, category view,
 * info banner, back button and resource display once. While control is active, taps go through
 * OnClick, which checks locks and then opens the list or quest scene, or adds the lock dialog. On
 * a view timeout it stops input, waits one second, updates and redraws the categories, and
 * re-enables control. When igt holds tutorial data, StartControl plays a drama and steers the
 * player to a chosen category. LineView lays out categories two per row and forwards their clicks
 * and timeouts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Peltevex.Common.Scene;
using Peltevex.Common.UI;
using static Peltevex.Common.SE;
using Peltevex.Game.Chat;
using Peltevex.Http.Tutorial;
using Peltevex.Http;
using Peltevex.Http.SpecialDungeon;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.SpecialDungeon
{
	public class Argument
	{
		public SCInGameTutorial tutorial_data;
		public Argument(SCInGameTutorial tutorial_data = null) { this.tutorial_data = tutorial_data; }
	}

	public class Control : MonoBehaviour
	{
		private Scene				scene_ = null;
		private Model				model_ = null;
		private View				view_ = null;
		private ButtonBack			btnBack_ = null;
		
		public Control()
		{
		}
		
		public void OnInit()
		{
		}
		
		public void OnStart()
		{
			Game.MainMenu.Control.Open( Game.MainMenu.Scene.Map );
			// Guarded so that returning to this scene reuses the existing view instead of building
			// another; chat is created on every start.
			if( null == view_ ) {
				Game.SpecialDungeon.BG.Create();
				view_ = View.Create( model_.Categories );

				InfoView.Create( TALVORA.Text.Manager.GetText("special_dungeon_top_msg"), "special_dungeon" );
				btnBack_ = ButtonBack.Create( view_.transform );
				Game.PlayerInfo.ResourceView.Create( Game.PlayerInfo.ResourceView.TrsType.DevilBuster, view_.transform, TALVORA.uGUI.Layer.Overlay, true );
			}

			Game.Chat.Control.Create( Game.Chat.Scene.Normal );
		}
		
		public void StartControl()
		{
			btnBack_.onClick = delegate()
			{
				scene_.OnBackScene();
			};
			
			view_.onClick = OnClick;
			view_.onTimeout = delegate()
			{
				StopControl();
				// Invoke calls by method name, so renaming ConnectUpdate breaks this delayed call.
				Invoke( "ConnectUpdate", 1.0f );
			};

			if (model_.igt != null)
			{
				//秘密の書庫チュートリアル
				if (model_.igt.id == 451)
				{
					view_.TutorialSecretQuestMapSet(true);
					Game.Drama.ViewOnDrama.Create(model_.igt, "004", (bool is_skip) =>
					{
						// Looked up before the tutorial ends; if no type 3 category exists, the
						// tutorial still ends but nothing opens.
						var secretCategory = Array.Find(model_.Categories, T => T.type == 3);
						Game.Drama.ViewOnDrama.End();
						Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.igt.id, false, () =>
						{
							model_.igt = null;
							if (secretCategory != null)
							{
								OnClick(secretCategory);
							}
						});
					});
				}
				else if (model_.igt.id == 491)//ダンジョン-蝕-チュートリアル
				{
					// Leaves without playing the drama when 491 is not in the context's tutorial
					// list.
					if (!Common.Context.IsInGameTutorialList(491))
					{
						return;
					}
					view_.TutorialEclipseMapSet(true);
					Game.Drama.ViewOnDrama.Create(model_.igt, "003", (bool is_skip) =>
					{
						// Skipping ends the tutorial and clears igt; otherwise igt is kept so
						// OnClick passes it to the quest scene for the type 8 category.
						if (is_skip)
						{
							Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(491, is_skip);
							model_.igt = null;
						}
						else
						{
							//マップカテゴリをイクリプスボタンのカテゴリに置き換え
							var EclipseCategory = Array.Find(model_.Categories, T => T.type == 8);
							if (EclipseCategory != null)
							{
								OnClick(EclipseCategory);
							}
						}
						
						Game.Drama.ViewOnDrama.End();
					});
				}
				else if (model_.igt.id != 0)
				{
					view_.TutorialSet();
					Game.Drama.ViewOnDrama.Create(model_.igt, "002", null, OnTutorial);
				}
			}
			
			Game.Chat.Control.EnableControl();
		}
		
		public void StopControl()
		{
			btnBack_.onClick = null;
			view_.onClick = null;
			view_.onTimeout = null;
			
			Game.Chat.Control.DisableControl();
		}
		
		public void OnEnd()
		{
		}
		
		public void OnTutorial(string tag)
		{
			switch (tag)
			{
				case "tutorial_tgt_node_1":
					//クエストマップへ
					Game.Drama.ViewOnDrama.End();
					{
						var attr = Sys.Scene.Attribute.Backable;
						// Opens the list for category type 1 with the tutorial data, the same
						// argument OnClick builds for a type 1 tap.
						attr.arg = new SpecialDungeonList.Argument(1, model_.igt);
						scene_.OnNextScene("SpecialDungeonList", attr);
					}
					break;
			}
		}

		private void OnClick( SCCategory category )
		{
			// Maps category type to a lock id, and types missing from the table skip the lock
			// check. For type 8, IsLock(44) returning true shows the lock message and stops.
			var LockList = new Dictionary<int, int>();
			LockList.Add(1, 18);
			LockList.Add(2, 20);
			LockList.Add(3, 19);
			LockList.Add(4, 19);
			LockList.Add(8, 44);
			LockList.Add(10, 47);

			if (LockList.ContainsKey(category.type) && Common.Context.IsLock(LockList[category.type]))
			{
				Common.Context.DispLockMsg();
				return;
			}

			// Open categories navigate: types 1 and 2 go to the list scene with igt, and all
			// others go to the quest scene. Closed ones add the lock dialog on top, named by the
			// category's img.
			if( category.is_open ) {
				var attr = Sys.Scene.Attribute.Backable;
				//クエストマップは常にチュートリアルに使用するのでチュートリアルデータを連携する
				if( category.type == 1 || category.type == 2 ) {
					attr.arg = new SpecialDungeonList.Argument( category.type, model_.igt );
					scene_.OnNextScene( "SpecialDungeonList", attr );
				} else {
					SCInGameTutorial tut = null;
					//イクリプスボタンの場合もチュートリアルデータを連携する
					if (model_.igt != null && model_.igt.id == 491)
					{
						tut = model_.igt;
					}
					attr.arg = new SpecialDungeonQuest.Argument( null, null, string.Empty, category.type, 0, tut);
					scene_.OnNextScene( "SpecialDungeonQuest", attr );
				}
			} else {
				scene_.OnAddScene( "SpecialDungeon.LockDialog", new LockDialog.Argument( category.img ) );
			}
		}
		
		private void ConnectUpdate()
		{
			// Once the update completes, the view is redrawn from the model's categories and input
			// is rewired.
			scene_.ConnectUpdate( delegate()
			{
				view_.Refresh( model_.Categories );
				
				StartControl();
			});
		}
	}
	
	public class LineView : MonoBehaviour
	{
		public const int NUM = 2;
		
		public Action<SCCategory>	onClick;
		public Action				onTimeout;
		
		[SerializeField] private Transform[]	trsContentArray;

		/// <summary>
		/// Category type shown in each slot; -1 marks a slot left empty.
		/// </summary>
		int[] categoryTypes = { -1, -1 };
		
		public static LineView Create( SCCategory[] categories, int idx, Transform root )
		{
			LineView o = Manager.Create<LineView>( "Prefabs/SpecialDungeon/special_dungeon_line", root, null, null, TALVORA.uGUI.Layer.UI, false );
			
			o.Setup( categories, idx );
			
			return o;
		}
		
		public GameObject[] TutorialSet()
		{
			GameObject[] views = new GameObject[LineView.NUM];
			views[0] = trsContentArray[0].gameObject;
			views[1] = trsContentArray[1].gameObject;
			return views;
		}

		/// <summary>
		/// Tags or untags every slot whose category matches categoryType as the tutorial target.
		/// </summary>
		public void TutorialSet(int categoryType, bool isSet)
		{
			for (int i = 0; i < LineView.NUM; i++)
			{
				if (categoryTypes[i] == categoryType)
				{
					trsContentArray[i].tag = isSet ? "tutorial_tgt_node_0" : "Untagged";
				}
			}
		}
		
		private void Setup( SCCategory[] categories, int idx )
		{
			for( int i = 0; i < NUM; i++ ) {
				int _idx = i + idx;
				if( _idx >= categories.Length ) {
					break;
				}
				// Unopened type 4 categories leave their slot empty and untracked.
				if (categories[_idx].type == 4 
					&& !categories[_idx].is_open)
				{
					continue;
				}
				
				Game.SpecialDungeon.DungeonTypeItemView view = Game.SpecialDungeon.DungeonTypeItemView.Create( categories[_idx], trsContentArray[i], true, categories[_idx].type == 8 || categories[_idx].type == 10 );
				categoryTypes[i] = categories[_idx].type;
				view.onClick = delegate( SCCategory _category )
				{
					if( null != onClick ) {
						onClick( _category );
					}
				};
				view.onTimeout = delegate()
				{
					if( null != onTimeout ) {
						onTimeout();
					}
				};
			}
		}
	}
}
