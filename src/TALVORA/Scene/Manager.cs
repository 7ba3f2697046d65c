/*
 * Runs scene changes for a Unity scene system through two state machines, both stepped every frame
 * in Update: mode_ replaces the whole scene, and modeAdd_ layers an added scene over the current
 * one or resumes one. Public calls start coroutines on the single instance; each coroutine waits
 * for its machine to go idle, builds or reuses a Base scene, and hands it over through next_ or
 * nextAdd_. stackList_ is the back stack, with the newest entry at index 0. An entry whose scene
 * is set keeps a live scene for an added-scene return. An entry with only backID rebuilds its
 * scene on return. All state is static and shared, so Awake must have run before any change call,
 * because every change call uses instance_ to start its coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TALVORA.Common;

namespace TALVORA.Scene
{
	/// <summary>
	/// Singleton component: the fields are static, and instance_ is only set by the first Awake.
	/// </summary>
	public class Manager : MonoBehaviour, IBackKey
	{
		// 変数
		//////////////////////////////////////////////////
		private const int STACK_MAX = 64;
		static Manager instance_ = null;
		public static bool IsBackScene { get { return stackList_.Count > 0; } }
		public static int BackSceneNum { get { return stackList_.Count; } }
		public static Base CurrentScene { get { return current_; } }
		public static Base NextScene { get { return next_; } }
		public static Base NextAddScene { get { return nextAdd_; } }

		// 内部処理
		//////////////////////////////////////////////////
		enum AddState
		{
			AddNone,
			AddInit,
			AddPrepareWait,         // 前のシーンとの接続
			AddChange,
			AddPostWait,
			AddFinish,
		}
		enum State
		{
			None,
			Init,

			CurrentEndAnim,         // シーン切り替えストーリーの場合 前シーンの退場アニメ

			Remove,
			Unload,

			PrepareWait,            // シーン切り替えストーリーの場合 次シーンの接続
			Change,
			PostWait,

			NextStartAnim,          // シーン切り替えストーリーの場合 新シーンの入場アニメ

			Finish,
		}
		/// <summary>
		/// Main machine; Awake sets it to None, and the handler methods named after each State move
		/// it on with set calls.
		/// </summary>
		static Mode mode_ = default(Mode);
		static Mode modeAdd_ = default(Mode);
		static Transform trs;
		/// <summary>
		/// Added scenes created while the main machine waited in PrepareWait or PostWait;
		/// Remove_Init ends and destroys them.
		/// </summary>
		static List<Base> addList_ = new List<Base>();
		/// <summary>
		/// Back stack: index 0 is the top, which Push, Pop and Peek use, and the last index is the
		/// oldest entry.
		/// </summary>
		static List<Attribute> stackList_ = new List<Attribute>();
		/// <summary>
		/// Added-scene entries taken off the stack by _ChangeScene; their scenes are destroyed in
		/// Remove_Init, and then the list is cleared.
		/// </summary>
		static List<Attribute> removeList_ = new List<Attribute>();

		static ITransition defaultTransition_ = null;
		static string sceneNameSpace_ = string.Empty;

		static Base current_ = null;
		static Base next_ = null;
		static Base nextAdd_ = null;
		static AsyncOperation asyncUnload_ = null;

		// 公開関数宣言
		public static void Initialize(string sceneNameSpace, ITransition defaultTransition)
		{
			sceneNameSpace_ = sceneNameSpace;
			defaultTransition_ = defaultTransition;
		}
		public static void Terminate()
		{
			instance_ = null;
		}

		public static void SetDefaultTransition(ITransition defaultTransition)
		{
			// A new default is taken only when none is set or the current one reports IsDone;
			// otherwise the old one stays and an error is logged.
			if (defaultTransition_ == null || (defaultTransition_ != null && defaultTransition_.IsDone)) defaultTransition_ = defaultTransition;
			else DebugMessage.Error("既にトランジションが存在しています");
		}
		public static void BootScene(string sceneId)
		{
			_BootSceneCore(CreateSceneID(sceneId));
		}
		public static void BootScene(System.Type sceneType)
		{
			_BootSceneCore(CreateSceneID(sceneType));
		}
		public static void ChangeScene(string sceneId, object arg, System.Action<Base> finished = null)
		{
			_ChangeSceneCore(CreateSceneID(sceneId), arg, finished);
		}
		public static void ChangeScene(System.Type sceneType, object arg, System.Action<Base> finished = null)
		{
			_ChangeSceneCore(CreateSceneID(sceneType), arg, finished);
		}
		public static void ChangeSceneNoReturn(string sceneId, object arg, System.Action<Base> finished = null)
		{
			_ChangeSceneNoReturnCore(CreateSceneID(sceneId), arg, finished);
		}
		public static void ChangeSceneNoReturn(System.Type sceneType, object arg, System.Action<Base> finished = null)
		{
			_ChangeSceneNoReturnCore(CreateSceneID(sceneType), arg, finished);
		}
		public static void ChangeSceneTransition(string sceneId, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			_ChangeSceneTransitionCore(CreateSceneID(sceneId), arg, transition, finished);
		}
		public static void ChangeSceneTransition(System.Type sceneType, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			_ChangeSceneTransitionCore(CreateSceneID(sceneType), arg, transition, finished);
		}
		public static void ChangeSceneNoReturnTransition(string sceneId, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			_ChangeSceneNoReturnTransitionCore(CreateSceneID(sceneId), arg, transition, finished);
		}
		public static void ChangeSceneNoReturnTransition(System.Type sceneType, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			_ChangeSceneNoReturnTransitionCore(CreateSceneID(sceneType), arg, transition, finished);
		}
		public static void ChangeSceneAttribute(string sceneId, Attribute attr, System.Action<Base> finished = null)
		{
			_ChangeSceneAttributeCore(CreateSceneID(sceneId), attr, finished);
		}
		public static void ChangeSceneAttribute(System.Type sceneType, Attribute attr, System.Action<Base> finished = null)
		{
			_ChangeSceneAttributeCore(CreateSceneID(sceneType), attr, finished);
		}
		public static void BackScene(object result, System.Action<Base> finished = null)
		{
			_BackScene(result, false, finished);
		}
		public static void BackSceneResultNothing(System.Action<Base> finished = null)
		{
			_BackScene(null, true, finished);
		}
		public static void AddScene(string sceneId, object arg, System.Action<Base> finished = null)
		{
			_AddSceneCore(CreateSceneID(sceneId), arg, finished);
		}
		public static void AddScene(System.Type sceneType, object arg, System.Action<Base> finished = null)
		{
			_AddSceneCore(CreateSceneID(sceneType), arg, finished);
		}
		public static void ClearStack()
		{
			stackList_.Clear();
		}

		public void OnBackKey()
		{
			if (current_ != null && current_.enableBack)
			{
				current_.OnBack();
			}
		}

		/// <summary>
		/// Removes from index 0, the newest entries; a count larger than the stack makes
		/// List.RemoveAt throw.
		/// </summary>
		public static void RemoveLastStack(int count = 1)
		{
			for (int i = 0; i < count; ++i)
			{
				stackList_.RemoveAt(0);
			}
		}

		/// <summary>
		/// Removes from the end, the oldest entries; a count larger than the stack makes
		/// List.RemoveAt throw.
		/// </summary>
		public static void RemoveFirstStack(int count = 1)
		{
			for (int i = 0; i < count; ++i)
			{
				stackList_.RemoveAt(stackList_.Count - 1);
			}
		}

		public static void RemoveStack(params Attribute[] item)
		{
			for (int i = 0; i < item.Length; ++i)
			{
				stackList_.Remove(item[i]);
			}
		}

		/// <summary>
		/// With 64 entries, index 63 is dropped and attr goes in at index 0, so the count stays at
		/// 64.
		/// </summary>
		public static void Push(Attribute attr)
		{
			if (stackList_.Count >= STACK_MAX)
			{
				stackList_.RemoveAt(stackList_.Count - 1);
			}
			stackList_.Insert(0, attr);
		}

		/// <summary>
		/// Returns null on an empty stack, and _BackScene then does nothing.
		/// </summary>
		public static Attribute Pop()
		{
			if (stackList_.Count <= 0) return null;

			Attribute ret = stackList_[0];
			stackList_.RemoveAt(0);
			return ret;
		}

		public static Attribute Peek()
		{
			if (stackList_.Count <= 0) return null;
			return stackList_[0];
		}


		// 非公開関数宣言

		// SceneBootSystem

		private static void _BootSceneCore(SceneID sceneId)
		{
			// Boot goes through the add machine, so no transition animation or Remove step runs,
			// and no stack entry is pushed.
			nextAdd_ = CreateScene(sceneId);
			nextAdd_.sceneId = sceneId;
			nextAdd_.attr = Attribute.NoReturn;
			modeAdd_.set(AddState.AddInit);
			BackKey.Mount(instance_);
		}

		// Sceneシステム

		private static void _ChangeSceneCore(SceneID sceneId, object arg, System.Action<Base> finished = null)
		{
			// Registering the target id in result with a null value gives the returning scene a
			// key, so _BackSceneCore can send a value back under it.
			var attr = Attribute.Backable;
			attr.arg = arg;
			attr.result[sceneId] = null;
			// これをセットしておかないと次が返却されない instance__が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_ChangeScene(sceneId, attr, finished));
		}

		private static void _ChangeSceneNoReturnCore(SceneID sceneId, object arg, System.Action<Base> finished = null)
		{
			var attr = Attribute.NoReturn;
			attr.arg = arg;
			attr.result[sceneId] = null;
			// これをセットしておかないと次が返却されない instance__が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_ChangeScene(sceneId, attr, finished));
		}

		private static void _ChangeSceneTransitionCore(SceneID sceneId, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			var attr = Attribute.Backable;
			attr.arg = arg;
			attr.result[sceneId] = null;
			attr.transition = transition;
			// これをセットしておかないと次が返却されない instance__が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_ChangeScene(sceneId, attr, finished));
		}

		private static void _ChangeSceneNoReturnTransitionCore(SceneID sceneId, object arg, ITransition transition, System.Action<Base> finished = null)
		{
			var attr = Attribute.NoReturn;
			attr.arg = arg;
			attr.result[sceneId] = null;
			attr.transition = transition;
			// これをセットしておかないと次が返却されない instance__が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_ChangeScene(sceneId, attr, finished));
		}

		private static void _ChangeSceneAttributeCore(SceneID sceneId, Attribute attr, System.Action<Base> finished = null)
		{
			attr.result[sceneId] = null;
			// これをセットしておかないと次が返却されない instance__が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_ChangeScene(sceneId, attr, finished));
		}

		private static void _BackScene(object result, bool noresult, System.Action<Base> finished = null)
		{
			// スタックから次シーンの情報を取得します 
			var attr = Pop();
			// An empty stack ends the call without invoking finished.
			if (attr == null)
			{
				return;
			}

			// 結果を格納します
			if (!noresult)
			{
				attr.result[current_.sceneId] = result;
			}

			// A set scene means _AddScene pushed this entry and the scene object is still alive,
			// so it is resumed rather than rebuilt from backID.
			if (attr.scene != null)
			{
				// シーン追加しているためアドシーンを戻す
				instance_.StartCoroutine(_BackAddScene(attr, result, noresult, finished));
			}
			else
			{
				// スタックから取り出した次シーンの情報で戻ります
				// これをセットしておかないと次が返却されない instance_が有効になっていない場合は止まるかも
				instance_.StartCoroutine(_BackSceneCore(attr, finished));
			}
		}

		private static void _AddSceneCore(SceneID sceneId, object arg, System.Action<Base> finished = null)
		{
			// これをセットしておかないと次が返却されない instance_が有効になっていない場合は止まるかも
			instance_.StartCoroutine(_AddScene(sceneId, arg, finished));
		}

		private static IEnumerator _ChangeScene(SceneID sceneId, Attribute attr, System.Action<Base> finished)
		{
			// Waits until the main machine is at None, so two changes never overlap.
			for (; ; )
			{
				if (IsDone) break;
				yield return null;
			}

			// Create next scene.
			var scene = CreateScene(sceneId);
			scene.sceneId = sceneId;
			scene.attr = attr;

			if (current_ != null)
			{
				// シーンの戻り先について
				// 直前のシーンがアドシーンでなかったとき => 直前のシーンを入れる
				// シーンの最後が、アドかつ、それより前もアドだった場合 => 最下層のアドシーンの情報を入れる(Pop した際にシーンは呼んでラッパーの情報で行う)

				foreach (var stackAttr in stackList_)
				{
					// シーンを切り替えたときに先頭から続くアドシーンのスタックを連続削除する
					if (stackAttr.scene != null)
					{
						// Only the run of added-scene entries at the top is collected; the first
						// normal entry stops the scan.
						removeList_.Add(stackAttr);
						continue;
					}
					break;
				}

				// After the loop, topAttr is the deepest collected entry, the scene that lay under
				// the whole run of added scenes.
				Attribute topAttr = null;
				foreach (var it in removeList_)
				{
					stackList_.Remove(it);
					topAttr = it;
				}

				// 戻れるシーンならランチャーを戻れるシーンのスタックに戻れないシーン状態で追加
				if (attr.backable)
				{
					// The back entry is a NoReturn attribute, so returning to it does not push the
					// scene being left; it keeps the new scene's animation flags.
					var backAttr = Attribute.NoReturn;
					backAttr.nextStartAnim = attr.nextStartAnim;
					backAttr.currentEndAnim = attr.currentEndAnim;
					if (topAttr == null)
					{
						backAttr.backID = current_.sceneId;
						backAttr.arg = current_.attr.arg;
						backAttr.result = current_.attr.result;
						backAttr.transition = current_.attr.transition;
					}
					else
					{
						backAttr.backID = topAttr.scene.sceneId;
						backAttr.arg = topAttr.scene.attr.arg;
						backAttr.result = topAttr.scene.attr.result;
						backAttr.transition = topAttr.scene.attr.transition;
					}

					Push(backAttr);
				}

				// 次のシーンにパラメータを送る
				scene.SendArgument(current_.sceneId, attr.arg);
			}

			// コールバック呼び出し.
			if (finished != null)
			{
				finished(scene);
			}

			// switch scene.
			next_ = scene;
			mode_.init(State.Init);
		}

		private static IEnumerator _BackAddScene(Attribute attr, object result, bool noresult, System.Action<Base> finished = null)
		{
			for (; ; )
			{
				if (IsAddDone) break;
				yield return null;
			}

			// The scene object kept in the stack entry is reused as is; no new instance is made.
			var scene = attr.scene;
			scene.attr = attr;

			if (!noresult && result != null)
			{
				scene.SendResult(current_.sceneId, current_.sceneId, result);
			}

			if (finished != null)
			{
				finished(scene);
			}

			nextAdd_ = scene;
			modeAdd_.init(AddState.AddInit);
		}

		private static IEnumerator _AddScene(SceneID sceneId, object arg, System.Action<Base> finished = null)
		{
			for (; ; )
			{
				// Adding waits until the add machine is idle and the main machine is idle or
				// waiting in PrepareWait or PostWait.
				if (IsAddDone && IsWaitOrDone) break;
				yield return null;
			}

			// The added scene gets a fresh attribute with both animations off, so the add machine
			// plays no transition.
			var attr = Stack;
			var scene = CreateScene(sceneId);
			scene.sceneId = sceneId;
			scene.attr = attr;
			
			// This entry holds the live current_ scene, so going back resumes it through
			// _BackAddScene.
			var pushAttr = Attribute.NoReturn;
			pushAttr.nextStartAnim = attr.nextStartAnim;
			pushAttr.currentEndAnim = attr.currentEndAnim;

			if (current_ != null)
			{
				// アドシーンがスタックに積まれる場合は一つ前のシーンも積んでおく
				// 最後がアドシーンじゃなかったとき
				pushAttr.scene = current_;
				// The stack entry and the new scene share current_'s result collection, so results
				// stored through either one are seen by both.
				pushAttr.arg = current_.attr.arg;
				pushAttr.result = current_.attr.result;

				// 前のシーンから以前の処理を引き継いでおく （BootSceneするとcurrent_は無い
				attr.arg = arg;
				attr.result = current_.attr.result;

				// 前のシーンから以前の処理を引き継いでおく （BootSceneするとcurrent_は無い
				scene.SendArgument(current_.sceneId, attr.arg);
			}

			// It is pushed even when current_ is null; the entry then has no scene and no backID
			// set here.
			Push(pushAttr);

			// If a full change is pending, the added scene is recorded so that Remove_Init tears
			// it down with the old scene.
			if (IsWait)
			{
				addList_.Add(scene);
			}

			if (finished != null)
			{
				finished(scene);
			}

			nextAdd_ = scene;
			modeAdd_.init(AddState.AddInit);
		}

		/// <summary>
		/// Rebuilds a scene from a plain stack entry and starts a full change back to it.
		/// </summary>
		private static IEnumerator _BackSceneCore(Attribute backAttr, System.Action<Base> finished)
		{
			// ちゃんとシーン追加・制御が終わるまで戻っちゃダメ
			for (; ; )
			{
				if (IsDone) break;
				yield return null;
			}

			if (backAttr == null)
			{
				yield break;
			}

			// シーンを作成します
			var scene = CreateScene(backAttr.backID);
			// The argument and each non-null stored result are sent to the rebuilt scene; a null
			// result is skipped.
			scene.sceneId = backAttr.backID;
			scene.attr = backAttr;

			// 値を送ります
			scene.SendArgument(current_.sceneId, backAttr.arg);
			foreach (KeyValuePair<SceneID, object> it in backAttr.result)
			{
				if (it.Value != null)
				{
					scene.SendResult(current_.sceneId, it.Key, it.Value);
				}
			}

			// 切り替えます
			next_ = scene;

			// コールバック
			if (finished != null)
			{
				finished(scene);
			}

			mode_.init(State.Init);
		}


		// ------------------------------


		static Base CreateScene(SceneID sceneId)
		{
			// The type must derive from Base and have a public parameterless constructor; a null
			// type makes Activator.CreateInstance throw.
			Base obj = (Base)System.Activator.CreateInstance(sceneId.type);

			if (string.IsNullOrEmpty(sceneId.name))
			{
				obj.OnCreateScene(sceneNameSpace_, sceneId.type, trs);
			}
			else
			{
				obj.OnCreateScene(sceneNameSpace_, sceneId.name, trs);
			}

			obj.parentTransform = trs;

			return obj;
		}

		static SceneID CreateSceneID(string sceneId)
		{
			string sceneName = null;

			if (string.IsNullOrEmpty(sceneNameSpace_))
			{
				sceneName = sceneId;
			}
			else
			{
				// With namespace "Game" and id "Title", this looks up the type "Game.Title.Scene".
				sceneName = sceneNameSpace_ + "." + sceneId + ".Scene";
			}

			// Type.GetType returns null when the name is not found, and CreateScene then fails.
			System.Type type = System.Type.GetType(sceneName);

			return new SceneID()
			{
				name = sceneId,
				type = type
			};
		}

		static SceneID CreateSceneID(System.Type sceneType)
		{
			return new SceneID()
			{
				name = null,
				type = sceneType
			};
		}

		// 加算シーンの初期化
		private void AddInit_Init()
		{
			// A resumed scene is past None, so OnInit is skipped for it.
			if (nextAdd_.state == Base.State.None) nextAdd_.OnInit();

			if (current_ != null)
			{
				var playing = current_.state == Base.State.Play;
				if (playing)
				{
					current_.OnStop();

					// OnPrepareEnd gets false when returning to a kept scene and true when a new
					// scene is added on top.
					if (nextAdd_.attr.scene != null)
					{
						current_.OnPrepareEnd(false);
					}
					else
					{
						current_.OnPrepareEnd(true);
					}
				}
			}

			// リンクする
			modeAdd_.set(AddState.AddPrepareWait);
		}

		// 加算シーンのリンク
		private void AddPrepareWait_Init()
		{
			AddPrepareWait_Proc();
		}

		// 加算シーンのリンク
		private void AddPrepareWait_Proc()
		{
			// 次のシーンの初期化が終わった場合にはハードリンクをします
			if (nextAdd_.Ready)
			{
				// Waits for both the incoming scene and the scene being covered to be Ready.
				if (current_ == null || (current_ != null && current_.Ready))
				{
					modeAdd_.set(AddState.AddChange);
				}
			}
		}

		// 加算シーンのアクティブの入れ替え
		private void AddChange_Init()
		{
			// 現在の破棄処理の他に リンクして次が加算シーンだった場合には現在を除外する

			if (current_ != null)
			{
				// アンリンク直後
				if (current_.state == Base.State.PrepareEnd)
				{
					// A covered scene is ended but kept, unless the add machine is returning; then
					// it is destroyed and dropped from addList_.
					current_.OnEnd();
				}

				// 削除する
				if (nextAdd_.attr.scene != null)
				{
					if (current_.state == Base.State.End)
					{
						current_.OnDestroy();
						current_.stopAllCoroutine();
						nextAdd_.OnDestroyedPrev();
					}

					// 現在のシーンが加算シーンならばリストに除外する
					if (addList_.Contains(current_))
					{
						addList_.Remove(current_);
					}
				}
			}

			// 現在の再セット
			current_ = nextAdd_;
			nextAdd_ = null;

			// 次が初期化中の場合はスタートさせる
			if (current_.state == Base.State.Init || current_.state == Base.State.End)
			{
				// End is included because a scene that was covered and later resumed comes back in
				// End and must start again.
				current_.OnStart();
			}
			modeAdd_.set(AddState.AddPostWait);
		}

		// 加算シーンの後処理
		private void AddPostWait_Init()
		{
			AddPostWait_Proc();
		}

		// 加算シーンの後処理
		private void AddPostWait_Proc()
		{
			if (current_.Ready)
			{
				modeAdd_.set(AddState.AddFinish);
			}
		}

		// 加算シーンの終了
		private void AddFinish_Init()
		{
			// 次がスタート中の場合はプレイ状態に変更する
			if (current_.state == Base.State.Start)
			{
				current_.OnPlay();
			}
			modeAdd_.set(AddState.AddNone);
		}

		// 初期化
		private void Init_Init()
		{
			// 何も渡していない時に動かすためにInitで行う
			// 前のシーンが遷移先のシーンへ情報を渡す処理のタイミング
			if (current_ != null && current_.state == Base.State.Play)
			{
				current_.OnNext();
			}

			// 次のシーンを初期化する
			if (next_.state == Base.State.None)
			{
				next_.OnInit();
			}

			// 現在のシーンが動いている場合は停止する
			if (current_ != null && current_.state == Base.State.Play)
			{
				current_.OnStop();
				current_.OnPrepareEnd(false);
			}

			mode_.set(State.CurrentEndAnim);
		}

		private void CurrentEndAnim_Init()
		{
			// The state advances here at once only when no animation was started; otherwise
			// CurrentEndAnim_Proc waits for it.
			var started = true;

			// Example: with currentEndAnim true, no per-change transition and a default set, the
			// default plays with true and Proc waits for its IsDone.
			if (next_.attr.currentEndAnim)
			{
				if (next_.attr.transition != null)
				{
					next_.attr.transition.Play(true);
				}
				else if (defaultTransition_ != null)
				{
					defaultTransition_.Play(true);
				}
				else
				{
					started = false;
				}
			}
			else
			{
				started = false;
			}

			// With no animation, the machine goes on only once current_ is Ready; otherwise
			// CurrentEndAnim_Proc keeps polling.
			if (!started && (current_ == null || (current_ != null && current_.Ready)))
			{
				mode_.set(State.Remove);
			}
		}

		private void CurrentEndAnim_Proc()
		{
			var done = false;

			// The per-change transition takes priority over the default; with neither, the
			// animation counts as done.
			if (next_.attr.transition != null)
			{
				if (next_.attr.transition.IsDone) done = true;
			}
			else if (defaultTransition_ != null)
			{
				if (defaultTransition_.IsDone) done = true;
			}
			else
			{
				done = true;
			}

			if (done && (current_ == null || (current_ != null && current_.Ready)))
			{
				mode_.set(State.Remove);
			}
		}

		// シーンの削除
		private void Remove_Init()
		{
			// Nothing is torn down on the first change after boot if current_ is null.
			if (current_ != null)
			{
				if (current_.state == Base.State.PrepareEnd)
				{
					current_.OnEnd();
				}

				// 削除対象ならば削除する
				if (current_.state == Base.State.End)
				{
					current_.OnDestroy();
					current_.stopAllCoroutine();
				}

				// 非同期待ち
				if (nextAdd_ != null)
				{
					// A pending add is cancelled: its machine is reset and the scene is ended and
					// destroyed before it becomes current.
					modeAdd_.set(AddState.AddNone);
					nextAdd_.OnEnd();
					nextAdd_.OnDestroy();
					nextAdd_.stopAllCoroutine();
					nextAdd_ = null;
				}

				// 戻れないシーンはもう無いので破棄する
				foreach (var it in removeList_)
				{
					// The transition reference is cleared so the discarded entry no longer holds
					// it.
					it.scene.OnDestroy();
					it.scene.stopAllCoroutine();
					it.transition = null;
				}
				removeList_.Clear();

				// もう加算シーンはありえないので破棄する
				foreach (var it in addList_)
				{
					it.OnEnd();
					it.OnDestroy();
					it.stopAllCoroutine();
				}
				addList_.Clear();
			}
		}

		private void Remove_Proc()
		{
			mode_.set(State.Unload);
		}

		// アセットアンロード
		private void Unload_Init()
		{
			// When unload is off, the machine goes straight on and Unload_Proc never sees a null
			// asyncUnload_.
			if (next_.attr.unload)
			{
				asyncUnload_ = Resources.UnloadUnusedAssets();
			}
			else
			{
				mode_.set(State.PrepareWait);
			}
		}

		private void Unload_Proc()
		{
			// アンロードが終わってからGCする
			if (!asyncUnload_.isDone)
			{
				return;
			}
			asyncUnload_ = null;

			// The garbage collector runs only after the asset unload has finished.
			System.GC.Collect();
			mode_.set(State.PrepareWait);
		}

		// 次のシーンの初期化が終わるのを待つ
		private void PrepareWait_Init()
		{
			// Called once when the state is entered, before the Ready wait that PrepareWait_Proc
			// repeats.
			next_.OnDestroyedPrev();
			if (next_.Ready)
			{
				mode_.set(State.Change);
			}
		}

		// 次のシーンの初期化が終わるのを待つ
		private void PrepareWait_Proc()
		{
			if (next_.Ready)
			{
				mode_.set(State.Change);
			}
		}

		// 次のシーンへ
		private void Change_Init()
		{
			current_ = next_;
			next_ = null;

			// スタックをクリアする
			if (current_.attr.clearStack)
			{
				// A scene marked clearStack empties the back stack when it becomes current.
				ClearStack();
			}

			// 次がInitの場合はStartさせる
			if (current_.state == Base.State.Init)
			{
				current_.OnStart();
			}

			mode_.set(State.PostWait);
		}

		// プレイ開始
		private void PostWait_Init()
		{
			PostWait_Proc();
		}

		// プレイ開始
		private void PostWait_Proc()
		{
			if (current_.Ready)
			{
				mode_.set(State.NextStartAnim);
			}
		}

		// 切り替えアニメ開始
		private void NextStartAnim_Init()
		{
			if (current_.attr.nextStartAnim)
			{
				if (current_.attr.transition != null)
				{
					// false starts the entering animation, and true started the exit animation in
					// CurrentEndAnim_Init.
					current_.attr.transition.Play(false);
				}
				else if (defaultTransition_ != null)
				{
					defaultTransition_.Play(false);
				}
			}

			mode_.set(State.Finish);
		}

		// 切り替えアニメ終了と同時に None 状態に行く
		private void Finish_Proc()
		{
			var done = false;

			// 固定でないトランジションは終了後に削除する
			if (current_.attr.transition != null)
			{
				if (current_.attr.transition.IsDone)
				{
					done = true;
					// A transition that is not stable is destroyed once done; the GameObject test
					// skips one that Unity has already destroyed.
					if (!current_.attr.transition.IsStable && current_.attr.transition.gameObject)
					{
						Destroy(current_.attr.transition.gameObject);
						current_.attr.transition = null;
					}
				}
			}
			else if (defaultTransition_ != null)
			{
				if (defaultTransition_.IsDone) done = true;
			}
			else
			{
				done = true;
			}

			if (done)
			{
				mode_.set(State.None);
			}
		}

		private void Finish_Term()
		{
			// 次がプレイ状態
			if (current_ != null && current_.state == Base.State.Start)
			{
				// Switches the scene to play only when the machine leaves Finish.
				current_.OnPlay();
			}
		}

		// 制御
		void Awake()
		{
			// A second Manager destroys only this component, leaving the first instance and the
			// shared state in place.
			if (instance_ != null)
			{
				Destroy(this);
				return;
			}
			instance_ = this;
			trs = transform;

			mode_ = Mode.create<State>(this);
			mode_.set(State.None);

			modeAdd_ = Mode.create<AddState>(this);
			modeAdd_.set(AddState.AddNone);

			// ログ表示設定
			Verbose<Verbose>.Enabled = true;
		}

		void Update()
		{
			// The main machine steps before the add machine, so a state set by one can be seen by
			// the other in the same frame.
			mode_.proc();
			modeAdd_.proc();

			if (current_ != null)
			{
				current_.UpdateCoroutine();

				if (current_.Ready)
				{
					current_.Update();
				}
				else if (next_ == null && current_.state == Base.State.Start)
				{
					current_.OnStartWait();
				}
				else if (current_.state == Base.State.PrepareEnd)
				{
					current_.OnPrepareEndWait();
				}
			}
			if (next_ != null)
			{
				next_.UpdateCoroutine();

				// While a scene is not Ready, its wait hook runs each frame instead of Update.
				if (!next_.Ready && next_.state == Base.State.Init)
				{
					next_.OnInitWait();
				}
			}
			if (nextAdd_ != null)
			{
				nextAdd_.UpdateCoroutine();

				if (!nextAdd_.Ready && nextAdd_.state == Base.State.Init)
				{
					nextAdd_.OnInitWait();
				}
			}
		}

		/* -----------------------------------------------------
		 * モードチェック
		 */
		private static bool IsDone
		{
			// 処理が終わったか
			get { return mode_.isState(State.None); }
		}
		private static bool IsWaitOrDone
		{
			// 待機中か処理が終わったか
			get
			{
				// An add may go ahead during a change only while the change is waiting in
				// PrepareWait or PostWait.
				if (IsDone) return true;
				if (IsWait) return true;
				return false;
			}
		}
		private static bool IsWait
		{
			// 待機中か
			get
			{
				if (mode_.isState(State.PrepareWait)) return true;
				if (mode_.isState(State.PostWait)) return true;
				return false;
			}
		}
		private static bool IsAddDone
		{
			// 処理が終わったか
			get { return modeAdd_.isState(AddState.AddNone); }
		}
		private static Attribute Stack
		{
			get
			{
				// Each read builds a new Attribute, so changes to one scene's copy do not reach
				// another.
				return new Attribute()
				{
					nextStartAnim = false,
					currentEndAnim = false
				};
			}
		}
	}

}
