/*
 * Drives the battle analyze panel, which shows an enemy's level, name and race plus one resistance
 * icon per attribute bit. Listeners registered in Awake open or close the panel, change the
 * target, start refreshes and set icon blinking. A refresh is a chain of processes on
 * processManager_, stepped each frame by Update. ProcessAnalyze compares the devil's current
 * analyze and fake masks with cached ones and redraws the icons. It then queues an optional panel
 * entry, per-icon found or fake effects, and a final step that reapplies blinking and clears
 * IsAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common.Animation;
using Peltevex.Game.Battle;
using Peltevex.Sys;
using Peltevex.Sys.UI;

using Peltevex.Scenes.Battle.UI;

namespace Peltevex.Scenes.Battle.UI.Analyze
{

    public class View : MonoBehaviour
    {
        private enum AnimationEventID
        {
            EntryFinish,
            OutFinish
        }

        private enum State
        {
            Open,
            Close
        }

        private enum RefreshModeState
        {
            Analyze,
            Open,
            TextChange
        }

        [SerializeField] private Animator baseAnimator_;

        /// <summary>
        /// 表示用アイコンの一覧
        /// </summary>
        [SerializeField] private IconInfo[] iconInfo_;

        [SerializeField] private Text levelText_;

        [SerializeField] private Text levelValueText_;

        [SerializeField] private Text raceText_;

        [SerializeField] private Text nameText_;

        /// <summary>
        /// 解析時の色
        /// </summary>
        [SerializeField] private Color analyzeTxtColor_ = Color.white;
        /// <summary>
        /// 偽装された解析時の色
        /// </summary>
        [SerializeField] private Color analyzeFakeTxtColor_ = Color.red;

        /// <summary>
        /// 演出終了遅延時間
        /// </summary>
        [SerializeField] private float finishDelayTime_;

        /// <summary>
        /// チュートリアル用タグ付け：センター
        /// </summary>
        [SerializeField] private GameObject centerObject_;

        /// <summary>
        /// チュートリアル用タグ付け：詳細
        /// </summary>
        [SerializeField] private GameObject analyze01Object_;

        /// <summary>
        /// アニメーションイベント受信
        /// </summary>
        [SerializeField] private EventReceiver animationReceiver_;

        /// <summary>
        /// アイコン属性、状態
        /// </summary>
        private Dictionary<int, ModelDevil.AttrResist> attrResistArray_ = null;

        /// <summary>
        /// Runs the refresh process chain; it is created in Awake and stepped in Update.
        /// </summary>
        private ProcessManager processManager_;

        private State state_ = State.Close;
        /// <summary>
        /// Index of the devil the panel shows, or -1 for none. The EventAnalyzeTarget listener both
        /// sets this value and reports it back.
        /// </summary>
        private int targetModelIndex_ = -1;

        private const string PrefabName = "battle_devil_analyze";

        /// <summary>
        /// Last analyze mask shown for each devil ID; when several group members share an ID, the
        /// first member's mask is kept.
        /// </summary>
        private Dictionary<int, int> knownAttrDict_;

        /// <summary>
        /// Last fake-analyze mask shown for each devil Uniq; update chains compare against it to
        /// find slots whose fake bit was just cleared.
        /// </summary>
        private Dictionary<long, int> fakeAttrDict_;

        /// <summary>
        /// Mask last passed to SetBlink; it is applied again when a refresh chain finishes.
        /// </summary>
        private int blinkAttr_ = 0;

        private bool isAnimation_ = false;

        private bool isShow_; // モデルの有無
        private bool isActive_; // 解析中
        private bool isForceOpen_; // 強制表示

        /// <summary>
        /// False after a new enemy group is set, which forces the next refresh to rebuild every
        /// icon without effects.
        /// </summary>
        private bool isInit_;

        /// <summary>
        /// Callbacks waiting for the entry animation's EntryFinish event. A new entry wraps the
        /// earlier ones, so every earlier caller is still called.
        /// </summary>
        private System.Action pendingEntryFinish_;

        public View()
        {
            knownAttrDict_ = new Dictionary<int, int>();
            fakeAttrDict_ = new Dictionary<long, int>();
        }

        public bool IsAnimation { get { return isAnimation_; } }
        public int TargetModelIndex { get { return targetModelIndex_; } }

        public static View Create(Transform root)
        {
            View ret = Manager.Create<View>(ResourcePath.createUI(PrefabName), root, "battle", null, TALVORA.uGUI.Layer.UI, false);
            ret.Setup();
            return ret;
        }

        public bool IsClose() {
            return state_ == State.Close;
        }

        // 悪魔選択変更時処理
        public void SetModelDevil(ModelGroup enemyGroup)
        {
            // Clears the target and both mask caches before refilling them from the group.
            // Repeated IDs are skipped, but every Uniq must be distinct, because Dictionary.Add
            // throws on a repeated key.
            targetModelIndex_ = -1;
            knownAttrDict_.Clear();
            fakeAttrDict_.Clear();

            for (int i = 0, count = enemyGroup.Length; i < count; i++)
            {
                var d = enemyGroup[i];
                if (knownAttrDict_.ContainsKey(d.ID))
                {
                    continue;
                }
                knownAttrDict_.Add(d.ID, d.AnalyzeAttr);
            }

            foreach (ModelDevil d in enemyGroup)
            {
                fakeAttrDict_.Add(d.Uniq, d.FakeAnalyze);
            }

            // Makes the next doRefresh rebuild the icons from scratch.
            isInit_ = false;
        }

        /// <summary>
        /// Refreshes the icons for devil and opens the panel on it. finishFunc runs at once when no
        /// entry animation is needed; otherwise it runs at the entry animation's EntryFinish event.
        /// </summary>
        public void Open(ModelDevil devil, System.Action finishFunc = null)
        {
            doOpen(devil, finishFunc, true);
        }

        /// <summary>
        /// ProecssUIEntry passes isRefresh false, so opening from inside a chain does not replace
        /// that chain with a new ProcessAnalyze.
        /// </summary>
        private void doOpen(ModelDevil devil, System.Action finishFunc, bool isRefresh) {
            System.Action callFinish = () => {
                if (finishFunc != null) {
                    finishFunc();
                }
            };

            if (devil != null)
            {
                // Already open on this devil, so there is nothing to animate and the callback runs
                // at once.
                if (targetModelIndex_ == devil.Index && state_ == State.Open)
                {
                    callFinish();
                    return;
                }
            }
            else
            {
                // A null devil with no target also finishes at once. With a target, a null devil
                // can still reopen a closed panel on the current target.
                if (targetModelIndex_ == -1)
                {
                    callFinish();
                    return;
                }
            }

            bool isTargetChange = false;
            if (devil != null)
            {
                isTargetChange = (targetModelIndex_ != devil.Index);
                if (isRefresh)
                {
                    // doRefresh reads targetModelIndex_ before it is updated below, so a new
                    // target always takes the full rebuild path.
                    doRefresh(devil, false);
                }
                targetModelIndex_ = devil.Index;
            }

            if (state_ == State.Close || isTargetChange)
            {
                // Clearing a leftover out trigger stops a close requested just before from
                // overriding this entry.
                baseAnimator_.ResetTrigger("out");
                baseAnimator_.SetTrigger("entry");
                state_ = State.Open;

                // The previous pending callback is wrapped, not replaced, so callers of an
                // interrupted entry are still called when this entry ends.
                System.Action prevFinish = pendingEntryFinish_;
                pendingEntryFinish_ = () => {
                    if (prevFinish != null) {
                        prevFinish();
                    }
                    callFinish();
                };

                // On EntryFinish, runs every queued callback once and empties the queue.
                animationReceiver_.onEvent = (id) =>
                {
                    if (id == (int)AnimationEventID.EntryFinish)
                    {
                        System.Action pending = pendingEntryFinish_;
                        pendingEntryFinish_ = null;
                        if (pending != null)
                        {
                            pending();
                        }
                    }
                };
            }
            else
            {
                callFinish();
            }
        }

        /// <summary>
        /// Ignored while ProecssUIEntry holds the panel open. The out trigger is used only from the
        /// stay state; any other state gets the wait trigger instead.
        /// </summary>
        public void Close()
        {
            if (isForceOpen_) return;

            if (state_ == State.Close) return;

            baseAnimator_.ResetTrigger("entry");

            if (baseAnimator_.GetCurrentAnimatorStateInfo(0).IsName("battle_devil_analyze_stay"))
            {
                baseAnimator_.SetTrigger("out");
            }
            else
            {
                baseAnimator_.SetTrigger("wait");
            }

            state_ = State.Close;

            // Replacing the handler means a late EntryFinish no longer runs pendingEntryFinish_.
            // Those callbacks stay queued until a later entry finishes.
            animationReceiver_.onEvent = (id) =>
            {
                if (id == (int)AnimationEventID.OutFinish)
                {
                }
            };
        }

        /// <summary>
        /// isOpen true lets ProcessAnalyze reopen the panel when the shown target is not this
        /// devil.
        /// </summary>
        public void Refresh(ModelDevil devil)
        {
            doRefresh(devil, true);
        }

        private void doRefresh(ModelDevil devil, bool isOpen)
        {
            GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

            var attrList = devil.GetAttrResist();

            // Starts a new ProcessAnalyze in place of any running chain. With isUpdate false it
            // redraws every icon without effects; with true it plays effects for changed slots.
            // attrResistArray_ is captured here, and AnalyzeIconRefresh reads it.
            Action<bool> setAttrTable = (isUpdate) => {
                isAnimation_ = true;
                attrResistArray_ = devil.GetAttrResist();

                processManager_.AllRemove();

                ProcessAnalyze process = new ProcessAnalyze();
                process.Instance = this;
                process.Setup(devil, isUpdate, isOpen);
                processManager_.Attach(process);
            };

            // A full rebuild happens when nothing is cached, the target changed, or a new group
            // was set. Later refreshes start a chain only when something differs.
            if (attrResistArray_ == null || targetModelIndex_ != devil.Index || !isInit_)
            {
                setAttrTable(false);
                isInit_ = true;
                return;
            }

            // Both caches must already hold this devil, so SetModelDevil has to run first; the
            // dictionary indexers throw otherwise.
            int oldAnalyzeAttr = knownAttrDict_[devil.ID];
            int oldFakeAlz = fakeAttrDict_[devil.Uniq];

            // Starts one update chain at the first difference found: a changed fake mask (only in
            // fake mode), a changed resistance for an attribute, or a changed analyze mask. With
            // no difference, or an empty attrList, nothing runs.
            foreach (var attr in attrList)
            {
                var resist = attrResistArray_[attr.Key];

                if (manager.IsAlzFakeMode)
                {
                    if (devil.FakeAnalyze != oldFakeAlz)
                    {
                        setAttrTable(true);
                        break;
                    }
                }

                if (resist.Resist != attr.Value.Resist)
                {
                    setAttrTable(true);
                    break;
                }

                if (devil.AnalyzeAttr != oldAnalyzeAttr)
                {
                    setAttrTable(true);
                    break;
                }
            }
        }

        /// <summary>
        /// Waits delay seconds in a coroutine on this view, then runs action; used to hold the
        /// panel briefly after the icon effects end.
        /// </summary>
        private IEnumerator Delay(float delay, System.Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        /// <summary>
        /// Clearing attrResistArray_ makes the next refresh rebuild all icons without effects.
        /// </summary>
        public void Reset()
        {
            isActive_ = true;
            attrResistArray_ = null;
        }

        public void Clear()
        {
            attrResistArray_ = null;
        }

        /// <summary>
        /// The mask is stored even when there are no icons, so the end of a refresh chain can apply
        /// it again.
        /// </summary>
        public void SetBlink(int attr)
        {
            blinkAttr_ = attr;

            if (iconInfo_ == null)
            {
                return;
            }

            foreach (var item in iconInfo_)
            {
                item.SetBlink(attr);
            }
        }

        private void StopBlink()
        {
            blinkAttr_ = 0;

            if (iconInfo_ == null)
            {
                return;
            }

            foreach (var item in iconInfo_)
            {
                item.Stop();
            }
        }

        public void showDetail(bool val) {
            
        }

        public void SetTutorialCenterTag(string tag = "Untagged") {
            centerObject_.tag = tag;
        }
        public void SetTutorialAnalyze01Tag(string tag = "Untagged") {
            analyze01Object_.tag = tag;
        }

        /// <summary>
        /// Handles a devil that is not the shown target; nothing is redrawn. For each slot that was
        /// known before and whose attribute is passive, a cleared fake bit is reported as a battle
        /// info message. Both caches are then updated, so a later refresh of this devil sees no
        /// change.
        /// </summary>
        public void UpdateAnalyze(ModelDevil devil) {
            
            int oldAnalyzeAttr = knownAttrDict_[devil.ID];
            int oldFakeAlz = fakeAttrDict_[devil.Uniq];
            var attrList = devil.GetAttrResist();

            int index = 0;
            // The slot index and the attribute bit advance together: slot 0 is bit 1, slot 1 is
            // bit 2, slot 2 is bit 4, matching SetAttr in Awake.
            for (int attrFlag = 1; index < iconInfo_.Length; index++, attrFlag <<= 1) { // 属性フラグ

                if (!BattleCommon.Flag.IsExist(oldAnalyzeAttr, attrFlag)) {
                    continue;
                }

                var attrInfo = attrList[attrFlag];

                if (!attrInfo.IsPsv) {
                    continue;
                }

                if (BattleCommon.Flag.IsExist(oldFakeAlz, attrFlag) && !BattleCommon.Flag.IsExist(devil.FakeAnalyze, attrFlag) )
                {
                    string text = TALVORA.Text.Manager.GetText(
                        "battle_analyze_overwrite",
                        new object[] { 
                            devil.Name,
                            Const.Text.AttrFlag(attrFlag),
                            Const.Text.Resist(attrInfo.Resist)
                        }
                    );
                    BattleCommon.Singleton<GameManager>.Instance.Ev.Info(text);
                }
            }

            knownAttrDict_[devil.ID] = devil.AnalyzeAttr;
            fakeAttrDict_[devil.Uniq] = devil.FakeAnalyze;
        }

        private void Setup()
        {

            if (levelText_ != null)
            {
                levelText_.text = TALVORA.Text.Manager.GetText("battle_lv_prefix");
            }

            animationReceiver_.onEvent = (id) =>
            {
                if (id == (int)AnimationEventID.EntryFinish)
                {
                }

                if (id == (int)AnimationEventID.OutFinish)
                {
                }
            };

        }

        /// <summary>
        /// A queued icon effect. Attr holds the slot index, not the attribute bit, and the subclass
        /// decides whether it is a found or a fake effect.
        /// </summary>
        private class ResistItemInfo
        {
            public IconInfo IconInfo { get; set; }
            public int Attr { get; set; }
        }

        private class ResistItemOpen : ResistItemInfo
        {
        }

        private class ResistItemFake : ResistItemInfo
        {
        }

        /// <summary>
        /// First step of a refresh chain. It does all its work in OnInitialize and kills itself, so
        /// its successor is attached on the next manager update.
        /// </summary>
        private class ProcessAnalyze : ProcessSub<View>
        {
            private ModelDevil devil_;
            private bool isUpdate_;
            private bool isOpen_;
            private bool isFake_;

            public void Setup(
                ModelDevil devil, 
                bool isUpdate,
                bool isOpen
            ) {
                GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

                devil_ = devil;
                isUpdate_ = isUpdate;
                isOpen_ = isOpen;
                // Fake mode is read once here; later changes do not affect this chain.
                isFake_ = manager.IsAlzFakeMode;
            }

            public override void OnInitialize()
            {
                List<ResistItemInfo> iconList = new List<ResistItemInfo>();
                int newAnalyzeAttr = devil_.AnalyzeAttr;
                int newFakeAlz = devil_.FakeAnalyze;

                int oldFakeAlz = Instance.fakeAttrDict_[devil_.Uniq];
                int oldAnalyzeAttr = Instance.knownAttrDict_[devil_.ID];

                // The caches are updated before the loop, so a refresh started during this chain
                // compares against the new masks.
                Instance.knownAttrDict_[devil_.ID] = devil_.AnalyzeAttr;
                Instance.fakeAttrDict_[devil_.Uniq] = devil_.FakeAnalyze;
                int index = 0;
                for (int ii = 1; index < Instance.iconInfo_.Length; index++, ii <<= 1)
                {
                    // Update path: the slot is redrawn from the old masks. A found effect is
                    // queued if its analyze bit is newly set; otherwise a fake effect is queued if
                    // fake mode is on and its fake bit was cleared. Example: old analyze 0b0010
                    // and new 0b0110 queue slot 2 (bit 4) as found.
                    if (isUpdate_)
                    {
                        Instance.AnalyzeIconRefresh(index, oldAnalyzeAttr, oldFakeAlz, ii, devil_);
                        bool flagExistNewAnalyze = (ii & newAnalyzeAttr) == ii;
                        if (flagExistNewAnalyze)
                        {//オープン演出判定

                            bool flagExistAnalyzeNew = ((ii & newAnalyzeAttr) != (ii & oldAnalyzeAttr));
                            if (flagExistAnalyzeNew)
                            {//オープン演出対象
                                iconList.Add(new ResistItemOpen()
                                {
                                    IconInfo = Instance.iconInfo_[index],
                                    Attr = index
                                });
                                continue;
                            }
                        }

                        if (isFake_ && 
                            BattleCommon.Flag.IsExist(oldFakeAlz, ii) && 
                            !BattleCommon.Flag.IsExist(newFakeAlz, ii) 
                        ) {//偽装演出判定
                            
                            iconList.Add(new ResistItemFake() {
                                IconInfo = Instance.iconInfo_[index],
                                Attr = index
                            });
                           
                        }
                    }
                    else
                    {
                        // Full rebuild: every slot is drawn from the new masks with no effects.
                        Instance.AnalyzeIconRefresh(index, newAnalyzeAttr, newFakeAlz, ii, devil_);
                    }
                }

                Instance.levelValueText_.text = devil_.Level.ToString();
                Instance.nameText_.text = devil_.Name;
                Instance.raceText_.text = devil_.TribeName;

                // With queued effects, the chain is an entry (only when the panel is closed)
                // followed by ProcessIconOpen. Otherwise it is ProcessRefreshFinish, with an entry
                // first when called from Refresh for a devil other than the shown target.
                if (iconList.Count != 0)
                {
                    ProcessSub<View> first = null;
                    if (Instance.state_ == State.Close)
                    {
                        ProecssUIEntry entry = new ProecssUIEntry();
                        entry.Instance = Instance;
                        entry.Setup(devil_);
                        first = entry;
                    }

                    //アイコンエフェクト処理
                    ProcessIconOpen iconOpen = new ProcessIconOpen();
                    iconOpen.Instance = Instance;
                    iconOpen.Setup(iconList, devil_.AnalyzeAttr, devil_.FakeAnalyze,devil_);

                    if (first != null)
                    {
                        first.Next(iconOpen);
                    }
                    else
                    {
                        first = iconOpen;
                    }

                    Next(first);
                }
                else
                {
                    ProcessRefreshFinish finish = new ProcessRefreshFinish();
                    finish.Instance = Instance;

                    if (isOpen_ && Instance.targetModelIndex_ != devil_.Index)
                    {
                        //表示がズレていると開け直す
                        ProecssUIEntry entry = new ProecssUIEntry();
                        entry.Instance = Instance;
                        entry.Setup(devil_);

                        entry.Next(finish);
                        Next(entry);
                    }
                    else
                    {
                        Next(finish);
                    }

                }
                Kill();
            }
        }

        /// <summary>
        /// Marks the model as shown and analysis as active, blocks Close through isForceOpen_, and
        /// opens the panel without starting another refresh. It ends only when doOpen's callback
        /// runs, either at once or at EntryFinish.
        /// </summary>
        private class ProecssUIEntry : ProcessSub<View>
        {
            public void Setup(ModelDevil devil)
            {
                Instance.isShow_ = Instance.isActive_ = true;
                Instance.isForceOpen_ = true;
                Instance.doOpen(devil, () => {
                    Instance.isForceOpen_ = false;
                    Kill();
                }, false);
            }
        }

        /// <summary>
        /// Starts one ProcessIconOpenSingle per queued slot on its own ProcessManager, all together
        /// and with one sound. Once all of them have ended, it waits finishDelayTime_ seconds and
        /// then hands over to ProcessRefreshFinish.
        /// </summary>
        private class ProcessIconOpen : ProcessSub<View>
        {
            private ModelDevil devil_;
            private List<ResistItemInfo> iconViewList_ = new List<ResistItemInfo>();
            private ProcessManager localManager_ = new ProcessManager();
            private int newAnalyzeAttr_;
            private int newFakeAlz_;
            private bool isDelay;

            public void Setup(List<ResistItemInfo> iconViewList, int newAnalyzeAttr,int newFakeAlz, ModelDevil devil)
            {
                iconViewList_ = iconViewList;
                newAnalyzeAttr_ = newAnalyzeAttr;
                newFakeAlz_ = newFakeAlz;
                devil_ = devil;
            }

            public override void OnInitialize()
            {
                GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

                foreach (var item in iconViewList_)
                {
                    bool isFake = item is ResistItemFake;
                    ProcessIconOpenSingle open = new ProcessIconOpenSingle(
                        item.IconInfo, item.Attr, newAnalyzeAttr_, newFakeAlz_, devil_, isFake
                    );

                    open.Instance = Instance;
                    localManager_.Attach(open);
                }

                manager.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_DVL_ANALYZE_OPEN);
            }

            public override void OnUpdate()
            {
                // isDelay stops further stepping while the delay coroutine is pending, so the
                // finish step is queued only once.
                if (isDelay)
                {
                    return;
                }
                localManager_.Update();

                if (localManager_.IsEmpty())
                {
                    isDelay = true;
                    Instance.StartCoroutine(Instance.Delay(
                        Instance.finishDelayTime_,
                        () => {
                            ProcessRefreshFinish finish = new ProcessRefreshFinish();
                            finish.Instance = Instance;
                            Next(finish);
                            Kill();
                        }
                    ));
                }
            }

            /// <summary>
            /// Plays the found or fake effect on one slot. When the effect reports finish, through
            /// the animation or IconEffBase's fallback coroutine, it redraws the slot from the new
            /// masks and ends.
            /// </summary>
            private class ProcessIconOpenSingle : ProcessSub<View>
            {
                private int index_;

                private IconInfo itemView_;
                private ModelDevil devil_;
                private int newAnalyzeAttr_;
                private int newFakeAlz_;
                private bool isFake_;

                public ProcessIconOpenSingle(
                    IconInfo itemView,
                    int index,
                    int newAnalyzeAttr,
                    int newFakeAlz,
                    ModelDevil devil,
                    bool isFake
                ) {
                    index_ = index;
                    newAnalyzeAttr_ = newAnalyzeAttr;
                    newFakeAlz_ = newFakeAlz;
                    itemView_ = itemView;
                    devil_ = devil;
                    isFake_ = isFake;
                }

                public override void OnInitialize()
                {
                    if (isFake_)
                    {
                        Dictionary<int, ModelDevil.AttrResist> attrList = devil_.GetAttrResist();
                        Resistance resist = attrList[itemView_.Attr].Resist;

                        // A cleared fake bit is announced only when the resistance is not None.
                        if (resist != Resistance.None)
                        {
                            string text = TALVORA.Text.Manager.GetText(
                                "battle_analyze_overwrite",
                                new object[] { 
                                        devil_.Name,
                                        Const.Text.AttrFlag(itemView_.Attr),
                                        Const.Text.Resist(resist)
                                    }
                            );
                            BattleCommon.Singleton<GameManager>.Instance.Ev.Info(text);
                        }

                        itemView_.PlayFake(() =>
                        {
                            Instance.AnalyzeIconRefresh(index_, newAnalyzeAttr_, newFakeAlz_, itemView_.Attr, devil_);
                            Kill();
                        });
                    }
                    else
                    {

                        itemView_.PlayFound(() =>
                        {
                            Instance.AnalyzeIconRefresh(index_, newAnalyzeAttr_, newFakeAlz_, itemView_.Attr, devil_);
                            Kill();
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Last step of every chain: applies the stored blink mask again and clears IsAnimation.
        /// </summary>
        private class ProcessRefreshFinish : ProcessSub<View>
        {
            public override void OnInitialize()
            {
                int blinkAttr = Instance.blinkAttr_;
                Instance.SetBlink(blinkAttr);
                Instance.isAnimation_ = false;

                Kill();
            }
        }

        /// <summary>
        /// Redraws one slot from the given masks, and returns at once if attrType is not the slot's
        /// own bit. In fake mode, a slot that is both known and flagged fake shows OrgResist
        /// instead of Resist. attrResistArray_ must contain attrType.
        /// </summary>
        private void AnalyzeIconRefresh(int index, int analyze, int fakeAnalyze, int attrType, ModelDevil devil)
        {
            if (iconInfo_[index].Attr != attrType)
            {
                return;
            }

            GameManager manager = BattleCommon.Singleton<GameManager>.Instance;

            bool isKnown = ((attrType & analyze) == attrType);
            bool isFake = BattleCommon.Flag.IsExist(fakeAnalyze, attrType);

            var attrInfo = attrResistArray_[attrType];
            var attrReisist = attrInfo.Resist;

            if (manager.IsAlzFakeMode && isFake && isKnown)
            {
                attrReisist = attrInfo.OrgResist;
            }

            iconInfo_[index].Setup(attrType, isKnown, attrReisist);

            // Known passive slots whose fake bit is clear get analyzeFakeTxtColor_; all other
            // slots get analyzeTxtColor_.
            Action<string> setTextFunc = (keyText) => {
                iconInfo_[index].AttrText.text = TALVORA.Text.Manager.GetText( keyText );

                if (isKnown && attrInfo.IsPsv && !isFake) {
                    iconInfo_[index].AttrText.color = analyzeFakeTxtColor_;
                } else {
                    iconInfo_[index].AttrText.color = analyzeTxtColor_;
                }
            };

            // Any resistance without its own case, None included, shows the none text.
            Action<Resistance> textChange = (r) => {
                switch(r) {
                    case Resistance.Weak:
                        setTextFunc("devil_resist_weak");
                        break;
                    case Resistance.Strong:
                        setTextFunc("devil_resist_strong");
                        break;
                    case Resistance.Void:
                        setTextFunc("devil_resist_void");
                        break;
                    case Resistance.Repel:
                        setTextFunc("devil_resist_repel");
                        break;
                    case Resistance.Drain:
                        setTextFunc("devil_resist_drain");
                        break;
                    default:
                        setTextFunc("devil_resist_none");
                        break;
                }
            };

            if (isKnown) {
                textChange(attrReisist);
            } else {
                setTextFunc("devil_resist_unknown");
            }
        }

        /// <summary>
        /// Gives each slot one bit by position (1, 2, 4, ...) before creating its effects, then
        /// registers this view's listeners for the analyze battle events.
        /// </summary>
        private void Awake()
        {
            processManager_ = new ProcessManager();

            int attrFlag = 1;
            for (int i = 0, count = iconInfo_.Length; i < count; i++, attrFlag <<= 1)
            {
                iconInfo_[i].SetAttr(attrFlag);
                iconInfo_[i].Initialize();
            }

            // The panel opens only while the model is shown and analysis is active; any other
            // combination closes it.
            Action<ModelDevil> showFunc = (model) => {
                if (isShow_ && isActive_) {
                    Open(model);
                } else {
                    Close();
                }
            };

            BattleCommon.Singleton<EventManager>.Instance.AddListener<EventAnalyzeShow>(
                this,
                (instance) => {
                    isShow_ = instance.isShow;
                    showFunc(instance.model);
                }
            );
            BattleCommon.Singleton<EventManager>.Instance.AddListener<EventAnalyzeActive>(
                this,
                (instance) => {
                    isActive_ = instance.isActive;
                    showFunc(instance.model);
                }
            );

            BattleCommon.Singleton<EventManager>.Instance.AddListener<EventAnalyzeBlink>(
                this,
                (instance) =>
                {
                    // attr -1 stops all blinking; any other value is a bit mask that each slot
                    // matches against its own Attr.
                    isAnimation_ = false;

                    if (instance.attr == -1)
                    {
                        StopBlink();
                    }
                    else
                    {
                        SetBlink(instance.attr);
                    }
                }
            );
            BattleCommon.Singleton<EventManager>.Instance.AddListener<EventAnalyzeRefresh>(
                this,
                (instance) =>
                {
                    if (instance.isReset)
                    {
                        Reset();
                    }
                    else if (instance.model != null)
                    {
                        // A refresh for a devil other than the shown target only updates the
                        // caches and messages through UpdateAnalyze.
                        if (instance.model.Index != targetModelIndex_)
                        {
                            UpdateAnalyze(instance.model);
                            return;
                        }

                        Refresh(instance.model);
                        targetModelIndex_ = instance.model.Index;
                    }
                }
            );

            BattleCommon.Singleton<EventManager>.Instance.AddListener<EventAnalyzeTarget>(
                this, 
                (instance) => {
                    // -1 acts as a query: the current target is written back into the event for
                    // the sender to read.
                    if(instance.targetIndex != -1){
                        targetModelIndex_ = instance.targetIndex;
                    }
                    instance.targetIndex = targetModelIndex_;
                }
            );
        }

        private void Update()
        {
            processManager_.Update();
        }

        private void OnDisable()
        {
            // Any running chain is dropped on disable, so IsAnimation is cleared here instead of
            // by ProcessRefreshFinish.
            isAnimation_ = false;
            processManager_.AllRemove();
        }

        private void OnDestroy()
        {
            processManager_.AllRemove();

            foreach (var item in iconInfo_)
            {
                item.Clear();
            }
            iconInfo_ = null;

            EventManager.SafeAllRemove(this);
        }

        public void OnAnimationEvent(int id)
        {
        }
    }
};
