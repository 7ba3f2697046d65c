/*
 * Drives the floor-select screen. OnStart builds the View once from the scene's Argument and wires
 * its callbacks: open stage info, show an item, re-enter the dungeon on another floor, or leave.
 * Leaving runs DungeonExitProc, a coroutine that shows a three-button dialog and waits each frame
 * for the answer. It then sends a suspend or abandon request, may show the result view, and
 * changes to the Map scene with the stack cleared. mode_ is created in Awake and advanced from
 * Update.
 */
using System.Collections;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Dungeon;
using Peltevex.Sys.Scene;
using Manager = TALVORA.Text.Manager;

namespace Peltevex.Scenes.Dungeon.Floor
{
	public class Control : UnityEngine.MonoBehaviour
	{
		enum State
		{
			None = 0,
			Init,
			Wait,
			Term,
		}
		Scene scene_;
		View view_ = null;

		TALVORA.Common.Mode mode_;
		ButtonBack btnBack_ = null;

		public void OnInit()
		{

		}

		public void OnStart()
		{
			// The view and its callbacks are built only on the first call; later calls change
			// nothing.
			if (view_ == null)
			{
				var dungeon = scene_.argument.dungeon;
				view_ = View.Create(dungeon, scene_.argument.nowFloor, scene_.argument.isPartyAllDead);

				btnBack_ = ButtonBack.Create(view_.transform);

				view_.onDungeonInfo = (selected) =>
				{
					// An index outside dungeon.stages is ignored; with 3 stages, selected = 3
					// returns without opening info.
					if (selected < 0 || selected >= dungeon.stages.Length)
					{
						return;
					}
					var dungeon_date = dungeon.stages[selected];
					scene_.OnAddScene("DungeonSelect.Info", new DungeonSelect.Info.Argument(dungeon_date.info));
				};
				view_.onItem = (prize) =>
				{
					if(prize != null)
					{
						Peltevex.Sys.Scene.Manager.Add("ItemSimple", new ItemSimple.Argument(prize));
					}
				};
				view_.onFloorSelect = (floor) =>
				{
					// Picking the floor the player is already on shows a message instead of
					// reloading the dungeon.
					if (floor == scene_.argument.nowFloor)
					{
						Common.UI.FlyText.View.Add(Manager.GetText("dungeon_select_floor_ng_same"));
						return;
					}
					var attr = Attribute.NoReturn;
					var arg = new Peltevex.Scenes.Dungeon.Argument(
						scene_.argument.mainSummoner,
						scene_.argument.subSummoner,
						scene_.argument.mainIdx,
						scene_.argument.subIdx,
						scene_.argument.dungeonId,
						floor,
						2, /*フロアに入り直した時のみ行くシーンなので階段（新規ダンジョンに入った時）とは意味合いを変えてnomalSrcIdの2を指定しています*/
						false,
						scene_.argument.updateStepNum
					);
					arg.SetDrop(true, true);
					attr.arg = arg;
					scene_.OnNextScene("Dungeon", attr);
				};
				view_.onClickExit = () =>
				{
					StartCoroutine(DungeonExitProc());
				};
				btnBack_.onClick = () =>
				{
					scene_.OnBack();
				};


				mode_.set(State.Wait);
			}
		}

		IEnumerator DungeonExitProc()
		{
			// -1 means the dialog has not answered yet. The callback stores the button index in
			// the order the buttons are passed: 0 cancel, 1 suspend, 2 quit.
			int rep = -1;
			Dialog.Argument arg = new Dialog.Argument(null,
				Manager.GetText("dungeon_leave_dlg_msg"),
				Peltevex.Common.UI.Dialog.Size.M,
				(int idx) => { rep = idx; },
				Dungeon.CreateDialogButton(
					new Dungeon.DialogButtonParam(
						ButtonCommon.Size.Medium,
						ButtonCommon.Color.Blue,
						Manager.GetText("common_cancel")),
					new Dungeon.DialogButtonParam(
						ButtonCommon.Size.Medium,
						ButtonCommon.Color.Yellow,
						Manager.GetText("dungeon_leave_dlg_suspend")),
					new Dungeon.DialogButtonParam(
						ButtonCommon.Size.Medium,
						ButtonCommon.Color.Yellow,
						Manager.GetText("dungeon_leave_dlg_quit"))));
			scene_.OnAddScene("Dialog", arg);

			while(rep == -1)
			{
				yield return null;
			}

			var conn = new Connect();
			bool reqDone = false;
			GateDungeonResultResponse result = null;

			switch(rep)
			{
				case 1:
					view_.onClickExit = null; // ダイアログ表示中に再度クリック出来ないようにnull
					// The suspend request sends the UpdateInfo snapshot from the scene argument.
					conn.RequestDungeonSuspend((res,     res_code) =>
					                           {
													// On a negative code the game returns to the title
													// and reqDone stays false, so this coroutine keeps
													// waiting in the loop below.
													if (res_code < 0)
													{
														Common.Static.ReturnTitle();
														return;
													}
						                            reqDone = true;
					                           },
					                           scene_.argument.up_info.floor,
					                           scene_.argument.up_info.map_pos,
					                           scene_.argument.up_info.map_dir,
					                           scene_.argument.up_info.dp,
					                           scene_.argument.up_info.steps,
											   scene_.argument.up_info.main_summoner);
					break;
				case 2:
					view_.onClickExit = null; // ダイアログ表示中に再度クリック出来ないようにnull
					// The result is kept so that ResultProc can show it before the scene changes.
					conn.RequestDungeonResult((res,    res_code) =>
					                          {
													if(res_code < 0)
													{
														Common.Static.ReturnTitle();
														return;
													}
						                            result = res;
						                            reqDone = true;
					                          },Connect.DungeonResult.Abondoned);
					break;
				case 0:
				default:
					// Cancel, or any unexpected index, ends the coroutine and leaves the floor
					// screen open.
					yield break;
			}
			while(!reqDone)
			{
				yield return null;
			}

			// Only the quit path shows the result view; a suspend goes straight to the Map scene.
			if (rep == 2 && result != null)
			{
				yield return ResultProc(result);
			}

			Attribute attr = Attribute.NoReturn;
			attr.unload = true;
			attr.clearStack = true;
			attr.arg = new Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);

			scene_.OnNextScene("Map", attr);
		}

		/// <summary>
		/// A null prize list becomes an empty list. The coroutine finishes only after the result
		/// view's onClosed fires.
		/// </summary>
		IEnumerator ResultProc(GateDungeonResultResponse res)
		{
			bool result_done = false;
			System.Collections.Generic.List<Http.Prize.SCPrizeEx> prizes = new System.Collections.Generic.List<Http.Prize.SCPrizeEx>();
			if (res.prizes != null)
			{
				prizes.AddRange(res.prizes);
			}
			var resultView = Game.Dungeon.ResultView.Create(prizes, res.magnetite, res.clearStart, res.clearEnd, res.duraration, res.battleCount, res.totalStep, res.expPlayer, res.exp, res.macca);
			resultView.onClosed = () =>
			{
				result_done = true;
			};
			while(!result_done)
			{
				yield return null;
			}
		}

		public void StartControl()
		{
		}

		public void StopControl()
		{
		}

		public void OnEnd()
		{
		}

		void Init_Init()
		{

		}

		void Wait_Init()
		{

		}

		void Wait_Proc()
		{

		}

		/// <summary>
		/// OnNextScene with no id calls Manager.Back, so this state returns to the previous scene.
		/// </summary>
		void Term_Init()
		{
			scene_.OnNextScene();
			mode_.set(State.None);
		}
		#region mono
		void Awake()
		{
			mode_ = TALVORA.Common.Mode.create<State>(this);
			mode_.set(State.None);
		}

		void Start()
		{

		}

		void Update()
		{
			mode_.proc();
		}

		void OnDestroy()
		{

		}
		#endregion //mono
	}
}
