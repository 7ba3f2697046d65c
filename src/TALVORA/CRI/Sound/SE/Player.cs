/*
 * Plays sound effects through a fixed pool of CriAtomSource components that Initialize adds to one
 * GameObject, all held in a static array that every method shares. Cue sheets are registered with
 * CriAtom either by explicit path or through the asset Manager, and their names are recorded so
 * Clear can remove them later. Play uses either a chosen channel or the first idle one and returns
 * its index, which Stop, SetAisac, SetSelectorLabel and GetStatus then accept. Initialize must run
 * first; until it does, Ready is false and the playback methods return early.
 */
using UnityEngine;
using System.Collections.Generic;
using TALVORA.Ab;

namespace TALVORA.CRI.Sound.SE
{
	/// <summary>
	/// SE再生クラス
	/// </summary>
	public class Player
	{
		/// <summary>
		/// Default channel count passed to Initialize when the caller gives none.
		/// </summary>
		private const int			CHANNEL_MAX = 8;							// チャンネル数
		/// <summary>
		/// Null until Initialize runs; Ready reports its non-null state, and its length bounds
		/// every channel index check.
		/// </summary>
		private static CriAtomSource[]		sourceArray = null;				// AtomSource
		private static GameObject			go;								// ゲームオブジェクト
		/// <summary>
		/// Names registered through this class, in order; Clear removes exactly these names, so
		/// sheets registered with CriAtom by other code are left alone.
		/// </summary>
		private static List<string>			cueSheetList = new List<string>();	// キューシートのリスト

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
				return (sourceArray != null);
			}
		}

		//--------------------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------------------
		/// <summary>
		///	Clear() で全キューシートが削除されます
		/// </summary>
		public static void Initialize( Transform parentTrans, int channelNum = Player.CHANNEL_MAX )
		{
			// Verbose logging for this namespace is switched on every time Initialize is called,
			// including repeated calls.
			TALVORA.Common.Verbose<Verbose>.Enabled = true;

			// Both guards make repeated calls do nothing once the pool exists, so a later
			// channelNum is ignored.
			if( sourceArray == null )
			{
				sourceArray = new CriAtomSource[channelNum];
			}
			if( go == null )
			{
				go = new GameObject( "se_source");
				go.transform.SetParent( parentTrans );

				for( int i = 0 ; i < channelNum ; i++ )
				{
					CriAtomSource src = go.AddComponent<CriAtomSource>();
					// Each source starts with no cue sheet, which RemoveCueSheet's IsNullOrEmpty
					// test treats as unbound.
					src.cueSheet = string.Empty;
					sourceArray[i] = src;
				}
			}
		}

		//--------------------------------------------------------------------------
		// キューシートの登録
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定のパスからACB、AWBを指定して読み込む
		/// </summary>
		public static void AddCueSheetPathName(string path, string cueSheetName, bool useAwb = false )
		{
			// Any sheet already known to CriAtom, even one registered by other code, makes this
			// call do nothing and leaves cueSheetList unchanged.
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs != null )
			{
				// 登録済み
				return;
			}
			
			// For example, path "Sound/SE" and name "se_a" give "Sound/SE/se_a", to which the .acb
			// and the optional .awb extensions are appended.
			path = path + "/" + cueSheetName;
			
			if( useAwb == true )
			{
				CriAtom.AddCueSheet( cueSheetName, path + ".acb", path + ".awb", null );
			}
			else
			{
				CriAtom.AddCueSheet( cueSheetName, path + ".acb", null, null );
			}
			
			cueSheetList.Add( cueSheetName );
		}

		/// <summary>
		///	デフォルトパスからACB、AWBを指定して読み込む
		/// </summary>
		public static void AddCueSheet(string cueSheetName, bool streamingAssets = false, bool useAwb = false )
		{
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs != null )
			{
				// 登録済み
				return;
			}

			// There are two sources: the asset Manager's data entry, whose FullPath is joined to
			// Manager.AssetPath, or the StreamingAssets folder, which is used as it stands without
			// any existence check.
			if( streamingAssets == false )
			{
				// AssetBundleから
				Data mDataAcb = Manager.GetData( cueSheetName + ".acb" );
				// CheckState is only called for a non-null result in an unknown state; a null
				// result from GetData is handled by the test below.
				if( (mDataAcb != null) && mDataAcb.IsUnknown )
				{
					Manager.CheckState(mDataAcb);
				}
				
				string fullpathAcb = null;
				Data mDataAwb = null;
				string fullpathAwb = null;
				
				// The sheet is registered only when its data is present or already loaded; a
				// missing entry returns without touching CriAtom or the list.
				if( (mDataAcb == null) || ((mDataAcb.IsExists == false) && (mDataAcb.IsLoaded == false)) )
				{
					// キューシートない
					return;
				}
				fullpathAcb = Manager.AssetPath + mDataAcb.FullPath;
				
				if( useAwb == true )
				{
					mDataAwb = Manager.GetData( cueSheetName + ".awb" );
					if( (mDataAwb != null) && mDataAwb.IsUnknown )
					{
						Manager.CheckState(mDataAwb);
					}
					// When useAwb is set, a missing .awb also stops the whole registration, so the
					// .acb is not added on its own.
					if( (mDataAwb == null) || ((mDataAwb.IsExists == false) && (mDataAwb.IsLoaded == false)) )
					{
						// キューシートない
						return;
					}
					fullpathAwb = Manager.AssetPath + mDataAwb.FullPath;
				}

				CriAtom.AddCueSheet( cueSheetName, fullpathAcb, fullpathAwb, null );
				cueSheetList.Add( cueSheetName );
			}
			else
			{
				string assetPath = CriWare.streamingAssetsPath;
				// The slash is added only for a non-empty base, so an empty streamingAssetsPath
				// yields just the sheet name plus its extension.
				if (assetPath.Length > 0)
				{
					assetPath += "/";
				}
				assetPath += cueSheetName;
				
				if( useAwb == true )
				{
					CriAtom.AddCueSheet( cueSheetName, assetPath + ".acb", assetPath + ".awb", null );
				}
				else
				{
					CriAtom.AddCueSheet( cueSheetName, assetPath + ".acb", null, null );
				}
				
				cueSheetList.Add( cueSheetName );
			}
		}

		/// <summary>
		///	登録済みのキューシートを削除する
		/// </summary>
		public static void RemoveCueSheet( string cueSheetName )
		{
			// Names that are not registered are ignored. Sources bound to the sheet are stopped
			// and unbound before CriAtom drops it, so no channel still plays from or names a
			// removed sheet.
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs != null )
			{
				for( int i = 0 ; i < sourceArray.Length ; i++ )
				{
					CriAtomSource src = sourceArray[i];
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
		// SE 再生
		//--------------------------------------------------------------------------
		/// <summary>
		///	指定キューシートからキューIDで再生する
		///	channel が範囲外だと空きチャンネルを探して再生する
		///	戻り値はチャンネル番号
		/// </summary>
		public static int Play(string cueSheetName, int id, int channel = -1 )
		{
			// All three guards return -1, the same value as "no free channel", so callers cannot
			// tell these failures apart by the result.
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

			// An in-range channel is reused even while it is playing; any other value, including
			// the default -1, falls through to the search for a free channel.
			if( (channel >= 0) && (channel < sourceArray.Length) )
			{
				CriAtomSource src = sourceArray[channel];
				src.cueSheet = cueSheetName;
				src.Play( id );
				return channel;
			}
			
			// Picks the lowest-numbered source whose status is Stop or PlayEnd. For example, with
			// channels 0 and 1 playing and channel 2 stopped, the cue goes to channel 2 and 2 is
			// returned. If every source is busy, -1 is returned and nothing plays.
			for( int i = 0 ; i < sourceArray.Length ; i++ )
			{
				CriAtomSource src = sourceArray[i];
				
				switch( src.status )
				{
					case CriAtomSource.Status.Stop:
					case CriAtomSource.Status.PlayEnd:
					{
						src.cueSheet = cueSheetName;
						src.Play( id );
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		///	指定キューシートからキュー名で再生する
		///	channel が範囲外だと空きチャンネルを探して再生する
		/// </summary>
		public static int Play(string cueSheetName, string name, int channel = -1 )
		{
			if( Ready == false)
			{
				return -1;
			}
			
			// Null and empty cue names are both rejected; otherwise this overload follows the same
			// channel rules as the ID version.
			if( string.IsNullOrEmpty( name ) )
			{
				return -1;
			}
			CriAtomCueSheet cs = CriAtom.GetCueSheet( cueSheetName );
			if( cs == null )
			{
				return -1;
			}
			
			if( (channel >= 0) && (channel < sourceArray.Length) )
			{
				CriAtomSource src = sourceArray[channel];
				src.cueSheet = cueSheetName;
				src.Play( name );
				return channel;
			}

			for( int i = 0 ; i < sourceArray.Length ; i++ )
			{
				CriAtomSource src = sourceArray[i];
				
				switch( src.status )
				{
					case CriAtomSource.Status.Stop:
					case CriAtomSource.Status.PlayEnd:
					{
						src.cueSheet = cueSheetName;
						src.Play( name );
						return i;
					}
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Player にAISACをセットする
		/// </summary>
		public static void SetAisac(int index, string controlName, float val )
		{
			if( Ready == false)
			{
				return;
			}
				
			// Out-of-range indexes are ignored without any error, as in SetSelectorLabel and
			// Stop(int).
			if( index < 0 )
			{
				return;
			}
			if( index >= sourceArray.Length )
			{
				return;
			}
			
			CriAtomSource src = sourceArray[index];
			src.SetAisac( controlName, val );
		}

		/// <summary>
		/// ラベルを変更
		/// </summary>
		public static void SetSelectorLabel(int index, string selector, string label)
		{
			if (Ready == false)
			{
				return;
			}

			if (index < 0)
			{
				return;
			}
			if (index >= sourceArray.Length)
			{
				return;
			}

			CriAtomSource src = sourceArray[index];
			// The selector label is set on the source's underlying player, not on the component
			// itself.
			src.player.SetSelectorLabel(selector, label);

		}

		//--------------------------------------------------------------------------
		// SE 停止
		//--------------------------------------------------------------------------
		/// <summary>
		///	　全て止める
		/// </summary>
		public static void Stop()
		{
			if( Ready == false)
			{
				return;
			}

			foreach( CriAtomSource src in sourceArray )
			{
				src.Stop();
			}
		}

		/// <summary>
		/// 指定した再生プレイヤーを止める
		/// </summary>
		public static void Stop(int channel)
		{
			if( Ready == false)
			{
				return;
			}

			if( (channel < 0) || (channel >= sourceArray.Length) )
			{
				return;
			}
			
			CriAtomSource src = sourceArray[channel];
			src.Stop();
		}
		
		//--------------------------------------------------------------------------
		// ボリューム
		//--------------------------------------------------------------------------
		/// <summary>
		///	ボリュームを設定する
		/// </summary>
		public static void SetVolume( float volume )
		{
			// Volume applies to the whole "SE" category, so it is not per channel and it affects
			// any playback assigned to that category.
			CriAtomExCategory.SetVolume( "SE", volume );
		}
		
		/// <summary>
		///	スケールを取得する
		/// </summary>
		public static float GetVolume(  )
		{
			return CriAtomExCategory.GetVolume( "SE" );
		}
		
		//--------------------------------------------------------------------------
		// クリア
		//--------------------------------------------------------------------------
		/// <summary>
		///	ロードしている全てのキューシートを削除する
		/// </summary>
		public static void Clear( )
		{
			// Only names recorded by AddCueSheet and AddCueSheetPathName are removed; unlike
			// RemoveCueSheet, this does not stop or unbind any source.
			foreach( string name in cueSheetList )
			{
				CriAtom.RemoveCueSheet( name );
			}
			cueSheetList.Clear();
		}
		
		//--------------------------------------------------------------------------
		// ステータス
		//--------------------------------------------------------------------------
		/// <summary>
		///	再生状態を得る
		/// </summary>
		public static CriAtomSource.Status GetStatus( int channel )
		{
			if( Ready == false)
			{
				// Error here covers "not initialized" and "bad channel" as well as a real error
				// state reported by a source.
				return CriAtomSource.Status.Error;
			}

			if( (channel < 0) || (channel >= sourceArray.Length) )
			{
				return CriAtomSource.Status.Error;
			}
			
			return sourceArray[channel].status;
		}
	}
}
