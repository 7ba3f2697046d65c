using TALVORA.Ab;
using Ionic.Zlib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using UnityEngine;

using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Http.Drama;
using Peltevex.Http.Quest;
using Peltevex.Sys;
using Peltevex.Sys.Sound;
using Peltevex.Sys.UI;
using Peltevex.Scenes;
using Peltevex.Scenes.Battle;
using Peltevex.Game.Chara;
using Peltevex.Utility;
//---------------------------------------------
using Peltevex.Common.UI;
using TALVORA.Common;
using Peltevex.Game.Drama;
using TALVORA.uGUI;

namespace Peltevex.Game.Drama
{
	public class DramaContext
	{
		public string path_;
		public int flag_;

		public const int Flag_Proc = 0;
		public const int Flag_Decode = 1;
		public const int Flag_End = 2;
		public const int Flag_Skip = 4;
		public const int Flag_SysProc = 8;
		public const int Flag_InSkip = 16;
		public const int Flag_Auto = 32;

		public const int Feature_FadeIn = 1;
		public const int Feature_FadeOut = 2;
		public const int Feature_ContinueBGMAfter = 4;
		public const int Feature_Editor = 0x40000000;

		public const int WIPE_SIZE_S = 0;
		public const int WIPE_SIZE_M = 1;
		public const int WIPE_SIZE_L = 2;
		public const int WIPE_SIZE_SP = 3;

		public class Selection
		{
			public int id_;
			public int textId_;
			public int player_attr;
		}

		public struct StackEntry
		{
			public int flag_;
			public int ip_;
			public ICommand command_;
			public IEnumerator operation_;

			public void reset()
			{
				flag_ = 0;
				ip_ = 0;
				command_ = null;
				operation_ = null;
			}
		}

		public class SelectionState
		{
			public int selection_index;
			public int numSelections_;
			public Selection[] selections_;

			//---------------------------------------------

			public SelectionState GetState()
			{
				return this;
			}

			//---------------------------------------------

			public void init()
			{
				selections_ = new Selection[4];
				selection_index = 0;
				for (int i = 0; i < selections_.Length; ++i)
				{
					selections_[i] = new Selection();
				}

				clear();
			}

			public void clear()
			{
				numSelections_ = 0;
				selection_index = 0;
				if (selections_ != null)
				{
					for (int i = 0; i < selections_.Length; ++i)
					{
						selections_[i].id_ = -1;
						selections_[i].textId_ = -1;
					}
				}
			}

			/// <summary>
			/// Fills slots in order; a push with a negative text id is ignored. A slot's count goes
			/// up only the first time it is filled, capped at 4. A fifth push in one round overruns
			/// the 4-slot array, so clear() must run between rounds.
			/// </summary>
			public void push(int textId, int selectionId, int player_attr)
			{
				if (textId < 0)
				{
					return;
				}

				if (selections_[selection_index].id_ < 0)
				{
					numSelections_ += 1;
					selections_[selection_index].id_ = selectionId;
					selections_[selection_index].textId_ = textId;
					selections_[selection_index].player_attr = player_attr;
					numSelections_ = Mathf.Min(numSelections_, 4);
				}
				else
				{
					selections_[selection_index].id_ = selectionId;
					selections_[selection_index].textId_ = textId;
				}

				++selection_index;
			}
		}

		/*==============*
		 * 状態.
		 *==============*/
		#region State data.
		private Http.Drama.SCName[] names_;
		private Http.Drama.SCChara[] characters_;
		private Http.Drama.SCCommand[] commands_;
		private Http.Drama.SCText[] texts_;
		private Http.Drama.SCSelect[] selects_;

		public int Language { get; set; }  //!< 読み込み言語.

		public bool isEditor
		{
			get { return features_[Feature_Editor]; }
		}

		public BitVector32 features_ = new BitVector32();

		private SCCommand[] pendingCommands_ = new SCCommand[16];
		public SelectionState selectionState_ = new SelectionState();

		public int ip_;
		public List<string> illustrated_list_img = null;
		public List<int> illustrated_list_title = null;
		public List<int> illustrated_list_sub_title = null;
		public List<int> illustrated_list_msg = null;

		bool isTouch_;
		bool is_tap = false;
		bool is_focus = false;
		bool is_sys_anim = false;
		bool is_img_anim_end = false;
		bool is_illustrated = false;
		bool is_long_press = false;
		bool is_get_summoner = false;
		bool is_awake_summoner = false;

		public bool Is_touch
		{
			get { return isTouch_; }
			set { isTouch_ = value; }
		}
		public bool Is_focus
		{
			get { return is_focus; }
			set { is_focus = value; }
		}
		public bool Is_tap
		{
			get { return is_tap; }
			set { is_tap = value; }
		}
		public bool Is_sys_anim
		{
			get { return is_sys_anim; }
			set { is_sys_anim = value; }
		}
		public bool Is_ImgAnimEnd
		{
			get { return is_img_anim_end; }
			set { is_img_anim_end = value; }
		}
		public bool Is_illustrated
		{
			get { return is_illustrated; }
			set { is_illustrated = value; }
		}
		public bool Is_long_press
		{
			get { return is_long_press; }
			set { is_long_press = value; }
		}
		public bool Is_get_summoner
		{
			get { return is_get_summoner; }
			set { is_get_summoner = value; }
		}
		public bool Is_awake_summoner
		{
			get { return is_awake_summoner; }
			set { is_awake_summoner = value; }
		}
		public bool Is_auto_talk_section
		{
			set { is_auto_talk_section = value; }
		}

		ICommand currentCommand_ = null;
		IEnumerator currentOperation_ = null;
		StackEntry stack_;

		int commandMask_ = 0;

		int lastTargetUnit_ = 0;	// 敵の1体目
		Scenes.Battle.View battleView_ = null;

		//---------------------------------------------

		public SCCommand[] Commands_ { get { return commands_; } }
		public SCSelect[] Selects_ { get { return selects_; } }

		static List<string> char_list = new List<string>();
		public List<string> Char_list {
			get { return char_list; }
			set { char_list = value; }
		}
		//---------------------------------------------

		int numPendingCommands_;

		Connect connect_ = new Connect();

		private long create_pos_flag;

		private DramaPlayer drama_player;
		public DramaPlayer Drama_player {
			get {
				return drama_player;
			}
			set {
				drama_player = value;
			}
		}

		// スキップ
		bool is_skip_command = false;
		int skip_num = 0;

		bool is_auto_talk_section = false;

		#endregion

		/*==============*
		 * イベントデータ.
		 *==============*/
		#region methods.
		public DramaContext()
		{
		}

		/// <summary>
		/// 3Dモデルのロードを行うバトルシーンの View を引く
		/// </summary>
		public static Scenes.Battle.View FindBattleSceneView()
		{
			GameObject go = GameObject.Find("/context/TalvoraSceneManager/Battle/view");
			return (null != go) ? go.GetComponent<Scenes.Battle.View>() : null;
		}

		//Flagが存在するかチェック
		public static bool Check(int flags, int flag)
		{
			return (0 != (flags & flag));
		}

		//SCCommand構造体からXXCommandを生成
		public static ICommand Create(SCCommand command)
		{
			switch (command.command)
			{
				case SCCommand.Command_NOP: { return new CommandNOP(); }
				case SCCommand.Command_BG: { return new CommandBG(command); }
				case SCCommand.Command_TALK: { return new CommandTALK(command); }
				case SCCommand.Command_DELTALK: { return new CommandDELTALK(command); }
				case SCCommand.Command_NARRATION: { return new CommandNARRATION(command); }
				case SCCommand.Command_SYSMSG: { return new CommandSYSMSG(command); }
				case SCCommand.Command_SELECTION_SET: { return new CommandSELECTIONSET(command); }
				case SCCommand.Command_SELECTION: { return new CommandSELECTION(command); }
				case SCCommand.Command_PUT_IMG: { return new CommandPUTIMG(command); }
				case SCCommand.Command_EFFECT2D: { return new CommandEFFECT2D(command); }
				case SCCommand.Command_TRANSITION: { return new CommandTRANSITION(command); }
				case SCCommand.Command_SHAKE_SCREEN: { return new CommandSHAKESCREEN(command); }
				case SCCommand.Command_BGM: { return new CommandBGM(command); }
				case SCCommand.Command_SE: { return new CommandSE(command); }
				case SCCommand.Command_SET3D: { return new CommandSET3D(command); }
				case SCCommand.Command_MOTION3D: { return new CommandMOTION3D(command); }
				case SCCommand.Command_EFFECT3D: { return new CommandEFFECT3D(command); }
				case SCCommand.Command_TUTORIALFOCUS: { return new CommandTUTORIALFOCUS(command); }
				case SCCommand.Command_TUTORIALENDFOCUS: { return new CommandTUTORIALENDFOCUS(command); }
				case SCCommand.Command_TUTORIALTAP: { return new CommandTUTORIALTAP(command); }
				case SCCommand.Command_TUTORIALSYSMSG: { return new CommandTUTORIALSYSMSG(command); }
				case SCCommand.Command_TUTORIALILLUSTRATED: { return new CommandTUTORIALILLUSTRATED(command); }
				case SCCommand.Command_SENDEVENT: { return new CommandSENDEVENT(command); }
				case SCCommand.Command_IDLE_WAIT: { return new CommandIDLEWAIT(command); }
				case SCCommand.Command_TUTORIALLONGPRESS: { return new CommandTUTORIALLONGPRESS(command); }
				case SCCommand.Command_GETSUMMONER: { return new CommandGETSUMMONER(command); }
				case SCCommand.Command_AWAKESUMMONER: { return new CommandAWAKESUMMONER(command); }
				case SCCommand.Command_ANIMATION: { return new CommandANIMATION(command); }
				case SCCommand.Command_CHECKPLAYERTYPE: { return new CommandCHECKPLAYERTYPE(command); }
				case SCCommand.Command_AUTOTALK: { return new CommandAUTOTALK(command); }
				case SCCommand.Command_AUTOTALKEND: { return new CommandAUTOTALKEND(command); }
			}
			return new CommandNOP();
		}

		//全画面タッチ判定
		public bool IsTouch(bool enableAuto, bool is_playing)
		{
			if (enableAuto)
			{
				// In auto mode a step advances once playback ends and touches are ignored;
				// otherwise a touch advances, and inside an auto-talk section the end of playback
				// also does.
				return CheckFlag(Flag_Auto) ? !is_playing : isTouch_ || (is_auto_talk_section && !is_playing);
			}
			else
			{
				return isTouch_;
			}
		}

		public void Initialize()
		{
			selectionState_.init();
		}

		public void Terminate()
		{
			// エディタ編の時
			if (isEditor)
			{
				// BGM関係を止める
				Sys.Sound.BGM.Player.Stop(true, 1f);
			}

			Reset();

			names_ = null;
			characters_ = null;
			commands_ = null;
			texts_ = null;

			// Choices made are sent to the server only outside the editor, and only when at least
			// one was made.
			if (drama_player != null && 0 < drama_player.Select_data_list.Count && !isEditor)
			{
				connect_.RequestDramaEnd
				(
					path_,
					drama_player.Select_data_list.ToArray(),
					drama_player.Lnc_pts.ToArray(),
					new System.Action(() => {
						battleView_ = null;
					})
				);
			}
		}

		//ロード
		public bool Load(Http.Drama.DramaResponse response)
		{
			// The arrays come straight from the response; each text's <BR> markers become newlines
			// before sorting.
			texts_ = response.texts;
			names_ = response.names;
			characters_ = response.charas;
			commands_ = response.commands;
			selects_ = response.selects;

			if (texts_ != null)
			{
				foreach (var text in texts_)
				{
					text.text = text.text.Replace("<BR>", "\n");
				}
				Array.Sort(texts_, SCText.compare);
			}
			if (names_ != null)
			{
				Array.Sort(names_, SCName.compare);
			}
			if (characters_ != null)
			{
				Array.Sort(characters_, SCChara.compare);
			}
			return true;
		}

		//実行情報をリセットする
		public void Reset()
		{
			flag_ = 0;
			ip_ = 0;
			commandMask_ = 0;
			currentCommand_ = null;
			currentOperation_ = null;
			isTouch_ = false;
			stack_.reset();
			selectionState_.clear();
			for (int i = 0; i < numPendingCommands_; ++i)
			{
				pendingCommands_[i] = null;
			}
			numPendingCommands_ = 0;
		}

		//実行フラグをセット
		public void SetFlag(int flag)
		{
			flag_ |= flag;
		}

		//実行フラグをクリア
		public void UnsetFlag(int flag)
		{
			flag_ &= ~flag;
		}

		//実行フラグのチェック
		public bool CheckFlag(int flag)
		{
			return (0 != (flag_ & flag));
		}

		//オートONか
		public bool IsAuto()
		{
			return CheckFlag(Flag_Auto);
		}

		//表示更新マスクをセット？
		public void SetCommandMask(int mask)
		{
			commandMask_ = mask;
		}

		//プレハブ（ドラマ用）ロード
		public Transform Load(string name, Transform root)
		{
			// Reuses the first child of root when there is one, so one prefab per root, whatever
			// name is passed.
			if (0 < root.childCount)
				return root.GetChild(0);

			GameObject prefab = Resources.Load<GameObject>(
				SharedStringBuilder.get().Append("Prefabs/Drama/").Append(name).ToString());
			GameObject go = UnityEngine.Object.Instantiate(prefab);
			go.transform.SetParent(root);
			go.transform.localPosition = Vector3.zero;
			go.name = name;
			return go.transform;
		}
		public RectTransform FindOrload(out bool create, string name, Transform root)
		{
			create = false;
			RectTransform controller;
			Transform trans = root.Find(name);

			if (null == trans)
			{
				StringBuilder builder = SharedStringBuilder.get();
				builder.Append("Prefabs/Drama/").Append(name);
				var prefab = Resources.Load<GameObject>(builder.ToString());
				if (null == prefab)
					return null;

				prefab = UnityEngine.Object.Instantiate(prefab);
				prefab.name = name;

				controller = prefab.GetComponent<RectTransform>(); ;
				controller.SetParent(root);
				controller.localScale = Vector3.one;
				controller.anchoredPosition = Vector3.zero;

				// The prefab must have an "anim_root" child with an Animator, or this throws; the
				// entry animation plays only for newly made instances.
				controller.Find("anim_root").GetComponent<Animator>().SetTrigger("entry");
				create = true;
			}
			else
			{
				controller = trans.GetComponent<RectTransform>();
			}
			return controller;
		}

		//3Dモデルの制御命令
		public void SetModel3D(int target, string cameraID)
		{
			// The view is looked up again each time; the motion and effect calls below do nothing
			// until this has found it.
			this.battleView_ = FindBattleSceneView();

			if (null == this.battleView_)
			{
				return; //バトルシーン以外からのデモ（チュートリアル中の会話など）
			}

			this.battleView_.showOneUnit(target, true, false);
			this.battleView_.setEnemyTarget(target);

			if (!String.IsNullOrEmpty(cameraID))
			{
				// Any camera id except CAM_DRAMA_BOSS1 falls back to the wait camera.
				Scenes.Battle.CameraType camera = Scenes.Battle.CameraType.CAM_WAIT_PC1;

				switch (cameraID)
				{
					case "CAM_DRAMA_BOSS1":
						camera = Scenes.Battle.CameraType.CAM_DRAMA_BOSS1;
						break;
				}

				this.battleView_.playCameraAction(camera, 0);
			}
		}

		//3Dモデルのモーション
		public void SetModel3DMotion(string animation)
		{
			if (null == this.battleView_ || String.IsNullOrEmpty(animation))
			{
				return; //バトルシーン以外からのデモ（チュートリアル中の会話など）
			}

			this.battleView_.playUnitMotion(this.lastTargetUnit_, animation, false);
		}

		//3Dモデルのエフェクト再生
		public void PlayEffect3D(string effect)
		{
			if (null == this.battleView_ || String.IsNullOrEmpty(effect))
			{
				return; //バトルシーン以外からのデモ（チュートリアル中の会話など）
			}

			this.battleView_.createEffect(effect, this.lastTargetUnit_, false, 1);
		}

		//3Dモデルのエフェクト停止
		public void StopEffect3D()
		{
			if (null == this.battleView_)
			{
				return; //バトルシーン以外からのデモ（チュートリアル中の会話など）
			}

			this.battleView_.clearTemporary();
		}

		//命令の読み取り
		public ICommand Decode()
		{
			// Clearing Flag_Decode first means Proc's loop only runs again if something during
			// this step sets it anew.
			UnsetFlag(Flag_Decode);

			if (commands_ == null)
				return new CommandTerm();
			// ip_ always points at the next command to read; it is advanced before the command is
			// returned, so a Call/Ret pair resumes after it.
			for (; ip_ < commands_.Length; )
			{
				// A TUTORIAL_ILLUSTRATED run jumps over the rest of the run on the next decode; if
				// the jump passes the end, the scene terminates.
				if (is_skip_command) {
					ip_ += skip_num;
					is_skip_command = false;
					if (ip_ >= commands_.Length) {
						return new CommandTerm();
					}
				}

				int i = ip_++;

				// A command with select 0 always runs; any other value runs only when it equals
				// the mask set by SetCommandMask, which lets a choice branch skip the other
				// branches.
				if (0 != commands_[i].select && commands_[i].select != commandMask_)
				{
					continue;
				}
				// Marks a tutorial system message with "1" when the next command is also one, so
				// it knows another follows; param2 is rewritten on every decode, so a replay gets
				// the same result.
				if (ip_ < commands_.Length - 1 && commands_[i].command == SCCommand.Command_TUTORIALSYSMSG)
				{
					if (commands_[i + 1].command == SCCommand.Command_TUTORIALSYSMSG)
					{
						commands_[i].param2 = "1";
					}
					else
					{
						commands_[i].param2 = string.Empty;
					}
				}

				// 図鑑演出のときは、登場したモンスター情報をまとめておく。
				if (commands_[i].command == SCCommand.Command_TUTORIALILLUSTRATED) {
					if (illustrated_list_img != null) {
						illustrated_list_img.Clear ();
						illustrated_list_img = null;
					}
					illustrated_list_img = new List<string>();

					if (illustrated_list_title != null) {
						illustrated_list_title.Clear ();
						illustrated_list_title = null;
					}
					illustrated_list_title = new List<int>();

					if (illustrated_list_sub_title != null) {
						illustrated_list_sub_title.Clear ();
						illustrated_list_sub_title = null;
					}
					illustrated_list_sub_title = new List<int>();

					if (illustrated_list_msg != null) {
						illustrated_list_msg.Clear ();
						illustrated_list_msg = null;
					}
					illustrated_list_msg = new List<int>();

					is_skip_command = true;
					// 最初の番号を含めていないから -1 する。
					skip_num = -1;

					for (int j = i; j < commands_.Length; j++) {
						if (commands_ [j].command == Http.Drama.SCCommand.Command_TUTORIALILLUSTRATED) {
							illustrated_list_img.Add (commands_ [j].param0);
							// attr の番号を解析する（属性値）
							illustrated_list_title.Add (commands_ [j].getParam1AsInt ());
							// rare の番号を解析する（属性値）
							illustrated_list_sub_title.Add (commands_ [j].getParam3AsInt ());
							// アイテム図鑑　説明文ID
							illustrated_list_msg.Add (commands_ [j].getParam2AsInt ());
							skip_num++;
						} else break;
					}
				}

				// Any command code not handled by Create becomes a NOP, so unknown codes are
				// passed over instead of stopping the scene.
				return Create(commands_[i]);
			}
			return new CommandTerm();
		}

		/// <summary>
		/// Requests resources from index on, stopping once the summed load count reaches 5, and
		/// returns where to resume, or -1 when the end is reached. Example: loads of 2, 0, 3 stop
		/// after the third command and return its index.
		/// </summary>
		public int RequestResources(int index)
		{
			if (commands_ == null || commands_.Length <= index)
				return -1;

			int count = 0;
			for (; index < commands_.Length; ++index)
			{
				count += RequestResource(commands_[index]);
				if (5 <= count)
					break;
			}

			return (commands_.Length <= index) ? -1 : index;
		}

		//イベント用の音声ファイルロード
		public void RequestResource()
		{
			//ボイス（CPKファイル）を先取りダウンロード
			string cpkName = path_.Replace ('/', '_') + ".cpk";
			TALVORA.Ab.Manager.Download (TALVORA.Ab.Manager.GetData (cpkName), null);

			// システムボイスを持ってくる
			string acbName = "se_drama_cmn.acb";
			TALVORA.Ab.Manager.Download(TALVORA.Ab.Manager.GetData(acbName), null);

			if (commands_ == null || commands_.Length <= 0)
				return;

			for (int i = 0; i < commands_.Length; ++i)
			{
				RequestResource(commands_[i]);
			}
		}

		//イベント用の音声ファイル消去 と 次回の再生ポイントを操作
		public void UnloadResources()
		{
			//ボイス（CPKファイル）を消し去る
			if (Static.getPrefBool(Static.PrefKey.DeleteVoiceAuto, false) && !string.IsNullOrEmpty(path_))
			{
				string cpkName = path_.Replace('/', '_') + ".cpk";
				TALVORA.Ab.Data ad = TALVORA.Ab.Manager.GetData(cpkName);

				TALVORA.Ab.Manager.RemoveCacheFile(ad);
			}

			if (commands_ == null)
				return;

			foreach (var command in commands_)
			{
				UnloadResource(command);
			}
		}

		public int Prefetch()
		{
			if (commands_ == null || commands_.Length <= ip_)
				return 0;
			return commands_[ip_].command;
		}

		//更新処理
		public bool Proc()
		{
			do
			{
				if (currentCommand_ == null)
				{
					currentCommand_ = Decode();
					if (currentCommand_ != null)
					{
                        currentCommand_.Init(drama_player);
						// While skipping, Proc is never started: the command is Init'ed and then
						// at once Term'ed below, so its setup and teardown still apply.
						if (!CheckFlag(Flag_Skip))
						{
							currentOperation_ = currentCommand_.Proc(drama_player);
						}
					}
				}

				// Flag_SysProc keeps skipping from cutting off a command that must run to the end.
				if (CheckFlag(Flag_Skip) && !CheckFlag(Flag_SysProc))
				{
					currentCommand_?.Term(drama_player);
					currentCommand_ = null;
					currentOperation_ = null;
					if (CheckFlag(Flag_End))
					{
						return false;
					}
				}
				else if (currentOperation_ != null) // コルーチン
				{
					if (!currentOperation_.MoveNext())
					{
						currentCommand_?.Term(drama_player);
						currentCommand_ = null;
						currentOperation_ = null;
						if (CheckFlag(Flag_End))
						{
							return false;
						}
					}
				}
			} while (CheckFlag(Flag_Decode));
			return true;
		}

		//イベントの名前リスト取得
		public SCName FindName(int id)
		{
			if (names_ != null)
			{
				int i = Utility.Search.binarySearchIndex(names_, id, Http.Drama.SCName.compare);
				if (0 <= i)
					return names_[i];
			}
			return new SCName(-1);
		}

		//配置する簡易立ち絵のリスト取得
		public SCChara FindCharacter(int id)
		{
			if (characters_ != null)
			{
				int i = Utility.Search.binarySearchIndex(characters_, id, Http.Drama.SCChara.compare);
				if (0 <= i)
					return characters_[i];
			}
			return new SCChara(-1);
		}

		//テキスト
		public SCText FindText(int id)
		{
			if (texts_ != null)
			{
				int i = Utility.Search.binarySearchIndex(texts_, id, Http.Drama.SCText.compare);
				if (0 <= i)
					return texts_[i];
			}
			return new SCText(-1);
		}

		//次処理コマンドの予約
		public void PushPendingCommand(SCCommand command)
		{
			if (pendingCommands_.Length <= numPendingCommands_)
				return;

			// 同種の命令があれば後ろに置く
			for (int i = 0; i < numPendingCommands_; ++i)
			{
				if (pendingCommands_[i].command == command.command)
				{
					for (int j = i + 1; j < numPendingCommands_; ++j)
					{
						pendingCommands_[j - 1] = pendingCommands_[j];
					}
					pendingCommands_[numPendingCommands_ - 1] = command;
					return;
				}
			}

			pendingCommands_[numPendingCommands_] = command;
			++numPendingCommands_;
		}

		//先頭の予約命令を取り出す
		public SCCommand PopPendingCommand()
		{
			if (numPendingCommands_ <= 0)
				return null;

			SCCommand result = pendingCommands_[0];
			for (int i = 1; i < numPendingCommands_; ++i)
			{
				pendingCommands_[i - 1] = pendingCommands_[i];
			}
			--numPendingCommands_;
			pendingCommands_[numPendingCommands_] = null;
			return result;
		}

		//タッチ情報をセット
		public void onClick()
		{
			if (IsAuto())
			{
				return;
			}
			isTouch_ = true;
		}

		//処理をコールスタックに積んで別命令に移行
		public void Call(ICommand operation)
		{
			stack_.flag_ = flag_;
			stack_.ip_ = ip_;
			stack_.command_ = currentCommand_;
			stack_.operation_ = currentOperation_;
            currentCommand_ = operation;
            operation.Init(drama_player);
            currentOperation_ = operation.Proc(drama_player);
		}

		//別命令から引き戻す
		public void Ret()
		{
			flag_ = stack_.flag_;
			ip_ = stack_.ip_;
			currentCommand_ = stack_.command_;
			currentOperation_ = stack_.operation_;
			stack_.reset();
		}

		//コールスタックをクリア
		public void ClearStack()
		{
			stack_.reset();
		}

		/// <summary>
		/// 一連の表示を飛ばす（スキップ）
		/// </summary>
		public void SetSkipCommand()
		{
			if (CheckFlag (Flag_Skip)) {
				SetFlag (Flag_Decode);
			}
		}

		/*============*
		 * private.
		 *============*/

		int RequestResource(SCCommand command)
		{
			switch (command.command)
			{
				case SCCommand.Command_NOP: break;
				case SCCommand.Command_BG: { return CommandBG.Load(command, drama_player); }
				case SCCommand.Command_TALK: { return CommandTALK.Load(command, drama_player); }
				case SCCommand.Command_DELTALK: break;
				case SCCommand.Command_NARRATION: break;
				case SCCommand.Command_SYSMSG: break;
				case SCCommand.Command_SELECTION_SET: break;
				case SCCommand.Command_SELECTION: break;
				case SCCommand.Command_PUT_IMG: { return CommandPUTIMG.Load(command, drama_player); }
				case SCCommand.Command_EFFECT2D: { return CommandEFFECT2D.Load(command, drama_player); }
				case SCCommand.Command_TRANSITION: break;
				case SCCommand.Command_SHAKE_SCREEN: break;
				case SCCommand.Command_BGM: { return CommandBGM.Load(command, drama_player); }
				case SCCommand.Command_SE: { return CommandSE.Load(command, drama_player); }
				case SCCommand.Command_SET3D: break;
				case SCCommand.Command_MOTION3D: break;
				case SCCommand.Command_EFFECT3D: { return CommandEFFECT3D.Load(command, drama_player); }
				case SCCommand.Command_TUTORIALFOCUS: break;
				case SCCommand.Command_TUTORIALENDFOCUS: break;
				case SCCommand.Command_TUTORIALTAP: break;
				case SCCommand.Command_TUTORIALSYSMSG: break;
				case SCCommand.Command_TUTORIALILLUSTRATED: break;
				case SCCommand.Command_SENDEVENT: break;
				case SCCommand.Command_IDLE_WAIT: break;
				case SCCommand.Command_TUTORIALLONGPRESS: break;
				case SCCommand.Command_GETSUMMONER: { return CommandGETSUMMONER.Load(command, drama_player); }
				case SCCommand.Command_AWAKESUMMONER: { return CommandAWAKESUMMONER.Load(command, drama_player); }
				case SCCommand.Command_ANIMATION: break;
				case SCCommand.Command_CHECKPLAYERTYPE: break;
				case SCCommand.Command_AUTOTALK: break;
				case SCCommand.Command_AUTOTALKEND: break;
			}
			return 0;
		}
		void UnloadResource(SCCommand command)
		{
			switch (command.command)
			{
				case SCCommand.Command_NOP: break;
				case SCCommand.Command_BG: { CommandBG.Unload(command, drama_player); break; }
				case SCCommand.Command_TALK: { CommandTALK.Unload(command, drama_player); break; }
				case SCCommand.Command_DELTALK: break;
				case SCCommand.Command_NARRATION: break;
				case SCCommand.Command_SYSMSG: break;
				case SCCommand.Command_SELECTION_SET: break;
				case SCCommand.Command_SELECTION: break;
				case SCCommand.Command_PUT_IMG: { CommandPUTIMG.Unload(command, drama_player); break; }
				case SCCommand.Command_EFFECT2D: { CommandEFFECT2D.unload(command, drama_player); break; }
				case SCCommand.Command_TRANSITION: break;
				case SCCommand.Command_SHAKE_SCREEN: break;
				case SCCommand.Command_BGM: { CommandBGM.Unload(command, drama_player); break; }
				case SCCommand.Command_SE: { CommandSE.Unload(command, drama_player); break; }
				case SCCommand.Command_SET3D: break;
				case SCCommand.Command_MOTION3D: break;
				case SCCommand.Command_EFFECT3D: { CommandEFFECT3D.Unload(command, drama_player); break; }
				case SCCommand.Command_TUTORIALFOCUS: break;
				case SCCommand.Command_TUTORIALENDFOCUS: break;
				case SCCommand.Command_TUTORIALTAP: break;
				case SCCommand.Command_TUTORIALSYSMSG: break;
				case SCCommand.Command_TUTORIALILLUSTRATED: break;
				case SCCommand.Command_SENDEVENT: break;
				case SCCommand.Command_IDLE_WAIT: break;
				case SCCommand.Command_TUTORIALLONGPRESS: break;
				case SCCommand.Command_GETSUMMONER: { CommandGETSUMMONER.Unload(command, drama_player); break; }
				case SCCommand.Command_AWAKESUMMONER: { CommandAWAKESUMMONER.Unload(command, drama_player); break; }
				case SCCommand.Command_ANIMATION: break;
				case SCCommand.Command_CHECKPLAYERTYPE: break;
				case SCCommand.Command_AUTOTALK: break;
				case SCCommand.Command_AUTOTALKEND: break;
			}
		}
		#endregion
		public struct EffectEntry
		{
			public string id_;
			public GameObject effect_;

			public EffectEntry(string id, GameObject effect)
			{
				id_ = id;
				effect_ = effect;
			}
		}
		public class TextHistory
		{
			public float top_;
			public int columns_;

			public SCChara character_;
			public SCName name_;
			public SCText text_;
			public bool player_select_;

			public TextHistory(SCChara character, SCName name, SCText text, bool player_select)
			{
				character_ = character;
				name_ = name;
				text_ = text;
				player_select_ = player_select;

				if (string.IsNullOrEmpty(text_.text))
				{
					columns_ = 1;
				}
				else
				{
					// Text with a line break takes two rows in the history, otherwise one; empty
					// text takes one.
					columns_ = (0 <= text_.text.IndexOf('\n')) ? 2 : 1;
				}
			}
		}


	}
}
