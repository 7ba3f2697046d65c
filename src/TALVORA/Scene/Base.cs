/*
 * Base class that gives each scene its lifecycle, argument passing, load progress and named
 * coroutines. The public On* methods set state, call the matching virtual hook and then raise
 * onChangeState; the Wait and forwarding variants only call their hook. Arguments and results from
 * another scene reach subclass methods by reflection, chosen by the runtime type of the value.
 * Ready is true only when every registered progress entry is done and every coroutine started
 * through a startCoroutineWaitBefore* method has finished. UpdateCoroutine must be called each
 * frame for any named coroutine to advance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace TALVORA.Scene {
    public class Base {
        /// <summary>
        /// シーン状態
        /// </summary>
        public enum State {
            None,
            Init,       // 初回のシーン初期化！
            Start,      // 初回のシーン駆動開始！
            Play,
            Stop,       // 遷移用停止
            PrepareEnd,
            End,
            Destroy,    // シーン破棄
        }

        public SceneID sceneId;
        /// <summary>
        /// Set by SendArgument to the scene that sent the argument.
        /// </summary>
        public SceneID prevSceneId;
        public Attribute attr;
        public bool enableBack;
        public Transform parentTransform;
        /// <summary>
        /// The On* methods assign this before calling their hook, so a hook already sees its own
        /// state; the checks in the startCoroutineWaitBefore* methods rely on that.
        /// </summary>
        public State state;

        /// シーンステートハンドラ
        public Action<State> onChangeState;

        /// コルーチン管理
        public Dictionary<string, IEnumerator> coroutine = new Dictionary<string, IEnumerator>();

        /// コルーチン遅延管理
        public Dictionary<string, IEnumerator> coroutineWait = new Dictionary<string, IEnumerator>();

        /// ステート待ちコルーチン登録
        public Dictionary<string, bool> coroutineWaitBeforeState = new Dictionary<string, bool>();

        /// 進捗管理
        private Progress[] progress = new Progress[0];

        /// シーン名
        public string sceneName {
            // Needs sceneId and its type to be set; the name field is not used here.
            get { return this.sceneId.type.FullName; }
        }

        /// <summary>
        /// 初期化完了判定
        /// </summary>
        public bool Ready {
            get {
                // With no progress entries and no gating coroutines, the scene counts as ready.
                for (uint i = 0; i < this.progress.Length; ++i) {
                    if (!this.progress[i].done) {
                        return false;
                    }
                }
                // A name stays in coroutineWaitBeforeState while its coroutine runs or waits, and
                // is removed when the coroutine ends or is stopped.
                if (this.coroutineWaitBeforeState.Count > 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 文字列のハッシュ値を計算
        /// </summary>
        public static uint calcHash(string str) {
            // Each character does hash = hash * 33 + c, since (h << 5) + h equals h * 33, and uint
            // arithmetic wraps mod 2^32 under C#'s default unchecked context. str must not be
            // null; an empty string returns the seed 0x1505 unchanged, and "a" gives 0x1505 * 33 +
            // 97.
            uint call_hash = 0x1505U;
            for (int i = 0; i < str.Length; ++i) {
                call_hash = ((call_hash << 5) + call_hash) + str[i];
            }
            return call_hash;
        }

        public static uint calcHash(uint x) {
            uint call_hash = 0x1505U;
            // Same mixing over the four bytes of x, lowest byte first; for x = 0x0201 the bytes
            // fed in are 0x01, 0x02, 0x00, 0x00, so zero high bytes are still mixed in.
            for (int i = 0; i < 4; ++i) {
                uint b = x & 0xff;
                call_hash = ((call_hash << 5) + call_hash) + b;
                x >>= 8;
            }
            return call_hash;
        }

        /// <summary>
        /// ------------------------------------------------------ virtual ------------------------------------------------------
        /// </summary>

        /// <summary>
        /// シーンが生成した直後に呼ばれる
        /// </summary>
        public virtual void OnCreateScene(string nameSpace, string sceneId, Transform trs) {
        }

        /// <summary>
        /// シーンが生成した直後に呼ばれる
        /// </summary>
        public virtual void OnCreateScene(string nameSpace, Type sceneType, Transform trs) {
        }

        /// <summary>
        /// シーン初期化呼び出し.
        /// </summary>
        public virtual void OnInitScene() {
        }

        /// <summary>
        /// 追加シーンの初期化待ち呼び出し
        /// </summary>
        public virtual void OnInitSceneWait() {
        }

        /// <summary>
        /// シーン切り替え前にシーン破棄前に呼ばれる
        /// </summary>
        public virtual void OnDestroyedPrevScene() {
        }

        /// <summary>
        /// シーン開始.
        /// </summary>
        public virtual void OnStartScene() {
        }

        /// <summary>
        /// 追加シーン開始待ち呼び出し
        /// </summary>
        public virtual void OnStartSceneWait() {
        }

        /// <summary>
        /// シーン制御開始.
        /// </summary>
        public virtual void OnStartControl() {
        }

        /// <summary>
        /// シーン制御終了
        /// </summary>
        public virtual void OnNextScene() {
        }

        /// <summary>
        /// コントロール終了.
        /// </summary>
        public virtual void OnStopControl() {
        }

        /// <summary>
        /// シーン終了準備呼び出し.
        /// </summary>
        public virtual void OnPrepareEndScene(bool isNextAddScene) {
        }

        /// <summary>
        /// 追加シーン終了準備待ち呼び出し
        /// </summary>
        public virtual void OnPrepareEndSceneWait() {
        }

        /// <summary>
        /// シーン終了呼び出し.
        /// </summary>
        public virtual void OnEndScene() {
        }

        /// <summary>
        /// シーン破棄呼び出し.
        /// </summary>
        public virtual void OnDestroyScene() {
        }

        /// <summary>
        /// シーンがバックキーで戻された時に呼ばれる
        /// </summary>
        public virtual void OnBackScene() {
            // The default hands back to Manager.BackSceneResultNothing with a null argument; an
            // override that does not call base replaces that step.
            Manager.BackSceneResultNothing(null);
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public virtual void Update() {
        }

        /// <summary>
        /// 前のシーンから遷移時に渡された引数受け取り 
        /// シーンによって引数の型が無い時
        /// </summary>
        public virtual void ReceiveArgumentNothing(string prevSceneId) {
        }
        /// <summary>
        /// Type-keyed form, reached when the sending SceneID has no name.
        /// </summary>
        public virtual void ReceiveArgumentNothing(Type prevSceneType) {
        }

        #region Dispatch
        /// <summary>
        /// 引数を渡す
        /// </summary>
        public void SendArgument(SceneID prevSceneId, object arg) {
            // A SceneID with a non-empty name is routed by name, otherwise by its type;
            // prevSceneId must not be null.
            this.prevSceneId = prevSceneId;
            if (arg != null) {
                if (string.IsNullOrEmpty(prevSceneId.name)) {
                    DispatchArgument(this, prevSceneId.type, arg);
                } else {
                    DispatchArgument(this, prevSceneId.name, arg);
                }
            } else {
                // With no argument, the public virtual ReceiveArgumentNothing is looked up; since
                // it is declared on this class it is always found, so either the subclass override
                // or the empty default runs.
                if (string.IsNullOrEmpty(prevSceneId.name)) {
                    DispatchArgumentNothing(this, prevSceneId.type);
                } else {
                    DispatchArgumentNothing(this, prevSceneId.name);
                }
            }
        }

        /// <summary>
        /// 名前指定で引数を渡す
        /// </summary>
        private static void DispatchArgument(Base scene, string prevSceneId, object arg) {
            System.Type t = scene.GetType();
            System.Type argType = arg.GetType();
            // Looks for a non-public instance ReceiveArgument(string, T) on the scene's runtime
            // type, where T is the argument's runtime type; an int argument needs
            // ReceiveArgument(string, int). If none matches, the argument is dropped with no
            // error.
            MethodInfo mi = t.GetMethod("ReceiveArgument", BindingFlags.NonPublic | BindingFlags.Instance,
                                        null, new Type[] {typeof(string), argType}, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneId, arg });
            } else {
            }
        }
        /// <summary>
        /// 名前指定で引数を渡す
        /// </summary>
        private static void DispatchArgument(Base scene, Type prevSceneType, object arg) {
            System.Type t = scene.GetType();
            System.Type argType = arg.GetType();
            // Same lookup with a System.Type first parameter, for example ReceiveArgument(Type,
            // string) for a string argument.
            MethodInfo mi = t.GetMethod("ReceiveArgument", BindingFlags.NonPublic | BindingFlags.Instance,
                                        null, new Type[] { typeof(System.Type), argType }, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneType, arg });
            } else {
            }
        }

        /// <summary>
        /// シーン指定で引数を渡す(引数なし)
        /// </summary>
        private static void DispatchArgumentNothing(Base scene, string prevSceneId) {
            System.Type t = scene.GetType();
            MethodInfo mi = t.GetMethod("ReceiveArgumentNothing", BindingFlags.Public | BindingFlags.Instance,
                                        null, new Type[] {typeof(string)}, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneId });
            }
        }
        /// <summary>
        /// シーン指定で引数を渡す(引数なし)
        /// </summary>
        private static void DispatchArgumentNothing(Base scene, Type prevSceneType) {
            System.Type t = scene.GetType();
            MethodInfo mi = t.GetMethod("ReceiveArgumentNothing", BindingFlags.Public | BindingFlags.Instance,
                                        null, new Type[] { typeof(System.Type)  }, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneType });
            }
        }

        /// <summary>
        /// 戻り値を渡す
        /// </summary>
        public void SendResult(SceneID prevSceneId, SceneID resultSceneId, object result) {
            // Routing depends only on prevSceneId.name; in the name form resultSceneId.name is
            // passed even if empty. result must be non-null because its runtime type picks the
            // method.
            if (string.IsNullOrEmpty(prevSceneId.name)) {
                DispatchResult(this, prevSceneId.type, resultSceneId.type, result);
            } else {
                DispatchResult(this, prevSceneId.name, resultSceneId.name, result);
            }
        }

        /// <summary>
        /// 名前指定で戻り値を渡す
        /// </summary>
        private static void DispatchResult(Base scene, string prevSceneId, string resultSceneId, object result) {
            System.Type t = scene.GetType();
            System.Type resultType = result.GetType();
            // Needs a non-public ReceiveResult(string, string, T) for the result's runtime type;
            // otherwise the result is ignored.
            MethodInfo mi = t.GetMethod("ReceiveResult", BindingFlags.NonPublic | BindingFlags.Instance,
                                        null, new Type[] {typeof(string), typeof(string), resultType}, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneId, resultSceneId, result });
            } else {
            }
        }
        /// <summary>
        /// 名前指定で戻り値を渡す
        /// </summary>
        private static void DispatchResult(Base scene, Type prevSceneType, Type resultSceneType, object result) {
            System.Type t = scene.GetType();
            System.Type resultType = result.GetType();
            // Type-keyed counterpart, needing ReceiveResult(Type, Type, T).
            MethodInfo mi = t.GetMethod("ReceiveResult", BindingFlags.NonPublic | BindingFlags.Instance,
                                        null, new Type[] { typeof(System.Type), typeof(System.Type), resultType }, null);
            if (null != mi) {
                mi.Invoke(scene, new object[] { prevSceneType, resultSceneType, result });
            } else {
            }
        }
        #endregion

        /// <summary>
        /// The hook runs before onChangeState, so listeners are told of the state after the
        /// subclass has reacted to it; the other state-setting On* methods follow the same order.
        /// </summary>
        public void OnInit() {
            this.state = State.Init;
            this.OnInitScene();
            if(null != onChangeState) {
                onChangeState(this.state);
            }
        }

        /// <summary>
        /// Does not change state, so code in OnInitSceneWait still sees Init and may call
        /// startCoroutineWaitBeforeStartScene.
        /// </summary>
        public void OnInitWait() {
            this.OnInitSceneWait();
        }

        public void OnDestroyedPrev() {
            this.OnDestroyedPrevScene();
        }

        public void OnStart() {
            this.state = State.Start;
            this.OnStartScene();
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        /// <summary>
        /// Leaves state at Start, which startCoroutineWaitBeforeStartControl requires.
        /// </summary>
        public void OnStartWait() {
            this.OnStartSceneWait();
        }

        public void OnPlay() {
            this.state = State.Play;
            this.OnStartControl();
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        /// <summary>
        /// Forwards only; neither state nor onChangeState is touched.
        /// </summary>
        public void OnNext() {
            this.OnNextScene();
        }

        public void OnStop() {
            this.state = State.Stop;
            this.OnStopControl();
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        public void OnPrepareEnd(bool isNextAddScene) {
            this.state = State.PrepareEnd;
            this.OnPrepareEndScene(isNextAddScene);
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        /// <summary>
        /// State stays PrepareEnd here too, so startCoroutineWaitBeforeEndScene also passes its
        /// check when called from OnPrepareEndSceneWait.
        /// </summary>
        public void OnPrepareEndWait() {
            this.OnPrepareEndSceneWait();
        }

        public void OnEnd() {
            this.state = State.End;
            this.OnEndScene();
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        /// <summary>
        /// Only sets Destroy and notifies; named coroutines and progress entries are not cleared
        /// here.
        /// </summary>
        public void OnDestroy() {
            this.state = State.Destroy;
            this.OnDestroyScene();
            if (null != onChangeState) {
                onChangeState(this.state);
            }
        }

        public void OnBack() {
            this.OnBackScene();
        }
        /// <summary>
        /// 進捗割り込み
        /// </summary>
        public uint addProgress(uint id) {
            // A duplicate id logs an error and keeps the existing entry with its done flag and
            // value; the id is returned either way.
            if (0 <= this.findProgressIndex(id)) {
                Debug.LogErrorFormat("progress id collision: {0}", id);
                return id;
            }

            // The array grows by one per call, and the new slot is initialized in place, which
            // works because Progress is a value type.
            Array.Resize<Progress>(ref this.progress, this.progress.Length + 1);
            this.progress[this.progress.Length - 1].initialize(id);
            return id;
        }

        /// <summary>
        /// 進捗削除
        /// </summary>
        public void removeProgress(uint id) {
            int index = findProgressIndex(id);
            if (index < 0) {
                return;
            }

            // Swap-with-last removal, so order is not kept: removing a from [a, b, c] leaves [c,
            // b].
            progress[index] = progress[progress.Length - 1];
            Array.Resize<Progress>(ref this.progress, progress.Length - 1);
        }

        /// <summary>
        /// 進捗判定
        /// </summary>
        public bool checkDoneProgress(uint id) {
            int index = this.findProgressIndex(id);
            // An unknown id counts as done, so checking a removed or never-added id does not
            // block.
            return ((0 <= index) ? this.progress[index].done : true);
        }
        public bool existsProgress(uint id) {
            return (0 <= this.findProgressIndex(id));
        }

        /// <summary>
        /// Unknown ids are ignored, as in setProgress.
        /// </summary>
        public void setDoneProgress(uint id, bool done = true) {
            int index = this.findProgressIndex(id);
            if (0 <= index) {
                this.progress[index].done = done;
            }
        }

        public void setProgress(uint id, float value) {
            int index = this.findProgressIndex(id);
            if (0 <= index) {
                this.progress[index].value = value;
            }
        }

        public float getProgress(uint id) {
            int index = this.findProgressIndex(id);
            if (0 <= index)
                return this.progress[index].value;
            // Unknown ids report 100, matching checkDoneProgress treating them as done.
            return 100f;
        }

        /// <summary>
        /// 登録されているシーンがすべて初期化したかのフラグを返却
        /// </summary>
        public bool isDoneProgressAll() {
            // Unlike Ready, this ignores coroutines in coroutineWaitBeforeState.
            for (int i = 0; i < this.progress.Length; ++i) {
                if (!progress[i].done) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 登録進捗インデックスを検索.
        /// </summary>
        private int findProgressIndex(uint id) {
            // Linear search; -1 means absent, which callers test with 0 <= index.
            for (int i = 0; i < this.progress.Length; ++i) {
                if (this.progress[i].id == id) {
                    return i;
                }
            }
            return -1;
        }

        #region Coroutine
        /// <summary>
        /// 汎用コルーチンを開始する
        /// </summary>
        public bool startCoroutine(string coroutineName, IEnumerator proc)
        {
            // コルーチンが存在しないことを確認
            if (isFinishCoroutine(coroutineName))
            {
                // The enumerator is not advanced here; its first MoveNext happens in the next
                // UpdateCoroutine. A name is free only when it is in neither coroutine nor
                // coroutineWait.
                coroutine[coroutineName] = proc;
                return true;
            }
            else
            {
                // コルーチンが存在する場合
                Debug.LogError("[Scene Coroutine] : duplicate name -> " + coroutineName);
                return false;
            }
        }

        /// <summary>
        /// ステート遷移の際にコルーチンの実行を待つ
        /// </summary>
        public void startCoroutineWaitBeforeStartScene(string coroutineName, IEnumerator proc)
        {
            // Because the On* methods set state before their hooks, this passes when called from
            // OnInitScene or OnInitSceneWait; elsewhere it only logs, and the coroutine is not
            // started.
            if (state == State.Init)
            {
                startCoroutineWaitBeforeState(coroutineName, proc);
            }
            else
            {
                Debug.LogError("[Scene Croutine] : call startCoroutineWaitBeforeStartScene() in OnInitScene() or OnInitSceneWait()");
            }
        }

        public void startCoroutineWaitBeforeStartControl(string coroutineName, IEnumerator proc)
        {
            // Same rule for Start, which OnStart sets before OnStartScene runs.
            if (state == State.Start)
            {
                startCoroutineWaitBeforeState(coroutineName, proc);
            }
            else
            {
                Debug.LogError("[Scene Croutine] : call startCoroutineWaitBeforeStartControl() in OnStartScene() or OnStartSceneWait()");
            }
        }

        public void startCoroutineWaitBeforeEndScene(string coroutineName, IEnumerator proc)
        {
            // Requires PrepareEnd, which OnPrepareEnd sets before OnPrepareEndScene runs.
            if (state == State.PrepareEnd)
            {
                startCoroutineWaitBeforeState(coroutineName, proc);
            }
            else
            {
                Debug.LogError("[Scene Croutine] : call startCoroutineWaitBeforeEndScene() in OnPrepareEndScene()");
            }
        }

        private void startCoroutineWaitBeforeState(string coroutineName, IEnumerator proc)
        {
            if (!coroutineWaitBeforeState.ContainsKey(coroutineName))
            {
                // The gating mark is added only when startCoroutine accepted the name, so a
                // rejected duplicate never holds back Ready.
                if (startCoroutine(coroutineName, proc))
                {
                    coroutineWaitBeforeState[coroutineName] = true;
                }
            }
            else
            {
                Debug.LogError("[Scene Coroutine] : duplicate name -> " + coroutineName);
            }
        }

        /// <summary>
        /// コルーチンを停止する（登録中の処理を破棄します）
        /// </summary>
        public void stopCoroutine(string coroutineName)
        {
            // コルーチン/コルーチンウェイトが存在することを確認
            if (coroutine.ContainsKey(coroutineName))
            {
                // Removing the name from all three maps drops the enumerator without stepping it
                // further and lifts any Ready gate it held.
                coroutine.Remove(coroutineName);
            }

            if (coroutineWait.ContainsKey(coroutineName))
            {
                coroutineWait.Remove(coroutineName);
            }

            if (coroutineWaitBeforeState.ContainsKey(coroutineName))
            {
                coroutineWaitBeforeState.Remove(coroutineName);
            }
        }

        public void stopAllCoroutine()
        {
            coroutine.Clear();
            coroutineWait.Clear();
            coroutineWaitBeforeState.Clear();
        }

        /// <summary>
        /// 指定したコルーチン処理が終了しているかどうか
        /// </summary>
        public bool isFinishCoroutine(string coroutineName)
        {
            // Names never started, already finished or stopped all count as finished; a coroutine
            // waiting on WaitForSeconds does not.
            bool ret = false;

            // コルーチン系クラス内で指定したコルーチンがなければ、処理が終わったとみなす
            if (!coroutine.ContainsKey(coroutineName) && !coroutineWait.ContainsKey(coroutineName))
            {
                ret = true;
            }
            return ret;
        }

        public void UpdateCoroutine()
        {
            // 待機コルーチン
            List<string> keyListforWait = new List<string>(coroutineWait.Keys);
            // Wait wrappers are stepped first, over a snapshot of the keys, so entries can be
            // removed inside the loop.
            for (int i = keyListforWait.Count - 1; i >= 0; --i)
            {
                IEnumerator item = coroutineWait[keyListforWait[i]];
                // The wrapper from waitForSeconds yields null while time runs, then yields the
                // suspended coroutine, and returns false on the step after that.
                bool next = item.MoveNext();
                if (next == false)
                {
                    // 通常コルーチン側に同名のコルーチンがいなければ、次に回す
                    if (!coroutine.ContainsKey(keyListforWait[i]))
                    {
                        // Relies on Current still holding the last yielded value, the suspended
                        // coroutine, after MoveNext returned false. The loop below takes its key
                        // snapshot afterwards, so the coroutine resumes in this same call.
                        // Example: a 0.5 s wait with 0.2 s frames yields null at 0.2 and 0.4,
                        // reaches 0.6 on the third frame and yields the coroutine; on the fourth
                        // frame the coroutine is moved back and stepped.
                        coroutine[keyListforWait[i]] = (IEnumerator)item.Current;
                    }
                    else
                    {
                        Debug.LogError("[Scene Coroutine] : duplicate name -> " + keyListforWait[i]);
                    }
                    coroutineWait.Remove(keyListforWait[i]);
                }
            }

            // 通常コルーチン
            List<string> keyListforServer = new List<string>(coroutine.Keys);
            for (int i = keyListforServer.Count - 1; i >= 0; --i)
            {
                IEnumerator item;
                // A coroutine stepped earlier in this loop may have stopped this name, so a
                // missing key is skipped.
                if (!coroutine.TryGetValue(keyListforServer[i], out item))
                {
                    continue;
                }
                // A null yield simply resumes on the next UpdateCoroutine.
                bool next = item.MoveNext();
                if (next == false)
                {
                    // Finishing also lifts the coroutine's Ready gate, if it had one.
                    coroutine.Remove(keyListforServer[i]);
                    if (coroutineWaitBeforeState.ContainsKey(keyListforServer[i]))
                    {
                        coroutineWaitBeforeState.Remove(keyListforServer[i]);
                    }
                }
                else
                {
                    // ウェイト処理
                    if (item.Current != null)
                    {
                        if (item.Current.GetType() == typeof(WaitForSeconds))//instanceof演算子の代わりにGetType()を使い、基本データ型をBoxingせずに調べる
                        {
                            if (!coroutineWait.ContainsKey(keyListforServer[i])) 
                            {
                                //WaitForSecondsは0.10.0f以降、内部的に変更があったため
                                //ここで強引にリフレクションを使用する。
                                FieldInfo finfo = typeof(WaitForSeconds).GetField(
                                    "m_Seconds",
                                    BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance
                                    );
                                // Reads the private field by name, so this depends on
                                // WaitForSeconds keeping that field. The coroutine moves to
                                // coroutineWait under the same name, so isFinishCoroutine stays
                                // false and any Ready gate stays in place while it waits.
                                float waitSeconds = (float)finfo.GetValue((WaitForSeconds)item.Current);
                                coroutineWait[keyListforServer[i]] = waitForSeconds(waitSeconds, item);
                                coroutine.Remove(keyListforServer[i]);
                            }
                            else
                            {
                                Debug.LogError("[Scene Coroutine] : duplicate name -> " + keyListforServer[i]);
                            }
                        }
                        else
                        {
                            // Any other non-null yield is only logged; the coroutine stays in
                            // place and is stepped again next frame, so a yielded nested
                            // enumerator is not run.
                            Debug.LogError("[Scene Coroutine] : " + keyListforServer[i] + " : return value not supported -> " + item.Current.GetType().Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// WaitForSeconds()関数内で遅延実行させるもののコルーチン形式メソッド
        /// </summary>
        private IEnumerator waitForSeconds(float second, IEnumerator waitProc)
        {
            // 指定秒数待たせる
            float elapsed_time = 0;
            while (true)
            {
                // Uses Time.deltaTime, which follows Time.timeScale, so the wait stalls while the
                // time scale is 0. The first step already adds a frame's time, and a wait of 0
                // ends on that first step.
                elapsed_time += Time.deltaTime;
                if (elapsed_time >= second)
                {
                    break;
                }
                else
                {
                    yield return null;
                }
            }

            // 実行を保留させていたコルーチンを実行し終わるまで待機
            yield return waitProc;
        }
        #endregion
    }

    /// <summary>
    /// シーンID
    /// </summary>
    public class SceneID {
        /// <summary>
        /// A non-empty name makes argument and result dispatch use string-keyed receivers;
        /// otherwise type is used.
        /// </summary>
        public string name;
        public System.Type type;
    }
}
