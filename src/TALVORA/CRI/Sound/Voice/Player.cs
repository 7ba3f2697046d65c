/*
 * Plays voice cues from ACB/AWB cue sheets on a pool of CriAtomSource components that Initialize
 * adds to one GameObject, each optionally with an Analyzer bound to the source's player.
 * AddCueSheet registers a sheet from the asset Manager or StreamingAssets and records its name for
 * Clear. Play checks that the sheet is registered, takes a source through GetSource and returns
 * its pool index. Stop, GetPlayer, GetAnalyzer, GetRms and IsPlaying take that index, and LipSync
 * passes it when not using HcaPlayer. Dispose releases the analyzers and destroys the GameObject
 * along with its components.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA.Ab;

namespace TALVORA.CRI.Sound.Voice
{
	/// <summary>
	/// ボイス再生クラス
	/// </summary>
	public class Player
	{
		private const int			PLAYER_MAX = 2;			// プレイヤー数
		/// <summary>
		/// Null before Initialize and after Dispose; Ready reports exactly this.
		/// </summary>
		private static Node[]		node = null;			// ボイス情報
		private static GameObject	go;						// ゲームオブジェクト
		/// <summary>
		/// Names recorded by the public AddCueSheet for Clear to remove; RemoveCueSheet also takes
		/// a name out.
		/// </summary>
		private static List<string>	cueSheetList = new List<string>();	// キューシートのリスト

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
				return (node != null);
			}
		}

		//--------------------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------------------
		/// <summary>
		///	Clear() で全キューシートが削除されます
		/// </summary>
		public static void Initialize( Transform parentTrans, int playerMax = PLAYER_MAX, bool isAnalyzer = false )
		{
			//----------------
			// ボイス
			//----------------
			if( go == null )
			{
				// The pool is built only while no GameObject exists, so repeated calls keep the
				// first pool until Dispose.
				node = new Node[ playerMax ];
				go   = new GameObject( "voice_source" );
				go.transform.SetParent( parentTrans );
				
				for( int i = 0 ; i < playerMax ; i++ )
				{
					// Each Node adds its own CriAtomSource and, if requested, an Analyzer to the
					// shared GameObject.
					node[i] = new Node( go, isAnalyzer );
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
				node = null;
			}
			if( go != null )
			{
				GameObject.Destroy( go );
				// Destroying the GameObject also removes every CriAtomSource and Analyzer
				// component; the Analyzers' OnDestroy calls find their analyzers already released
				// by Node.Dispose.
				go = null;
			}
		}
		
		//--------------------------------------------------------------------------
		// キューシートの登録
		//--------------------------------------------------------------------------
		/// <summary>
		///	キューシートを読み込む
		/// </summary>
		public static void AddCueSheet(string cueSheetName, bool streamingAssets = false )
		{
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );

			// Sheets already known to CriAtom are neither loaded again nor added to cueSheetList.
			if( cs == null )
			{
				if( streamingAssets == true )
				{
					AddCueSheetStreamingAssets( cueSheetName );
				}
				else
				{
					// With one argument, this call resolves to the private AddCueSheet(string)
					// below. C# prefers that overload because it needs no default parameter, so
					// there is no recursion.
					AddCueSheet( cueSheetName );
				}
				cueSheetList.Add( cueSheetName );
			}
		}

		/// <summary>
		///	登録済みのキューシートを削除する
		/// </summary>
		public static void RemoveCueSheet( string cueSheetName )
		{
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs != null )
			{
				// Sources bound to the sheet are stopped and unbound before CriAtom drops it, so
				// no source still names a removed sheet.
				for( int i = 0 ; i < node.Length ; i++ )
				{
					CriAtomSource src = node[i].source;
					if( ! string.IsNullOrEmpty( src.cueSheet ) && src.cueSheet == cueSheetName )
					{
						// キューシートが同じだったら止める
						src.Stop();
						src.cueSheet = string.Empty;
					}
				}
				CriAtom.RemoveCueSheet( cueSheetName );
				cueSheetList.Remove( cueSheetName );
			}
		}
		
		//--------------------------------------------------------------------------
		// ボイス 再生
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定キューシートからキューIDで再生する
		///	戻り値はプレイヤー の インデックス
		/// </summary>
		public static int Play(string cueSheetName, int id, int idx = -1, bool streamingAssets = false )
		{
			// Each guard returns -1, as GetSource does when no source is free or idx is out of
			// range.
			if( Ready == false)
			{
				return -1;
			}
			if( id < 0 )
			{
				return -1;
			}
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs == null )
			{
				return -1;
			}
			
			CriAtomSource src;
			// GetSource either finds the first idle source or returns the requested one without
			// stopping it; the cue sheet is then set on that source before Play.
			int index = GetSource( out src, idx );
			
			if( src != null )
			{
				src.cueSheet = cueSheetName;
				src.Play( id );
			}
			
			return index;
		}

		/// <summary>
		///	指定キューシートからキュー名で再生する
		///	戻り値はプレイヤー の インデックス
		/// </summary>
		public static int Play(string cueSheetName, string cueName, int idx = -1, bool streamingAssets = false )
		{
			if( Ready == false)
			{
				return -1;
			}

			// Null and empty names are rejected; otherwise the same rules as the ID overload
			// apply.
			if( string.IsNullOrEmpty( cueName ) )
			{
				return -1;
			}
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs == null )
			{
				return -1;
			}

			CriAtomSource src;
			int index = GetSource( out src, idx );

			if( src != null )
			{
				src.cueSheet = cueSheetName;
				src.Play( cueName );
			}

			return index;
		}

		/// <summary>
		///	　全て止める
		/// </summary>
		public static void Stop()
		{
			if( Ready == false)
			{
				return;
			}
			foreach( Node src in node )
			{
				src.source.Stop();
			}
		}

		/// <summary>
		///	　指定の再生を止める
		/// </summary>
		public static void Stop(int idx)
		{
			if( Ready == false)
			{
				return;
			}
			if( (idx < 0) || (idx >= node.Length) )
			{
				return;
			}
			
			node[idx].source.Stop();
		}
		
		//--------------------------------------------------------------------------
		// ボリューム
		//--------------------------------------------------------------------------
		/// <summary>
		///	ボイス全体のボリュームを設定する
		/// </summary>
		public static void SetVolume( float volume )
		{
			// This is the same category that HcaPlayer.SetVolume sets, so calls from either class
			// act on one shared volume.
			CriAtomExCategory.SetVolume( "VOICE", volume );
		}
		
		/// <summary>
		///	ボイス全体のボリュームを取得する
		/// </summary>
		public static float GetVolume(  )
		{
			return CriAtomExCategory.GetVolume( "VOICE" );
		}
		
		//--------------------------------------------------------------------------
		// プレイヤー取得
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定インデックスの AtomSource を取得する
		/// </summary>
		public static CriAtomSource GetPlayer( int idx )
		{
			if( node == null )
			{
				return null;
			}

			if( (idx < 0) || (idx >= node.Length) )
			{
				return null;
			}
			
			return node[idx].source;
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

			// Pools built without isAnalyzer have no analyzers, so RMS reads 0 for them.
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

		//--------------------------------------------------------------------------
		// クリア
		//--------------------------------------------------------------------------
		/// <summary>
		///	ロードしている全てのキューシートを削除する
		/// </summary>
		public static void Clear( )
		{
			// Only names recorded by the public AddCueSheet are removed; unlike RemoveCueSheet,
			// sources are not stopped or unbound here.
			foreach( string name in cueSheetList )
			{
				CriAtom.RemoveCueSheet( name );
			}
			cueSheetList.Clear();
		}
		
		//==============================================================================
		//
		// プライベート 関数群
		//
		//==============================================================================
		//--------------------------------------------------------------------------
		// キューシート
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定キューシート名を読み込む（AssetBundle配下）
		/// </summary>
		private static CriAtomCueSheet AddCueSheet(string cueSheetName )
		{
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs == null )
			{
				// Both the .acb and the .awb are looked up first; if either one is missing, null
				// is returned without registering anything.
				Data mDataAcb = Manager.GetData( cueSheetName + ".acb" );
				Data mDataAwb = Manager.GetData( cueSheetName + ".awb" );
				
				// Only entries still in the unknown state are passed to CheckState before the
				// existence tests.
				if( mDataAcb != null && mDataAcb.IsUnknown )
				{
					Manager.CheckState(mDataAcb);
				}
				if( mDataAwb != null && mDataAwb.IsUnknown )
				{
					Manager.CheckState(mDataAwb);
				}
				
				if( (mDataAcb == null) || ((mDataAcb.IsExists == false) && (mDataAcb.IsLoaded == false)) )
				{
					// キューシートない
					return null;
				}
				if( (mDataAwb == null) || ((mDataAwb.IsExists == false) && (mDataAwb.IsLoaded == false)) )
				{
					// キューシートない
					return null;
				}

				// Both files are resolved against the same Manager.AssetPath prefix, each joined
				// to its entry's FullPath.
				string fullPath = Manager.AssetPath;
				
				cs = CriAtom.AddCueSheet( cueSheetName, fullPath + mDataAcb.FullPath, fullPath + mDataAwb.FullPath, null );
			}
			
			return cs;
		}

		/// <summary>
		///	指定キューシート名を読み込む（StreamingAssets配下）
		/// </summary>
		private static CriAtomCueSheet AddCueSheetStreamingAssets(string cueSheetName )
		{
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs == null )
			{
				string assetPath = CriWare.streamingAssetsPath;
				// The slash is added only for a non-empty base; the .acb and .awb are then
				// registered without any existence check.
				if (assetPath.Length > 0) assetPath += "/";
				
				cs = CriAtom.AddCueSheet( cueSheetName, assetPath + cueSheetName + ".acb", assetPath + cueSheetName + ".awb", null );
			}
			
			return cs;
		}
		
		//--------------------------------------------------------------------------
		// ボイスプレイヤー取得
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定がなければ空いている AtomSource を返す
		/// </summary>
		private static int GetSource( out CriAtomSource source, int idx = -1)
		{
			// source starts as null, so every path that finds nothing reports null alongside -1.
			source = null;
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
					// Idle means Stop or PlayEnd, and the lowest such index wins. For example,
					// with source 0 playing and source 1 finished, 1 is returned. If all sources
					// are busy, idx stays -1 and source stays null.
					CriAtomSource.Status status = node[i].source.status;
					if( (status == CriAtomSource.Status.Stop) || (status == CriAtomSource.Status.PlayEnd) )
					{
						source = node[i].source;
						idx = i;
						break;
					}
				}
			}
			//----------------
			// 指定の場合
			//----------------
			else if( (idx >= 0) && (idx < node.Length) )
			{
				// A requested index is returned even if that source is playing; Play then starts
				// the new cue on it.
				source = node[idx].source;
			}
			//----------------
			// 空いているプレイヤー番号なし
			//----------------
			else
			{
				// 範囲外
				idx = -1;
			}
			
			return idx;
		}
		
		/// <summary>
		///	プレイヤー情報
		/// </summary>
		private class Node : System.IDisposable
		{
			// プレイヤー
			public CriAtomSource	source;
			
			public Analyzer	analyzer;
			
			
			public Node( GameObject go, bool isAnalyzer = false )
			{
				this.source = go.AddComponent<CriAtomSource>();
				
				analyzer = null;
				if( isAnalyzer == true )
				{
					if( analyzer == null )
					{
						analyzer = go.AddComponent<Analyzer>();
						// Analyzer.Initialize attaches only when this player reports Stop;
						// otherwise the Analyzer stays unbound.
						analyzer.Initialize( source.player );
					}
				}
			}

			/// <summary>
			///	プレイヤーがセット済みかどうか
			/// </summary>
			public bool Ready => (source != null );

			/// <summary>
			///	再生中かどうか
			/// </summary>
			public bool Playing => ((source != null ) && (source.status == CriAtomSource.Status.Playing));

			/// <summary>
			///	解放する
			/// </summary>
			public void Dispose()
			{
				// Only the analyzer is released here; the CriAtomSource is a component and goes
				// away when Player.Dispose destroys the GameObject.
				if( analyzer != null )
				{
					analyzer.Dispose();
					analyzer = null;
				}
			}
		}
	}
}
