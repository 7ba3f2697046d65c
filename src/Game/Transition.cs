/*
 * Turns a transition record sent by the server into a scene change. The record's id picks the
 * destination, and its optional string params are parsed into that scene's argument. The finished
 * callback is handed to most of the scene calls. Most destinations first call Context.IsLock with
 * a numeric lock id; when that returns true only Context.DispLockMsg runs and no scene changes.
 * Several build-up destinations also call Context.IsInGameTutorialList and send the player to
 * Buildup while that tutorial id is still listed.
 */
using System;
using TALVORA.Scene;
using Peltevex.Common;
using Peltevex.Http.Game;
using Manager = Peltevex.Sys.Scene.Manager;

using Magatama = Peltevex.Scenes.Magatama;
using Enhance = Peltevex.Scenes.Enhance;
using Evolve = Peltevex.Scenes.Evolve;
using Awaken = Peltevex.Scenes.Awaken;
using Learn = Peltevex.Scenes.Learn;
using SkillPoint = Peltevex.Scenes.SkillPoint;

namespace Peltevex.Game
{
	public class Transition
	{
		/// <summary>
		/// 指定された遷移情報をもとにシーンを変更
		/// </summary>
		public static void Change(SCTransition trns, Action<Base> finished = null)
		{
			// A null record returns at once, so finished is never invoked.
			if (trns == null)
			{
				return;
			}

			// BackableFade is the attribute for every case that does not replace it. Cases that
			// need a full reset reassign it to NoReturn and then set the flags on it.
			Sys.Scene.Attribute attr = Sys.Scene.Attribute.BackableFade;

			// Ids with no case, and the ids whose cases only break, fall to the end without a
			// scene change or a callback.
			switch (trns.id)
			{

				case 1: // タイトルへ
					// NoReturn with clearStack and unload set is the same combination used for
					// Home, Map (ids 20 and 27), Facility and Party.
					attr = Sys.Scene.Attribute.NoReturn;
					attr.clearStack = true;
					attr.unload = true;
					Manager.Change("Title", attr, finished);
					break;

				case 2: // お知らせへ

					// The argument is built only when param is non-null. An empty param array
					// still gives an Argument, with an empty id. For example {"12"} gives
					// Argument("12"), {} gives Argument(""), and null gives no argument at all.
					Scenes.Notice.Argument noticeArgument = null;
					if (trns.param != null)
					{
						string id = string.Empty;
						if (trns.param.Length >= 1)
						{
							id = trns.param[0];
						}
						noticeArgument = new Scenes.Notice.Argument(id);
					}

					// Notice, Help and Rule are opened with Manager.Add and take no attribute,
					// unlike the Manager.Change destinations.
					Sys.Scene.Manager.Add("Notice", noticeArgument, finished);
					break;

				case 3: // ヘルプへ

					// This follows the same param rules as the Notice case above.
					Scenes.Help.Argument helpArgument = null;
					if (trns.param != null)
					{
						string id = string.Empty;
						if (trns.param.Length >= 1)
						{
							id = trns.param[0];
						}
						helpArgument = new Scenes.Help.Argument(id);
					}

					Sys.Scene.Manager.Add("Help", helpArgument, finished);
					break;

				case 4: // 利用規約
					Sys.Scene.Manager.Add("Rule", null, finished);
					break;

				case 5: // 引継ぎ登録へ
					Manager.Change("TransferEntry", attr, finished);
					break;

				case 6: // 友達一覧へ

					// When lock 4 is set only the message is shown; the scene stays as it is and
					// finished is not called.
					if (Context.IsLock(4))
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("Friend", attr, finished);
					}

					break;

				case 7: // プレゼント一覧へ
					Manager.Change("Present", attr, finished);
					break;

				case 8: // プロフィール設定へ
					Manager.Change("Profile", attr, finished);
					break;

				case 9: // 設定へ
					Manager.Change("Setting", attr, finished);
					break;


				case 10: // ホームへ
					attr = Sys.Scene.Attribute.NoReturn;
					attr.clearStack = true;
					attr.unload = true;
					Manager.Change("Home", attr, finished);
					break;

				case 11: // メニューへ
					Manager.Change("Menu", attr, finished);
					break;

				case 12: // 持ち物へ
					Manager.Change("ItemList", attr, finished);
					break;

				// Ids 13, 39–42, 45, 46, 65, 71–76, 81, 90, 100–102, 110 and 120–127 behave
				// exactly like default.
				case 13:
					break;

				case 20: // 地図へ
					if (Context.IsLock(1))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr = Sys.Scene.Attribute.NoReturn;
						attr.clearStack = true;
						attr.unload = true;
						// This Map argument uses only its default values: no box, the fifth and
						// tenth flags false, and -1 in the eleventh position.
						attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);
						Manager.Change("Map", attr, finished);
					}
					break;

				case 21:
					// Case 21 keeps BackableFade but sets unload. param[0] is read as the box id
					// and param[1] as the unique id. A failed TryParse leaves 0, so {"5","123456"}
					// gives box 5 and unique id 123456, while {"abc"} gives 0 for both.
					int boxid = 0;
					long uniq_id = 0;
					attr.unload = true;
					if (trns.param != null)
					{
						if (trns.param.Length > 0)
						{
							int.TryParse(trns.param[0], out boxid);
						}
						if (trns.param.Length > 1)
						{
							long.TryParse(trns.param[1], out uniq_id);
						}
					}
					// This differs from the plain Map argument in the box id and in the fifth and
					// tenth flags, both set to true. The unique id is set afterwards as a field.
					Scenes.Map.Argument argu = new Scenes.Map.Argument(null, null, 0, boxid, true, null, null, false, false, true, -1, 0);
					argu.devilUniqId = uniq_id;
					attr.arg = argu;
					Manager.Change("Map", attr, finished);
					break;

				case 22: // 特殊ダンジョンへ
					// The message appears only when all three of locks 18, 20 and 19 are set. If
					// any one of them is open, SpecialDungeon opens.
					if ( Context.IsLock(18) && Context.IsLock(20) && Context.IsLock(19))
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("SpecialDungeon", attr, finished);
					}
					break;

				case 23:

					if (Context.IsLock(17))
					{
						Context.DispLockMsg();
					}
					else
					{
						// Unlike ids 20 and 27, this Map change sets clearStack but not unload.
						attr = Sys.Scene.Attribute.NoReturn;
						attr.clearStack = true;
						attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);

						Manager.Change("Map", attr, finished);
					}
					break;

				case 24:
					if (Context.IsLock(21))
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("Pvp", attr, finished);
					}
					break;

				case 25:
					if (Context.IsLock(22))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr.arg = new Scenes.Park.Argument(0, null);
						Manager.Change("Park", attr, finished);
					}
					break;

				case 26:

					if( Context.IsLock( 20 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr.arg = new Scenes.SpecialDungeonList.Argument( 2, null );
						Sys.Scene.Manager.Change("SpecialDungeonList", attr, null);
					}
					break;

				case 27:

					if( Context.IsLock( 18 ))
					{
						Context.DispLockMsg();
					}
					else if( Context.IsInGameTutorialList( 401))
					{
						attr = Sys.Scene.Attribute.NoReturn;
						attr.clearStack = true;
						attr.unload = true;
						attr.arg = new Scenes.Map.Argument(null, null, 0, 0, false, null, null, false, false, false, -1, 0);
						Manager.Change("Map", attr, finished);
					}
					else
					{
						int typeId = 0;
						// A numeric param[0] opens the quest scene for that type id. For example
						// {"7"} gives typeId 7, while a null, empty or non-numeric param falls
						// back to the list scene.
						if( trns.param != null &&
							trns.param.Length > 0 &&
							int.TryParse( trns.param[0], out typeId))
						{
							attr.arg = new Scenes.SpecialDungeonQuest.Argument( null, null, String.Empty, 1, typeId, null);
							Sys.Scene.Manager.Change("SpecialDungeonQuest", attr, null);
						}
						else
						{
							attr.arg = new Scenes.SpecialDungeonList.Argument( 1, null );
							Sys.Scene.Manager.Change("SpecialDungeonList", attr, null);
						}
					}
					break;

				case 28:

					if( Context.IsLock( 19 ))
					{
						Context.DispLockMsg();
					}
					else 
					{
						// Cases 27, 28 and 29 build the same quest argument shape but pass 1, 3
						// and 4 in its fourth position.
						attr.arg = new Scenes.SpecialDungeonQuest.Argument( null, null, String.Empty, 3, 0, null);
						Sys.Scene.Manager.Change("SpecialDungeonQuest", attr, null);
					}

					break;

				case 29:

					// Case 29 has no lock check.
					attr.arg = new Peltevex.Scenes.SpecialDungeonQuest.Argument( null, null, String.Empty, 4, 0, null);
					Sys.Scene.Manager.Change("SpecialDungeonQuest", attr, null);
					break;

				case 30: // 施設へ
					attr = Sys.Scene.Attribute.NoReturn;
					attr.clearStack = true;
					attr.unload = true;
					Manager.Change("Facility", attr, finished);
					break;

				case 31:
					Manager.Change("Society", attr, finished);
					break;

				case 32: // 合体へ

					// Fusion is blocked only when both locks 23 and 24 are set.
					if( Context.IsLock( 23 ) && Context.IsLock( 24 ) )
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("Fusion", attr, finished);
					}
					break;
				case 33:

					// Buildup stays reachable while any of these six locks is open. They are the
					// same ids checked one by one by the enhance, evolve, awaken, magatama, learn
					// or skill-point, and sale destinations (28, 25, 27, 29, 26, 42).
					if (Context.IsLock(27) && Context.IsLock(42) && 
					    Context.IsLock(28) && Context.IsLock(25) && 
					    Context.IsLock(29) && Context.IsLock(26))
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("Buildup", attr, finished);
					}
					break;

				case 34:// 悪魔図鑑へ

					if( Context.IsLock( 39 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Pictures", attr, finished);
					}
					break;

				case 35:

					if( Context.IsLock( 36 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Blend", attr, finished);
					}
					break;

				case 36:

					if( Context.IsLock( 35 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Dispatch", attr, finished);
					}
					break;

				case 37:// 日替わりへ

					if( Context.IsLock( 34 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Daily", attr, finished);
					}
					break;

				case 38:// 魔法の店へ

					if( Context.IsLock( 8 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Shop", attr, finished);
					}
					break;

				case 39:
					break;

				case 40:
					break;

				case 41:
					break;

				case 42:
					break;

				case 45:
					break;

				case 46:
					break;

				case 51:

					if( Context.IsLock( 5 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Society.Mission", attr, finished);
					}

					break;

				case 52:

					if( Context.IsLock( 41 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Society.Rankup", attr, finished);
					}

					break;

				case 53:// 交換所へ

					if( Context.IsLock( 40 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						Sys.Scene.Manager.Change("Exchange", attr, finished);
					}

					break;

				case 55:
					// Case 55 skips the lock 5 check used by 51, 56 and 57. Its third argument is
					// 0, while 56, 57 and 58 pass 2, 1 and 3. Case 58 checks lock 38 instead.
					attr.arg = new Scenes.Society.Mission.Argument( false, null, 0);
					Sys.Scene.Manager.Change("Society.Mission", attr, finished);
					break;

				case 56:

					if( Context.IsLock( 5 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr.arg = new Scenes.Society.Mission.Argument( false, null, 2);
						Sys.Scene.Manager.Change("Society.Mission", attr, finished);
					}

					break;

				case 57:

					if( Context.IsLock( 5 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr.arg = new Scenes.Society.Mission.Argument( false, null, 1);
						Sys.Scene.Manager.Change("Society.Mission", attr, finished);
					}

					break;

				case 58:

					if( Context.IsLock( 38 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						attr.arg = new Scenes.Society.Mission.Argument( false, null, 3);
						Sys.Scene.Manager.Change("Society.Mission", attr, finished);
					}

					break;

				case 61:// 強化へ

					if( Context.IsLock( 28 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						// While tutorial 302 is listed, Buildup opens instead of Enhance. Cases
						// 62, 63, 66, 67 and 68 follow the same pattern with tutorials 303, 304,
						// 305, 305 and 317.
						if( Context.IsInGameTutorialList( 302 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							// If param[0] is missing or not a long, no argument is assigned and
							// the scene opens without one.
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								attr.arg = new Enhance.Argument( uniqId );
							}

							Sys.Scene.Manager.Change("Enhance", attr, finished);
						}
					}
					break;

				case 62:// 進化へ

					if( Context.IsLock( 25 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 303 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								attr.arg = new Evolve.Argument( uniqId );
							}

							Sys.Scene.Manager.Change("Evolve", attr, finished);
						}
					}
					break;

				case 63:// 覚醒へ

					if( Context.IsLock( 27 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 304 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								attr.arg = new Awaken.Argument( uniqId );
							}

							Sys.Scene.Manager.Change("Awaken", attr, finished);
						}
					}
					break;

				case 64:// 魔装の装備悪魔選択へ

					// Here the message is also shown while tutorial 319 is listed, and that check
					// runs before the tutorial 306 reroute.
					if( Context.IsLock( 29 )|| Context.IsInGameTutorialList( 319 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 306 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							Sys.Scene.Manager.Change("Magatama.SelectDevil", attr, finished);
						}
					}
					break;

				case 160:// 装備魔装一覧へ

					// Ids 64, 160 and 161 share lock 29 and the tutorial 306 reroute to Buildup.
					if( Context.IsLock( 29 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 306 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								// The unique id parsed from param[0] is passed with null and false
								// for the other two parameters.
								attr.arg = new Scenes.Magatama.Equip.Argument( uniqId, null, false);
							}

							Sys.Scene.Manager.Change("Magatama.Equip", attr, finished);
						}
					}
					break;

				case 161:

					if( Context.IsLock( 29 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 306 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							Sys.Scene.Manager.Change("Magatama.List", attr, finished);
						}
					}
					break;

				case 65:
					break;

				case 66://魔技習得へ

					if( Context.IsLock( 26 ))
					{
						Context.DispLockMsg();
					}
					else 
					{
						if( Context.IsInGameTutorialList( 305 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								attr.arg = new Learn.Argument( uniqId, null );
							}

							Sys.Scene.Manager.Change("Learn", attr, finished);
						}
					}
					break;

				case 67: // スキルポイント に対応

					// Learn (66) and SkillPoint (67) are gated by the same lock 26 and tutorial
					// 305.
					if( Context.IsLock( 26 ))
					{
						Context.DispLockMsg();
					}
					else 
					{
						if( Context.IsInGameTutorialList( 305 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							long uniqId = 0;
							if( trns.param != null &&
								trns.param.Length > 0 &&
								long.TryParse( trns.param[0], out uniqId ))
							{
								attr.arg = new SkillPoint.Argument( uniqId );
							}

							Sys.Scene.Manager.Change("SkillPoint", attr, finished);
						}
					}
					break;

				case 68:// 悪魔売却へ

					if( Context.IsLock( 42 ))
					{
						Context.DispLockMsg();
					}
					else
					{
						if( Context.IsInGameTutorialList( 317 ))
						{
							Sys.Scene.Manager.Change("Buildup", attr, finished);
						}
						else
						{
							Sys.Scene.Manager.Change("DevilSale", attr, finished);
						}
					}

					break;

				case 70:// パーティー編成へ

					if( Context.IsLock( 2 ))
					{
						Context.DispLockMsg();
					}
					else 
					{
						attr = Sys.Scene.Attribute.NoReturn;
						attr.clearStack = true;
						attr.unload = true;
						Sys.Scene.Manager.Change("Party", attr, finished);
					}
					break;

				case 71:
					break;

				case 72:
					break;

				case 73:
					break;

				case 74:
					break;

				case 75:
					break;

				case 76:
					break;

				case 80: // ガチャへ
					if (Context.IsLock(6))
					{
						Context.DispLockMsg();
					}
					else
					{
						Manager.Change("Gacha", attr, finished);
					}
					break;

				case 81:
					break;

				case 90:
					break;

				case 100:
					break;

				case 101:
					break;

				case 102:
					break;

				case 110:
					break;

				case 120:
					break;

				case 121:
					break;

				case 122:
					break;

				case 123:
					break;

				case 124:
					break;

				case 125:
					break;

				case 126:
					break;

				case 127:
					break;

				case 200:// ノアパスへ
					// Id 200 does not go through the scene manager. It calls Offer on the NoahPass
					// manager instance, and finished is not used.
					TALVORA.NoahPass.Noah.Manager.Instance.Offer();
					break;

				default:
					break;

			}
		}
	}

}
