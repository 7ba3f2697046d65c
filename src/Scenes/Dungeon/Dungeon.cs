/*
 * Runs one dungeon floor as a Unity component. Initialize connects the View's button, swipe and
 * menu callbacks to handlers here, builds the Stage grid from the Model's floor context, and
 * starts an opening coroutine. Each move goes through MoveStart, which returns a coroutine for the
 * target cell: boss room, gate, heal spot, social battle, raid, box, one of three trap kinds, or a
 * plain walk. That coroutine turns and moves the camera, spends action points and reports to the
 * server through scene.FloorUpdate. Every coroutine shares the grid cell pos_x/pos_y, the facing
 * dir and the steps counter, and DungeonCloseProc waits while isDungeonTimeOutPending marks a
 * sequence in progress.
 */
using Ionic.Zlib;
using Peltevex;
using TALVORA.Text;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TALVORA.uGUI;
using Peltevex.Http.Map;
using Peltevex.Http.Dungeon;
using Connect = Peltevex.Scenes.Dungeon.Connect;
using Objects = Peltevex.Scenes.Dungeon.MapModel;
using Path = Peltevex.Scenes.Dungeon.Path;
using Stage = Peltevex.Scenes.Dungeon.Stage;
using Peltevex.Scenes.Dungeon;
using Peltevex.Game.Chat;
using Peltevex.Common.UI;
using Peltevex.Scenes.Dungeon.Setting;
using Peltevex.Scenes.Dungeon.Ranking;
using Peltevex.Scenes.Dungeon.UI;

namespace Peltevex.Scenes.Dungeon
{
    public class Dungeon : MonoBehaviour
    {
        /// <summary>
        /// Owning scene object. It supplies the FloorUpdate server calls, the OnAddScene overlays
        /// (dialogs, floor select, heal dialog), the OnNextScene transitions and the sceneChanged
        /// flag. Once that flag is raised, AutoMove leaves its loop, MoveStart returns null and
        /// OnDungeonClosed ignores close notices.
        /// </summary>
        public Scene scene;

        [SerializeField]
        private CameraControl camCtrl = null;
        [SerializeField]
        private Stage stage = null;
        /// <summary>
        /// Length of one map unit in world space, passed to the Stage as unit_len. Camera targets
        /// always come from stage.GetPos, so changing this rescales the floor without touching the
        /// movement code.
        /// </summary>
        public float grid_size = 0.3f;

        public bool debugMode;
        #region debug用
        private class DebugMapSet{
            public int pos;
            public Stage.MapUnitFlag flag;
            public DebugMapSet(int pos,Stage.MapUnitFlag flag){
                this.pos = pos;
                this.flag = flag;
            }
        }
        #endregion

        /// <summary>
        /// Duration handed to FogSetting.Set whenever DungeonFogSetting switches between normal and
        /// dark-zone fog.
        /// </summary>
        [SerializeField]
        private float fog_time = 1.0f;

        /// <summary>
        /// Easing parameter for walking camera moves (MoveCam, HalfMoveCam, CantMoveProc).
        /// RotateCamProc passes 0 instead, so turns in place do not use it.
        /// </summary>
        public float easeFrom = 0.5f;
        /// <summary>
        /// Seconds for one full camera step. HalfMoveCam and the return leg of CantMoveProc each
        /// take half of it, so a blocked bump lasts about as long as a normal step.
        /// </summary>
        public float walkSpeed = 0.35f;
        /// <summary>
        /// Time for a 90-degree turn in RotateCamProc. OnClickDown in turn mode passes twice this
        /// value for the 180-degree about-face, so both turn at the same angular speed.
        /// </summary>
        public float rotSpeed = 0.5f;
        /// <summary>
        /// Copied into the static Door.doorOpenRate in Start, as doorCloseSpeed is into
        /// doorCloseRate, so Inspector changes apply only from Start on. MoveToHeal also waits
        /// doorCloseSpeed seconds after the gate-close sound before walking back out.
        /// </summary>
        public float doorOpenSpeed = 0.25f;
        public float doorCloseSpeed = 1f;
        /// <summary>
        /// Pause after door.Open in DoorOpen, before the camera moves through the doorway.
        /// </summary>
        public float doorWait;

        private View view = null;
        private Model model = null;

        /// <summary>
        /// Facing, numbered clockwise from North, so Rot turns it into a yaw of d*90 degrees: North
        /// 0, East 90, South 180, West 270. The movement switches show that North decreases y and
        /// East increases x. Turning right is (d+1)%4 and turning left is (d+3)%4.
        /// </summary>
        public enum Direction
        {
            North = 0,
            East,
            South,
            West,
        }
        /// <summary>
        /// Current facing and grid cell of the player camera. Every move coroutine writes
        /// pos_x/pos_y before it calls MoveCam. Each server report converts the cell to a single
        /// map index with stage.GetMapPosInt and sends dir as its int value.
        /// </summary>
        private Direction dir;
        private int pos_x;
        private int pos_y;

        /// <summary>
        /// Handle of a looping sound started by the gate and social box sequences. -1 means none is
        /// playing. The result-request callbacks stop it before the dungeon is left.
        /// </summary>
        private int loopSeId = -1;

        /// <summary>
        /// Set by TutorialEnd to 1 after TUT_03 and to 2 after TUT_10. BattleTransition sends it as
        /// dungeonTutorialType, but only in tutorial dungeons; other dungeons send 0.
        /// </summary>
        private byte tutorialBattleType;
        /// <summary>
        /// While true, DungeonCloseProc waits before it shows the closing dialog, so a close that
        /// arrives mid-sequence (gate, heal, event cells, drama) does not cut the sequence off.
        /// Coroutines set it on entry and clear it on their exits. PendingDungeonClose saves the
        /// previous value in isDungeonTimeOutPendingBackUp, and PendingDungeonCloseRecover puts it
        /// back.
        /// </summary>
        private bool isDungeonTimeOutPending = false;
        private bool isDungeonTimeOutPendingBackUp = false;
        /// <summary>
        /// Set when the close sequence starts. OnDungeonClosed then ignores further notices, the
        /// FloorUpdate retry loops stop, and several confirmation flows treat an open prompt as
        /// cancelled.
        /// </summary>
        private bool isDungeonTimeOut = false;
        /// <summary>
        /// Set by tutorial tag TUT_12C so that FloorTransition skips the gate confirmation.
        /// </summary>
        private bool isTutorialFloorTransitionSkip = false;

        /// <summary>
        /// Swipe direction preferences cached from the Model at Initialize. The swipe handlers read
        /// these fields, and SettingProc writes the field and the Model together so the two stay in
        /// step.
        /// </summary>
        private bool isSwipeSettingV;
        private bool isSwipeSettingH;
        /// <summary>
        /// Passed as turn_only by OnClickLeft and OnClickRight in turn mode. When true, a sideways
        /// turn does not step forward afterwards.
        /// </summary>
        private bool isTurnMove;
        private Peltevex.Game.Dungeon.MoonScheduleView moonScheduleView;
        /// <summary>
        /// Passed to Path.CalcPath as ignore_goal when AutoMove builds a route. Initialize loads it
        /// from PlayerPrefs, and MoveToBossRoom sets both the field and the preference, so the
        /// value survives a scene reload.
        /// </summary>
        private bool ignoreGoal;
        /// <summary>
        /// Door opened by the latest DoorOpen call. MoveProc and MoveToHeal close it after the
        /// camera arrives and reset it to null. Local variables named door in several methods
        /// shadow this field.
        /// </summary>
        private Door door;
        /// <summary>
        /// Walk counter for server sync. MoveProc increments it after each move and sends a Walk
        /// update when steps % model.UpdateStepNum is 0. Setting it to -1 forces the next move to
        /// sync, because -1 + 1 = 0 and 0 % n is 0. FloorSelect resets it to 0 after it sends a
        /// forced update.
        /// </summary>
        private int steps;
        /// <summary>
        /// Cleared before HealProc and set by HealProc only when the server answered. Callers show
        /// the 'heal done' text only when this flag is set.
        /// </summary>
        private bool isHealDone;
        /// <summary>
        /// Queue of map indices for auto-move; AutoMove walks to route[0] on each step.
        /// SetAutoMove(false) and KickOutFromRoom clear it, so a path planned before an
        /// interruption is not followed afterwards.
        /// </summary>
        private List<int> route;

        /// <summary>
        /// Number of move modes. OnSetMoveMode wraps the requested mode with it, e.g. 4 % 3 gives
        /// 1.
        /// </summary>
        private static readonly int MOVE_MODE_MAX = 3;

        /// <summary>
        /// Seconds of white-out after each encounter effect, before the battle entry request.
        /// </summary>
        private static readonly float encountWhiteWait = 0.2f;
        /// <summary>
        /// Fade time set on the battle FadeWipe for the change into the Battle scene.
        /// </summary>
        private static readonly float battleFadeWait = 0.5f;
        private static readonly float encountEffectWait = 0.5f;
        private static readonly float bossBattleEffectWait = 0.5f;
        private static readonly float socialBattleEffectWait = 0.5f;
        private static readonly float raidBattleEffectWait = 0.5f;

        /// <summary>
        /// Moon age at which OnMoonEffectDisp may start the moon tutorial.
        /// </summary>
        private static readonly int MOON_AGE_FULL = 8;

        /// <summary>
        /// Latest new-trap info from SetTrapInfo. Whether it is null decides if the next info first
        /// shows an alert or only updates the timer. Every battle argument carries it as
        /// gdTrapInfo_.
        /// </summary>
        private Http.Dungeon.SCNewTrapInfo newTrapInfo = null;
        /// <summary>
        /// At most one instance of each trap view is held. The onClose handlers set these fields
        /// back to null, which lets SetTrapEffect and UpdateTrapInfo tell whether a view is open.
        /// </summary>
        private TrapTimerView trapTimerView = null;
        private TrapResultView trapResultView = null;

        void Awake(){
        }

        /// <summary>
        /// The door rates are static and shared by every Door, so the values on this component
        /// apply to all doors on the floor.
        /// </summary>
        void Start(){
            Peltevex.Scenes.Dungeon.Door.doorOpenRate = doorOpenSpeed;
            Peltevex.Scenes.Dungeon.Door.doorCloseRate = doorCloseSpeed;
        }

        void Update(){
            if(Input.GetKeyUp(KeyCode.Space)){
                StartCoroutine(BattleTransition());
            }
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// Entry point after the scene creates the View and Model. It must run before any input,
        /// because every View callback and the Stage grid are set here. Outside debugMode it ends
        /// by starting one opening coroutine, chosen from four, plus the endless AutoMove loop.
        /// </summary>
        public void Initialize(View vw,Model mdl){
            view = vw;
            model = mdl;

            vw.onClickUp = OnClickUp;
            vw.onClickDown = OnClickDown;
            vw.onClickLeft = OnClickLeft;
            vw.onClickRight = OnClickRight;

            vw.onSwipeUp = OnSwipeUp;
            vw.onSwipeDown = OnSwipeDown;
            vw.onSwipeLeft    = OnSwipeLeft;
            vw.onSwipeRight   = OnSwipeRight;

            vw.onClickMoveMode = OnClickMoveMode;
            vw.onClickAutoMove = OnClickAutoMove;
            vw.onClickRanking = OnClickRanking;
            vw.onRestart = OnViewRestart;
            vw.onClickMoon = OnClickMoon;

            vw.onClickFloor = OnClickFloor;

            // If the main summoner's party is wiped and the sub's is not, the two swap so play
            // resumes with a living party. When both are wiped the order is left unchanged.
            if (model.IsPartyDead(model.mainSummoner) &&
                !model.IsPartyDead(model.subSummoner)) {
                int tmp = model.mainSummoner;
                model.mainSummoner = model.subSummoner;
                model.subSummoner = tmp;
            }
            vw.onClickPartyChange = OnClickPartyChange;
            // RefreshParty needs a party in the floor context, so the refresh is skipped when none
            // is set.
            if (model.floorCtx.party != null) {
                this.view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode);
            }

            vw.onLongPressDevil = OnDevilDetail;
            vw.onClickDevil = OnDevilDetail;
            vw.onClickPartyHeal = OnClickPartyHeal;

            vw.onDungeonClosed = OnDungeonClosed;
            vw.onDungeonLimitTime = OnDungeonLimitTime;

            vw.onSetting = OnSetting;

            vw.onMoonEffectDisp = OnMoonEffectDisp;

            vw.onClickMenu = OnClickMenu;

            //mapInit params
            Stage.InitParam stage_param = new Stage.InitParam();
            // InitParam carries the grid size, per-cell flag values, heal-used state, start cell,
            // dark-zone skill, gatekeeper id, social battle symbol and debug flag that the Stage
            // builds the floor from.
            stage_param.unit_len = grid_size;
            stage_param.size_x = model.floorCtx.floor.size_x;
            stage_param.size_y = model.floorCtx.floor.size_y;
            stage_param.unitFlag = model.floorCtx.floor.unit;
            stage_param.heal_used = model.floorCtx.heal_used;
            stage_param.init_pos = model.floorCtx.map_pos;
            stage_param.avoid_dark = model.SkillAvoidDarkZone();
            stage_param.gk_id = model.CurrentStage.info.gk_id;
            stage_param.bat_sym = model.SocialBattleSymbol;
            stage_param.is_debug = model.isDebug;

            // set social battle first position
            if(model.fromBattle == true && model.dungeonBattleType == 3){
                // On return from a social battle (type 3), the SocialBattle bit is ORed back onto
                // the current cell. FloorStart can then show the release text and remove the
                // symbol through DeleteSocialBattle.
                stage_param.unitFlag[model.floorCtx.map_pos] |= (long)Stage.MapUnitFlag.SocialBattle;
            }

            stage.Initialize(stage_param,vw);

            Path path = stage.GetComponent<Path>();
            path.Initialize();

            // The trail arrows read Path step counts, so Path.Initialize has to run first.
            UpdateTrailEffect();

            if (!debugMode && model.floorCtx.dungeon.is_tutorial) {
                vw.TutorialSetup();
            }

            //初期位置
            stage.GetMapPosXY(mdl.floorCtx.map_pos,out pos_x,out pos_y);
            // map_dir holds the int value of Direction, 0 to 3.
            dir = (Direction)mdl.floorCtx.map_dir;

            stage.CullingCheck(pos_x,pos_y);

            view.SetMapCamera(camCtrl);
            view.SetMapStageSize (model.floorCtx.floor.size_x, model.floorCtx.floor.size_y);
            // The start cell opens the step history. FloorStart later passes this history to
            // stage.OpenAroundBossRoom.
            model.steps.Add(stage_param.init_pos);
            stage.SetFootPrint(pos_x,pos_y);
            SetCam();

            InitMoveMode();

            // Input and UI start stopped and hidden. The opening coroutine chosen below is
            // responsible for showing the UI and restarting input.
            view.StopUI();
            view.HideUI();
            view.EntryPassiveSkill();

            // Auto-move is turned off when the player starts on a drama cell. SetAutoMove writes
            // model.AutoMode, so the later SetAutoMove(model.AutoMode) keeps it off.
            if (stage.IsDrama(pos_x, pos_y)) {
                SetAutoMove(false);
            }

            if(debugMode == true) {
                view.Restart();
            }else{


                // The opening flow is chosen by priority: no action points, then a wiped party,
                // then standing on a gate (straight into the next-floor sequence), otherwise the
                // normal floor start. For example, a player with 0 AP on a gate gets the recovery
                // flow first; OutOfDungeonPoint then starts FloorTransition itself if the player
                // is still on the gate.
                if(model.getActionPoint() <= 0){
                    StartCoroutine (OutOfDungeonPoint());
                }else if(model.PartyAllDead == true){
                    StartCoroutine (PartyAllDead());
                }else if(stage.IsGate(pos_x,pos_y) == true){
                    StartCoroutine (FloorTransition(model.currentFloor + 1));
                }else{
                    StartCoroutine (FloorStart());
                }

            }
            // AutoMove runs for the life of the scene and idles until model.AutoMode is true, so
            // it is started whatever the current mode is.
            StartCoroutine (AutoMove ());
            SetAutoMove(model.AutoMode);
            isDungeonTimeOutPending = false;

            isSwipeSettingH = model.SwipeSettingH;
            isSwipeSettingV = model.SwipeSettingV;
            isTurnMove = model.TurnMove;

            // Restores the flag that MoveToBossRoom stored, so auto-move routes keep ignoring the
            // goal after a reload.
            ignoreGoal = PlayerPrefs.GetInt(Model.ignore_goal_pref, 0) == 1;

            // Boost mode is shown when one step costs more than one action point, e.g. a
            // walk_dec_num of 2.
            bool boost_mode = model.floorCtx.walk_dec_num > 1;
            view.BoostModeSetup(boost_mode);
        }


        /// <summary>
        /// Saves the current pending flag into the backup field and forces pending on;
        /// PendingDungeonCloseRecover restores the saved value. The backup holds a single value, so
        /// calls must pair one to one.
        /// </summary>
        public void PendingDungeonClose(){
            isDungeonTimeOutPendingBackUp = isDungeonTimeOutPending;
            isDungeonTimeOutPending = true;
        }

        public void PendingDungeonCloseRecover(){
            isDungeonTimeOutPending = isDungeonTimeOutPendingBackUp;
        }

        /// <summary>
        /// Applies server cell changes to the Stage. The social battle symbol setting is passed so
        /// that updated cells can show the symbol.
        /// </summary>
        public void MapUpdate(Http.Dungeon.UpdateUnit[] update)
        {
            stage.MapUpdate(update, model.SocialBattleSymbol);
        }

        /// <summary>
        /// Places the camera at once, without animation, at eye height 0.15 above the current cell
        /// and facing dir. It is used at start, after a warp and by TurnTo when immidiate is set.
        /// </summary>
        private void SetCam(){
            Vector3 p = stage.GetPos(pos_x,pos_y);
            p.y = 0.15f;

            camCtrl.SetCam(p,Rot(dir));
        }

        /// <summary>
        /// When the player stands on or next to a raid cell, the raid model turns to face the
        /// player. The current cell is checked first, then the neighbours in the order north, east,
        /// south, west. A raid to the north is turned South, toward the player. On the raid cell
        /// itself, the model faces opposite to dir, looking back at the camera.
        /// </summary>
        private void RaidRotate()
        {
            bool nowPos = stage.IsRaid(pos_x, pos_y);
            bool north = stage.IsRaid(pos_x, pos_y - 1);
            bool east = stage.IsRaid(pos_x + 1, pos_y);
            bool south = stage.IsRaid(pos_x, pos_y + 1);
            bool west = stage.IsRaid(pos_x - 1, pos_y);
            int raidPos = 0;
            Quaternion rotTo = Quaternion.identity;

            if (nowPos) {
                switch (dir) {
                    case Direction.North: rotTo = Rot(Direction.South); break;
                    case Direction.East: rotTo = Rot(Direction.West); break;
                    case Direction.South: rotTo = Rot(Direction.North); break;
                    case Direction.West: rotTo = Rot(Direction.East); break;
                }
                raidPos = stage.GetMapPosInt(pos_x, pos_y);
            }
            else if (north) {
                rotTo = Rot(Direction.South);
                raidPos = stage.GetMapPosInt(pos_x, pos_y - 1);
            }
            else if (east) {
                rotTo = Rot(Direction.West);
                raidPos = stage.GetMapPosInt(pos_x + 1, pos_y);
            }
            else if (south) {
                rotTo = Rot(Direction.North);
                raidPos = stage.GetMapPosInt(pos_x, pos_y + 1);
            }
            else if (west) {
                rotTo = Rot(Direction.East);
                raidPos = stage.GetMapPosInt(pos_x - 1, pos_y);
            }
            else {
                return;
            }

            Transform raidTf = stage.GetRaidTransform(raidPos);
            StartCoroutine(RotateRaidModel(raidTf, rotTo));
        }

        /// <summary>
        /// Each frame lerps from the model's current rotation toward rotTo, with t rising from 0 to
        /// 1 over one second. Because the start point moves every frame, the turn slows toward the
        /// end. The last assignment snaps exactly to rotTo once t reaches 1.
        /// </summary>
        private IEnumerator RotateRaidModel(Transform trn, Quaternion rotTo)
        {
            float start = Time.time;
            float time = 1;
            float t = 0;
            while (t < 1.0f) {
                t = (Time.time - start) / time;
                trn.rotation = Quaternion.Lerp(trn.rotation, rotTo, t);
                yield return null;
            }
            trn.rotation = rotTo;
        }

        /// <summary>
        /// Animated move of the camera to the current cell after pos or dir changed. The footprint
        /// is stamped first and a nearby raid model is turned. The trail arrows are recomputed only
        /// after the camera arrives, so they describe the new cell.
        /// </summary>
        private IEnumerator MoveCam(){
            Vector3 p = stage.GetPos(pos_x,pos_y);
            p.y = 0.15f;
            stage.SetFootPrint(pos_x,pos_y);
            RaidRotate();
            yield return camCtrl.MoveTo(p,Rot(dir),walkSpeed,easeFrom,CameraControl.Ease.InOut);
            UpdateTrailEffect();
        }

        /// <summary>
        /// Shows guide arrows toward the goal on both axes. On the north/south axis, the first
        /// passable neighbour (north is checked before south) is compared with the current cell's
        /// step count. If the neighbour has fewer steps, the arrow points to it, otherwise the
        /// opposite way. Example: 5 steps here and 4 to the north gives North; 6 to the north gives
        /// South. If neither neighbour is passable, the vertical arrow is hidden. East/west works
        /// the same way.
        /// </summary>
        private void  UpdateTrailEffect(){
            Path path = stage.GetComponent<Path>();
            int stepToGoal = path.StepCountToGoal(stage.GetMapPosInt(pos_x,pos_y));
            if (stage.CanMove(pos_x, pos_y, pos_x , pos_y - 1)) {
                int stepN = path.StepCountToGoal(stage.GetMapPosInt(pos_x, pos_y - 1));
                if (stepN < stepToGoal) {
                    camCtrl.SetTrailEffect(Direction.North, true);
                } else {
                    camCtrl.SetTrailEffect(Direction.South, true);
                }
            } else if (stage.CanMove(pos_x, pos_y, pos_x, pos_y + 1)) {
                int stepN = path.StepCountToGoal(stage.GetMapPosInt(pos_x, pos_y + 1));
                if (stepN < stepToGoal) {
                    camCtrl.SetTrailEffect(Direction.South, true);
                } else {
                    camCtrl.SetTrailEffect(Direction.North, true);
                }
            } else {
                camCtrl.SetTrailEffect(Direction.North, false);
            }

            if (stage.CanMove(pos_x, pos_y, pos_x + 1, pos_y)) {
                int stepN = path.StepCountToGoal(stage.GetMapPosInt(pos_x + 1, pos_y));
                if (stepN < stepToGoal) {
                    camCtrl.SetTrailEffect(Direction.East, true);
                } else {
                    camCtrl.SetTrailEffect(Direction.West, true);
                }
            } else if (stage.CanMove(pos_x, pos_y, pos_x - 1, pos_y)) {
                int stepN = path.StepCountToGoal(stage.GetMapPosInt(pos_x - 1, pos_y));
                if (stepN < stepToGoal) {
                    camCtrl.SetTrailEffect(Direction.West, true);
                } else {
                    camCtrl.SetTrailEffect(Direction.East, true);
                }
            } else {
                camCtrl.SetTrailEffect(Direction.East, false);
            }
        }

        // カメラ指定座標方向へ移動(扉付近まで移動する)
        private IEnumerator HalfMoveCam(int x,int y){
            Vector3 move_pos = stage.GetPos(x,y);
            Vector3 now_pos = stage.GetPos(pos_x,pos_y);
            // Moves only cam_bump_rate of the way toward the target cell, in half the step time
            // with a damped ease. Example: a rate of 0.3 between cells 0.3 apart moves the camera
            // 0.09. Callers later move back with MoveCam or camCtrl.MoveTo, or go on through the
            // door.
            Vector3 p = now_pos + (move_pos - now_pos) * camCtrl.cam_bump_rate;
            p.y = 0.15f;

            yield return camCtrl.MoveTo(p,Rot(dir),walkSpeed/2,easeFrom,CameraControl.Ease.Damp);
        }

        /// <summary>
        /// Swaps the main and sub summoner and redraws the party panel. Tutorial dungeons block
        /// this and show a flying message.
        /// </summary>
        private void OnClickPartyChange(){
            if (model.floorCtx.dungeon.is_tutorial) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_tutorial_party_ng"));
                return;
            }
            int tmp = model.mainSummoner;
            model.mainSummoner = model.subSummoner;
            model.subSummoner = tmp;
            this.view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode);
        }

        private void OnClickPartyHeal(){
            StartCoroutine(PartyHealProc());
        }

        /// <summary>
        /// Finds the devil by its unique id in the list the View passed and opens the simple detail
        /// scene. An unknown id does nothing.
        /// </summary>
        private void OnDevilDetail(long uniq, Http.Devil.SCDevil[] devils) {
            Http.Devil.SCDevil target = Array.Find(devils, (Http.Devil.SCDevil T) => {
                return T.uniq == uniq;
            });

            if (target != null) {
                scene.OnAddScene( "DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil( target, false, false ) );
            }
        }

        private void OnClickFloor() {
            if (model.floorCtx.dungeon.is_tutorial) {
                Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText( "dungeon_tutorial_floor_ng" ) );
                return;
            }
            StartCoroutine(FloorSelect());
        }

        /// <summary>
        /// Syncs unreported walking with the server, then opens the floor selection scene. The
        /// scene receives the current AP, summoners, facing, map index and step history count, plus
        /// whether the main party is wiped.
        /// </summary>
        private IEnumerator FloorSelect() {
            view.StopUI();

            // A steps value that is not a multiple of UpdateStepNum means moves since the last
            // Walk update were not reported. With UpdateStepNum 5, steps 7 forces an update and
            // steps 10 does not.
            if (steps % model.UpdateStepNum != 0) {
                int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback);
                steps = 0;
            }

            Floor.Argument.UpdateInfo up_info = new Floor.Argument.UpdateInfo();
            up_info.dp = model.getActionPoint();
            up_info.main_summoner = model.mainSummoner;
            up_info.map_dir = (int)dir;
            up_info.map_pos = stage.GetMapPosInt(pos_x, pos_y);
            up_info.steps = model.getSteps();

            bool is_party_all_dead = view.IsPartyAllDead(model.MainParty,model.floorCtx.devils);
            Floor.Argument arg = new Floor.Argument(model.floorCtx.dungeon, model.floorCtx.dungeon.cur_floor, model.currentFloor, model.mainSummoner, model.subSummoner, model.dungeonId, up_info, is_party_all_dead, model.UpdateStepNum);
            scene.OnAddScene("Dungeon.Floor", arg);
        }

        private void OnSetting() {
            if (model.floorCtx.dungeon.is_tutorial) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_tutorial_setting_ng"));
                return;
            }
            StartCoroutine(SettingProc());
        }

        /// <summary>
        /// Opens the settings overlay with the cached swipe and turn preferences. Each change is
        /// applied as soon as the user makes it, and the info UI is destroyed while the overlay is
        /// open and recreated afterwards.
        /// </summary>
        private IEnumerator SettingProc() {
            view.DestroyInfo();
            bool done = false;
            Peltevex.Scenes.Dungeon.Setting.View setting_view = Peltevex.Scenes.Dungeon.Setting.View.Create(isSwipeSettingH, isSwipeSettingV, isTurnMove);
            setting_view.onClosed = () => {
                done = true;
            };

            //グラフィック変更通知を受取
            var pre = TALVORA.Common.Singleton<Common.Context>.Instance.GraphicsQuality;
            // Graphics quality is applied to the shared context at once. post records the new
            // level, so the save below stores it and the pre/post comparison can trigger a reload.
            var post = pre;
            setting_view.onChangeQuality = (Utility.ShaderSet.GraphicsQualityLevel level) =>
            {
                TALVORA.Common.Singleton<Common.Context>.Instance.GraphicsQuality = level;
                post = level;
            };
            // Power saving sets the frame rate target to 15, otherwise to 30.
            setting_view.onPowerSaving = (bool value) => {
                Common.Static.IsPowerSaving = value;
                if (Common.Static.IsPowerSaving) {
                    Application.targetFrameRate = 15;
                } else {
                    Application.targetFrameRate = 30;
                }
            };
            setting_view.onChangeSwipeH = (bool value) => {
                isSwipeSettingH = model.SwipeSettingH = value;
            };
            setting_view.onChangeSwipeV = (bool value) => {
                isSwipeSettingV = model.SwipeSettingV = value;
            };
            setting_view.onTurnMove = (bool value) => {
                isTurnMove = model.TurnMove = value;
            };
            // The back key closes the overlay like its close button. The handler is cleared after
            // the loop so later screens do not inherit it.
            view.onBackKey = () => {
                done = true;
            };
            while (!done) {
                yield return null;
            }

            Destroy(setting_view.gameObject);
            view.onBackKey = null;

            view.CreateInfo();

            //設定情報をSaveする
            Http.Setting.SCSetting setting = Http.Setting.SCSetting.CreateFromPrefs();
            setting.power_saving = Common.Static.IsPowerSaving ? 1 : 0;
            setting.quality = (int)post; //グラフィック設定は変更後の値を保存
            Peltevex.Game.Setting.Connect.RequestSettingSave(setting, null);

            //グラフィック設定に変更があったらリロードする
            if (pre != post)
            {
                // Position and facing are written to the floor context before Reload, so the
                // rebuilt scene starts at the same cell and facing.
                model.floorCtx.map_pos = stage.GetMapPosInt(pos_x, pos_y);
                model.floorCtx.map_dir = (int)dir;

                //シーンが上書きされたので強制リロード
                scene.Reload();
                yield break;
            }
        }

        /// <summary>
        /// The moon tutorial plays only outside tutorial dungeons, at full moon (age 8), and while
        /// the moon tutorial is still in the pending in-game tutorial list.
        /// </summary>
        private IEnumerator OnMoonEffectDisp(SCMoonAge age) {
            if (!model.floorCtx.dungeon.is_tutorial &&
                age.num == MOON_AGE_FULL &&
                Common.Context.IsInGameTutorialList(Model.TUTORIAL_MOON)) {
                yield return TutorialProc(Model.TUTORIAL_MOON);
            }
        }

        private void OnClickMenu() {
            view.OnClickMenu(model.floorCtx.social_box_count, model.floorCtx.social_box_max);
        }

        /// <summary>
        /// Fetches the tutorial data and retries after failed requests. A successful reply without
        /// data ends the coroutine with nothing played. Otherwise it plays the drama at the prefix
        /// plus '001', '002' or '003', chosen by idx (0 to 2). It then reports the end, treating an
        /// error reply as done, and removes the id from the local list so it does not play again.
        /// </summary>
        private IEnumerator TutorialProc(int tutorial_id, int idx = 0) {
            Http.Tutorial.SCInGameTutorial tut_data = null;
            while (tut_data == null) {
                bool done = false;
                bool success = false;
                Game.Tutorial.TutorialDramaConnect.InGameTutorialCheck(tutorial_id, (Http.Tutorial.IngameTutorialCheckResponse res, int res_code) => {
                    if (res_code == 0) {
                        tut_data = res.igt;
                        success = true;
                    }
                    done = true;
                });
                while (!done) {
                    yield return null;
                }
                if (success && tut_data == null) {
                    yield break;
                }
            }

            // idx must be 0, 1 or 2, since only three suffixes exist.
            string[] suffix = { "001", "002", "003" };
            Http.Dungeon.SCDungeonDrama drama = new Http.Dungeon.SCDungeonDrama();
            drama.drama_path = tut_data.prfx + suffix[idx];
            yield return PlayDrama(drama);

            bool conn_done = false;
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(tutorial_id, false,
                () => {
                    conn_done = true;
                },
                err_code => {
                    conn_done = true;
                });
            while (!conn_done) {
                yield return null;
            }

            Common.Context.RemoveInGameTutorialList(tutorial_id);
        }

        /// <summary>
        /// Copies position, facing and the current cell flags from the Stage back into the floor
        /// context.
        /// </summary>
        private void updateModel()
        {
            model.floorCtx.map_pos = stage.GetMapPosInt(pos_x, pos_y);
            model.floorCtx.map_dir = (int)dir;
            model.floorCtx.floor.unit = stage.GetUnitFlag();
        }

        /// <summary>
        /// Ignored once closing has started or after a scene change was requested, so a battle
        /// transition already under way is not interrupted.
        /// </summary>
        private void OnDungeonClosed()
        {
            if (isDungeonTimeOut){ return; }
            if (scene.sceneChanged){ return;}

            StartCoroutine (DungeonCloseProc());
        }

        /// <summary>
        /// Adds a highlight news entry with the remaining time. limit is divided by 1000 with
        /// integer division, so 90500 becomes '90'.
        /// </summary>
        private void OnDungeonLimitTime(Int64 limit)
        {
            SCNews limitTimeNews = new SCNews();
            limitTimeNews.priority = 0;
            limitTimeNews.floor = model.currentFloor;
            limitTimeNews.news = TALVORA.Text.Manager.GetText("dungeon_close_msg", new string[]{(limit / 1000L).ToString()});
            model.AddHLNews(limitTimeNews);
        }

        /// <summary>
        /// Closing sequence. It marks the dungeon as timed out, freezes input and auto-move, waits
        /// while a pending sequence finishes, then shows a one-button dialog with the back key
        /// disabled. After the player confirms, it exits with result TimeOver and then stops every
        /// coroutine on this component, including AutoMove.
        /// </summary>
        private IEnumerator DungeonCloseProc(){
            isDungeonTimeOut = true;

            view.StopUI();
            SetAutoMove(false);

            //ペンドしていたらダンジョンクローズ前処理が終わるまで待つ
            while (isDungeonTimeOutPending) { yield return null; }
            //MoonSchdule削除
            if (moonScheduleView != null && moonScheduleView.gameObject != null) {
                GameObject.Destroy(moonScheduleView.gameObject);
            }

            int rep = -1;
            Dialog.Argument dlgParam = new Dialog.Argument(
                                           null,
                                           TALVORA.Text.Manager.GetText("dungeon_closed"),
                                           Peltevex.Common.UI.Dialog.Size.Auto,
                                           (int idx) => {
                                               rep = idx;
                                           },
                                           CreateDialogButton(new DialogButtonParam[] {
                                               new DialogButtonParam(
                                                   Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                   Peltevex.Common.UI.ButtonCommon.Color.Yellow,
                                                   TALVORA.Text.Manager.GetText("dungeon_btn_leave")),
                                           }));
            dlgParam.enableBack = false;
            scene.OnAddScene( "Dialog", dlgParam );
            // rep stays -1 until the dialog reports the pressed button index.
            while (rep == -1) {
                yield return null;
            }
            yield return DungeonExitProc(Connect.DungeonResult.TimeOver, false);
            StopAllCoroutines();
        }

        /// <summary>
        /// Shared exit path. It reports the final position unless is_igt is set (a tutorial end),
        /// requests the dungeon result, shows the reward screen and replaces the scene stack with
        /// the Map scene. On a negative result code the callback returns to title and reqDone stays
        /// false, so the wait loop keeps yielding.
        /// </summary>
        private IEnumerator DungeonExitProc(
            Connect.DungeonResult resultType, bool is_igt) {

            //IGT中断経由などのときに FloorUpdate は不要なのでスキップ
            if (!is_igt)
            {
                int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback);
            }

            bool reqDone = false;

            Connect conn = new Connect();
            Connect.DungeonResult result_type = resultType;
            reqDone = false;
            Peltevex.Http.Dungeon.GateDungeonResultResponse result = null;
            conn.RequestDungeonResult((Peltevex.Http.Dungeon.GateDungeonResultResponse res, int res_code) => {

                // Any looping sound is stopped as soon as the result reply arrives.
                if (loopSeId != -1)
                {
                    Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                    loopSeId = -1;
                }
                if (res_code < 0)
                {
                    Common.Static.ReturnTitle();
                    return;
                }

                result = res;
                reqDone = true;
            }, result_type);

            while (!reqDone)
            {
                yield return null;
            }

            if (result != null)
            {
                yield return ResultProc(result);
            }

            Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
            attr.unload = true;
            attr.clearStack = true;
            attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null,null);
            scene.OnNextScene("Map", attr);
        }

        /// <summary>
        /// Tutorial dungeons skip the result screen. Otherwise the prizes (an empty list when null)
        /// and the run statistics are shown, and the coroutine waits for the view to close.
        /// </summary>
        IEnumerator ResultProc(Http.Dungeon.GateDungeonResultResponse res){
            if (!model.floorCtx.dungeon.is_tutorial) {
                bool result_done = false;
                List<Http.Prize.SCPrizeEx> prizes = new List<Http.Prize.SCPrizeEx>();
                if (res.prizes != null) {
                    prizes.AddRange(res.prizes);
                }
                Peltevex.Game.Dungeon.ResultView resultView = Game.Dungeon.ResultView.Create(prizes, res.magnetite, res.clearStart, res.clearEnd, res.duraration, res.battleCount, res.totalStep, res.expPlayer, res.exp, res.macca);
                resultView.onClosed = () => { result_done = true; };

                while (!result_done) { yield return null; }
            }
        }

        /// <summary>
        /// Reports entry into the boss room, retrying until a response arrives and stopping if the
        /// dungeon times out. It then plays the boss effect and white-out and requests battle
        /// entry. On success it builds the Battle argument (battle type 1; tutorial type 3 in
        /// tutorial dungeons) and opens Battle through the Load scene. Code 17002 starts the close
        /// flow, and any other failure returns to title.
        /// </summary>
        private IEnumerator BossBattleTransition(){
            view.AutoMoveEnable(false);

            int pos = stage.GetMapPosInt(pos_x,pos_y);
            bool success = false;
            while(success == false){
                yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.BossRoom, dungeonErrorCallback,
                                               (res) => {
                                                   if (res != null) {
                                                       success = true;
                                                   }
                                               });
                if(isDungeonTimeOut == true) {yield break;}
            }

            int mapPos = stage.GetMapPosInt(pos_x,pos_y);
            int mainSummoner = model.mainSummoner;
            int subSummoner = model.subSummoner;

            // A wiped main party fights as the sub. The swap is made on local copies and does not
            // change the Model.
            if (model.IsPartyDead(mainSummoner)) {
                int tmp = mainSummoner;
                mainSummoner = subSummoner;
                subSummoner = tmp;
            }

            // sceneChanged is raised before the effects, so AutoMove, MoveStart and
            // OnDungeonClosed stop reacting during the transition.
            scene.sceneChanged = true;
            yield return camCtrl.BossBattleEffect(bossBattleEffectWait);
            yield return view.ScreenWhiteOut(encountWhiteWait);
            Scenes.Battle.Connect connect = new Peltevex.Scenes.Battle.Connect();
            connect.RequestDungeonEntry(mapPos,mainSummoner,subSummoner,3,(TALVORA.Http.Response _res, int _code, string _msg) => {
                if ( _code == 0 && _res != null ){
                    Peltevex.Sys.Scene.Attribute rep = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
                    Scenes.Battle.Argument arg = new Peltevex.Scenes.Battle.Argument(_res, mapPos, null, mainSummoner,subSummoner,0,false,false,false,false);
                    arg.dungeonId = model.dungeonId;
                    arg.dungeonFloor = model.currentFloor;
                    arg.dungeonPos = mapPos;
                    arg.dungeonDir = (int)dir;
                    arg.dungeonBattleType = 1;
                    byte tutorialType = 0;
                    if (model.floorCtx.dungeon.is_tutorial) {
                        tutorialType = 3;
                    }
                    arg.dungeonTutorialType = tutorialType;

                    // dungeonAutoEnable is true only on floors below the deepest reached floor:
                    // current 3 with cur_floor 5 gives true, 5 with 5 gives false.
                    arg.dungeonAutoEnable = model.currentFloor < model.floorCtx.dungeon.cur_floor;
                    arg.dungeonAutoHeal = model.floorCtx.dungeon.auto_heal;
                    arg.dungeonLoseHeal = model.floorCtx.dungeon.gk_lose_heal;
                    arg.dungeonActionPoint = model.getActionPoint();

                    arg.dungeon_tutorial_path = model.tut_battle_drama;
                    arg.dungeon_tutorial_suffix = model.tut_battle_suffix;
                    arg.dungeon_tutorial_id = model.tut_battle_id;

                    arg.gdTrapInfo_ = newTrapInfo;
                    arg.SetDrop(model.isMagatamaDrop, model.isDevilTalk);
                    rep.arg = arg;

                    // rep holds the Battle argument and goes into the Load argument, together with
                    // the asset bundle list built from the entry response, so Load can open Battle
                    // after loading.
                    Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                    attr.wipe = Peltevex.Sys.Scene.Wipe.BattleFade;
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeColor(Color.white);
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeTime(battleFadeWait);

                    attr.unload = true;

                    Peltevex.Http.Battle.GateDungeonBattleEntryResponse res = _res as Peltevex.Http.Battle.GateDungeonBattleEntryResponse;
                    attr.arg = new Peltevex.Scenes.Load.Argument(
                        Peltevex.Game.Load.Model.GetBattleAssetBundle(res.btl_bd, res.stage_name, res.parties, res.enemies, res.enemy_src, res.item, null, res.smn_skl_support_list, null, null, res.soc_btl_summoner, false),
                        "Battle", rep);

                    scene.OnNextScene(
                        "Load", attr
                    );
                } else if (_code == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */) {
                    // Clearing pending first lets DungeonCloseProc go straight to its dialog
                    // instead of waiting.
                    isDungeonTimeOutPending = false;
                    isDungeonTimeOut = true;
                    StartCoroutine(DungeonCloseProc());
                } else {
                    Common.Static.ReturnTitle();
                }
            });
        }

        /// <summary>
        /// Follows the boss transition but without a FloorUpdate retry, because MoveToSocialBattle
        /// has already reported the event. It plays the effect on the cell's soul model, requests
        /// entry with kind 5, and passes socBatInfo with battle type 3.
        /// </summary>
        private IEnumerator SocialBattleTransition(SCSocialBattleInfo socBatInfo){
            scene.sceneChanged = true;

            view.AutoMoveEnable(false);

            // 演出
            Objects.MapObj soul = stage.GetSoulModel(stage.GetMapPosInt(pos_x, pos_y));
            yield return camCtrl.SocialBattleEffect(soul, socialBattleEffectWait);
            yield return view.ScreenWhiteOut(encountWhiteWait);

            int mapPos = stage.GetMapPosInt(pos_x, pos_y);
            int mainSummoner = model.mainSummoner;
            int subSummoner = model.subSummoner;

            if (model.IsPartyDead(mainSummoner)) {
                int tmp = mainSummoner;
                mainSummoner = subSummoner;
                subSummoner = tmp;
            }
            
            Scenes.Battle.Connect connect = new Peltevex.Scenes.Battle.Connect();
            connect.RequestDungeonEntry(mapPos, mainSummoner, subSummoner, 5, (TALVORA.Http.Response _res, int _code, string _msg) => {
                if (_code == 0 && _res != null) {
                    Peltevex.Sys.Scene.Attribute rep = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
                    Scenes.Battle.Argument arg = new Peltevex.Scenes.Battle.Argument(_res, mapPos, null, mainSummoner, subSummoner, 0, false, false, false, false);
                    arg.dungeonId = model.dungeonId;
                    arg.dungeonFloor = model.currentFloor;
                    arg.dungeonPos = mapPos;
                    arg.dungeonDir = (int)dir;
                    arg.dungeonBattleType = 3;
                    arg.dungeonAutoEnable = model.currentFloor < model.floorCtx.dungeon.cur_floor;
                    arg.socBattleInfo = socBatInfo;
                    arg.dungeonAutoHeal = model.floorCtx.dungeon.auto_heal;
                    arg.dungeonLoseHeal = model.floorCtx.dungeon.gk_lose_heal;
                    arg.dungeonActionPoint = model.getActionPoint();

                    arg.dungeon_tutorial_path = model.tut_battle_drama;
                    arg.dungeon_tutorial_suffix = model.tut_battle_suffix;
                    arg.dungeon_tutorial_id = model.tut_battle_id;

                    arg.gdTrapInfo_ = newTrapInfo;
                    arg.SetDrop(model.isMagatamaDrop, model.isDevilTalk);
                    rep.arg = arg;

                    Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                    attr.wipe = Peltevex.Sys.Scene.Wipe.BattleFade;
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeColor(Color.white);
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeTime(battleFadeWait);

                    attr.unload = true;

                    Http.Battle.GateDungeonBattleEntryResponse res = _res as Http.Battle.GateDungeonBattleEntryResponse;
                    attr.arg = new Peltevex.Scenes.Load.Argument(
                        Peltevex.Game.Load.Model.GetBattleAssetBundle(res.btl_bd, res.stage_name, res.parties, res.enemies, res.enemy_src, res.item, null, res.smn_skl_support_list, null, null, res.soc_btl_summoner, false),
                        "Battle", rep);

                    scene.OnNextScene(
                        "Load", attr
                    );
                } else if (_code == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */) {
                    isDungeonTimeOutPending = false;
                    StartCoroutine(DungeonCloseProc());

				} else {
					Common.Static.ReturnTitle();
				}
            });
        }

        /// <summary>
        /// Handles a devil received from a social battle. That devil's HP is restored to hptotal,
        /// and the heal effect is set on its slot among the main party's four slots. It then plays
        /// the receive view and waits for either button of a dialog naming the sender and the
        /// devil.
        /// </summary>
        private IEnumerator SocialBattleReceiveProc(SCSocialBattleReceive recv) {
            // 受け取ったデビルのHPを上げて表示する
            Http.Devil.SCDevil dv = Array.Find(model.floorCtx.devils, T => T.uniq == recv.dvl_uniq);
            dv.hp = dv.hptotal;
            Http.Dungeon.SCParty party = model.MainParty;
            // ハートエフェクトの用意
            View.EffectType[] effs = new View.EffectType[4];
            for (int i = 0; i < effs.Length; i++) {
                if (party.devils[i] == recv.dvl_uniq) {
                    effs[i] = View.EffectType.EffectHeal;
                } else {
                    effs[i] = View.EffectType.EffectNone;
                }
            }
            // メインパーティーがあるならパーティーを回復してハートエフェクトを出す
            view.RefreshParty(party, model.floorCtx.devils, model.MoveMode, effs);

            yield return view.SocialReceive(recv, dv);

            int rep = -1;
            Dialog.Argument dlgParam = new Dialog.Argument(null,
                                           TALVORA.Text.Manager.GetText("dungeon_soc_battle_receive", new string[] { recv.user.name, Common.Context.FindDevil(dv.id).name }),
                                           Peltevex.Common.UI.Dialog.Size.S,
                                           (int idx) => {
                                               rep = idx;
                                           },
                                           CreateDialogButton(new DialogButtonParam[] {
                                               new DialogButtonParam(
                                                   Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                   Peltevex.Common.UI.ButtonCommon.Color.Blue,
                                                   TALVORA.Text.Manager.GetText("dungeon_friend_offer")),
                                               new DialogButtonParam(
                                                   Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                   Peltevex.Common.UI.ButtonCommon.Color.Red,
                                                   TALVORA.Text.Manager.GetText("game_close_j")),
                                           }));
            scene.OnAddScene( "Dialog", dlgParam );
            while (rep == -1) {
                yield return null;
            }
            view.EndSocialReceive();
        }

        /// <summary>
        /// Random or scripted encounter. It reports Battle until answered, stopping on timeout,
        /// plays the encounter effect and requests entry with battle type 0. In tutorial dungeons
        /// the tutorial type comes from tutorialBattleType.
        /// </summary>
        private IEnumerator BattleTransition(){
            view.AutoMoveEnable(false);

            int pos = stage.GetMapPosInt(pos_x,pos_y);
            bool success = false;
            while(success == false){
                yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Battle, dungeonErrorCallback,
                                               (res) => {
                                                   if (res != null) {
                                                       success = true;
                                                   }
                                               });
                if(isDungeonTimeOut == true) {yield break;}
            }


            scene.sceneChanged = true;
            yield return camCtrl.BattleEffect(encountEffectWait);
            yield return view.ScreenWhiteOut(encountWhiteWait);

            Scenes.Battle.Connect connect = new Peltevex.Scenes.Battle.Connect();
            bool connect_done = false;

            int mapPos = stage.GetMapPosInt(pos_x,pos_y);
            int mainSummoner = model.mainSummoner;
            int subSummoner = model.subSummoner;

            if (model.IsPartyDead(mainSummoner)) {
                int tmp = mainSummoner;
                mainSummoner = subSummoner;
                subSummoner = tmp;
            }
            connect.RequestDungeonEntry(mapPos,mainSummoner,subSummoner,3,(TALVORA.Http.Response _res, int _code, string _msg) => {
                connect_done = true;
                if ( _code == 0 && _res != null ){
                    Peltevex.Sys.Scene.Attribute rep = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
                    Scenes.Battle.Argument arg = new Peltevex.Scenes.Battle.Argument(_res, mapPos, null, mainSummoner,subSummoner,0,false,false,false,false);
                    arg.dungeonId = model.dungeonId;
                    arg.dungeonFloor = model.currentFloor;
                    arg.dungeonPos = mapPos;
                    arg.dungeonDir = (int)dir;
                    arg.dungeonBattleType = 0;
                    byte tutorialType = 0;
                    if (model.floorCtx.dungeon.is_tutorial) {
                        tutorialType = tutorialBattleType;
                    }
                    arg.dungeonAutoHeal = model.floorCtx.dungeon.auto_heal;
                    arg.dungeonLoseHeal = model.floorCtx.dungeon.gk_lose_heal;
                    arg.dungeonTutorialType = tutorialType;
                    arg.dungeonAutoEnable = model.currentFloor < model.floorCtx.dungeon.cur_floor;
                    arg.dungeonActionPoint = model.getActionPoint();

                    arg.dungeon_tutorial_path = model.tut_battle_drama;
                    arg.dungeon_tutorial_suffix = model.tut_battle_suffix;
                    arg.dungeon_tutorial_id = model.tut_battle_id;
                    arg.gdTrapInfo_ = newTrapInfo;
                    arg.SetDrop(model.isMagatamaDrop, model.isDevilTalk);
                    rep.arg = arg;

                    Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                    attr.wipe = Peltevex.Sys.Scene.Wipe.BattleFade;
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeColor(Color.white);
                    Peltevex.Scenes.Battle.FadeWipe.SetFadeTime(battleFadeWait);
                    attr.unload = true;

                    Peltevex.Http.Battle.GateDungeonBattleEntryResponse res = _res as Peltevex.Http.Battle.GateDungeonBattleEntryResponse;
                    attr.arg = new Peltevex.Scenes.Load.Argument(
                        Peltevex.Game.Load.Model.GetBattleAssetBundle(res.btl_bd, res.stage_name, res.parties, res.enemies, res.enemy_src, res.item, null, res.smn_skl_support_list, null, null, res.soc_btl_summoner, false),
                        "Battle", rep);

                    scene.OnNextScene(
                        "Load", attr
                    );
                } else if (_code == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */) {
                    isDungeonTimeOutPending = false;
                    StartCoroutine(DungeonCloseProc());
                } else {
                    Common.Static.ReturnTitle();
                }
            });
            // Waiting for the entry reply keeps a caller that yields on this coroutine, such as
            // MoveProc, from resuming before the scene change is requested.
            while (connect_done == false)
            {
                yield return null;
            }
        }

		/// <summary>
		/// Reports the GateKeeper event, clearing pending on 17002 so that closing can proceed,
		/// then requests raid entry with kind 4. Only a successful entry plays the effects and
		/// loads battle type 2. Any refused entry removes the raid from the cell, waits a second,
		/// restores the mini map unless the player is in an unavoided dark zone, and restarts
		/// input.
		/// </summary>
		private IEnumerator RaidBattleTransition(){
            int pos = stage.GetMapPosInt (pos_x, pos_y);
			bool success = false;

			while(success == false){
				yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.GateKeeper, (int res_code)=>{
						if(res_code == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */){
							isDungeonTimeOutPending = false;
						}
						dungeonErrorCallback(res_code);

                    }, (res)=>{
                        if (res != null)
                        {
                            success = true;
                        }
					});
				if(isDungeonTimeOut == true) {yield break;}
			}

			int mapPos = stage.GetMapPosInt(pos_x, pos_y);
			int mainSummoner = model.mainSummoner;
			int subSummoner = model.subSummoner;

			if (model.IsPartyDead (mainSummoner)) {
				int tmp = mainSummoner;
				mainSummoner = subSummoner;
				subSummoner = tmp;
			}

			Scenes.Battle.Connect connect = new Peltevex.Scenes.Battle.Connect ();
            bool battleEntryOK = false;
            var battleResponse = null as TALVORA.Http.Response;
            bool conn_done = false;
            connect.RequestDungeonEntry (mapPos, mainSummoner, subSummoner, 4, (TALVORA.Http.Response _res, int _code, string _msg) => {
                if(_code == 17008) {      // ALL DEAD
                    battleEntryOK = false;
                } else if ( _code == 0 && _res != null ){
                    battleEntryOK = true;
                    battleResponse = _res;
                } else if (_code == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */) {
                    isDungeonTimeOutPending = false;
                    StartCoroutine(DungeonCloseProc());
                } else {
                    Common.Static.ReturnTitle();
                }
                conn_done = true;
			});
            while(!conn_done)
            {
                yield return null;
            }

			// sceneChanged and the effects follow a successful entry only, so a refused raid
			// leaves the player free to keep walking this floor.
			if(battleEntryOK) {
				scene.sceneChanged = true;
				view.AutoMoveEnable (false);

				yield return camCtrl.RaidBattleEffect (raidBattleEffectWait);
				yield return view.ScreenWhiteOut (encountWhiteWait);

				Peltevex.Sys.Scene.Attribute btlAttr = Peltevex.Sys.Scene.Attribute.NoReturnNoAnim;
				Scenes.Battle.Argument arg = new Peltevex.Scenes.Battle.Argument(battleResponse, mapPos, null, mainSummoner,subSummoner,0,false,false,false,false);
				arg.dungeonId = model.dungeonId;
				arg.dungeonFloor = model.currentFloor;
				arg.dungeonPos = mapPos;
				arg.dungeonDir = (int)dir;
				arg.dungeonBattleType = 2;
			arg.dungeonAutoEnable = model.currentFloor < model.floorCtx.dungeon.cur_floor;
                arg.dungeonAutoHeal = model.floorCtx.dungeon.auto_heal;
                arg.dungeonLoseHeal = model.floorCtx.dungeon.gk_lose_heal;
                arg.dungeonActionPoint = model.getActionPoint();

                arg.dungeon_tutorial_path = model.tut_battle_drama;
                arg.dungeon_tutorial_suffix = model.tut_battle_suffix;
                arg.dungeon_tutorial_id = model.tut_battle_id;
                arg.gdTrapInfo_ = newTrapInfo;
                arg.SetDrop(model.isMagatamaDrop, model.isDevilTalk);
                btlAttr.arg = arg;

                Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.Backable;
                attr.wipe = Peltevex.Sys.Scene.Wipe.BattleFade;
                Peltevex.Scenes.Battle.FadeWipe.SetFadeColor(Color.white);
                Peltevex.Scenes.Battle.FadeWipe.SetFadeTime(battleFadeWait);
                attr.unload = true;

                Peltevex.Http.Battle.GateDungeonBattleEntryResponse res = battleResponse as Peltevex.Http.Battle.GateDungeonBattleEntryResponse;
                attr.arg = new Peltevex.Scenes.Load.Argument(
                    Peltevex.Game.Load.Model.GetBattleAssetBundle(res.btl_bd, res.stage_name, res.parties, res.enemies, res.enemy_src, res.item, null, res.smn_skl_support_list, null, null, res.soc_btl_summoner, false),
                    "Battle", btlAttr);

                scene.OnNextScene(
					"Load", attr
				);
			} else {
				stage.DeleteRaidBattle(stage.GetMapPosInt(pos_x, pos_y));
				yield return new WaitForSeconds(1f);
				bool avoid_dark_zone = model.SkillAvoidDarkZone();
				if (stage.IsDark(pos_x, pos_y) == false || avoid_dark_zone) {
					view.ShowMiniMap();
				}
				view.Restart();
			}
			
		}

        /// <summary>
        /// Converts the parameter structs to dialog buttons in the same order. The dialog callbacks
        /// in this class compare the reported index against these positions, so the order decides
        /// the meaning, e.g. 0 is leave and 1 is heal in PartyAllDead.
        /// </summary>
        public static Peltevex.Common.UI.Dialog.Button[] CreateDialogButton(params DialogButtonParam[] btn) {
            Peltevex.Common.UI.Dialog.Button[] outBtn =
                new Peltevex.Common.UI.Dialog.Button[btn.Length];
            for (int i = 0; i < btn.Length; ++i) {
                outBtn[i] = new Peltevex.Common.UI.Dialog.Button();
                outBtn[i].size = btn[i].size;
                outBtn[i].color = btn[i].color;
                outBtn[i].text = btn[i].text;
            }
            return outBtn;
        }

        /// <summary>
        /// Cancel at index 0 and heal at index 1, built with fresh localized text on each access.
        /// </summary>
        public static Peltevex.Common.UI.Dialog.Button[] PartyHealDlgButton {
            get {
                DialogButtonParam[] button_param_list =
                    new DialogButtonParam[] {
                    new DialogButtonParam(
                        Peltevex.Common.UI.ButtonCommon.Size.Medium,
                        Peltevex.Common.UI.ButtonCommon.Color.Blue,
                        TALVORA.Text.Manager.GetText("dungeon_btn_heal_cancel")),
                    new DialogButtonParam(
                        Peltevex.Common.UI.ButtonCommon.Size.Medium,
                        Peltevex.Common.UI.ButtonCommon.Color.Red,
                        TALVORA.Text.Manager.GetText("dungeon_btn_party_heal")),
                };
                return CreateDialogButton(button_param_list);
            }
        }
        public struct DialogButtonParam {
            public Peltevex.Common.UI.ButtonCommon.Size size;
            public Peltevex.Common.UI.ButtonCommon.Color color;
            public string text;
            public DialogButtonParam(Peltevex.Common.UI.ButtonCommon.Size size, Peltevex.Common.UI.ButtonCommon.Color color, string text) {
                this.size = size;
                this.color = color;
                this.text = text;
            }
        };

        /// <summary>
        /// Runs when every party is down. It stops auto-move and input, pushes the player out of a
        /// boss room first, then offers leave (0) or full heal (1). Leaving reports the position
        /// and exits with result AllDead through the reward screen to Map. Healing requests a heal
        /// at fixed party position 0 with type 2 and fills every devil's HP on code 0. After a
        /// failed social battle (type 3), it shows the failure text and removes that battle from
        /// the cell.
        /// </summary>
        private IEnumerator PartyAllDead(){
            SetAutoMove(false);
            view.StopUI();
            view.HideMiniMap();

            // The boss room is left first, so the dialog appears outside the room.
            if (stage.IsBossRoom(pos_x, pos_y)) {
                yield return KickOutFromRoom(true);
            }

            int rep = -1;

            Dialog.Argument dlgParam = new Dialog.Argument(null,
                                           TALVORA.Text.Manager.GetText("dungeon_dlg_all_dead"),
                                           Peltevex.Common.UI.Dialog.Size.S,
                                           (int idx) => {
                                               rep = idx;
                                           },
                                           CreateDialogButton(new DialogButtonParam[] {
                                               new DialogButtonParam(
                                                   Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                   Peltevex.Common.UI.ButtonCommon.Color.Blue,
                                                   TALVORA.Text.Manager.GetText("dungeon_btn_leave")),
                                               new DialogButtonParam(
                                                    Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                    Peltevex.Common.UI.ButtonCommon.Color.Red,
                                                    TALVORA.Text.Manager.GetText("dungeon_btn_all_heal")),
                                           }));
            scene.OnAddScene( "Dialog", dlgParam );
            while (rep == -1) {
                yield return null;
            }

            bool reqDone = false;

            Http.Dungeon.GateDungeonResultResponse result = null;
            var conn = new Connect();
            if (rep == 0) { // Leave
                int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Peltevex.Scenes.Dungeon.Connect.DungeonEventType.Walk, dungeonErrorCallback);

                Connect.DungeonResult result_type = Connect.DungeonResult.AllDead;

                reqDone = false;

                conn.RequestDungeonResult((Peltevex.Http.Dungeon.GateDungeonResultResponse res, int res_code) => {
                    if (loopSeId != 0)
                    {
                        Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                        loopSeId = 0;
                    }
                    if( res_code < 0 ){
                        Common.Static.ReturnTitle();
                        return;
                    }

                    reqDone = true;
                    result = res;
                }, result_type);

                while (!reqDone)
                {
                    yield return null;
                }

                if (result != null)
                {
                    yield return ResultProc(result);
                }

                Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
                attr.unload = true;
                attr.clearStack = true;
                attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null,null);
                scene.OnNextScene("Map", attr);
            } else {        // Heal
                reqDone = false;
	            // Any non-negative code lets the flow continue, but only code 0 restores HP.
	            conn.RequestDungeonHeal((Peltevex.Http.Dungeon.GateDungeonHealResponse res, int res_code) => {
                    if (res_code == 0) {
                        foreach (Peltevex.Http.Devil.SCDevil dv in model.floorCtx.devils){
                            dv.hp = dv.hptotal;
                        }
                    }else if(res_code <0){
	                    Common.Static.ReturnTitle();
	                    return;
	                }
                    reqDone = true;
	            }, 0/*総力戦中はパーティ回復位置は固定で0番目*/, 2);

                while (!reqDone) {
                    yield return null;
                }

                Http.Dungeon.SCParty party = model.MainParty;
                // ハートエフェクトの用意
                View.EffectType[] effs = new View.EffectType[4];
                // Marks at most four slots; empty slots (id 0) get no effect.
                for (int i = 0; i < effs.Length && i < party.devils.Length; i++) {
                    if (party.devils[i] != 0) {
                        effs[i] = View.EffectType.EffectHeal;
                    } else {
                        effs[i] = View.EffectType.EffectNone;
                    }
                }
                view.RefreshParty(party, model.floorCtx.devils, model.MoveMode, effs);

                // Show description about Social Battle's Fail Text
                if(model.dungeonBattleType == 3) {
                    // Battlefailed Notification
                    string soc_battle_failed = TALVORA.Text.Manager.GetText("dungeon_soc_battle_failed");
                    yield return view.EventDescription(soc_battle_failed, string.Empty);

                    // Delete Social Battle
                    stage.DeleteSocialBattle(stage.GetMapPosInt(pos_x, pos_y));
                }

                view.ShowMiniMap();
                view.Restart();
            }
        }

        /// <summary>
        /// Manual party heal. The heal dialog reports 1 to confirm; any other value restores input
        /// with movement and auto-move off and only the party button enabled. After one frame, a
        /// close that started meanwhile ends the coroutine. The request uses the main summoner with
        /// type 1, updates CP, and on code 0 fills the HP of main-party members only. A dialog with
        /// the remaining action points follows.
        /// </summary>
        private IEnumerator PartyHealProc(){
            isDungeonTimeOutPending = true;
            view.StopUI();

            // int.MinValue marks 'no answer yet', since the dialog's callback can report other
            // values.
            int rep = int.MinValue;
            Action<int> callback = (int i) => {
                rep = i;
            };
            UI.HealDialog.Argument arg = new UI.HealDialog.Argument(model.floorCtx.heal_party, callback);
            scene.OnAddScene("Dungeon.UI.HealDialog", arg);

            while (rep == int.MinValue) {
                yield return null;
            }

            if( rep != 1 ){
                view.Restart();
                view.StopUI();
                view.AutoMoveEnable (false);
                view.EnablePartyButton();
                isDungeonTimeOutPending = false;
                yield break;
            }

            yield return null;

            if(isDungeonTimeOut == true) {
                isDungeonTimeOutPending = false;
                yield break;
            }

            bool reqDone = false;

            Connect conn = new Connect ();
	            conn.RequestDungeonHeal( (Http.Dungeon.GateDungeonHealResponse res, int res_code) => {
                // NOTE:エラーが発生してもパーティーの回復はスキップしない
                if( res_code < 0 ){
                    Common.Static.ReturnTitle();
                    return;
                }

                reqDone = true;
                // CP is updated for every non-negative reply, before the code-0 check.
                Peltevex.Game.PlayerInfo.Model.SetCp(res.cp);
                if(res_code == 0) {
                    Http.Dungeon.SCParty party = model.MainParty;
                    foreach (Http.Devil.SCDevil devil in model.floorCtx.devils) {
                        if (Array.Exists(party.devils, T => T == devil.uniq)) {
                            devil.hp = devil.hptotal;
                        }
                    }
                }
            }, model.mainSummoner, 1);

            // エラーが発生してもパーティーの回復はしたい
            while (!reqDone) {
                yield return null;
            }

            // ハートエフェクトの用意
            View.EffectType[] effs = new View.EffectType[4];
            Http.Dungeon.SCParty ef_party = model.MainParty;
            for (int i = 0; i < ef_party.devils.Length;i++){
                if (ef_party.devils[i] != 0) {
                    effs[i] = View.EffectType.EffectHeal;
                }
            }
            // メインパーティーがあるならパーティーを回復してハートエフェクトを出す
			Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.GD_PARTY_RESPAWN);
            view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode, effs);

            {
                bool done = false;
                var ctrl = new Peltevex.Common.UI.Dialog.Control(null /*title*/,
                                                                TALVORA.Text.Manager.GetText("dungeon_all_revive", model.getActionPoint()) /*content*/,
                                                                null /*block*/,
                                                                (int _) => { done = true; } /* onSelect es*/,
                                                                Peltevex.Common.UI.Dialog.Size.S, new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close } /*buttons*/);
                while (!done) {
                    yield return null;
                }
            }

            view.Restart();
            // The pending flag is cleared on return.
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Confirmation for leaving. Cancel (0) restores input; leave (1) reports the position,
        /// requests result OutOfPoint, shows the rewards and returns to the Map scene.
        /// </summary>
        private IEnumerator DungeonLeaveDlgProc() {
            int rep = -1;
            Dialog.Argument dlgParam = new Dialog.Argument(null,
                                           TALVORA.Text.Manager.GetText("dungeon_dlg_leave"),
                                           Peltevex.Common.UI.Dialog.Size.S,
                                           (int idx) => {
                                               rep = idx;
                                           },
                                           CreateDialogButton(new DialogButtonParam[] {
                                               new DialogButtonParam(
                                                    Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                    Peltevex.Common.UI.ButtonCommon.Color.Blue,
                                                    TALVORA.Text.Manager.GetText("common_cancel")),
                                               new DialogButtonParam(
                                                    Peltevex.Common.UI.ButtonCommon.Size.Medium,
                                                    Peltevex.Common.UI.ButtonCommon.Color.Yellow,
                                                    TALVORA.Text.Manager.GetText("dungeon_btn_leave")),
                                           }));
            scene.OnAddScene( "Dialog", dlgParam );
            while (rep == -1) {
                yield return null;
            }

            if (rep == 1) {
                int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback);

                Http.Dungeon.GateDungeonResultResponse result = null;

                Connect conn = new Connect ();
                bool reqDone = false;

                Connect.DungeonResult result_type = Connect.DungeonResult.OutOfPoint;

                conn.RequestDungeonResult((Peltevex.Http.Dungeon.GateDungeonResultResponse res, int res_code) => {
                    if (loopSeId != -1)
                    {
                        Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                        loopSeId = -1;
                    }

                    if( res_code < 0 ){
                        Common.Static.ReturnTitle();
                        return;
                    }

                    reqDone = true;
                    result = res;
                }, result_type);

                while (!reqDone)
                {
                    yield return null;
                }

                if (result != null)
                {
                    yield return ResultProc(result);
                }

                Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
                attr.unload = true;
                attr.clearStack = true;
                attr.arg = new Peltevex.Scenes.Map.Argument(null, null, 0, 0, false, null,null);
                scene.OnNextScene("Map", attr);
            } else {
                view.Restart();
            }
            yield break;
        }

        /// <summary>
        /// Runs when AP cannot pay for a step, with pending set so a close waits. Tutorial dungeons
        /// play the AP drama and the server restores AP; the dialog shows the gain, e.g. a reply of
        /// 20 with 2 left shows 18. Elsewhere the recovery dialog sets rep to 1 if AP was recovered
        /// and 0 if not; 0 leads to the leave confirmation. A close during either path ends this
        /// flow. After recovery on a gate cell, the floor transition starts.
        /// </summary>
        private IEnumerator OutOfDungeonPoint(){

            view.StopUI();
            SetAutoMove(false);

            isDungeonTimeOutPending = true;

            {
                int pos = stage.GetMapPosInt(pos_x, pos_y);
                if (!debugMode) {
                    yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback);
                }
            } // block

            int rep = -1;
            if (model.floorCtx.dungeon.is_tutorial) {
                Http.Dungeon.SCDungeonDrama drama = new Http.Dungeon.SCDungeonDrama();
                drama.drama_path = model.floorCtx.ap_tut[0] + "001";
                yield return PlayDrama(model.floorCtx.ap_tut[0]);

                int pos = stage.GetMapPosInt(pos_x, pos_y);
                int heal_num = 0;
                yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.TutorialHealStamina, dungeonErrorCallback, (res) => {
                    heal_num = res.dp - model.getActionPoint();
                    model.setDpRecoverSetting(res);
                });
                {
                    bool done = false;
                    var ctrl = new Peltevex.Common.UI.Dialog.Control(null /*title*/,
                                                                    TALVORA.Text.Manager.GetText("game_fail_dp_recover_msg", heal_num) /*content*/,
                                                                    null /*block*/,
                                                                    (int _) => { done = true; } /* onSelect es*/,
                                                                    Peltevex.Common.UI.Dialog.Size.S, new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close } /*buttons*/);
                    while (!done) {
                        yield return null;
                    }
                } // block
                rep = 1;
            } else {
                bool is_recovered = false;
                var dlg = Peltevex.Game.Recover.Control.Create(Peltevex.Game.Recover.Control.State.RecoverSelect, Peltevex.Game.Recover.View.Type.Dp, null, true);
                dlg.onFinished = () => {
                    if (is_recovered) {
                        rep = 1;
                    }
                    else {
                        rep = 0;
                    }
                };
                dlg.onRecoverFinished = () => {
                    is_recovered = true;
                };

                // A close that arrives while the recovery dialog is open is forwarded to the
                // dialog once.
                while (rep == -1) {
                    if (isDungeonTimeOut && !dlg.isDungeonTimeOut) {
                        dlg.isDungeonTimeOut = true;
                    }
                    yield return null;
                }
            }
            if(isDungeonTimeOut == true) {
                isDungeonTimeOutPending = false;
                yield break;
            }
            if (rep == 0) {
                yield return DungeonLeaveDlgProc();
                yield break;
            }
            if(isDungeonTimeOut == true) {
                isDungeonTimeOutPending = false;
                yield break;
            }

            isDungeonTimeOutPending = false;
            view.Restart();

            if (stage.IsGate(pos_x, pos_y)) {
                StartCoroutine(FloorTransition(model.currentFloor + 1));
            }
        }

        /// <summary>
        /// Next-floor sequence. It plays any drama on the cell, starts the looping gate sound and
        /// asks for confirmation unless TUT_12C set the skip flag. A cancel, or a nextFloor past
        /// open_floor, stops the sound and pushes the player back out. Otherwise it reports Gate
        /// and, if the server answered, reloads the Dungeon scene for nextFloor with the summoners,
        /// drop flags and sync interval carried over.
        /// </summary>
        private IEnumerator FloorTransition(int nextFloor){
            SetAutoMove(false);
            isDungeonTimeOutPending = true;
            model.fromBattle = false;

            if (stage.IsDrama(pos_x, pos_y)) {
                yield return DramaProc();
            }

            loopSeId = Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.GD_PRE_NEXT_FLOOR_LOOP);
            view.HideMiniMap ();
            view.HideUI();
            isDungeonTimeOutPending = true;
            if (isTutorialFloorTransitionSkip == false) {
                yield return view.ConfirmGate ();
                if (view.confirmResult == View.Confirm.Cancel) {
                    view.confirmResult = View.Confirm.NotYet;
                    isDungeonTimeOutPending = false;
                    Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                    loopSeId = -1;
                    Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.STOP_ANM_SE);

                    yield return KickOutFromRoom ();

                    bool avoid_dark_zone = model.SkillAvoidDarkZone ();
                    if (stage.IsDark (pos_x, pos_y) == false || avoid_dark_zone) {
                        view.ShowMiniMap ();
                    }

                    // With a dead main party, only the party button stays usable.
                    if (model.IsPartyDead (model.mainSummoner)) {
                        view.StopUI ();
                        view.EnablePartyButton ();
                        view.AutoMoveEnable (false);
                    }
                    view.Restart ();
                    yield break;
                }
            }
            view.confirmResult = View.Confirm.NotYet;

            // Floors past the opened range (e.g. open_floor 4 with nextFloor 5) show the limit
            // drama if there is one and turn the player back.
            if (model.floorCtx.dungeon.open_floor < nextFloor) {
                Http.Dungeon.SCDungeonDrama drama = model.floorCtx.dungeon.limit_drama;
                if (drama != null) {
                    yield return PlayDrama(drama);
                }
                Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                loopSeId = -1;
                Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.STOP_ANM_SE);

                yield return KickOutFromRoom ();
                yield break;
            }

            SetAutoMove(false);
            int pos = stage.GetMapPosInt(pos_x, pos_y);

            bool isDone = false;
            // 17002 clears pending so the close dialog can show at once. isDone is set only by a
            // successful reply, and without it the sequence stops.
            yield return scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Gate, (int _resCode) => {
                if(_resCode == 17002 /* GATE_DUNGEON_OUT_OF_DUNGEON_TIME  ダンジョン外時刻 */) {
                    isDungeonTimeOutPending = false;
                }
                dungeonErrorCallback(_resCode);
            },(res)=>{isDone = true;});

            if(isDone == false) {
                Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                loopSeId = -1;
                yield break;
            }

            view.StopUI();
            view.HideUI();

            Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
            loopSeId = -1;

            Peltevex.Sys.Scene.Attribute attr = Peltevex.Sys.Scene.Attribute.NoReturn;
            Argument arg = new Argument(model.mainSummoner, model.subSummoner, model.mainIdx, model.subIdx, model.dungeonId, nextFloor, 1, false, model.UpdateStepNum, false);
            arg.SetDrop(model.isMagatamaDrop, model.isDevilTalk);
            attr.arg = arg;
            attr.wipe = Peltevex.Sys.Scene.Wipe.RandomReverse;
            attr.currentEndAnim = true;
            attr.nextStartAnim = true;
            scene.OnNextScene("Dungeon",attr);

            isDungeonTimeOutPending = false;
        }


        /// <summary>
        /// Opens the triangle wipe from its prepared state one frame after PreActive, waits for it,
        /// then destroys it. It is used when a floor starts and after a warp. FloorChangeEffect
        /// plays the wipe with Play(true) to cover the screen before a warp.
        /// </summary>
        private IEnumerator FloorStartEffect(){

            Common.SceneWipe wipe = Sys.UI.Manager.Create<Common.SceneWipe>("Prefabs/Common/triangle_wipe", null);
            wipe.Mode = 1;

            wipe.PreActive();
            yield return null;

            wipe.Play(false);
            while(!wipe.IsDone){
                yield return null;
            }
            Destroy(wipe.gameObject);
            yield break;
        }

        private IEnumerator FloorChangeEffect(){

            Common.SceneWipe wipe = Sys.UI.Manager.Create<Common.SceneWipe>("Prefabs/Common/triangle_wipe", null);
            wipe.Mode = 1;

            wipe.Play(true);
            while(!wipe.IsDone){
                yield return null;
            }
            Destroy(wipe.gameObject);
            yield break;
        }
                /// <summary>
                /// Opening sequence of a floor. It remembers the auto-move setting and suspends it,
                /// hides the UI, sets the darkness and plays the wipe. It then handles, in order: a
                /// wiped party, a return from a boss battle, a return from a social battle, a heal
                /// spot, the floor title, a boss room or battle on the cell (both end the
                /// coroutine), a drama, a queued forward move and a close that arrived early.
                /// Finally it shows the UI and skill effects and unlocks input.
                /// </summary>
                private IEnumerator FloorStart(){
            bool auto_move = model.AutoMode;
            SetAutoMove(false);
            view.HideMiniMap();
            view.HideUI();

            bool avoid_dark_zone = model.SkillAvoidDarkZone();
            // In an unavoided dark zone the camera view is hidden and the mini map stays off.
            if (stage.IsDark (pos_x, pos_y) == true && !avoid_dark_zone) {
                camCtrl.CameraVisible (false);
                view.HideMiniMap ();
            } else {
                camCtrl.CameraVisible (true);
            }

            yield return FloorStartEffect();

            // A wiped party is handled first, and the remembered auto-move is then dropped.
            if (model.PartyAllDead == true)
            {
                yield return PartyAllDead();
                auto_move = false;
            }

            if (model.fromBattle == true && model.dungeonBattleType == 1) {
                // A lost boss battle, or a win on a cell without drama, pushes the player out of
                // the boss room. A win on a drama cell keeps the player inside so the drama below
                // can play.
                if (!model.isBattleWin || stage.IsDrama (pos_x, pos_y) == false) {
                    yield return KickOutFromRoom ();
                }
            }
            SetAutoMove(auto_move);

            // On return from a social battle, the symbol that Initialize restored is removed and
            // the release text names the devil. Auto-move is paused around the text.
            if (model.fromBattle == true && model.dungeonBattleType == 3) {
                SetAutoMove(false);
                SCSocialBattleInfo sbi = model.socBattleInfo;
                string dv_name = Common.Context.FindDevil(sbi.dvl_id).name;
                string rel_txt = TALVORA.Text.Manager.GetText("dungeon_soc_battle_released", new string[]{dv_name});
                stage.DeleteSocialBattle(stage.GetMapPosInt(pos_x, pos_y));

                yield return new WaitForSeconds(1.5f);
                yield return view.EventDescription(rel_txt, string.Empty);
                SetAutoMove(auto_move);
            }

			// A heal spot under the player at floor start plays the offer unless it was already
			// used; in both cases the player is then pushed out of the spot.
			if (stage.IsHeal (pos_x, pos_y)) {
				if( model.floorCtx.heal_used ){
					yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_heal_spot_used"),string.Empty);
                } else {
                    view.HealBGDisp();
                    view.HideMiniMap();
                    yield return view.EventTextProc(TALVORA.Text.Manager.GetText("dungeon_heal_spot"));
                    yield return HealSpotProc(pos_x,pos_y);
                

                    StartCoroutine(view.HealBGOff());

                }
                yield return KickOutFromRoom();
            }

            string floor_title = string.Empty;
            if (model.floorCtx.dungeon != null)
            {
                floor_title = TALVORA.Text.Manager.GetText("dungeon_floor_start_txt", new string[] { 
                        model.floorCtx.dungeon.name,
                        model.currentFloor.ToString()
                    });
            }
            StartCoroutine(view.EventTextFloorStart(floor_title));

            if(stage.IsBossRoom(pos_x,pos_y) == true){
                StartCoroutine (BossBattleTransition ());
                yield break;
            }

            // battle_avoid is post-decremented: IsBattle receives the current value and the field
            // then drops by one, e.g. 2 is checked and 1 remains.
            if(stage.IsBattle(pos_x,pos_y, model.floorCtx.battle_avoid--) == true){
                yield return BattleTransition ();
                yield break;
            }

            if(stage.IsDrama(pos_x,pos_y) == true){
                yield return DramaProc();
            }

            if (view.isNextMoveUp) {
                view.isNextMoveUp = false;
                OnClickUp();
            }

            // A close notice that the View recorded before this point is handled now that the
            // floor is ready.
            if (view.isDungeonAlreadyClosed) {
                OnDungeonClosed();
                view.isDungeonAlreadyClosed = false;
            }

            if (stage.IsDark (pos_x, pos_y) == true && !avoid_dark_zone) {
                camCtrl.CameraVisible (false);
                view.HideMiniMap ();
            } else {
                view.ShowMiniMap ();
            }

            view.ShowUI();

            // Skill type 52 reveals the area around the boss room from the step history and sets
            // steps to -1, so the next move sends a Walk update.
            view.PlaySummonerSkillEffect(model.floorCtx.gate_smn_skill_ids, (int skill_type) => {
                    if (skill_type == 52) {
                        // 隠し層含めて表示 & 一歩分余分に通過したとみなす
                        stage.OpenAroundBossRoom(model.steps, 2);
                        steps = -1; // StartUpdateに反映する
                    }
                }, stage);
            if (model.IsPartyDead(model.mainSummoner)) {
                view.StopUI();
                view.EnablePartyButton();
                view.AutoMoveEnable(false);
            } else {
                if (!model.AutoMode) {
                    view.Restart();
                }
            }
            model.fromBattle = false;
        }

        private void InitMoveMode(){
            view.SetMoveMode(model.MoveMode);
        }

        /// <summary>
        /// Wraps the mode into 0 to MOVE_MODE_MAX-1, stores it in the Model, shows it and restores
        /// input. With a dead main party only the party button is enabled.
        /// </summary>
        private void OnSetMoveMode(int move_mode){
            move_mode = move_mode%MOVE_MODE_MAX;
            model.MoveMode = move_mode;
            view.SetMoveMode(move_mode);
            view.StopUI();

            if (model.IsPartyDead(model.mainSummoner)) {
                view.EnablePartyButton();
            } else {
                view.Restart();
            }
        }

        private void OnClickMoveMode(){
            StartCoroutine(MoveSettingProc());
        }

        /// <summary>
        /// Opens the move mode selector. Each change is applied at once through OnSetMoveMode, and
        /// the info UI is destroyed while the selector is open and recreated after close or the
        /// back key.
        /// </summary>
        private IEnumerator MoveSettingProc() {
            view.DestroyInfo();

            bool done = false;
            Peltevex.Scenes.Dungeon.Setting.MoveSettingView setting_view = Peltevex.Scenes.Dungeon.Setting.MoveSettingView.Create(model.MoveMode, view.current_tutorial);
            setting_view.onClosed = () => {
                done = true;
            };
            view.onBackKey = () => {
                done = true;
            };

            setting_view.onMoveModeChanged = OnSetMoveMode;

            while (!done) {
                yield return null;
            }
            view.onBackKey = null;

            Destroy(setting_view.gameObject);

            view.CreateInfo();
        }

        private void OnViewRestart(){
        }

        private void OnClickAutoMove(){
            if (model.floorCtx.dungeon.is_tutorial) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_tutorial_auto_ng"));
                return;
            }
            bool flag = !model.AutoMode;
            SetAutoMove(flag);
        }

        /// <summary>
        /// Every auto-move change goes through this method. It writes the Model flag that AutoMove
        /// polls, drops the current route when switching off so the next activation plans afresh,
        /// and updates the button.
        /// </summary>
        public void SetAutoMove(bool flag)
        {
            model.AutoMode = flag;
            if (flag == false && route != null)
            {
                route.Clear();
            }
            view.SetAutoMove(flag);
        }

        /// <summary>
        /// Opens the ranking on the stage that contains the current floor. stageCnt is that stage's
        /// 1-based position: stages 1-5 and 6-10 with floor 7 give 2. If no stage matches, the
        /// count ends one past the last stage. Closing and the back key both restore the info UI
        /// and input.
        /// </summary>
        private void OnClickRanking(){
            if (model.floorCtx.dungeon.is_tutorial) {
                Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("dungeon_tutorial_ranking_ng"));
                return;
            }
            GameObject gob = new GameObject();
            Ranking.Control con = gob.AddComponent<Ranking.Control>();
            con.isDebug = debugMode;
            int stageCnt = 1;
            foreach (Http.Dungeon.SCStage stg in model.floorCtx.dungeon.stages) {
                if (model.currentFloor <= stg.FloorMax && model.currentFloor >= stg.FloorMin) {
                    break;
                }
                stageCnt++;
            }
            con.currentStage = stageCnt; 
            gob.name = "dungeon_ranking";
            con.onClose = () => {
                view.onBackKey = null;
                view.CreateInfo ();
                if (!model.IsPartyDead (model.mainSummoner)) {
                    view.Restart ();
                } else {
                    view.StopUI ();
                    view.AutoMoveEnable (false);
                    view.EnablePartyButton ();
                }
            };

            view.onBackKey = () => {
                if(con.view)
                {
                    con.view.onClickBack.Invoke();
                }
                else
                {
                    con.onClose.Invoke();
                }
                Destroy(gob);
            };

            view.StopUI();
            view.DestroyInfo();
        }

        /// <summary>
        /// Picks the coroutine for a move to (x, y) and returns it without running it. Because this
        /// is a plain method, its checks and side effects happen at the call. If the scene has
        /// changed it returns null; too few AP for walk_dec_num gives OutOfDungeonPoint. A passable
        /// cell is matched against boss room, gate and heal, then the event kinds. Event kinds
        /// count only when the target differs from the current cell. A blocked cell gives the bump
        /// animation.
        /// </summary>
        private IEnumerator MoveStart(int x,int y){
            IEnumerator moveProc = null;

            bool is_heal = false;
            Door door = null;

            bool is_present_dungeon_event = pos_x != x || pos_y != y;

            if (scene.sceneChanged)
            {
                return null;
            }

            if (model.getActionPoint() < model.floorCtx.walk_dec_num) {
                moveProc = OutOfDungeonPoint();
            }else if(stage.CanMove(pos_x,pos_y,x,y,out door, out is_heal)){

                if(stage.IsBossRoom(x,y) == true){
                    moveProc = MoveToBossRoom(x,y,door,is_heal);
                }else if(stage.IsGate(x,y) == true){
                    moveProc = MoveToGate(x,y,door,is_heal);
                }else if(stage.IsHeal(x,y) == true){
                    moveProc = MoveToHeal(x,y,door,is_heal);
                }else if(is_present_dungeon_event && stage.IsSocialBattle(x,y) == true){
                    moveProc = MoveToSocialBattle(x,y,door,is_heal);
				} else if (is_present_dungeon_event && stage.IsRaidBattle(x, y) == true) {
					moveProc = MoveToRaidBattle(x,y,door,is_heal);
                }else if(is_present_dungeon_event && stage.IsSocialBox(x,y) == true){
                    moveProc = MoveToSocialBox(x,y,door,is_heal);
                }else if (is_present_dungeon_event && stage.IsTrap(x, y) == true) {
                    moveProc = MoveToTrap(x, y, door, is_heal);
                } else if (is_present_dungeon_event && stage.IsNewTrap(x, y) == true) {
                    moveProc = MoveToNewTrap(x, y, door, is_heal);
                } else if (is_present_dungeon_event && stage.IsCancelTrap(x, y) == true) {
                    moveProc = MoveToCancelTrap(x, y, door, is_heal);
                }else {
                    moveProc = MoveProc(x,y,door,is_heal,false);
                }
                // The step sound plays only for a real move and outside debugMode.
                if (is_present_dungeon_event && !debugMode)
                {
                    Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_MOVE_DEC);
                }
            }else{
                moveProc = CantMoveProc(x,y);
            }
            // The mini map move and culling use the target cell even when the move is blocked.
            view.InitMiniMapMove();

            stage.CullingCheck(x, y);
            return moveProc;
        }

        private void Rotate(float rot_time, bool turn_only = false){
            StartCoroutine(RotateCamProc(rot_time, turn_only));
        }

        /// <summary>
        /// Turns the camera in place to dir, which the caller has already updated. It then steps
        /// forward through MoveStart when that cell is passable and turn_only is false; otherwise
        /// it only restores input.
        /// </summary>
        private IEnumerator RotateCamProc(float rot_time, bool turn_only = false){
            view.StopUI();

            Vector3 p = stage.GetPos(pos_x,pos_y);
            p.y = 0.15f;

            yield return camCtrl.MoveTo(p,Rot(dir),rot_time,0,CameraControl.Ease.InOut);

            int x = pos_x;
            int y = pos_y;
            switch (dir){
            case Direction.North: y--;break; 
            case Direction.East: x++;break;
            case Direction.South: y++;break;
            case Direction.West: x--;break;
            default:break;
            }

            Door door = null;
            bool dummyflag = false;
            if (stage.CanMove (pos_x, pos_y, x, y, out door, out dummyflag) && !turn_only) {
                yield return MoveStart (x, y);
                yield break;
            }
            view.Restart();
        }


        /// <summary>
        /// Faces the neighbouring cell (x, y). The x difference is checked before y, so a diagonal
        /// target turns east or west. Nothing happens when the player already faces the cell or the
        /// target is the current cell. immidiate places the camera without animation, as AutoMove
        /// uses it.
        /// </summary>
        private IEnumerator TurnTo(int x,int y, bool immidiate = false){

            Direction move_dir = dir;

            if(pos_x < x){
                move_dir = Direction.East;
            }else if(x < pos_x){
                move_dir = Direction.West;
            }else if(pos_y < y){
                move_dir = Direction.South;
            }else if(y < pos_y){
                move_dir = Direction.North;
            }

            if(dir != move_dir){
                dir = move_dir;
                if(immidiate){
                    SetCam();
                }else{
                    yield return MoveCam();
                }
            }
        }

        /// <summary>
        /// Opens the door, if there is one, toward inout, stores it in the door field for later
        /// closing, and waits doorWait. The sound is skipped when the player is kicked out.
        /// </summary>
        private IEnumerator DoorOpen(Door doorCheck,bool inout, bool kickedout = false){
            if(doorCheck != null){
                if (!debugMode && !kickedout)
                {
                    Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_GATE_OPEN);
                }

                door = doorCheck;
                door.Open(inout);
                yield return new WaitForSeconds(doorWait);
            }
        }

        /// <summary>
        /// Boss room entry. ignoreGoal and its preference are set first, so routes planned
        /// afterwards, even after a reload, pass ignore_goal true. Pending is held through the
        /// sequence. The camera turns, bumps toward the door and asks for confirmation, and a
        /// cancel walks back. On confirm the door opens, AP is charged, the camera enters, any
        /// drama plays and BossBattleTransition runs.
        /// </summary>
        private IEnumerator MoveToBossRoom(int x,int y,Door doorCheck,bool inout){

            ignoreGoal = true;
            PlayerPrefs.SetInt(Model.ignore_goal_pref, 1); 

            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return null;

            yield return TurnTo (x,y);


            yield return HalfMoveCam(x,y);

            Path path = stage.GetComponent<Path>();

            path.SetReachFlag(stage.GetMapPosInt(x,y),true);

            view.HideMiniMap();

            yield return view.ConfirmBossRoom();
            while(view.confirmResult == View.Confirm.NotYet) {yield return null;}

            if(view.confirmResult == View.Confirm.Cancel) {
                view.confirmResult = View.Confirm.NotYet;
                yield return MoveCam();
                // On cancel, both the boss cell and the current cell are added to the step
                // history, as if the player stepped in and back.
                model.steps.Add(stage.GetMapPosInt(x,y));
                model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));
                view.ShowMiniMap();
                view.Restart();
                yield break;
            }
            view.confirmResult = View.Confirm.NotYet;

            yield return DoorOpen(doorCheck,inout);


            model.decActionPoint();

            pos_x = x;
            pos_y = y;

            yield return MoveCam();

            if(stage.IsDrama(pos_x,pos_y) == true){
                yield return DramaProc();
            }

            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            yield return BossBattleTransition();
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Shared error handler for FloorUpdate. Negative codes return to title. 17001 stops every
        /// coroutine and exits with DungeonResult.None, and 17002 goes to OnDungeonClosed. Other
        /// positive codes get no handling here.
        /// </summary>
        private void dungeonErrorCallback(int res_code) {
            if (res_code < 0) {
                Common.Static.ReturnTitle();
                return;
            }
            if (res_code == 17001) {
                // 設定範囲外の層
                StopAllCoroutines();
                StartCoroutine(DungeonExitProc(Connect.DungeonResult.None, false));
            }
            else if (res_code == 17002) {
                // ダンジョン外時刻
                OnDungeonClosed();
            }
        }

        /// <summary>
        /// Social battle cell. The symbol can vanish while this coroutine waits, so it is checked
        /// again after each wait, and any check that fails restores input and clears pending. The
        /// event is reported to fetch the battle info, then the camera turns, the door opens, AP is
        /// charged and the player enters. A confirmation then decides between the battle and a
        /// reported cancel.
        /// </summary>
        private IEnumerator MoveToSocialBattle(int x,int y,Door doorCheck,bool inout) {
            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return null;

            if (stage.IsSocialBattle(x, y) == false) {
                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            SCSocialBattleInfo socBatInfo = null;
            int pos = stage.GetMapPosInt(x,y);
            int pnt = model.getActionPoint();

            yield return scene.FloorUpdate(pos, (int)dir, pnt, Connect.DungeonEventType.SocialBattle, (int res_code) => {
                dungeonErrorCallback(res_code);
            }, (res) => {
                socBatInfo = res.soc_info;
            }, false);

            // If the server gave no info or the symbol is gone, the move stops before any AP is
            // charged.
            if (socBatInfo == null || stage.IsSocialBattle(x, y) == false) {
                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            yield return TurnTo (x,y);
            if (stage.IsSocialBattle(x, y) == false) {
                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            yield return DoorOpen(doorCheck,inout);
            if (stage.IsSocialBattle(x, y) == false) {
                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            // AP is charged only after the symbol has passed the earlier checks.
            model.decActionPoint();

            if(stage.IsDark(x,y)){
                bool avoid_dark_zone = model.SkillAvoidDarkZone();
                if (!avoid_dark_zone) {
                    camCtrl.CameraVisible (false);
                    view.HideMiniMap ();
                } else {
                    camCtrl.CameraVisible (true);
                    view.ShowMiniMap ();
                }
                model.onDarkZone();
                view.OnDarkZone(avoid_dark_zone);
            }else{
                camCtrl.CameraVisible (true);
                view.ShowMiniMap ();
            }

            pos_x = x;
            pos_y = y;

            yield return MoveCam();

            if (stage.IsSocialBattle(x, y) == false) {
                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_SOC_BAT)) {
                yield return TutorialProc(Model.TUTORIAL_SOC_BAT);
            }

			Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.GD_SCL_BTL_FIND);

            view.HideMiniMap ();
            yield return view.ConfirmSocialBattle (socBatInfo);

            while(view.confirmResult == View.Confirm.NotYet) {yield return null;}
            view.EndConfirmSocialBattle();
            // A close during the confirmation counts as a cancel. The cancel is still reported,
            // but the skip text and symbol removal happen only when no close is in progress.
            if(view.confirmResult == View.Confirm.Cancel || isDungeonTimeOut == true) {
                view.confirmResult = View.Confirm.NotYet;

                yield return scene.FloorUpdate(pos, (int)dir, pnt, Connect.DungeonEventType.CancelSocialBattle, dungeonErrorCallback);

                if(isDungeonTimeOut == false) {
                    yield return SocialBattleCancelProc ();
                }

                bool avoid_dark_zone = model.SkillAvoidDarkZone();
                if (stage.IsDark (pos_x, pos_y) == false || avoid_dark_zone) {
                    view.ShowMiniMap ();
                }

                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }

            view.confirmResult = View.Confirm.NotYet;
            yield return SocialBattleTransition(socBatInfo);
        }

        /// <summary>
        /// Removes the skipped social battle's user view and symbol, and shows the skip message
        /// outside debugMode.
        /// </summary>
        private IEnumerator SocialBattleCancelProc() {
            view.DeleteSocialUserView();
            // ソーシャルバトルをスキップしたのでこのマスのソーシャルバトルを削除
            stage.DeleteSocialBattle(stage.GetMapPosInt(pos_x, pos_y));

            if (!debugMode) {
                yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_soc_battle_ignore"),
                                                    string.Empty);
            }
        }

        /// <summary>
        /// Box cell. It gets the box info (fixed values in debugMode), walks in without charging
        /// AP, then reports an empty box or offers to open it. is_dec decides whether leaving the
        /// room costs AP: an empty box, missing info or a missing opening reply clear it, so
        /// KickOutFromRoom(false) leaves for free.
        /// </summary>
        private IEnumerator MoveToSocialBox(int x,int y,Door doorCheck,bool inout) {
            isDungeonTimeOutPending = true;
            view.StopUI();

            bool is_dec = true;

            SCSocialBoxInfo boxInfo = null;
            if (debugMode == true) {
                boxInfo = new SCSocialBoxInfo();
                boxInfo.key_count = 16;
                boxInfo.jack = new Http.Prize.SCPrize();
                boxInfo.jack.num = 10000;
                boxInfo.hit = new Http.Prize.SCPrize();
                boxInfo.hit.num = 100;
                boxInfo.key_flag = (uint)new System.Random().Next((int)System.UInt16.MaxValue + 1);
            } else {
                int pos = stage.GetMapPosInt(x, y);
                int pnt = model.getActionPoint();

                yield return scene.FloorUpdate(pos, (int)dir, pnt, Connect.DungeonEventType.BoxInfo, (int res_code) => {
                    dungeonErrorCallback(res_code);
                }, (res) => {
                    boxInfo = res.box_info;
                }, false);
            }

            yield return TurnTo (x,y);

            yield return DoorOpen(doorCheck,inout);

            bool avoid_dark_zone = model.SkillAvoidDarkZone();
            if(stage.IsDark(x,y)){
                if (!avoid_dark_zone) {
                    camCtrl.CameraVisible (false);
                    view.HideMiniMap ();
                } else {
                    camCtrl.CameraVisible (true);
                    view.ShowMiniMap ();
                }
                model.onDarkZone();
                view.OnDarkZone(avoid_dark_zone);
            }else{
                camCtrl.CameraVisible (true);
                view.ShowMiniMap ();
            }

            pos_x = x;
            pos_y = y;

            // The stay loop sound plays while the player is in the box room and is stopped before
            // leaving.
            loopSeId = -1;
            if (!debugMode)
            {
                loopSeId = Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_MAG_STAY_LOOP);
            }

            yield return MoveCam();

            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_BOX)) {
                yield return TutorialProc(Model.TUTORIAL_BOX);
            }

            if (boxInfo != null) {
                view.HideMiniMap ();

                if (boxInfo.key_flag == uint.MinValue) {
                    // 何も入ってないのでそのまま鍵送信
                    bool done = false;
                    var ctrl = new Peltevex.Common.UI.Dialog.Control(null /*title*/,
                                                                    TALVORA.Text.Manager.GetText("dungeon_soc_box_nothing", model.getActionPoint()) /*content*/,
                                                                    null /*block*/,
                                                                    (int _) => { done = true; } /* onSelect es*/,
                                                                    Peltevex.Common.UI.Dialog.Size.S, new Peltevex.Common.UI.Dialog.Button[] { Peltevex.Common.UI.Dialog.Button.Close } /*buttons*/);
                    while (!done) {
                        yield return null;
                    }

                    int curr_pos = stage.GetMapPosInt(x, y);

                    Objects.MapObj socBoxObj = stage.GetSocialBox(curr_pos);
                    yield return socBoxObj.SocialBoxResult(1);

                    yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback, (res) => {
                        model.setDpRecoverSetting(res);
                    });
                    // The exit from the empty box room does not cost AP.
                    is_dec = false;
                } else {
                    yield return view.ConfirmSocialBox(boxInfo, model.floorCtx.social_box_count, model.floorCtx.social_box_max);

                    while (view.confirmResult == View.Confirm.NotYet) { yield return null; }

                    view.EndConfirmSocialBox();
                    Objects.MapObj obj = stage.ShowSocialBox(stage.GetMapPosInt(pos_x,pos_y));
                    // The box model is shown for both answers. Ok runs the opening; any other
                    // answer shows the skip text.
                    if (view.confirmResult == View.Confirm.Ok) {
                        view.confirmResult = View.Confirm.NotYet;

                        yield return SocialBoxOpenProc(boxInfo, x, y, obj, () => { is_dec = false; });
                    } else {
                        view.confirmResult = View.Confirm.NotYet;
                        yield return SocialBoxCancelProc ();
                    }
                }
            } else {
                int curr_pos = stage.GetMapPosInt(x, y);

                Objects.MapObj socBoxObj = stage.GetSocialBox(curr_pos);
                yield return socBoxObj.SocialBoxResult(1);

                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback);
                is_dec = false;
            }

            if (!debugMode)
            {
                Peltevex.Sys.Sound.SE.Player.Stop(loopSeId);
                loopSeId = -1;
            }

            yield return KickOutFromRoom (is_dec);

            if (stage.IsDark (pos_x, pos_y) == false || avoid_dark_zone) {
                view.ShowMiniMap ();
            }

            view.Restart ();
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Runs the box opening view. While the player picks a key, the box model follows the
        /// view's angle, negated. -1 closes without opening. Otherwise BoxOpen is sent with the key
        /// number. If no result or map update comes back, the box plays result 1, failCallback
        /// makes the exit free and a Walk sync follows. With a result, 0 or an unknown value shows
        /// AP damage, and the map update waits until the box animation has ended.
        /// </summary>
        private IEnumerator SocialBoxOpenProc(SCSocialBoxInfo info, int x, int y, Objects.MapObj obj,System.Action failCallback) {
            int curr_pos = stage.GetMapPosInt(x,y);
            int curr_dir = (int)dir;
            int curr_pnt = model.getActionPoint();

            int key_num = int.MinValue;

            SocialBoxView sb_view = view.SocialBox(info, (int num) => {
                    key_num = num;
                });

            while(key_num == int.MinValue){
                obj.SetRot(-sb_view.ModelAngle);
                yield return null;
            }

            if (key_num == -1) {
                // 閉じる
                Destroy(sb_view.gameObject);
                yield break;
            }
            SCSocialBoxResult box_result = null;
            Http.Dungeon.UpdateUnit [] map_update = null;
            if (debugMode == false) {
                yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.BoxOpen, dungeonErrorCallback, (res) => {
                    model.setDpRecoverSetting(res);
                    box_result = res.box_result;
                    map_update = res.update;
                },false,key_num);
            } else {
                box_result = new SCSocialBoxResult();
                box_result.result = UnityEngine.Random.Range (0, 2); //成功か失敗
                box_result.reward = new Http.Prize.SCPrize();
                box_result.reward.num = 1000;
                long[] flag = stage.GetUnitFlag ();
                map_update = new Http.Dungeon.UpdateUnit[1];
                map_update [0] = new Http.Dungeon.UpdateUnit ();
                map_update [0].pos = curr_pos;
                // The debug result clears only the SocialBox bit from the cell's flags.
                map_update [0].unit = flag [curr_pos] & ~(long)Peltevex.Scenes.Dungeon.Stage.MapUnitFlag.SocialBox;            
            }
            Objects.MapObj socBoxObj = stage.GetSocialBox(curr_pos);
            if (box_result == null || map_update == null) {
                yield return socBoxObj.SocialBoxResult(1);
                if (failCallback != null) {
                    failCallback();
                }
                Destroy(sb_view.gameObject);
                yield return scene.FloorUpdate(curr_pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback, (res) => {
                    model.setDpRecoverSetting(res);
                });
                yield break;
            }


            // The result animation is started without waiting. IsSocialBoxResultEnd is polled
            // further down before MapUpdate.
            socBoxObj.SocialBoxResult(box_result.result);
            switch (box_result.result) {
                case 2: break; //大成功 失敗しない、取得率が3倍
                case 1: break; //成功
                case 0: // 失敗
                default:
                    view.ActionPointDamage();
                    break;
            }

            yield return view.SocialBoxResult(sb_view, box_result);

            // MapUpdate()前に箱のビューを削除。でないとMapObjの取り外しが出来ない
            Destroy(sb_view.gameObject);

            // 箱が消えきるまで待ってから更新処理を行う
            while (!socBoxObj.IsSocialBoxResultEnd()) {
                yield return null;
            }

            MapUpdate(map_update);

            // The count is capped at social_box_max, so 3 of 3 stays 3.
            if (model.floorCtx.social_box_count < model.floorCtx.social_box_max) {
                ++model.floorCtx.social_box_count;
            }
        }

        private IEnumerator SocialBoxCancelProc() {
            if (!debugMode) {
                yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_soc_box_ignore"),
                                                        string.Empty);
            }
        }

        /// <summary>
        /// New-trap cell. It turns, opens the door, charges AP, applies the dark-zone rules and
        /// enters, then reports NewTrap and plays the trap sound. The trap state itself comes back
        /// later through SetTrapInfo.
        /// </summary>
        private IEnumerator MoveToNewTrap(int x, int y, Door doorCheck, bool inout) {
            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return null;

            yield return TurnTo(x, y);
            yield return DoorOpen(doorCheck, inout);

            model.decActionPoint();

            bool avoid_dark_zone = model.SkillAvoidDarkZone();
            if (stage.IsDark(x, y)) {
                if (!avoid_dark_zone) {
                    camCtrl.CameraVisible(false);
                    view.HideMiniMap();
                } else {
                    camCtrl.CameraVisible(true);
                    view.ShowMiniMap();
                }
                model.onDarkZone();
                view.OnDarkZone(avoid_dark_zone);
            } else {
                camCtrl.CameraVisible(true);
                view.ShowMiniMap();
            }

            pos_x = x;
            pos_y = y;

            yield return MoveCam();
            model.steps.Add(stage.GetMapPosInt(pos_x, pos_y));

            int pos = stage.GetMapPosInt(x, y);
            int pnt = model.getActionPoint();
            yield return scene.FloorUpdate(
                pos, (int)dir, pnt, Connect.DungeonEventType.NewTrap,
                (int res_code) => {
                    dungeonErrorCallback(res_code);
                },
                (res) => {
                    model.setDpRecoverSetting(res);
                });
            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_TRAP_INVOKE_FLR_ENTER);

            if (stage.IsDark(pos_x, pos_y) == false || avoid_dark_zone) {
                view.ShowMiniMap();
            }
            view.Restart();
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Cancel-trap cell. Same entry as a new trap, then it reports CancelTrap, plays the cancel
        /// sound and shows the 'trap canceled' text before restoring input.
        /// </summary>
        private IEnumerator MoveToCancelTrap(int x, int y, Door doorCheck, bool inout) {
            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return null;

            yield return TurnTo(x, y);
            yield return DoorOpen(doorCheck, inout);

            model.decActionPoint();

            bool avoid_dark_zone = model.SkillAvoidDarkZone();
            if (stage.IsDark(x, y)) {
                if (!avoid_dark_zone) {
                    camCtrl.CameraVisible(false);
                    view.HideMiniMap();
                } else {
                    camCtrl.CameraVisible(true);
                    view.ShowMiniMap();
                }
                model.onDarkZone();
                view.OnDarkZone(avoid_dark_zone);
            } else {
                camCtrl.CameraVisible(true);
                view.ShowMiniMap();
            }

            pos_x = x;
            pos_y = y;

            yield return MoveCam();
            model.steps.Add(stage.GetMapPosInt(pos_x, pos_y));

            int pos = stage.GetMapPosInt(x, y);
            int pnt = model.getActionPoint();
            yield return scene.FloorUpdate(
                pos, (int)dir, pnt, Connect.DungeonEventType.CancelTrap,
                (int res_code) => {
                    dungeonErrorCallback(res_code);
                },
                (res) => {
                    model.setDpRecoverSetting(res);
                });
            Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_TRAP_CANCEL_FLR_ENTER);
            yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_trap_canceled"), string.Empty);


            if (stage.IsDark(pos_x, pos_y) == false || avoid_dark_zone) {
                view.ShowMiniMap();
            }
            view.Restart();
            isDungeonTimeOutPending = false;
        }

        private IEnumerator MoveToRaidBattle(int x,int y,Door doorCheck,bool inout) {
            isDungeonTimeOutPending = true;
			view.StopUI();
			yield return null;

			yield return TurnTo (x,y);
            yield return DoorOpen(doorCheck,inout);

            model.decActionPoint();

            if(stage.IsDark(x,y)){
                bool avoid_dark_zone = model.SkillAvoidDarkZone();
                if (!avoid_dark_zone) {
                    camCtrl.CameraVisible (false);
                    view.HideMiniMap ();
                } else {
                    camCtrl.CameraVisible (true);
                    view.ShowMiniMap ();
                }
                model.onDarkZone();
                view.OnDarkZone(avoid_dark_zone);
            }else{
                camCtrl.CameraVisible (true);
                view.ShowMiniMap ();
            }

            pos_x = x;
            pos_y = y;

            yield return MoveCam();
            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            yield return RaidBattleProc();
        }

        /// <summary>
        /// Confirmation before a raid. A party change is offered only if someone in the sub party
        /// is alive. A cancel or close shows the skip text (skipped during a close), restores the
        /// mini map and input, and clears pending. Accepting goes to RaidBattleTransition.
        /// </summary>
        private IEnumerator RaidBattleProc() {
            if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_GK_ENC)) {
                yield return TutorialProc(Model.TUTORIAL_GK_ENC);
            }

            view.HideMiniMap ();

            bool can_change_party = !view.IsPartyAllDead(model.SubParty, model.floorCtx.devils);
            yield return view.ConfirmRaidBattle(can_change_party);

            while(view.confirmResult == View.Confirm.NotYet) {yield return null;}
            view.EndConfirmRaidBattle();
            view.isRaidBossSelecting = false;
            if(view.confirmResult == View.Confirm.Cancel || isDungeonTimeOut == true) {
                view.confirmResult = View.Confirm.NotYet;

                if (isDungeonTimeOut == false) {
                    yield return RaidBattleCancelProc ();
                }


                bool avoid_dark_zone = model.SkillAvoidDarkZone();
                if (stage.IsDark (pos_x, pos_y) == false || avoid_dark_zone) {
                    view.ShowMiniMap ();
                }

                view.Restart();
                isDungeonTimeOutPending = false;
                yield break;
            }
            view.confirmResult = View.Confirm.NotYet;
            yield return RaidBattleTransition(); 
        }

        private IEnumerator RaidBattleCancelProc() {
            if (!debugMode) {
                yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_raid_ignore"),
                                                        string.Empty);
            }
        }

        /// <summary>
        /// Gate cell. It turns, opens the door, charges AP and enters. FloorTransition runs only
        /// when the cell actually changed; a gate target equal to the current cell just restores
        /// input.
        /// </summary>
        private IEnumerator MoveToGate(int x,int y,Door doorCheck,bool inout){
            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return null;

            yield return TurnTo (x,y);
            yield return DoorOpen(doorCheck,inout);

            model.decActionPoint();
            bool move = pos_x != x || pos_y != y;
            pos_x = x;
            pos_y = y;

            yield return MoveCam();
            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            if (move) {
                yield return FloorTransition(model.currentFloor + 1);
            } else {
                view.Restart();
                yield break;
            }
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Plain walk and the exit path used by KickOutFromRoom. After the move it handles
        /// darkness, pickups, drama and door closing. A moving step may then trigger a damage
        /// floor, warp or spin tile. steps is incremented, and a raid, random battle or periodic
        /// Walk sync follows. Pending is cleared at the start because a plain step has nothing for
        /// a close to wait for.
        /// </summary>
        private IEnumerator MoveProc(int x,int y,Door doorCheck,bool inout,bool kickedout, bool decActionPoint = true){
            isDungeonTimeOutPending = false;
            view.StopUI();
            view.AutoMoveEnable(true);

            if(doorCheck != null){
                // In turn mode the camera first faces the door. Kicked-out moves keep the facing
                // that KickOutFromRoom set.
                if (model.MoveMode == Model.MOVE_MODE_TURN && !kickedout) {
                    yield return TurnTo (x, y);
                }
                yield return DoorOpen(doorCheck,inout,kickedout);
            }

            // AP is charged only when the cell changes and decActionPoint is true; KickOutFromRoom
            // can pass false for a free exit.
            bool move = false;
            if (pos_x != x || pos_y != y) {
                if (decActionPoint) {
                    model.decActionPoint ();
                }
                move = true;
            }

            // The event and drop flags are read for the target cell before the move.
            bool dungeon_event = stage.IsDungeonEvent (x, y);
            bool is_drop = stage.IsDrop(x,y);

            if (stage.IsDark (x, y)) {
                model.onDarkZone ();
                int pos = stage.GetMapPosInt (x, y);
                bool avoid_dark_zone = model.SkillAvoidDarkZone();
                // A dark cell without a drop, when the dark-zone skill is absent, is reported at
                // once with a Walk update.
                if (!is_drop && !avoid_dark_zone) {
                    yield return scene.FloorUpdate (pos, (int)dir, model.getActionPoint (), Connect.DungeonEventType.Walk, dungeonErrorCallback,(res) => {
                        model.setDpRecoverSetting(res);
                    });
                }
                if (!avoid_dark_zone) {
                    if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_DARK)) {
                        yield return TutorialProc(Model.TUTORIAL_DARK);
                    }
                    camCtrl.CameraVisible (false);
                    view.HideMiniMap ();
                } else {
                    camCtrl.CameraVisible (true);
                    view.ShowMiniMap ();
                }
                view.OnDarkZone (avoid_dark_zone);
            } else {
                camCtrl.CameraVisible (true);
                view.ShowMiniMap ();
            }



            pos_x = x;
            pos_y = y;

            yield return MoveCam();

            model.steps.Add(stage.GetMapPosInt(pos_x,pos_y));

            // A pickup happens only on a real move onto an event cell that has a drop.
            if(move && dungeon_event && is_drop){
                yield return PickupProc (x, y);
            }

            if(stage.IsDrama(pos_x,pos_y)){
                yield return DramaProc();
            }

            // A kicked-out exit closes the door with animation; a normal pass closes it at once.
            if(door != null){
                if (kickedout) {
                    door.Close ();
                } else {
                    door.CloseImmidiate ();
                }
                door = null;
            }

            if (move) {
                if (stage.IsDamage (pos_x, pos_y)) {
                    int damage_per = -1;

                    int curr_pos = stage.GetMapPosInt(pos_x,pos_y);
                    int curr_dir = (int)dir;
                    int curr_pnt = model.getActionPoint();
                    // Damage cut from skills, in percent. Below 100, the server's damage ratio and
                    // the cut go to model.SetDamage, and a cut above 0 also shows the poison skill
                    // effects. A cut of 100 or more skips the server call and shows only the
                    // effects.
                    float skill_damage_cut = model.SkillReduceDamage();

                    if (skill_damage_cut < 100f) { // フルシャットアウトされていないならダメージ処理を入れる
                        yield return scene.FloorUpdate (curr_pos, curr_dir, curr_pnt,
                                                        Connect.DungeonEventType.Damage,
                                                        dungeonErrorCallback, 
                                                        (res) => {
                            model.setDpRecoverSetting(res);
                            damage_per = res.damage_ratio;
                        });

                        // ダメージを受ける
                        model.SetDamage(damage_per, skill_damage_cut);

                        view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode);
                        if (0f < skill_damage_cut) {
                            view.OnPassiveSkill(Model.PassiveSkillType.PoisonLv1);
                            view.OnPassiveSkill(Model.PassiveSkillType.PoisonLv2);
                        }
                        Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.GD_DAMAGEBOARD_DAMAGE);
                        yield return camCtrl.DamageEffect ();

                        if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_DAMAGE)) {
                            yield return TutorialProc(Model.TUTORIAL_DAMAGE);
                        }
                    } else { // フルシャットアウトの場合は演出だけ入れる
                        view.OnPassiveSkill(Model.PassiveSkillType.PoisonInvalid);
                        view.OnPassiveSkill(Model.PassiveSkillType.PoisonLv1);
                        view.OnPassiveSkill(Model.PassiveSkillType.PoisonLv2);
                    }
                    yield return null;
                } else if(stage.IsWarp(pos_x,pos_y)){
                    yield return FloorChangeEffect();

                    int curr_pos = stage.GetMapPosInt(pos_x,pos_y);
                    int curr_dir = (int)dir;
                    int curr_pnt = model.getActionPoint();
                    int warp_pos = -1;
                    // The server chooses the destination cell. The camera jumps there without
                    // animation, between the covering wipe and the opening wipe.
                    yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.Warp, dungeonErrorCallback,
                                                   (res) => {
                                                       model.setDpRecoverSetting(res);
                                                       warp_pos = res.warp_to;
                                                   });

                    stage.GetMapPosXY(warp_pos,out pos_x,out pos_y);
                    SetCam();

                    yield return FloorStartEffect();
                }else if(stage.IsRot(pos_x,pos_y)){
                    int dir_i = (int)dir;
                    // A spin tile turns 90 degrees at random: an even draw turns right ((d+1)%4),
                    // an odd draw left ((d+3)%4). For example, West (3) becomes North (0) or South
                    // (2).
                    if((UnityEngine.Random.Range (0, 2) & 1)==0){
                        dir_i = (dir_i + 1) % 4;
                    }else{
                        dir_i = (dir_i + 3) % 4;
                    }
                    dir = (Direction)dir_i;
                    yield return MoveCam();
                }
            }

            // 歩数更新処理
            steps++;

            // A raid cell takes priority over a random battle. A battle ends the walk without
            // restoring input. Otherwise every UpdateStepNum-th step sends a Walk update in the
            // background, and a social battle reward in its reply starts SocialBattleReceiveProc.
            if(stage.IsRaid(pos_x,pos_y) == true){
                yield return RaidBattleProc();
            }else if(stage.IsBattle(pos_x,pos_y, model.floorCtx.battle_avoid--) == true){
                yield return BattleTransition ();
                yield break;
            }else{
                // With UpdateStepNum 5, steps 5, 10 and 15 sync. After steps was set to -1, the
                // next move makes it 0 and syncs.
                if (steps % model.UpdateStepNum == 0) {
                    int curr_pos = stage.GetMapPosInt (pos_x, pos_y);
                    Http.Dungeon.SCSocialBattleReceive socReceive = null;
                    if (debugMode == false) {
                        StartCoroutine (scene.FloorUpdate (curr_pos, (int)dir, model.getActionPoint (), Connect.DungeonEventType.Walk, dungeonErrorCallback, (res) => {
                            socReceive = res.soc_recv;
                            if (socReceive != null) {
                                StartCoroutine(SocialBattleReceiveProc (socReceive));
                            }
                        }));
                    }
                }
            }

            if(model.IsPartyDead(model.mainSummoner) == false) {
                view.Restart();
            }
            // A forward move that the View queued during this walk is carried out now.
            if (view.isNextMoveUp) {
                view.isNextMoveUp = false;
                OnClickUp();
            }
        }

        /// <summary>
        /// Heal spot; the step costs AP. If the spot is unused, the camera enters and the heal
        /// conversation and offer play, then pos is set back to the previous cell so MoveCam walks
        /// back out. If it is used, the camera only bumps toward it and shows the used text. After
        /// the door closes, a spot used during this visit is removed from the map.
        /// </summary>
        private IEnumerator MoveToHeal(int x,int y,Door doorCheck,bool inout){
            isDungeonTimeOutPending = true;
            view.StopUI();
            int heal_spot_pos = stage.GetMapPosInt(x,y);

            yield return TurnTo(x,y);
            yield return DoorOpen(doorCheck,inout);

            model.decActionPoint();

            bool can_use_heal = !model.floorCtx.heal_used;
            stage.SetFootPrint(x,y);
            model.steps.Add(stage.GetMapPosInt(x,y));
            if (can_use_heal) {
                view.HealBGDisp();
                // The origin is saved so the player ends back outside the heal spot.
                int bx = pos_x;
                int by = pos_y;
                pos_x = x;
                pos_y = y;

                yield return MoveCam ();
                view.HideMiniMap();
                view.HideUI();
                if (!model.floorCtx.dungeon.is_tutorial) {
                    yield return view.EventTextProc(TALVORA.Text.Manager.GetText("dungeon_heal_spot"));
                }
                yield return HealSpotProc(x,y);

                StartCoroutine(view.HealBGOff());
                pos_x = bx;
                pos_y = by;
            } else {
                yield return HalfMoveCam(x,y);
                yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_heal_spot_used"),string.Empty);
            }

			Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.GD_GATE_CLOSE);
            yield return new WaitForSeconds(doorCloseSpeed);
            yield return MoveCam();

            if(door != null){
                door.Close();
                door = null;

                // The spot is removed only when it was free on entry and is used now, i.e. the
                // player accepted and HealProc succeeded.
                bool heal_used = can_use_heal && model.floorCtx.heal_used;
                if(heal_used == true){
                    stage.DeleteHealSpot(heal_spot_pos);
                }
            }


            view.ShowMiniMap();
            view.ShowUI();
            view.Restart();
            isDungeonTimeOutPending = false;
        }

        /// <summary>
        /// Trap cell. It walks in, hides the mini map, UI, party and moon, runs the trap mini game
        /// through SocialTrapProc, then shows them again.
        /// </summary>
        private IEnumerator MoveToTrap(int x, int y, Door doorCheck, bool inout) {
            isDungeonTimeOutPending = true;
            view.StopUI();
            yield return TurnTo(x, y);
            yield return DoorOpen(doorCheck, inout);
            model.decActionPoint();

            model.steps.Add(stage.GetMapPosInt(x, y));

            pos_x = x;
            pos_y = y;

            yield return MoveCam();

            bool avoid_dark_zone = model.SkillAvoidDarkZone();
            if (stage.IsDark(pos_x, pos_y) == false || avoid_dark_zone) {
                camCtrl.CameraVisible(true);
            }
            view.HideMiniMap();
            view.HideUI();
            view.HideParty();
            view.HideMoon();
            yield return SocialTrapProc(x, y);

            if (stage.IsDark(pos_x, pos_y) == false || avoid_dark_zone) {
                view.ShowMiniMap();
            }
            view.ShowMoon();
            view.ShowParty();
            view.ShowUI();
            view.Restart();
            isDungeonTimeOutPending = false;
        }
        /// <summary>
        /// Reports TrapStart, builds the trap model facing the camera and runs the mini game frame
        /// by frame until Proc returns false. The trap tutorial pauses it, and pending is set again
        /// afterwards. The game's result is reported with the Trap event; debugMode skips both
        /// server calls. The current cell pos_x/pos_y is used rather than the parameters.
        /// </summary>
        private IEnumerator SocialTrapProc(int x,int y) {
            int pos = stage.GetMapPosInt(pos_x, pos_y);
            int pnt = model.getActionPoint();
            if (!debugMode) {
                yield return scene.FloorUpdate(pos, (int)dir, pnt, Connect.DungeonEventType.TrapStart, dungeonErrorCallback, null, false);
            }

            view.eventView.canRestartUI = false;
            {
                TrapMiniGame game = TrapMiniGame.Create();

                // The model yaw is the opposite of the facing, dir*90+180: facing East (1) gives
                // 270.
                float rotY = (int)dir * 90f + 180f;
                bool is_tutorial = Common.Context.IsInGameTutorialList(Model.TUTORIAL_TRAP);

                game.Init(view.transform, stage.CreateTrapModel(pos_x, pos_y, rotY), is_tutorial);
                while (game.Proc()) {
                    if (game.isTutorialPlaying) {
                        yield return TutorialProc(Model.TUTORIAL_TRAP);
                        isDungeonTimeOutPending = true;
                        game.isTutorialPlaying = false;
                    }
                    yield return null;
                }

                var res = game.Result;
                game.Term();
                Destroy(game.gameObject);
                view.eventView.canRestartUI = false;

                if (!debugMode) {
                    yield return scene.FloorUpdate(pos, (int)dir, pnt, Connect.DungeonEventType.Trap, dungeonErrorCallback,
                        (GateDungeonFloorUpdateResponse _res) => {
                            model.setDpRecoverSetting(_res);
                        }, true, -1, res.result);
                }
            }
            view.EndEventText();
        }

        /// <summary>
        /// Reports the treasure and leaves when the reply has no prizes. Otherwise it removes the
        /// drop model, records the items in the Model and shows one pickup line per item with its
        /// icon tag, name and count.
        /// </summary>
        private IEnumerator PickupProc(int x,int y){
            int curr_pos = stage.GetMapPosInt(x,y);
            int curr_dir = (int)dir;
            int curr_pnt = model.getActionPoint();
            Http.Prize.SCPrize[] items = null;
            yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.Treasure, dungeonErrorCallback,
                                           (res) => {
                                               model.setDpRecoverSetting(res);
                                               if(res.prize_info != null && res.prize_info.Length > 0){
                                                   items = res.prize_info;
                                               }
                                           });

            if (items == null) {
                yield break;
            }
            stage.DestroyDrop(curr_pos);
            model.OnPickupItem(items);

			Peltevex.Sys.Sound.SE.Player.Play (Peltevex.Sound.SE_SYS_CMN.GD_ITEM_GET);

            if(items != null){
                for(int i=0;i<items.Length;i++){

                    string item_tag = string.Empty;
                    string item_name = string.Empty;
                    string item_num = items[i].num.ToString();

                    Common.Context.PrizeToLocalizeIconTag (items[i], out item_tag);
                    Common.Context.PrizeToName(items[i], out item_name);

                    string item_str = item_tag + item_name;

                    yield return view.EventTextProc(TALVORA.Text.Manager.GetText("dungeon_pickup_msg", new string[]{
                        item_str,
                        item_num
                    }));
                }
            }
        }

        /// <summary>
        /// Shows two heal conversation lines, GetHeal(0) and GetHeal(1), each waiting for a touch.
        /// If a drama on the cell starts playing, it takes over and this method waits for it to
        /// finish. Otherwise the heal offer shows with the current AP, and accepting runs HealProc
        /// when makka covers the price; a cost of 100 with 80 makka shows 'not enough'.
        /// </summary>
        private IEnumerator HealSpotProc(int x,int y){
            int curr_pos = stage.GetMapPosInt(x,y);
            int curr_dir = (int)dir;
            int curr_pnt = model.getActionPoint();

            if(stage.IsDrama(x,y)){
                yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.Walk, dungeonErrorCallback);
            }

            for(int i=0; i<2; ++i) {
                view.EndEventText();
                Peltevex.Game.Facility.Serif.Data serif = Game.Facility.Serif.GetHeal(i);
                Peltevex.Sys.Sound.Voice.Player.Play(Peltevex.Game.Facility.Serif.CueSheetName, serif.voice, -1);
                view.SetEventText(serif.text, TALVORA.Text.Manager.GetText("dungeon_heal_name"));
                yield return view.WaitForTouch();
            }
            // StartCoroutine runs DramaProc up to its first yield, and DramaProc sets
            // drama_playing before that yield, so the check below already sees it.
            drama_playing = false;
            if (stage.IsDrama(x, y)) {
                StartCoroutine(DramaProc());
            }
            if (!drama_playing) {
                ActionPointView apv = view.CreateEventActionPointView(model.getActionPoint(), model.getActionPointMax());
                view.HealQuestion(model.floorCtx.heal_makka);
                while (view.confirmResult == View.Confirm.NotYet) { yield return null; }
                GameObject.Destroy(apv.gameObject);
                if (view.confirmResult == View.Confirm.Cancel) {
                    view.confirmResult = View.Confirm.NotYet;
                    yield break;
                }

                view.confirmResult = View.Confirm.NotYet;

                //Checking price
                bool makka_enough = model.floorCtx.heal_makka <= model.floorCtx.makka;

                // The price must not exceed the makka held; equal values pass.
                if (makka_enough) {
                    isHealDone = false;
                    yield return HealProc(curr_pos, curr_dir, curr_pnt);

                    if (isHealDone) {
                        yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_heal_done"), string.Empty);
                    }
                } else {
                    yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_heal_not_enough"), TALVORA.Text.Manager.GetText("dungeon_heal_name"));
                }
            } else {
                while (drama_playing) {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Sends HealSpot. Without a reply the step cost is refunded (9 AP with walk_dec_num 1
        /// becomes 10) and heal_used stays false. With a reply every devil's HP is filled, the main
        /// party's slots flash and heal_used is set.
        /// </summary>
        private IEnumerator HealProc(int curr_pos, int curr_dir, int curr_pnt) {
            bool is_done = false;
            yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.HealSpot, dungeonErrorCallback, (res) => {
                model.setDpRecoverSetting(res);
                is_done = true;
            });
            if (!is_done) {
                model.setActionPoint(model.getActionPoint() + model.floorCtx.walk_dec_num);
                yield break;
            }

            isHealDone = true;
            View.EffectType[] effs = new View.EffectType[4];
            Http.Dungeon.SCParty ef_party = model.MainParty;
            for (int i = 0; i < ef_party.devils.Length; i++) {
                if (ef_party.devils[i] != 0) {
                    effs[i] = View.EffectType.EffectHeal;
                }
            }

            foreach (Http.Devil.SCDevil dv in model.floorCtx.devils)
            {
                dv.hp = dv.hptotal;
            }

            Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.GD_FOUNTAIN_CURE);
            yield return view.RefreshParty(ef_party, model.floorCtx.devils, model.MoveMode, effs);
            model.floorCtx.heal_used = true;
        }

        /// <summary>
        /// Bump for a blocked move: half a step toward the target, then back to the current cell,
        /// each in half the step time.
        /// </summary>
        private IEnumerator CantMoveProc(int x,int y){
            view.StopUI();

            yield return HalfMoveCam(x,y);

            Vector3 p = stage.GetPos(pos_x,pos_y);
            p.y = 0.15f;
            yield return camCtrl.MoveTo(p,Rot(dir),walkSpeed/2,easeFrom,CameraControl.Ease.Damp);

            view.Restart();
        }

        //ドアからはじき出す開閉処理も含む
        private IEnumerator KickOutFromRoom(bool decActionPoint = true) {
            view.StopUI();

            yield return null;

            int x = pos_x;
            int y = pos_y;

            Door door = null;
            bool inout = false;
            // Finds the open door side of the current room and steps out through it backwards,
            // with the camera facing back into the room. Example: a door to the North gives target
            // (x, y-1) and facing South.
            dir = stage.GetOpenDirection (pos_x, pos_y, out door, out inout);
            switch (dir) {
            case Direction.North:
                dir = Direction.South;
                y--;
                break; 
            case Direction.East:
                dir = Direction.West;
                x++;
                break;
            case Direction.South:
                dir = Direction.North;
                y++;
                break;
            case Direction.West:
                dir = Direction.East;
                x--;
                break;
            default:break;
            }

            //WorkAround クリック済みで道を作っている最中に選択不能マスをクリックされない様にクリア
            if(route != null) {
                route.Clear();
            }

            if (!debugMode)
            {
                Peltevex.Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.GD_GATE_CLOSE);
            }
            // MoveProc with kickedout true skips the turn and closes the door with animation.
            // decActionPoint decides whether the exit step costs AP.
            yield return MoveProc (x, y, door, inout, true, decActionPoint);
        }

        /// <summary>
        /// Steps one cell in the facing direction; MoveStart decides what the move does.
        /// </summary>
        private void OnClickUp(){
            Direction move_dir = dir;
            int x = pos_x;
            int y = pos_y;

            switch (move_dir){
            case Direction.North:y--;break; 
            case Direction.East:x++;break;
            case Direction.South:y++;break;
            case Direction.West:x--;break;
            default:break;
            }

            StartCoroutine (MoveStart(x,y));
        }

        /// <summary>
        /// In turn mode, turns around using double rotation time and then steps forward if
        /// possible, since turn_only is false. In other modes, steps backward and keeps the facing:
        /// facing North moves to y+1.
        /// </summary>
        private void OnClickDown(){

            if(model.MoveMode == Model.MOVE_MODE_TURN){
                switch (dir){
                case Direction.North:dir = Direction.South;break; 
                case Direction.East:dir = Direction.West;break;
                case Direction.South:dir = Direction.North;break;
                case Direction.West:dir = Direction.East;break;
                default:break;
                }
                Rotate (rotSpeed * 2f, false);
            }else{
                Direction move_dir = dir;
                int x = pos_x;
                int y = pos_y;

                switch (move_dir){
                case Direction.North:y++;break; 
                case Direction.East:x--;break;
                case Direction.South:y--;break;
                case Direction.West:x++;break;
                default:break;
                }

                StartCoroutine (MoveStart(x,y));
            }
        }

        /// <summary>
        /// In turn mode, turns 90 degrees left and then steps forward unless the TurnMove setting
        /// is on. In other modes, moves left relative to the facing: facing East moves to y-1.
        /// </summary>
        private void OnClickLeft(){
            if(model.MoveMode == Model.MOVE_MODE_TURN){
                switch (dir){
                case Direction.North:dir = Direction.West;break; 
                case Direction.East:dir = Direction.North;break;
                case Direction.South:dir = Direction.East;break;
                case Direction.West:dir = Direction.South;break;
                default:break;
                }
                Rotate (rotSpeed, isTurnMove);
            }else{
                Direction move_dir = dir;
                int x = pos_x;
                int y = pos_y;

                switch (move_dir){
                case Direction.North:x--;break; 
                case Direction.East:y--;break;
                case Direction.South:x++;break;
                case Direction.West:y++;break;
                default:break;
                }

                StartCoroutine (MoveStart(x,y));
            }
        }

        /// <summary>
        /// In turn mode, turns 90 degrees right and then steps forward unless the TurnMove setting
        /// is on. In other modes, moves right relative to the facing: facing East moves to y+1.
        /// </summary>
        private void OnClickRight(){
            if(model.MoveMode == Model.MOVE_MODE_TURN){
                switch (dir){
                case Direction.North:dir = Direction.East;break; 
                case Direction.East:dir = Direction.South;break;
                case Direction.South:dir = Direction.West;break;
                case Direction.West:dir = Direction.North;break;
                default:break;
                }

                Rotate (rotSpeed, isTurnMove);
            }else{
                Direction move_dir = dir;
                int x = pos_x;
                int y = pos_y;

                switch (move_dir){
                case Direction.North:x++;break; 
                case Direction.East:y++;break;
                case Direction.South:x--;break;
                case Direction.West:y--;break;
                default:break;
                }

                StartCoroutine (MoveStart(x,y));
            }
        }

        // flick move
        /// <summary>
        /// 上方向にスワイプ
        /// </summary>
        private void OnSwipeUp() {
            if(view.disableFlick || !view.ui_enable) {
                return;
            }
            // チャットが開いてたらこちらでは何もしない
            if (Peltevex.Game.Chat.Control.IsChatOpen()) {
                return;
            }

            // Swipes act only in flick mode. With the vertical setting on, swiping up walks
            // forward; with it off, up and down are swapped.
            if(model.MoveMode == Model.MOVE_MODE_FLICK) {
                if (isSwipeSettingV) {
                    OnClickUp();
                } else {
                    OnClickDown();
                }
            }
        }
        /// <summary>
        /// 下方向にスワイプ
        /// </summary>
        private void OnSwipeDown() {
            if (view.disableFlick || !view.ui_enable) {
                return;
            }
            // チャットが開いてたらこちらでは何もしない
            if (Peltevex.Game.Chat.Control.IsChatOpen()) {
                return;
            }

            if (model.MoveMode == Model.MOVE_MODE_FLICK) {
                if (isSwipeSettingV) {
                    OnClickDown();
                } else {
                    OnClickUp();
                }
            }
        }
        /// <summary>
        /// 左方向にスワイプ
        /// </summary>
        private void OnSwipeLeft() {
            if (view.disableFlick || !view.ui_enable) {
                return;
            }
            // チャットが開いてたらこちらでは何もしない
            if (Peltevex.Game.Chat.Control.IsChatOpen()) {
                return;
            }

            // With the horizontal setting on, swiping left calls the right handler and swiping
            // right the left one; with it off, each swipe keeps its own direction.
            if (model.MoveMode == Model.MOVE_MODE_FLICK) {
                if (isSwipeSettingH) {
                    OnClickRight();
                } else {
                    OnClickLeft();
                }
            }
        }
        /// <summary>
        /// 右方向にスワイプ
        /// </summary>
        private void OnSwipeRight() {
            if (view.disableFlick || !view.ui_enable) {
                return;
            }
            // チャットが開いてたらこちらでは何もしない
            if (Peltevex.Game.Chat.Control.IsChatOpen()) {
                return;
            }

            if (model.MoveMode == Model.MOVE_MODE_FLICK) {
                if (isSwipeSettingH) {
                    OnClickLeft();
                } else {
                    OnClickRight();
                }
            }
        }

        /// <summary>
        /// Flick input is blocked while the moon schedule is open, and its close handler unblocks
        /// it.
        /// </summary>
        private void OnClickMoon(Http.Dungeon.SCMoon moon) {
            view.disableFlick = true;
            moonScheduleView = Peltevex.Game.Dungeon.MoonScheduleView.Create(moon, String.Empty);
            moonScheduleView.onClose = () => {
                view.disableFlick = false;
            };
        }

        /// <summary>
        /// Yaw rotation for a facing: d*90 degrees about the vertical axis.
        /// </summary>
        private Quaternion Rot(Direction dir){
            int d = (int)dir;
            return Quaternion.Euler (0,d * 90f,0);
        }

        /// <summary>
        /// Disables the View canvas and deactivates every child object of this component.
        /// </summary>
        public void Hide(){
            view.GetComponent<Canvas>().enabled = false;
            for(int i=0;i<transform.childCount;++i){
                transform.GetChild (i).gameObject.SetActive (false);
            }
        }

        /// <summary>
        /// Switches between dark-zone and normal fog over fog_time.
        /// </summary>
        public void DungeonFogSetting(bool is_dark){
            if (is_dark) {
                this.GetComponent<FogSetting>().Set(FogSetting.Type.DarkZone,fog_time);
            }else{
                this.GetComponent<FogSetting>().Set(FogSetting.Type.Normal,fog_time);
            }
        }

        /// <summary>
        /// Reactivates the children and the canvas after one frame, restarts input, redraws the
        /// party and sets the fog for the current cell, dark only without the avoid skill.
        /// </summary>
        private IEnumerator ShowProc()
        {
            yield return null;//ヘルプデータの引き渡し待ち
            for(int i=0;i<transform.childCount;++i){
                transform.GetChild (i).gameObject.SetActive (true);
            }
            view.GetComponent<Canvas>().enabled = true;

            view.Restart();
            view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode);

            bool is_dark = stage.IsDark(pos_x, pos_y) && (!model.SkillAvoidDarkZone());
            DungeonFogSetting(is_dark);
        }

        public void Show()
        {
            // このコルーチン再開をきっかけにcanvasが有効になる
            // そのためupdateが走ってし、必要のないphpが送られることがある
            // そのため少し待って起動する
            StartCoroutine (ShowProc ());

        }

        /// <summary>
        /// Guards DramaProc against re-entry and tells HealSpotProc that a drama took over.
        /// PlayDrama and DramaProc clear it when they finish.
        /// </summary>
        bool drama_playing = false;
        /// <summary>
        /// Requests the cell's dramas from the server. When none come back it clears the guard and
        /// stops if the cell no longer has a drama flag; otherwise it requests again. The loop also
        /// ends once the dungeon has timed out. Returned dramas play in order, and in tutorial
        /// dungeons the first path is kept as the tutorial battle drama when the cell is a battle
        /// or boss room.
        /// </summary>
        private IEnumerator DramaProc() {
            if (drama_playing) {
                yield break;
            }
            drama_playing = true;

            while(!isDungeonTimeOut) {
                drama_playing = true;
                int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                int curr_dir = (int)dir;
                int curr_pnt = model.getActionPoint();
                Http.Dungeon.SCDungeonDrama[] dramas = null;

                yield return scene.FloorUpdate(curr_pos, curr_dir, curr_pnt, Connect.DungeonEventType.Drama, dungeonErrorCallback,
                                               (res) => {
                                                   dramas = res.drama;
                                               });
                if (dramas != null) {
                    foreach (Http.Dungeon.SCDungeonDrama drama in dramas) {
                        yield return PlayDrama(drama, true);
                    }
                    if (model.floorCtx.dungeon.is_tutorial) {
                        if (stage.IsBattle(pos_x, pos_y, 0) || stage.IsBossRoom(pos_x, pos_y)) {
                            model.tut_battle_drama = dramas[0].drama_path;
                        }
                    }
                    break;
                } else {
                    drama_playing = false;
                    if (stage.IsDrama(pos_x, pos_y) == false) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Plays one drama unless it was already read and the skip preference (default on) is set.
        /// Tutorial dungeons never play it as a menu drama. Script events start and end tutorial
        /// steps or run the heal offer inside the drama. It waits for the drama to end and for
        /// tutorialStart to clear, then restores the previous pending flag.
        /// </summary>
        private IEnumerator PlayDrama(Http.Dungeon.SCDungeonDrama drama, bool is_menu_ = false) {
            // 再生済みかつスキップ有効ならスキップする
            if (!drama.is_read || !Common.Static.getPrefBool(Common.Static.PrefKey.DramaSkip, true)) {
                bool toPendingBack = isDungeonTimeOutPending;
                isDungeonTimeOutPending = true;
                if (model.floorCtx.dungeon.is_tutorial){
                    // チュートリアル中はメニュードラマとして再生しない
                    is_menu_ = false;
                }
                string drama_path = drama.drama_path;
                // A path ending in '/' gets '001' appended, e.g. 'a/b/' becomes 'a/b/001'.
                if (drama_path[drama_path.Length - 1] == '/') {
                    drama_path += "001";
                }
                bool drama_end = false;
                bool wait_heal = false;


                ActionPointView apv = null;
                Peltevex.Game.Drama.ViewOnDrama.Create(drama_path,
	                delegate(bool is_skip){
		                drama_end = true;
	                },/*drama_end*/
	                delegate(string tap_node){
		                view.OnDramaTap(tap_node);
	                },/*tap*/delegate(string[] ev_str){
		                switch (ev_str[0]) {
			                case "TUT_START":
				                tutorialStart = true;
				                TutorialStart(ev_str[1]);
				                break;
			                case "TUT_END":
				                TutorialEnd(ev_str[1]);
				                break;
			                case "TUT_HEAL":
				                apv = view.CreateEventActionPointView(model.getActionPoint(), model.getActionPointMax());
				                view.HealQuestion(model.floorCtx.heal_makka);
				                wait_heal = true;
				                break;
		                }
	                },/*event*/
	                false, TALVORA.uGUI.Layer.System, is_menu_);

                while (!drama_end) {
                    // After a TUT_HEAL event the heal question is open. Once the player answers,
                    // the action point view is removed, HealProc runs and its result text is
                    // shown, all while the drama keeps running.
                    if (wait_heal) {
                        while (view.confirmResult == View.Confirm.NotYet) { yield return null; }

                        if (apv != null) {
                            GameObject.Destroy(apv.gameObject);
                        }

                        view.confirmResult = View.Confirm.NotYet;

                        int curr_pos = stage.GetMapPosInt(pos_x, pos_y);
                        int curr_dir = (int)dir;
                        int curr_pnt = model.getActionPoint();

                        isHealDone = false;
                        yield return HealProc(curr_pos, curr_dir, curr_pnt);
                        if (isHealDone) {
                            yield return view.EventDescription(TALVORA.Text.Manager.GetText("dungeon_heal_done"), string.Empty);
                        }
                        wait_heal = false;
                    }
                    yield return null;
                }

                // A tutorial started by the drama must be confirmed as ended by the server before
                // the drama flow returns.
                while (tutorialStart) {
                    yield return null;
                }
                isDungeonTimeOutPending = toPendingBack;
            }
            drama_playing = false;
        }

        /// <summary>
        /// Set by the TUT_START drama event and cleared only in TutorialEndConnect's success
        /// callback. PlayDrama waits on it.
        /// </summary>
        bool tutorialStart = false;

        /// <summary>
        /// Setup when a tutorial step starts. TUT_01 turns toward cell (1,5) and forces move mode
        /// 0. TUT_03 and TUT_10 set tutorial battle id 1002. TUT_04 shows the UI and turns toward
        /// (1,2), and TUT_07 turns toward (0,0). TUT_12C hides the UI and makes FloorTransition
        /// skip the gate confirmation. The View is told every tag.
        /// </summary>
        private void TutorialStart(string tut) {
            switch (tut) {
            case "TUT_01":
                StartCoroutine(TurnTo(1, 5));
                OnSetMoveMode(0); // 半自動移動に強制変更
                break;
            case "TUT_02":
                break;
            case "TUT_03":
                model.tut_battle_id = 1002;
                break;
            case "TUT_04":
                view.ShowUI();
                StartCoroutine(TurnTo(1, 2));
                break;
            case "TUT_05":
                break;
            case "TUT_06":
                break;
            case "TUT_07":
                StartCoroutine(TurnTo(0, 0));
                break;
            case "TUT_08":
                break;
            case "TUT_09":
                break;
            case "TUT_10":
                model.tut_battle_id = 1002;
                break;
            case "TUT_11":
                break;
            case "TUT_12C":
                view.HideMiniMap();
                view.HideUI();
                isTutorialFloorTransitionSkip = true;
                break;
            default:
                break;
            }
            view.TutorialStart(tut);
        }


        /// <summary>
        /// After a tutorial step, battles are turned off by default. TUT_03 and TUT_10 turn them
        /// back on, reset battle_avoid and place a battle on the current cell, with tutorial battle
        /// type 1 or 2. TUT_01 removes the current drama flag. TUT_07 and TUT_13 end the tutorial
        /// dungeon through TutorialEndConnect, while TUT_AP_1 sends no end notice at all.
        /// </summary>
        private void TutorialEnd(string tut) {
            stage.no_battle = true;
            bool end_connect = true;
            bool is_end = false;
            switch (tut) {
            case "TUT_01":
                stage.UnsetUnitFlag(stage.GetMapPosInt(pos_x, pos_y), Peltevex.Scenes.Dungeon.Stage.MapUnitFlag.Drama);
                break;
            case "TUT_02":
                break;
            case "TUT_03":
                stage.no_battle = false;
                model.floorCtx.battle_avoid = 0;
                stage.SetUnitFlag(stage.GetMapPosInt(pos_x, pos_y), Peltevex.Scenes.Dungeon.Stage.MapUnitFlag.Battle);
                tutorialBattleType = 1;
                break;
            case "TUT_04":
                break;
            case "TUT_05":
                break;
            case "TUT_06":
                break;
            case "TUT_07":
                stage.no_battle = false;
                model.floorCtx.battle_avoid = 0;
                is_end = true;
                break;
            case "TUT_10":
                stage.no_battle = false;
                model.floorCtx.battle_avoid = 0;
                stage.SetUnitFlag(stage.GetMapPosInt(pos_x, pos_y), Peltevex.Scenes.Dungeon.Stage.MapUnitFlag.Battle);
                tutorialBattleType = 2;
                break;
            case "TUT_08":
                break;
            case "TUT_13":
                is_end = true;
                break;
            case "TUT_AP_1":
                end_connect = false; // ゲームオーバーになるときは最後にチュートリアル終了連絡が不要
                break;
            default:
                break;
            }
            if (end_connect) {
                TutorialEndConnect(is_end);
            }
            view.TutorialEnd(tut);
        }

        /// <summary>
        /// Reports the tutorial end. On success it clears tutorialStart; if is_end is set, it stops
        /// every coroutine and exits with is_igt true, so no position report is sent. An error
        /// returns to title.
        /// </summary>
        private void TutorialEndConnect(bool is_end) {
            Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(0, false,
                () => {
                    tutorialStart = false;
                    if (is_end) {
                        StopAllCoroutines();
                        StartCoroutine(DungeonExitProc(Connect.DungeonResult.None, true));
                    }
                }, _ => Common.Static.ReturnTitle());
        }

        /// <summary>
        /// Rebuilds the auto-move route from the current cell. Heal spots are ignored once the
        /// floor's heal has been used.
        /// </summary>
        private void CreateRoute(bool ignore_goal, bool ignore_heal_spot) {
            Path path = this.stage.GetComponent<Path>();
            this.route = new List<int>();
            int pos = stage.GetMapPosInt(pos_x, pos_y);
            path.CalcPath(pos, route, ignore_goal, ignore_heal_spot);
        }
        /// <summary>
        /// Auto-walk loop that runs until the scene changes. It waits for auto-mode, builds a route
        /// when none is left, rebuilds it if the next cell is blocked, turns instantly and yields
        /// on the move. The first route entry is removed only after the move, so a route cleared
        /// during the move is rebuilt on the next pass.
        /// </summary>
        private IEnumerator AutoMove() {
            while (!this.scene.sceneChanged) {
                while (!model.AutoMode) {
                    yield return null;
                }
                view.StopUI();
                if (this.route == null || 0 == this.route.Count) {
                    CreateRoute(ignoreGoal, model.floorCtx.heal_used);
                }

                int pos = this.route[0];
                int x, y;
                stage.GetMapPosXY(pos, out x, out y);
                if (!stage.CanMove(pos_x, pos_y, x, y)) {
                    CreateRoute(ignoreGoal, model.floorCtx.heal_used);
                    pos = this.route[0];
                    stage.GetMapPosXY(pos, out x, out y);
                }
                yield return TurnTo(x, y, true);
                yield return MoveStart(x, y);
                if (0 < route.Count) {
                    route.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Shows a trap outcome. With effect set, the result effect plays as good for the three
        /// success types and bad for the two failure types. The text depends on the type and, for
        /// damage, on its level. Heal success and damage failure also change HP, redraw the party,
        /// and for damage play the damage effect.
        /// </summary>
        public IEnumerator TrapEffect(SCSocialTrapInfo info, bool effect) {
            float heal_per = model.GetInt(Model.ParamType.TRAP_GOOD_LV1) / 100f;
            if (effect) {
                bool good = true;
                switch (info.type) {
                    case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_HEAL:
                    case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_POINT_RECOVER:
                    case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_ADD_DROP:
                        good = true;
                        break;
                    case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_CHANGE_DROP:
                    case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_DAMAGE:
                        good = false;
                        break;
                }
                yield return TrapMiniGame.ResultEffect(good, view.gameObject);
            }

            string result_str = string.Empty;

            switch (info.type) {
                case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_ADD_DROP:
                    result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_good_lv3");
                    break;
                case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_POINT_RECOVER:
                    result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_good_lv2");
                    break;
                case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_HEAL:
                    result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_good_lv1");

                    foreach (Http.Devil.SCDevil dv in model.floorCtx.devils) {
                        if (dv.hp != 0) {
                            // Heal adds heal_per of hpmx to each devil with HP above 0, capped at
                            // hpmx: TRAP_GOOD_LV1 30 with hpmx 200 adds 60.
                            int hp = (int)(dv.hpmx * heal_per);
                            dv.hp += hp;
                            if (dv.hpmx < dv.hp) {
                                dv.hp = dv.hpmx;
                            }
                        }
                    }
                    Http.Dungeon.SCParty party = model.MainParty;
                    // ハートエフェクトの用意
                    View.EffectType[] effs = new View.EffectType[4];
                    for (int i = 0; i < party.devils.Length; i++) {
                        if (party.devils[i] != 0) {
                            effs[i] = View.EffectType.EffectHeal;
                        }
                    }
                    // メインパーティーがあるならパーティーを回復してハートエフェクトを出す
                    view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode, effs);
                    break;

                case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_CHANGE_DROP:
                    result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_bad_lv1");
                    break;
                case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_FAILURE_DAMAGE:
                    switch (info.res_lv) {
                        case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_FAILURE_LV2:
                            result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_bad_lv2");
                            break;
                        case Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_FAILURE_LV3:
                            result_str = TALVORA.Text.Manager.GetText("dungeon_trap_result_bad_lv3");
                            break;
                    }

                    foreach (Http.Devil.SCDevil dv in model.floorCtx.devils) {
                        // Damage takes hp_dmg_per percent of hpmx from every devil but leaves at
                        // least 1 HP: 25 percent of 200 takes 50, and a devil at 40 HP drops to 1.
                        int hp = (int)(dv.hpmx * (info.hp_dmg_per / 100f));
                        dv.hp -= hp;
                        if (dv.hp <= 0) {
                            dv.hp = 1; // 事故りたくないので死なないようにしておく
                        }
                        view.RefreshParty(model.MainParty, model.floorCtx.devils, model.MoveMode);
                    }
                    StartCoroutine(camCtrl.DamageEffect());

                    break;
            }

            yield return view.TrapEffectText(result_str);
        }

        /// <summary>
        /// The first info after none shows the alert, then the timer; later infos only update the
        /// timer. The field is always replaced, so a null clears it and the next info alerts again.
        /// </summary>
        public void SetTrapInfo(SCNewTrapInfo info) {
            if (info != null) {
                if (newTrapInfo == null) {
                    StartCoroutine(WaitTrapAlert(info));
                } else {
                    UpdateTrapInfo(info);
                }
            }
            newTrapInfo = info;
        }

        /// <summary>
        /// Shows the alert only when the description is not empty. It stops auto-move, plays the
        /// new-trap tutorial once if pending, waits for the alert to close, then creates or updates
        /// the timer.
        /// </summary>
        private IEnumerator WaitTrapAlert(SCNewTrapInfo info) {
            if (!string.IsNullOrEmpty(info.desc)) {
                SetAutoMove(false);

                TrapAlertView view = TrapAlertView.Create(info.desc, "dungeon");
                bool done = false;
                view.onClose = () => {
                    done = true;
                };

                if (Common.Context.IsInGameTutorialList(Model.TUTORIAL_TRAP_NEW_START)) {
                    yield return TutorialProc(Model.TUTORIAL_TRAP_NEW_START);
                }

                while (!done) {
                    yield return null;
                }
            }

            UpdateTrapInfo(info);
        }

        /// <summary>
        /// Creates the timer view once and updates it afterwards. On close it sends a Walk update
        /// at once when the UI accepts input; otherwise it sets steps to -1 so the next MoveProc
        /// step syncs, since -1 + 1 = 0.
        /// </summary>
        private void UpdateTrapInfo(SCNewTrapInfo info) {
            if (trapTimerView != null) {
                trapTimerView.UpdateInfo(info);
            } else {
                trapTimerView = TrapTimerView.Create(info, "dungeon");
                trapTimerView.onClose = () => {
                    if (this.view.ui_enable) {
                        int pos = stage.GetMapPosInt(pos_x, pos_y);
                        StartCoroutine(scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback, (res) => {
                            model.setDpRecoverSetting(res);
                        }));
                    } else {
                        steps = -1; // Searchをトリガーに通信する
                    }

                    trapTimerView = null;
                };
            }
        }

        /// <summary>
        /// Ignored while a result view is open. A running timer is closed after its handler is
        /// removed, so its close does not sync as well. The effect plays as good only for the
        /// SUCCESS_NEW type, and the result view's close syncs the same way the timer's does.
        /// </summary>
        public void SetTrapEffect(SCNewTrapEffect info) {
            if (info != null) {
                if (trapResultView != null) {
                    return;
                }
                if (trapTimerView) {
                    trapTimerView.onClose = null;
                    trapTimerView.Close();
                    trapTimerView = null;
                }
                StartCoroutine(TrapMiniGame.ResultEffect(info.type == Peltevex.Server.Define.Game.GATE_SOCIAL_TRAP_RESULT_TYPE_SUCCESS_NEW, view.gameObject));

                trapResultView = view.CreateTrapEffect(info);
                trapResultView.onClose = () => {
                    if (this.view.ui_enable) {
                        int pos = stage.GetMapPosInt(pos_x, pos_y);
                        StartCoroutine(scene.FloorUpdate(pos, (int)dir, model.getActionPoint(), Connect.DungeonEventType.Walk, dungeonErrorCallback, (res) => {
                            model.setDpRecoverSetting(res);
                        }));
                    } else {
                        steps = -1; // Searchをトリガーに通信する
                    }

                    trapResultView = null;
                };
            }
        }

        /// <summary>
        /// Redraws the action point display from the Model's current and maximum values.
        /// </summary>
        public void SetActionPoint() {
            view.SetActionPoint(model.getActionPoint(), model.getActionPointMax());
        }
    }
}
