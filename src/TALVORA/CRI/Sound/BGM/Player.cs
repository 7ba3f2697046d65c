/*
 * Plays background music through two CriAtomSource nodes on one shared GameObject, all kept in
 * static fields, so there is a single player. node0 is the foreground slot. Play and PlayPathName
 * load a cue sheet into it and start it. CrossFade swaps the nodes, so the old track fades out in
 * node1 while the new one fades in as node0. Fades run as one coroutine on the parent
 * MonoBehaviour, and each call that starts playback or a fade stops the running coroutine first.
 * Initialize must run before the other calls, because only it sets parent and the nodes.
 */
using System;
using System.Collections;
using UnityEngine;
using TALVORA.Ab;
using TALVORA.Common;

namespace TALVORA.CRI.Sound.BGM
{
	/// <summary>
	/// BGMプレイヤー 
	/// </summary>
	public class Player
	{
		//------------------------------
		//【プライベート変数定義】
		//------------------------------
		const float DefaultDuration= 1.0f;

		static Node node0;
		static Node node1;
		static Coroutine coroutine;

		static MonoBehaviour parent;
        static GameObject go;

        //------------------------------
        //【引数宣言】
        //------------------------------

		/// <summary>
		/// 使用可能かどうか
		/// </summary>
		public static bool Ready
		{
			// Before Initialize both nodes are default structs with a null source, so this is
			// false.
			get { return node0.Ready && node1.Ready; }
		}
		/// <summary>
		/// 再生中かどうか
		/// </summary>
		public static bool Playing
		{
			get { return node0.Playing || node1.Playing; }
		}

		//------------------------------
		//【プライベート処理】
		//------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="parentTrans">親の変換情報</param>
		/// <param name="isUseAnalyzer">アナライザーを使用するかどうか</param>
		/// <param name="analyzeBands">アナライザーの帯域</param>
		public static void Initialize(Transform parentTrans, bool isUseAnalyzer =false, int analyzeBands =8)
		{
            // This resolves to the BGM namespace's Verbose singleton, and it is switched on at
            // every call, even when the player is already set up.
            Verbose.Enabled = true;
			// Once both nodes have sources, repeated Initialize calls do nothing, and a different
			// parentTrans or analyzer setting is ignored.
			if (Ready)
			{
				return;
			}
			// The first MonoBehaviour on parentTrans hosts every fade coroutine, so that object
			// needs one for Fade, CrossFade and Stop(true).
			parent = parentTrans.GetComponent<MonoBehaviour>();
			if (go == null)
			{
				go = new GameObject("bgm_source");
				go.transform.SetParent(parentTrans);
				// Both nodes add their CriAtomSource to the same bgm_source object, while any
				// analyzers go on parentTrans's object.
				node0 = new Node(go, true, parentTrans, isUseAnalyzer, analyzeBands);
				node1 = new Node(go, true, parentTrans, isUseAnalyzer, analyzeBands);
			}
		}
		/// <summary>
		/// フルパスを指定して再生
		/// </summary>
		/// <param name="path">パス/param>
		/// <param name="name">名前</param>
		/// <param name="reset">再リクエストフラグ</param>
		/// <param name="cid">ID</param>
		public static void PlayPathName(string path, string name, bool reset =false, int cid =0)
		{
			if (name == null)
			{
				name = string.Empty;
			}
			// A repeat request for the track already in node0 is skipped unless reset is set; with
			// reset, the Stop below removes the cue sheet and the load adds it again.
			if (name == node0.source.cueSheet && !reset)
			{
				return;
			}
            
            // The coroutine is stopped before the nodes, so a running fade cannot change volumes
            // or stop nodes after the new track starts.
            StopCoroutine();
            Stop(false);

			if (!string.IsNullOrEmpty(name))
			{
				var cueSheet= LoadPath(path, name);
				// If loading fails the name is stored as empty, so a retry with the same name is
				// not skipped by the check above.
				node0.source.cueSheet= cueSheet != null? name: string.Empty;
			}
			// This runs even for an empty name or a failed load, which leaves node0 enabled and
			// marked as playing with no cue sheet.
			Play(ref node0, cid);
		}
		/// <summary>
		/// 公開用パスを指定して再生
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="reset">再リクエストフラグ</param>
		/// <param name="cid">ID</param>
		/// <param name="streamingAssets">StreamingAssetsを使用する場合はtrueにしてください</param>
		public static void Play(string name, bool reset =false, int cid = 0, bool streamingAssets = false)
		{
			if (name == null)
			{
				name = string.Empty;
			}
			if (name == node0.source.cueSheet && !reset)
			{
				return;
			}
            
            StopCoroutine();
            Stop(false);

            if (!string.IsNullOrEmpty(name))
			{
                var isLocal = false;

				CriAtomCueSheet cueSheet;
				// Unless streamingAssets is set, the cue sheet comes through the asset bundle
				// manager in Load.
				if (streamingAssets)
				{
					cueSheet = LoadStreamingAssets(name);
				}
                else
                {
                    cueSheet = !isLocal ? Load(name) : LoadLocal(name);
                }
				node0.source.cueSheet = cueSheet != null ? name : string.Empty;
			}
			Play(ref node0, cid);
		}
		/// <summary>
		/// クロスフェードして再生
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="duration">フェード時間(初期値は 1.0)</param>
		/// <param name="reset">再リクエストフラグ</param>
		/// <param name="streamingAssets">StreamingAssetsを使用する場合はtrueにしてください</param>
		public static void CrossFade(string name, float duration =DefaultDuration, bool reset =false, bool streamingAssets = false)
		{
			if (name == null)
			{
				name = string.Empty;
			}
			if (name == node0.source.cueSheet && !reset)
			{
				return;
			}

            StopCoroutine();
			// After the swap, the playing track sits in node1 to be faded out, and the other node
			// is cleared here so it can take the new track.
			SwapNode();
			Stop(ref node0);

			if (!string.IsNullOrEmpty(name))
			{
                var isLocal = false;

				CriAtomCueSheet cueSheet;
				if (streamingAssets)
				{
					cueSheet = LoadStreamingAssets(name);
				}
                else
                {
                    cueSheet = !isLocal ? Load(name) : LoadLocal(name);
                }
                node0.source.cueSheet = cueSheet != null ? name : string.Empty;
			}
			// The new track goes from 0 to 1, while the old one goes from its current volume,
			// which may be partial after an interrupted fade, down to 0.
			coroutine = parent.StartCoroutine(ProcCrossFade(0f, 1f, node1.source.volume, duration));
		}
		/// <summary>
		/// フェーディングする
		/// </summary>
		/// <param name="from">フェーディング開始値</param>
		/// <param name="to">フェーディング終了値</param>
		/// <param name="duration">フェード時間(初期値は 1.0)</param>
		public static void Fade(float from, float to, float duration =DefaultDuration)
		{
			StopCoroutine();
			// This drops any track still fading out in node1, then fades node0 without stopping it
			// at the end.
			Stop(ref node1);
			coroutine = parent.StartCoroutine(ProcFade(from, to, duration, false));
		}
		/// <summary>
		/// 停止
		/// </summary>
		/// <param name="fade">フェードの有無/param>
		/// <param name="duration">フェード時間</param>
		public static void Stop(bool fade =false, float duration =DefaultDuration)
		{
			if (fade)
			{
				if (coroutine != null && node0.Playing && !node1.Playing)
				{
					return;	// クロスフェード中は止めない
				}
				StopCoroutine();
				Stop(ref node1);
				// Fades node0 from its current volume to silence, then stops it, which also
				// releases its cue sheet.
				coroutine = parent.StartCoroutine(ProcFade(node0.source.volume, 0f, duration, true));
			}
			else
			{
				Stop(ref node0);
				Stop(ref node1);
			}
		}
		/// <summary>
		/// 音量変更
		/// </summary>
		/// <param name="volume">ボリューム</param>
		public static void SetVolume(float volume)
		{
			// This is the CRI category volume named BGM, separate from the per-source volumes that
			// the fades animate.
			CriAtomExCategory.SetVolume("BGM", volume);
		}
		/// <summary>
		/// ボリューム取得
		/// </summary>
		public static float GetVolume()
		{
			return CriAtomExCategory.GetVolume("BGM");
		}

		/// <summary>
		/// 解放
		/// </summary>
		public static void Clear()
		{
			Stop(ref node0);
			Stop(ref node1);
		}

		/// <summary>
		/// スペクトラム取得
		/// </summary>
		public static float[] GetSpectrum()
		{
			float[] result = null;

			float[] spectrum0 = null;
			float[] spectrum1 = null;

            // Only nodes marked as playing that have an analyzer give data.
            if (node0.state == Node.State.Play)
            {
                spectrum0 = node0.GetSpectrum();
            }
			if (node1.state == Node.State.Play)
            {
                spectrum1 = node1.GetSpectrum();
            }

            if(spectrum0 != null && spectrum1 != null)
            {
                // With both nodes playing, each band is the mean of the two, cut to the shorter
                // length; for example, [0.4, 0.2] and [0.2, 0.0] give [0.3, 0.1].
                result = new float[Mathf.Min(spectrum0.Length, spectrum1.Length)];
                for (int i = 0; i < result.Length && (i < spectrum0.Length && i < spectrum1.Length); ++i)
                {
                    result[i] = 0.0f;
                    result[i] += spectrum0[i];
                    result[i] += spectrum1[i];
                    result[i] *= 0.5f;
                }
            }
            else if (spectrum0 != null)
            {
                // With one node, this is the Analyzer's own spectrum array, not a copy.
                result = spectrum0;
            }
            else if (spectrum1 != null)
            {
                result = spectrum1;
            }
            else
            {
                result = null;
            }
			return result;
        }

		//------------------------------
		//【内部処理】
		//------------------------------
		/// <summary>
		/// コルーチンの停止
		/// </summary>
		static void StopCoroutine()
		{
			if (coroutine != null)
			{
				parent.StopCoroutine(coroutine);
				// Clearing the handle lets Stop(true) see that no fade is running.
				coroutine = null;
			}
        }
		/// <summary>
		/// キューシートの取得
		/// </summary>
		/// <param name="cueSheetName">キューシート名</param>
		static CriAtomCueSheet Load(string cueSheetName)
		{
			var cueSheet = CriAtom.GetCueSheet(cueSheetName);
			if (cueSheet == null)
			{
				// Both the .acb and the .awb entry must be known to Ab.Manager, and each must
				// exist or be loaded; otherwise the method returns null and nothing is added.
				var acb = Ab.Manager.GetData(cueSheetName + ".acb");
				var awb = Ab.Manager.GetData(cueSheetName + ".awb");
				// 未ロードならその場でロード
				if (acb != null && acb.IsUnknown)
				{
					Ab.Manager.CheckState(acb);
				}
				if (awb != null && awb.IsUnknown)
				{
					Ab.Manager.CheckState(awb);
				}
				if (acb == null || (!acb.IsExists && !acb.IsLoaded))
				{
					return null;
				}
				if (awb == null || (!awb.IsExists && !awb.IsLoaded))
				{
					return null;
				}
				// パスを取得
				string assetPath = Ab.Manager.AssetPath;
				// BGM読み込み
				cueSheet = CriAtom.AddCueSheet(cueSheetName, assetPath + acb.FullPath, assetPath + awb.FullPath);
			}
			return cueSheet;
		}

        /// <summary>
        /// キューシートの取得 ( ローカルファイル専用 )
        /// </summary>
        /// <param name="cueSheetName">キューシート名</param>
        static CriAtomCueSheet LoadLocal(string cueSheetName)
        {
            var cueSheet = CriAtom.GetCueSheet(cueSheetName);
            if (cueSheet == null)
            {
                var acb = Ab.Manager.GetData(cueSheetName + ".acb");
                var awb = Ab.Manager.GetData(cueSheetName + ".awb");

                if (acb == null || awb == null)
                {
                    return null;
                }
				// パスを取得
				string acbPath = string.Empty;
				string awbPath = string.Empty;
				string assetPath = Application.dataPath;
				assetPath = assetPath.Replace("Assets", string.Empty);
				// BGM読み込み
				cueSheet = CriAtom.AddCueSheet(cueSheetName, assetPath + acbPath, assetPath + awbPath);
            }
            return cueSheet;
        }

		/// <summary>
		/// キューシートの取得 ( StreamingAssets内のファイル専用 )
		/// </summary>
		/// <param name="cueSheetName">キューシート名</param>
		static CriAtomCueSheet LoadStreamingAssets(string cueSheetName)
		{
			var cueSheet = CriAtom.GetCueSheet(cueSheetName);
			if (cueSheet == null)
			{
                string dir = CriWare.streamingAssetsPath;
                // The separator is only added when the directory is non-empty, so an empty path
                // gives plain "name.acb".
                if (dir.Length > 0) dir += "/";
                cueSheet = CriAtom.AddCueSheet(cueSheetName, dir + cueSheetName + ".acb", dir + cueSheetName + ".awb");
            }
			return cueSheet;
		}
		/// <summary>
		/// キューシートの取得 ( フルパス専用 )
		/// </summary>
		/// <param name="path">パス</param>
		/// <param name="cueSheetName">キューシート名</param>
		static CriAtomCueSheet LoadPath(string path, string cueSheetName)
		{
			var cueSheet = CriAtom.GetCueSheet(cueSheetName);
			if (cueSheet == null)
			{
                // A slash is always appended, so path "Sound/BGM" with name "title" gives
                // "Sound/BGM/title.acb" and "Sound/BGM/title.awb".
                path+="/";
                cueSheet = CriAtom.AddCueSheet(cueSheetName, path + cueSheetName + ".acb", path + cueSheetName + ".awb");
            }
			return cueSheet;
		}

		//------------------------------
		//【操作処理】
		//------------------------------
		/// <summary>
		/// ノードの入れ替え
		/// </summary>
		static void SwapNode()
		{
			// Node is a struct, so this swaps the values held in the two static fields, and node0
			// stays the foreground slot.
			var node= node0;
			node0= node1;
			node1= node;
		}
		/// <summary>
		/// 指定のノードで再生開始
		/// </summary>
		/// <param name="node">ノード</param>
		/// <param name="cid">ID</param>
		static void Play(ref Node node, int cid)
		{
            // Playing needs both the enabled flag and the Play state, so both are set before
            // starting.
            node.source.enabled = true;
            node.state = Node.State.Play;
			node.source.Play(cid);
		}
		/// <summary>
		/// 指定のノードの停止
		/// </summary>
		/// <param name="node">ノード</param>
		static void Stop(ref Node node)
		{
            // A node from before Initialize has no source and is skipped.
            if (node.source == null)
            {
                return;
            }

            node.source.Stop();
            node.state = Node.State.Stop;

            // The volume is reset so the next plain Play starts at full volume; fades set their
            // own starting values.
            node.source.volume = 1.0f;

            if( !string.IsNullOrEmpty( node.source.cueSheet ) )
            {
                // Removing the cue sheet releases the bank, so the next play of this name loads it
                // again. It is kept while the other node still uses the same cue sheet.
                if (node0.source.cueSheet != node1.source.cueSheet)
                {
                    CriAtom.RemoveCueSheet(node.source.cueSheet);
                }
                node.source.cueSheet = string.Empty;
            }

            // Disabling makes Playing report false even if state is read elsewhere.
            node.source.enabled = false;
		}

		//------------------------------
		//【コルーチン処理】
		//------------------------------
		/// <summary>
		/// クロスフェード中
		/// </summary>
		static IEnumerator ProcCrossFade(float from0, float to0, float from1, float duration)
		{
			node0.source.volume= from0;
			node1.source.volume= from1;

			// CrossFade never starts the new node itself, so it begins here at volume from0.
			if(!string.IsNullOrEmpty(node0.source.cueSheet) && !node0.Playing)
			{
				Play(ref node0, 0);
			}
			float time= 0f;
			// When duration is 0 or less the loop is skipped, the new node jumps to to0, and the
			// old node stops at once.
			float inv = 1f/duration;
			while(time < duration)
			{
				// t stays below 1 inside the loop; with duration 2 and frames of 0.5 it takes 0,
				// 0.25, 0.5 and 0.75, and the final value is set after the loop.
				float t= time*inv;
				node0.source.volume= Mathf.Lerp(from0, to0, t);
				node1.source.volume= Mathf.Lerp(from1, 0f, t);

				time+= Time.deltaTime;
				yield return null;
			}
			node0.source.volume= to0;
			// This releases the old node's cue sheet unless both nodes hold the same name.
			Stop(ref node1);
			coroutine= null;
        }
		/// <summary>
		/// フェーディング中
		/// </summary>
		static IEnumerator ProcFade(float from0, float to0, float duration, bool isStop)
		{
			node0.source.volume= from0;
			if(!string.IsNullOrEmpty(node0.source.cueSheet) && !node0.Playing)
			{
				Play(ref node0, 0);
			}
			float time= 0f;
			float inv = 1f/duration;
			while(time < duration)
			{
				float t= time*inv;
				node0.source.volume= Mathf.Lerp(from0, to0, t);

				time+= Time.deltaTime;
				yield return null;
			}
			node0.source.volume= to0;
			if(isStop)
			{
				// Only Stop(true) passes isStop, which ends the fade by stopping node0 and
				// releasing its cue sheet.
				Stop(ref node0);
			}
			coroutine= null;
		}

		//------------------------------
		//【内包クラス】
		//------------------------------
		struct Node
		{
			public enum State
			{
				Stop,	// 停止中
				Play,	// 再生中
			}
			public State state;

			public CriAtomSource source;
			public Analyzer analyzer;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="go">ゲームオブジェクト</param>
			/// <param name="loop">ループフラグ</param>
			/// <param name="isUseAnalyzer">アナライザーを使用するかどうか</param>
			/// <param name="analyzeBands">アナライザーの帯域</param>
			public Node(GameObject go, bool loop =true, Transform parent = null, bool isUseAnalyzer = false, int analyzeBands = 8)
			{
				state = State.Stop;

				// The source starts disabled and never plays on start; it only sounds after Play
				// enables it.
				source = go.AddComponent<CriAtomSource>();
				source.loop = loop;
				source.playOnStart = false;
				source.enabled = false;

				analyzer = null;
                // Each node gets its own Analyzer component on the parent's object, which attaches
                // to this new, stopped source.
                if (isUseAnalyzer && parent != null)
				{
					if (analyzer == null)
					{
                        analyzer = parent.gameObject.AddComponent<Analyzer>();
                        analyzer.Initialize(source, analyzeBands);
                    }
				}
			}
			/// <summary>
			/// 使用可能かどうか
			/// </summary>
			public bool Ready
			{
				get{ return source != null; }
			}
			/// <summary>
			/// 再生中かどうか
			/// </summary>
			public bool Playing
			{
				// Accessing this on a node whose source was never set throws, so it needs
				// Initialize first.
				get{ return source.enabled && state == State.Play; }
            }

			/// <summary>
			/// アナライザーデータの取得
			/// </summary>
			public float[] GetSpectrum()
			{
				float[] result = null;
				if (analyzer != null)
				{
					result = analyzer.GetSpectrum();
				}
				return result;
			}

			/// <summary>
			/// 破棄(手動時用)
			/// </summary>
			public void Dispose()
			{
				if (analyzer != null)
				{
                	analyzer.Dispose();
					analyzer = null;
				}
			}
		}
	}
}
