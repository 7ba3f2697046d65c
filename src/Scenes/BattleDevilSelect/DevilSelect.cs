/*
 * Runs the screen where a devil is picked for one party slot before battle. Scene relays lifecycle
 * calls to Control, copies the Argument into Model, and applies a SortFilter result to Model's
 * sort settings. Control builds the devil list view and wires its taps. On a pick, it either sends
 * a party update and applies it to the local party on success, or, when not connected, edits
 * Party1 directly. Result gathers the edited party and related data and is handed back through the
 * scene manager when the screen closes.
 */
using System;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Http.Summoner;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Party;
using Peltevex.Http.Devil;
using Peltevex.Sys.Scene;
using Peltevex.Common.Scene;
using Peltevex.Game;
using Peltevex.Game.DevilList;
using Peltevex.Game.Party;
using Peltevex.Game.Drama;
using Peltevex.Game.Tutorial;
using Peltevex.Game.MainMenu;
using Peltevex.Http;
using Peltevex.Http.Notification;
using Peltevex.Common.UI;
using UnityEngine;
using TALVORA.Text;
using Peltevex.Scenes.SortFilter;
using DialogError = Peltevex.Common.UI.DialogError.Control;
using Attribute = Peltevex.Sys.Scene.Attribute;

namespace Peltevex.Scenes.BattleDevilSelect
{
	/**
	引数クラス
	*/
	public class Argument
	{
		/// <summary>
		/// pos is copied to Model.DevilIndex as the slot being edited, and selectedDevil is the
		/// unique id of the devil currently in it.
		/// </summary>
		public int pos;
		public SCParty party1;
		public SCParty party2;
		public int summoner;
		public long selectedDevil;
		public string msg;
		public SCParty[] parties;
		public SCSummoner[] summoners;
		public SCInGameTutorial igt;
		public string progress;
		public long tutorialPartyDevil;
		/// <summary>
		/// focus is the list focus index; OnEndScene writes the current one back into this object.
		/// </summary>
		public int focus;
		public bool is_magatama_max;
        public bool is_card_max;
		public bool is_connect;
		public int limit_type;
		public int[] limit_smn_ids;
		public int limit_grade;
		public int[] limit_races;
		
		public Argument(SCParty[]parties, SCSummoner[]summoners, int pos, SCParty party1, SCParty party2, int summoner, long selectedDevil, string msg, SCInGameTutorial igt, string progress, long tutorialPartyDevil, int focus = 0, bool is_magatama_max = false, bool is_card_max = false, bool is_connect = true, int limit_type = 0, int[] limit_smn_ids = null, int limit_grade = 0, int[] limit_races = null)
		{
			this.pos = pos;
			this.party1 = party1;
			this.party2 = party2;
			this.summoner = summoner;
			this.selectedDevil = selectedDevil;
			this.msg = msg;
			this.parties = parties;
			this.summoners = summoners;
			this.igt = igt;
			this.progress = progress;
			this.tutorialPartyDevil = tutorialPartyDevil;
			this.focus = focus;
			this.is_magatama_max = is_magatama_max;
            this.is_card_max = is_card_max;
			this.is_connect = is_connect;
			this.limit_type = limit_type;
			this.limit_smn_ids = limit_smn_ids;
			this.limit_grade = limit_grade;
			this.limit_races = limit_races;
		}
	}

	/**
	結果クラス
	*/
	public class Result
	{
		/// <summary>
		/// Filled just before the screen goes back to its caller; fields that a given path does not
		/// set keep their earlier values.
		/// </summary>
		public SCParty		party;
		public SCParty[]	parties;
		public SCSummoner[]	summoners;
		public SCInGameTutorial igt;
		public string		progress;
		public bool			is_magatama_max;
        public bool			is_card_max;
		public int			limitType;
		public int[] 		limitSmnIds;
		public int 			limit_grade;
		public int[] 		limit_races;
	}

	/**
	シーンクラス
	*/
	public class Scene : Common.Scene.Base
	{
		Control				control_;
		Model				model_;
		Result				result_;

		/** 初期化 */
		public override void OnInitScene()
		{
			control_.OnInit();
		}

		/** 開始 */
		public override void OnStartScene()
		{
			control_.OnStart();
		}

		/** コントロールを開始 */
		public override void OnStartControl()
		{
			enableBack		= true;
			control_.StartControl();
		}

		/** コントロールを停止 */
		public override void OnStopControl()
		{
			enableBack		= false;
			control_.StopControl();
		}

		/** 終了 */
		public override void OnEndScene()
		{
			// Stores the current focus in the argument object so the argument carries it onward.
			var arg = attr.arg as Argument;
			if(arg != null)
			{
				arg.focus = model_.focusIndex;
			}
			
			control_.OnEnd();
		}

		/** シーンの破棄処理 */
		protected override void OnOverrideDestroyScene()
		{
			control_.OnOverrideDestroy();
			BG.Remove();
			TALVORA.uGUI.Manager.ClearGroup("devil_list");
		}

		/** 戻る */
		public override void OnBackScene()
		{
			result_.party				= model_.SelectedParty;
			result_.parties				= model_.Parties;
			result_.summoners			= model_.Summoners;
			// Only tutorial progress 002 is advanced to 003 on back; any other progress leaves
			// result_.progress as it was.
			if(model_.prg == "002")
			{
				result_.progress			= "003";
			}
			result_.is_magatama_max		= model_.Is_magatama_max;
			result_.is_card_max			= model_.IsCardMax;
			result_.limitType			= model_.LimitType;
			result_.limitSmnIds			= model_.LimitSmnIds;

			Peltevex.Sys.Scene.Manager.Back(result_);
		}

		/** シーンを変更 */
		public void OnNextScene(string sceneId = null, Attribute attr = null)
		{
			// An empty scene id means a return to the caller with result_; otherwise the scene
			// changes, with no way back by default.
			if(string.IsNullOrEmpty(sceneId))
			{
				Peltevex.Sys.Scene.Manager.Back(result_);
			}
			else
			{
				if(attr == null)
				{
					attr = Attribute.NoReturn;
				}
				Peltevex.Sys.Scene.Manager.Change(sceneId, attr);
			}
		}

		/** シーンを追加 */
		public void OnAddScene(string sceneId, object arg = null)
		{
			Peltevex.Sys.Scene.Manager.Add(sceneId, arg);
		}

		/** 引数メッセージを受け取る */
		void ReceiveArgument(string prevSceneId, Argument arg)
		{
			// Model.Initialize also resets the sort to this screen's defaults before the limits
			// are stored.
			model_.Initialize(arg.parties, arg.summoners, arg.party1, arg.party2, arg.summoner, arg.pos, arg.selectedDevil, arg.is_magatama_max, arg.is_card_max, arg.limit_type, arg.limit_smn_ids, arg.limit_grade, arg.limit_races);
			model_.Desc			= arg.msg;
			model_.prg			= arg.progress;
			model_.igt			= arg.igt;
			model_.tutorialPartyDevil = arg.tutorialPartyDevil;
			model_.focusIndex	= arg.focus;
			
			//　チュートリアルで使用するデイモンを一番前に持ってくる
			model_.SortTop(arg.tutorialPartyDevil);

			model_.is_connect = arg.is_connect;
		}

		/** 結果メッセージを受け取る */
		void ReceiveResult(string prevSceneId, string resultSceneId, SortFilter.Result res)
		{
			// Only the first filter index from the SortFilter result is used, and SortAndFilter
			// then re-sorts and moves the selected devil back to the front.
			model_.SortIndex	= (Game.DevilList.Model.Sort)res.sortIndex;
			model_.FilterType	= (Game.DevilList.Model.Filter)res.filterType;
			model_.FilterIndex	= res.filterIndex1;
			model_.SetOrder(res.ascend);
			model_.SortAndFilter();
		}
	}

	/**
	コントロールクラス
	*/
	public class Control : MonoBehaviour
	{
		Scene							scene_;
		Model							model_;
		Result							result_;
		Game.DevilList.View				view;
		Common.UI.ButtonBack			btnBack;
		InfoBarView						infoBar;
		Game.Party.Connect				connect				= new Game.Party.Connect();

		/** 初期化 */
		public void OnInit()
		{
		}

		/** 開始 */
		public void OnStart()
		{
			// On first start the view is built; on later starts the existing view is refreshed
			// from the current model with focus index 0.
			Game.MainMenu.Control.Open(Game.MainMenu.Scene.None);

			if(view == null)
			{
				BG.Create();

				///// サート
				if(model_.LimitGrade > 0 || model_.LimitRaces != null)
				{
					SortEclipse(model_.LimitGrade, model_.LimitRaces);
				}

				// チュートリアルの時のフィルター解除、無効

				if(Game.Tutorial.Utility.IsPlay(model_.igt, 204) && model_.prg == "002")
				{
					model_.ClearSortFilter();
				}

				view			= Game.DevilList.View.Create(model_.Devils, Model.DevilNum, Model.DevilMax,
						model_.SelectedDevil, model_.Party1, model_.Party2, model_.SortIndex,
						model_.SortName, model_.FilterIndex, model_.IsAscend, model_.focusIndex, model_.LimitGrade, model_.LimitRaces);
				if(model_.LimitGrade > 0)
				{
                    infoBar = InfoBarView.Create(TALVORA.Text.Manager.GetText("devil_list_limit_grade", model_.LimitGrade), view.transform);
				}
				if(model_.LimitRaces != null && model_.LimitRaces.Length > 0)
				{
					// Race names are folded pairwise through the item format, so races A, B and C
					// become item(item(A, B), C) before the full message is built.
					string races = Common.Context.FindDevilRaceName(model_.LimitRaces[0]);
					for(int i = 1; i < model_.LimitRaces.Length; i++)
					{
						races = TALVORA.Text.Manager.GetText("devil_list_limit_race_item", races, Common.Context.FindDevilRaceName(model_.LimitRaces[i]));
					}
					infoBar = InfoBarView.Create(TALVORA.Text.Manager.GetText("devil_list_limit_races", races), view.transform);
				}
				
				Common.UI.InfoView.Create(model_.Desc, "devil_list");

				btnBack			= ButtonBack.Create(view.transform);

				// チュートリアル
				
				if(Game.Tutorial.Utility.IsPlay(model_.igt, 204) && model_.prg == "002")
				{
					// In this tutorial step, OnTutorialTap finishes the screen instead of a list
					// pick.
					Game.Tutorial.Utility.Play(model_.igt, 204, model_.prg, null, OnTutorialTap);
				}
			}
			else
			{
				///// サート
				if(model_.LimitGrade > 0 || model_.LimitRaces != null)
				{
					SortEclipse(model_.LimitGrade, model_.LimitRaces);
				}

				view.ChangeSort(model_.SortName);
				view.EnableFilter(model_.EnableFilter);
				view.SetupDevil(model_.Devils, Model.DevilNum, Model.DevilMax,
						model_.SelectedDevil, model_.Party1, model_.Party2, model_.SortIndex, 0, model_.LimitGrade, model_.LimitRaces);

			}
		}

		/** コントロールの開始 */
		public void StartControl()
		{
			btnBack.onClick				= () =>
			{
				scene_.OnBackScene();
			};
			
			view.onSort					= () =>
			{
				var arg					= SortFilter.Argument.Create(model_.sortItems, (int)model_.SortIndex, model_.IsAscend, (int)model_.FilterType,
																false, model_.FilterIndex,
																model_.filterItems1, model_.filterTab1, model_.FilterIndex,
																model_.filterItems2, model_.filterTab2, model_.FilterIndex,
																model_.filterItems3, model_.filterTab3, model_.FilterIndex,
                                                                model_.filterItems4, model_.filterTab4,
                                                                model_.filterMsg);
				scene_.OnAddScene("SortFilter", arg);
			};
			
			view.onClick				= (devil) =>
			{
				// Control stops first so its callbacks are cleared while the pick is handled.
				scene_.OnStopControl();

				// Tapping the devil already in the slot clears the slot instead of setting it.
				bool isSet		= false;
				if(devil.uniq != model_.SelectedDevil)
				{
					isSet		= true;
				}
				if(model_.is_connect)
				{
					connect.RequestPartySet(devil.uniq, model_.Summoner, model_.DevilIndex, model_.SelectedParty.current, isSet, (res) =>
					{
						if(res != null)
						{
							var currents	= model_.SelectedParty.currentDevils;
							if(!isSet)
							{
								// 指定の位置だけ0に設定
								currents[model_.DevilIndex]	= 0;
							}
							else
							{
								//引数のデーモンがすでに設定されていないか探す。
								var uniqId = devil.uniq;
								// If the devil is already in another slot of this party, the two
								// slots swap. For example, with slots [10, 20, 30], slot 0 being
								// edited and 30 tapped, the party becomes [30, 20, 10].
								var i = Array.FindIndex(currents, t => t == uniqId);
								if(i >= 0)
								{
									//すでに設定されていると置き換え
									var temp = currents[model_.DevilIndex];
									currents[model_.DevilIndex] = currents[i];
									currents[i] = temp;

								}
								else
								{
									//すでに設定されていない場合は通常の入れ替え
									currents[model_.DevilIndex]	= devil.uniq;
								}
							}

							result_.party				= model_.SelectedParty;
							result_.parties				= model_.Parties;
							result_.summoners			= model_.Summoners;
							result_.is_magatama_max		= model_.Is_magatama_max;
					        result_.is_card_max			= model_.IsCardMax;
							result_.limitType			= model_.LimitType;
							result_.limitSmnIds			= model_.LimitSmnIds;

							// Passes no scene id, so this returns to the caller with result_.
							scene_.OnNextScene();
						}
						else
						{
							// リクエスト失敗
							scene_.OnStartControl();
						}
					});
				}
				else
				{
					var targetIndex		= model_.DevilIndex;

					var currents		= model_.Party1.currentDevils;

					if(isSet == true)
					{
						// Looks for the first slot holding a devil with the same id as the tapped
						// one.
						for(var index = 0; index < currents.Length; index++)
						{
							if(Model.GetDevilID(currents[index]) == devil.id)
							{
								// The tapped devil itself in another slot is moved, so its old
								// slot is cleared. For example, with [10, 20, 0], slot 2 being
								// edited and 10 tapped, the party becomes [0, 20, 10].
								if(currents[index] == devil.uniq)
								{
									currents[index] = 0;
								}
								else if(index != model_.DevilIndex)
								{
									new DialogError(
										TALVORA.Text.Manager.GetText("devil_select_error"),
										0,
										null,
										_ => scene_.OnStartControl()
									);
									return;	//保存処理へ行かない様にここでreturn
								}
								break;
							}
						}
						currents[targetIndex]			= devil.uniq;
					}
					else
					{
						// 指定の位置だけ0に設定
						currents[targetIndex]			= 0;
					}

					// Offline, only the party field of the result is written here.
					result_.party				= model_.Party1;
					scene_.OnNextScene();
				}
			};

			view.onLongPress			= (devil) =>
			{
				// Remembers the pressed devil's position in Devils as the focus before opening the
				// detail scene as one that can be backed out of.
				var i = Array.FindIndex(model_.Devils, t => t == devil);
				if(i >= 0)
				{
					model_.focusIndex	= i;
				}
				var arg = Attribute.Backable;
				arg.arg					= new Devil.Argument(devil.uniq, model_.DevilUniqIds, -1, true, null, false, null, false);
				scene_.OnNextScene("Devil", arg);
			};
		}

		/** コントロールの停止 */
		public void StopControl()
		{
			// Clearing the callbacks stops taps from acting while control is stopped.
			btnBack.onClick				= null;
			view.onSort					= null;
			view.onClick				= null;
			view.onLongPress			= null;

			if(infoBar != null)
			{
				infoBar.Close();
				infoBar					= null;
			}
		}

		/**	終了時の処理 */
		public void OnEnd()
		{
		}

		/** シーンが切り替わるタイミングで処理される */
		public void OnOverrideDestroy()
		{
			// Devils seen as new in the list are reported by unique id in one request; nothing is
			// sent when none were seen.
			var news = view.WatchedNewDevilList;
			if(news.Count > 0)
			{
				long[] devils = new long[news.Count];
				for(int i = 0; i < devils.Length; i++)
				{
					devils[i] = news[i].uniq;
				}
				Game.DevilList.Connect.RequestDevilWatch(devils);
			}
		}

	//-------------------------------------------------
	// Private

		/** チュートリアルのタップ */
		private void OnTutorialTap(string tag)
		{
			// チュートリアルの演出を終了
			ViewOnDrama.End();
			result_.party				= model_.Party1;
			// Puts the tutorial devil into the third slot of Party1 before returning with progress
			// 003.
			result_.party.currentDevils[2] = model_.tutorialPartyDevil;
			result_.parties				= model_.Parties;
			result_.summoners			= model_.Summoners;
			result_.igt					= model_.igt;
			result_.progress			= "003";
			result_.is_magatama_max		= model_.Is_magatama_max;
            result_.is_card_max			= model_.IsCardMax;
			result_.limitType			= model_.LimitType;
			result_.limitSmnIds			= model_.LimitSmnIds;

			scene_.OnNextScene();
		}

		/** サートをかけて後は選択デーモンをトップに */
		void SortEclipse(int limitGrade, int[] limitRaces)
		{
			List<long> sorted = new List<long>();
			if(model_.Devils != null)
			{
				// サート
				for(int j = 0;j < model_.Devils.Length; j++)
				{
					var devil = Common.Context.FindDevil(model_.Devils[j].id);
					if(devil != null)
					{
						if(limitGrade > 0 && devil.grade <= limitGrade)
						{
							sorted.Add(model_.Devils[j].uniq);
						}
						if(limitRaces != null && limitRaces.Length > 0 && Array.Exists(limitRaces, T => T == devil.race))
						{
							sorted.Add(model_.Devils[j].uniq);
						}
					}
				}
				model_.SortSelected(sorted.ToArray());
	
				if(model_.SelectedDevil != 0)
				{
					model_.SortTop(model_.SelectedDevil);
				}
			}
		}

	}


	/**
	モデルクラス
	*/
	public class Model : Game.DevilList.Model
	{
		SCParty					party1;
		SCParty					party2;
		int						summoner;
		int						devilIndex;
		long					selectedDevil;
		public	long			tutorialPartyDevil;
		public	bool			is_connect;
		
		SCParty[]				parties;
		SCSummoner[]			summoners;
		bool					is_magatama_max;
        bool					isCardMax;
		int						limitType;
		int[]					limitSmnIds;
		int						limitGrade;
		int[]					limitRaces;
		
		public	SCParty			Party1						{ get { return party1; } }

		public	SCParty			Party2						{ get { return party2; } }

		public	int				Summoner					{ get { return summoner; } }

		public	int				DevilIndex					{ get { return devilIndex; } }

		public	long			SelectedDevil				{ get { return selectedDevil; } }

		/// <summary>
		/// Null when parties is null or no party belongs to the current summoner.
		/// </summary>
		public	SCParty			SelectedParty				{ get { return parties == null ? null: Array.Find(parties, t => t.summoner == summoner); } }

		public	SCParty[]		Parties						{ get { return parties; } }

		public	SCSummoner[]	Summoners					{ get { return summoners; } }

		public	bool			Is_magatama_max				{ get { return is_magatama_max; } }

		public	bool			IsCardMax					{ get { return isCardMax; } }
        
		public	int				LimitType					{ get { return limitType; } }

		public	int[]			LimitSmnIds					{ get { return limitSmnIds; } }

		public	int				LimitGrade					{ get { return limitGrade; } }

		public	int[]			LimitRaces					{ get { return limitRaces; } }


		/** 初期化 */
		public void Initialize(SCParty[] parties, SCSummoner[] summoners, SCParty party1, SCParty party2, int summoner, int devilIndex, long selectedDevil, bool is_magatama_max, bool is_card_max, int limit_type, int[] limit_smn_ids, int limit_grade, int[] limit_races)
		{
			this.party1				= party1;
			this.party2				= party2;
			this.summoner			= summoner;
			this.devilIndex			= devilIndex;
			this.selectedDevil		= selectedDevil;

			// Runs the base setup with this screen's defaults: Sort.Order, descending, and the
			// race filter.
			Initialize("BattleDevilSelect", Sort.Order, Order.Descend, Filter.Race);
			this.parties			= parties;
			this.summoners			= summoners;
			this.is_magatama_max	= is_magatama_max;
            isCardMax				= is_card_max;
			limitType				= limit_type;
			limitSmnIds				= limit_smn_ids;
			limitGrade				= limit_grade;
			limitRaces				= limit_races;
		}
		
		/** ソートとフィルターをかけた後に、選択デーモンをトップに */
		public override void SortAndFilter()
		{
			base.SortAndFilter();

			// Bubbles the selected devil to index 0 by adjacent swaps, keeping the others in
			// order, so [a, b, c, d] with c selected becomes [c, a, b, d]. When the devil is
			// absent, the index is -1 and nothing moves.
			int index				= Array.FindIndex(orderedDevils, t => t.uniq == selectedDevil);
			for(int i = index; i >= 1; i--)
			{
				var temp			= orderedDevils[i];
				orderedDevils[i]	= orderedDevils[i - 1];
				orderedDevils[i - 1]= temp;
			}
		}
		
		public void SortTop(long uniq)
		{
			int index				= Array.FindIndex(orderedDevils, t => t.uniq == uniq);
			// Same move to the front as in SortAndFilter; an index of 0 or -1 leaves the order
			// unchanged.
			if(index > 0)
			{
				for(int i = index; i >= 1; i--)
				{
					var temp			= orderedDevils[i];
					orderedDevils[i]	= orderedDevils[i - 1];
					orderedDevils[i - 1]= temp;
				}
			}
		}

	}
}
