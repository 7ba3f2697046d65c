/*
 * Plays raw HCA voice files on a small pool of CriAtomExPlayer objects, each wrapped in a Node
 * that may also carry an Analyzer component for RMS readings. Initialize builds the pool and one
 * shared GameObject. Play resolves a file path from StreamingAssets, a CriFsBinder or the asset
 * Manager, then starts either the first idle player or a chosen one and returns its index. Stop,
 * GetPlayer, GetAnalyzer, GetRms and IsPlaying take that index. Dispose releases every player and
 * destroys the GameObject, after which Initialize can build the pool again.
 */
using UnityEngine;
using TALVORA.Ab;

namespace TALVORA.CRI.Sound.Voice
{
	/// <summary>
	/// ボイス再生クラス
	/// </summary>
	public class HcaPlayer
	{
		/// <summary>
		/// Default pool size when Initialize is given no playerMax.
		/// </summary>
		private const int			PLAYER_MAX = 2;			// プレイヤー数
		private static Node[]		node = null;			// ボイス情報
		private static GameObject	go = null;				// ゲームオブジェクト

		//==============================================================================
		//
		// パブリック関数群
		//
		//==============================================================================

		/// <summary>
		/// 準備完了しているか
		/// </summary>
		///
		public static bool Ready {
			get {
				// Dispose clears node, so Ready becomes false again and the playback methods stop
				// doing anything.
				return (node != null);
			}
		}

		//--------------------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------------------
		public static void Initialize( Transform parentTrans, int channelNum, int samplingRate, int maxPathStrings, int playerMax = PLAYER_MAX, bool isAnalyzer = false )
		{
			//----------------
			// ボイス
			//----------------
			if( go == null )
			{
				// The pool is built only while no GameObject exists, so repeated calls keep the
				// first configuration until Dispose clears go.
				node = new Node[playerMax];
				go   = new GameObject( "voice_hca_player" );
				go.transform.SetParent( parentTrans );
				
				for( int i = 0 ; i < playerMax ; i++ )
				{
					// Every player in the pool gets the same channel count, sampling rate and path
					// capacity, and all Analyzer components go onto the one GameObject.
					node[i] = new Node( go, channelNum, samplingRate, maxPathStrings, isAnalyzer );
				}
			}
		}

		//--------------------------------------------------------------------------
		// 後始末
		//--------------------------------------------------------------------------
		public static void Dispose()
		{
			if( node != null )
			{
				for( int i = 0 ; i < node.Length ; i++ )
				{
					if( node[i] == null ) continue;
					node[i].Dispose();
				}
				// The players and analyzers are released; the GameObject and its Analyzer
				// components are destroyed below.
				node = null;
			}
			if( go != null )
			{
				// Destroying the GameObject runs each Analyzer's OnDestroy, whose second Dispose
				// finds its analyzer already cleared.
				GameObject.Destroy( go );
			}
			go = null;
		}
		
		//--------------------------------------------------------------------------
		// 再生
		//--------------------------------------------------------------------------
		/// <summary>
		/// 再生する
		/// </summary>
		public static int Play( string hca, CriFsBinder binder = null, int idx = -1, bool streamingAssets = false )
		{
			if( node == null )
			{
				return -1;
			}
			
			if(string.IsNullOrEmpty( hca ) )
			{
				return -1;
			}
			
			string path = string.Empty;
			// Paths are chosen in this order. StreamingAssets turns hca "v001" into
			// streamingAssetsPath plus "/v001.hca". A binder gets the bare "v001.hca" to resolve
			// inside that binder. Otherwise the asset Manager must report the file as present or
			// loaded, or the call returns -1.
			if( streamingAssets == true )
			{
				string assetPath = CriWare.streamingAssetsPath;
				if (assetPath.Length > 0) assetPath += "/";
				path = assetPath + hca + ".hca";
			}
			else if( binder != null )
			{
				path = hca + ".hca";
			}
			else
			{
				Data mData = Manager.GetData( (hca + ".hca") );
				if( (mData == null) || ((mData.IsExists == false) && (mData.IsLoaded == false)) )
				{
					return -1;
				}
				path = Manager.AssetPath + mData.FullPath;
			}

			int index = -1;
			CriAtomExPlayer plr = null;
			
			//----------------
			// 指定がなければ、空いているところを再生する
			//----------------
			if( idx == -1 )
			{
				
				//
				// 空いているプレイヤー番号を探す
				//
				for( int i = 0 ; i < node.Length ; i++ )
				{
					// The first player reporting Stop or PlayEnd is taken; if none is idle, plr
					// stays null, nothing starts and -1 is returned.
					CriAtomExPlayer.Status status = node[i].player.GetStatus();
					if( (status == CriAtomExPlayer.Status.Stop) || (status == CriAtomExPlayer.Status.PlayEnd) )
					{
						plr = node[i].player;
						index = i;
						break;
					}
				}
			}
			//----------------
			// 指定がある場合
			//----------------
			else if( (idx >= 0) && (idx < node.Length) )
			{
				// A chosen player is stopped before the new file is set, so its current voice is
				// cut off. Any idx that is neither -1 nor a valid index leaves plr null and
				// returns -1.
				plr = node[idx].player;
				
				// 止める
				plr.Stop();
				
				index = idx;
			}
			
			//----------------
			// 再生
			//----------------
			if( plr != null )
			{
				plr.SetFile( binder, path );
				plr.Start();
			}

			return index;
		}

		/// <summary>
		///	再生を停止する
		/// </summary>
		public static void Stop()
		{
			if( node == null )
			{
				return;
			}

			foreach( Node src in node )
			{
				// Every Node built by Initialize keeps its player until Dispose, which also clears
				// the array, so this loop runs only over live players.
				src.player.Stop();
			}
		}

		/// <summary>
		///	指定の再生を停止する
		/// </summary>
		public static void Stop( int idx )
		{
			if( node == null )
			{
				return;
			}

			if( (idx < 0) || (idx >= node.Length) )
			{
				return;
			}
			
			node[idx].player.Stop();
		}

		//--------------------------------------------------------------------------
		// ボリューム
		//--------------------------------------------------------------------------
		/// <summary>
		///	ボリュームを設定する
		/// </summary>
		public static void SetVolume( float volume )
		{
			// Every Node's player is assigned the "VOICE" category in its constructor, so one call
			// scales the whole pool at once.
			CriAtomExCategory.SetVolume( "VOICE", volume );
		}
		
		/// <summary>
		///	スケールを取得する
		/// </summary>
		public static float GetVolume(  )
		{
			return CriAtomExCategory.GetVolume( "VOICE" );
		}
		
		//--------------------------------------------------------------------------
		// プレイヤー取得
		//--------------------------------------------------------------------------
		/// <summary>
		/// プレイヤーを取得する
		/// </summary>
		public static CriAtomExPlayer GetPlayer( int idx )
		{
			if( node == null )
			{
				return null;
			}
			if( (idx < 0) || (idx >= node.Length) )
			{
				return null;
			}
			
			return node[idx].player;
		}

		//--------------------------------------------------------------------------
		// Analyzer取得
		//--------------------------------------------------------------------------
		/// <summary>
		/// Analyzer を取得する
		/// </summary>
		public static Analyzer GetAnalyzer( int idx )
		{
			if( node == null )
			{
				return null;
			}
			if( (idx < 0) || (idx >= node.Length) )
			{
				return null;
			}

			// Null when Initialize ran with isAnalyzer false.
			return node[idx].analyzer;
		}

		/// <summary>
		///	指定プレイヤーのRMSを取得する
		/// </summary>
		public static float GetRms( int idx, int channel = 0 )
		{
			if( node == null )
			{
				return 0f;
			}
			if( (idx < 0) || (idx >= node.Length) )
			{
				return 0f;
			}
			// Without an analyzer, RMS is reported as 0, the same as silence.
			if( node[idx].analyzer == null )
			{
				return 0f;
			}

			return node[idx].analyzer.GetRms( channel );
		}

		/// <summary>
		///	指定プレイヤーのステータスを取得する
		/// </summary>
		public static bool IsPlaying( int idx )
		{
			if( node == null )
			{
				return false;
			}
			if( (idx < 0) || (idx >= node.Length) )
			{
				return false;
			}
			
			return node[idx].Playing;
		}
		
		/// <summary>
		///	再生情報
		/// </summary>
		private class Node : System.IDisposable
		{
			//
			// プレイヤー
			//
			public CriAtomExPlayer player;

			public Analyzer analyzer;

			public Node( GameObject go, int channelNum, int samplingRate, int maxPathStrings, bool isAnalyzer = false )
			{
				// Nothing in this class changes the format, channel count or sampling rate set
				// here later, so every file played through this Node uses them.
				player = new CriAtomExPlayer( 256, maxPathStrings );
				player.SetFormat( CriAtomEx.Format.HCA );
				player.SetNumChannels( channelNum );
				player.SetSamplingRate( samplingRate );
				// The "VOICE" category ties this player to SetVolume and GetVolume.
				player.SetCategory( "VOICE" );
				
				analyzer = null;
				// The analyzer is attached while the player is freshly built, which meets
				// Analyzer.Initialize's requirement that the player be stopped.
				if( isAnalyzer == true )
				{
					if( analyzer == null )
					{
						analyzer = go.AddComponent<Analyzer>();
						analyzer.Initialize( player );
					}
				}
			}

			/// <summary>
			///	プレイヤーがセット済みかどうか
			/// </summary>
			public bool Ready => (player != null );

			/// <summary>
			///	再生中かどうか
			/// </summary>
			public bool Playing => ((player != null ) && player.GetStatus() == CriAtomExPlayer.Status.Playing);

			/// <summary>
			///	解放する
			/// </summary>
			public void Dispose()
			{
				// The player is released before the analyzer, and both fields are cleared so a
				// second Dispose does nothing.
				if( player != null )
				{
					player.Dispose();
					player = null;
				}

				if( analyzer != null )
				{
					analyzer.Dispose();
					analyzer = null;
				}
			}
		}
	}
}
