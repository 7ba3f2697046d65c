/*
 * Describes one PvP rule read from JSON: its type, two parameters and two turn values, all held as
 * ObscuredInt. The nested Type class supplies the known type numbers to compare with type. A
 * missing key leaves its field at its default.
 */
using System;
using TALVORA.Common.Json;
using Peltevex.Http.Prize;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Peltevex.Http.Battle
{
	public class SCPvpGimmick
	{
		/// <summary>
		/// ルールの種類(type). typeがObscuredIntなので定数で持つ.
		/// </summary>
		public static class Type
		{
			public const int World = 1;			// 全体ルール
			public const int WinningStreak = 2;	// 連勝ボーナス
		}


		/// <summary>
		/// Compare this with the Type constants; a value that matches neither is neither the world
		/// rule nor the streak bonus.
		/// </summary>
		public ObscuredInt type;

		public ObscuredInt param1;

		public ObscuredInt param2;

		public ObscuredInt turn;

		public ObscuredInt turn_interval;

		public SCPvpGimmick() { }

		public SCPvpGimmick(Reader __reader)
		{
			if (__reader == null)
			{
				return;
			}
			while (true)
			{
				Token token = __reader.GetToken();
				if (token.type == Token.Type.ObjectBegin)
				{
					continue;
				}
				if (token.type == Token.Type.ObjectEnd)
				{
					break;
				}
				__parseResponse(token.GetString(), __reader);
			}
		}

		protected virtual void __parseResponse(string __key, Reader __reader)
		{
			switch (__key)
			{
				case "type":
					this.type = __reader.GetToken().Int;
					break;
				case "param1":
					this.param1 = __reader.GetToken().Int;
					break;
				case "param2":
					this.param2 = __reader.GetToken().Int;
					break;
				case "turn":
					this.turn = __reader.GetToken().Int;
					break;
				case "turn_interval":
					this.turn_interval = __reader.GetToken().Int;
					break;
				default:
					__reader.SkipValue();
					break;
			}
		}

	}

}
