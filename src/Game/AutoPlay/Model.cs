using Peltevex.Http.Prize;
using System.Collections.Generic;

namespace Peltevex.Game.AutoPlay
{
	/// <summary>
	/// Static totals for the current auto-play run; they persist until Clear, even after the
	/// session ends.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// オートプレイ終了理由.
		/// </summary>
		public enum ResultType
		{
			None			= 0,	//なし.
			ApLess			= 1,	//APが足りない.
			EventEnd		= 2,	//クエスト終了.
			Lose			= 3,	//戦闘に敗北.
			DevilFull		= 4,	//悪魔所持数満タン.
			MagatamaFull	= 5,	//真アミ所持数満タン.
			LevelAllMax		= 6,	//パーティ全員レベルマックス.
			LevelSingleMax	= 7,	//指定フォーミュラレベルマックス.
		}

		/// <summary>
		/// オートプレイ中か.
		/// </summary>
		public static bool isAutoPlay = false;

		/// <summary>
		/// 戦闘回数.
		/// </summary>
		public static int Count { private set; get; }

		/// <summary>
		/// 消費AP.
		/// </summary>
		public static int ConsumeAp { private set; get; }

		/// <summary>
		/// マッカ.
		/// </summary>
		public static int Macca { private set; get; }

		/// <summary>
		/// フォーミュラの経験値.
		/// </summary>
		public static int Exp { private set; get; }

		/// <summary>
		/// プレイヤー経験値.
		/// </summary>
		public static int ExpPlayer { private set; get; }

		/// <summary>
		/// 獲得リスト.
		/// </summary>
		private static List<SCPrizeEx> prizeList = new List<SCPrizeEx>();
		public static List<SCPrizeEx> PrizeList{ get{ return prizeList; } }



		/// <summary>
		/// クリア.
		/// </summary>
		public static void Clear()
		{
			ClearCount();
			ClearConsumeAp();
			ClearExp();
			ClearExpPlayer();
			ClearMacca();
			ClearPrize();
		}

		/// <summary>
		/// カウント.
		/// </summary>
		public static void AddCount()
		{
			Count ++;
		}

		/// <summary>
		/// カウントクリア.
		/// </summary>
		public static void ClearCount()
		{
			Count = 0;
		}

		/// <summary>
		/// AP消費.
		/// </summary>
		/// <param name="value">Value.</param>
		public static void AddConsumeAp( int value )
		{
			ConsumeAp += value;
		}

		public static void ClearConsumeAp()
		{
			ConsumeAp = 0;
		}

		/// <summary>
		/// マッカ.
		/// </summary>
		public static void AddMacca( int value )
		{
			Macca += value;
		}

		public static void ClearMacca()
		{
			Macca = 0;
		}

		/// <summary>
		/// 経験値.
		/// </summary>
		public static void AddExp( int value )
		{
			Exp += value;
		}

		public static void ClearExp()
		{
			Exp = 0;
		}

		/// <summary>
		/// 経験値( プレイヤー ).
		/// </summary>
		public static void AddExpPlayer( int value )
		{
			ExpPlayer += value;
		}

		public static void ClearExpPlayer()
		{
			ExpPlayer = 0;
		}

		/// <summary>
		/// 報酬を追加.
		/// </summary>
		public static void AddPrize( SCPrizeEx prize )
		{
			// Stores a copy so later stacking never changes the caller's object.
			if( prize == null ) return;
			SCPrizeEx newPrize = new SCPrizeEx( prize );

			// Types 1, 5, 6, 12, 13, 16 and 18 are kept as separate entries, each reward its own
			// row.
			switch( newPrize.type )
			{
				case 1: prizeList.Add( newPrize ); break;	//お金(とりあえず入れとく)
				case 5: prizeList.Add( newPrize ); break;	//ガチャメダル(とりあえず入れとく)
				case 6: prizeList.Add( newPrize ); break;	//真アミ.
				case 12: prizeList.Add( newPrize ); break;	//フォーミュラ.
				case 13: prizeList.Add( newPrize ); break;	//悪魔.
				case 16: prizeList.Add( newPrize ); break;	//人形.
				case 18: prizeList.Add( newPrize ); break;	//ガチャフレーム.
					
				// These types stack: an entry with the same type and id gets its num increased,
				// e.g. 2 then 3 of one item gives a single entry of 5.
				case 2:	//アイテム.
				case 3: //ルーン.
				case 4: //獣結晶.
				case 7: //ガチャ.
				case 8: //ガチャボックス.
				case 9: //ガチャチケット.
				case 10: //フレーム.
				case 11: //称号.
				case 14: //プロフィールパーツ.
				{
					SCPrizeEx res = prizeList.Find( (t) => { return ( t.type == newPrize.type ) && ( t.id == newPrize.id ); } );
					if( res != null )
					{
						res.num += newPrize.num;
					}
					else
					{
						prizeList.Add( newPrize );
					}
				}
				// Any type not listed is dropped without notice.
				break;
			}
		}

		/// <summary>
		/// 報酬を追加.
		/// </summary>
		public static void AddPrizes( SCPrizeEx[] prizes )
		{
			// A null array adds nothing; null entries inside it are skipped by AddPrize.
			if( prizes == null ) return;
			for( int i = 0; i < prizes.Length; i ++ )
			{
				AddPrize( prizes[i] );
			}
		}

		public static void ClearPrize()
		{
			prizeList.Clear();
		}
	}
}
