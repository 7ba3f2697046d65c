/*
 * Describes one drama command: a numeric command code with up to four string parameters, plus
 * select, place, voice, face and effect values. It is read from JSON by the reader constructor or
 * from binary data by fromByte. The Command_ constants give the codes, and CommandNames lists the
 * names for codes 1 to 30 in code order, which stringToCommand relies on to turn a name back into
 * a code. Parameters stay strings, and the getParamNAsInt and getPlaceAsInt helpers parse them on
 * demand with a fallback value.
 */
using TALVORA.Common.Json;
using System;

namespace Peltevex.Http.Drama {
	public class SCCommand {
		
		/// <summary>id of Peltevex_object_drama_select</summary>
		public int select;
		
		/// <summary>a = コマンド、b = 使わない、これで文字列を識別する</summary>
		public int command;
		
		/// <summary>コマンドのパラメータ</summary>
		public string param0;
		
		/// <summary>コマンドのパラメータ</summary>
		public string param1;
		
		/// <summary>コマンドのパラメータ</summary>
		public string param2;
		
		/// <summary>コマンドのパラメータ</summary>
		public string param3;
		
		/// <summary>ID of Chara or DramaPlace</summary>
		public string place;
		
		/// <summary>Voice name</summary>
		public string voice;
		
		/// <summary>キャラの表情画像</summary>
		public string face;
		
		/// <summary>エフェクト2.5D系一度に表示できるのは四つまで、エフェクト削除用の場合""または"null", 絶対パス</summary>
		public string effect;
		/// <summary>
		/// Code 0 has no entry in CommandNames; stringToCommand returns it for empty or unknown
		/// names.
		/// </summary>
		public const int Command_NOP = 0;
		public const int Command_BG = 1;
		public const int Command_TALK = 2;
		public const int Command_DELTALK = 3;
		public const int Command_NARRATION = 4;
		public const int Command_SYSMSG = 5;
		public const int Command_SELECTION_SET = 6;
		public const int Command_SELECTION = 7;
		public const int Command_PUT_IMG = 8;
		public const int Command_EFFECT2D = 9;
		public const int Command_TRANSITION = 10;
		public const int Command_SHAKE_SCREEN = 11;
		public const int Command_BGM = 12;
		public const int Command_SE = 13;
		public const int Command_SET3D = 14;
		public const int Command_MOTION3D = 15;
		public const int Command_EFFECT3D = 16;
		public const int Command_TUTORIALFOCUS = 17;
		public const int Command_TUTORIALENDFOCUS = 18;
		public const int Command_TUTORIALTAP = 19;
		public const int Command_TUTORIALSYSMSG = 20;
		public const int Command_TUTORIALILLUSTRATED = 21;
		public const int Command_SENDEVENT = 22;
		public const int Command_IDLE_WAIT = 23;
		public const int Command_TUTORIALLONGPRESS = 24;
		public const int Command_GETSUMMONER = 25;
		public const int Command_AWAKESUMMONER = 26;
		public const int Command_ANIMATION = 27;
		public const int Command_CHECKPLAYERTYPE = 28;
		public const int Command_AUTOTALK = 29;
		public const int Command_AUTOTALKEND = 30;
		/// <summary>
		/// Entry i is the name of code i + 1. A new command therefore means appending its name here
		/// and giving its constant the next number; inserting in the middle would shift every later
		/// code.
		/// </summary>
		public static readonly string[] CommandNames = new string[] {
			"BG",
			"TALK",
			"DELTALK",
			"NARRATION",
			"SYSMSG",
			"SELECTION_SET",
			"SELECTION",
			"PUT_IMG",
			"EFFECT2D",
			"TRANSITION",
			"SHAKE_SCREEN",
			"BGM",
			"SE",
			"SET3D",
			"MOTION3D",
			"EFFECT3D",
			"TUTORIALFOCUS",
			"TUTORIALENDFOCUS",
			"TUTORIALTAP",
			"TUTORIALSYSMSG",
			"TUTORIALILLUSTRATED",
			"SENDEVENT",
			"IDLE_WAIT",
			"TUTORIALLONGPRESS",
			"GETSUMMONER",
			"AWAKESUMMONER",
			"ANIMATION",
			"CHECKPLAYERTYPE",
			"AUTOTALK",
			"AUTOTALKEND",
		};
		public const string CommandParam_TEXTBOX_LEFT = "left";
		public const string CommandParam_TEXTBOX_RIGHT = "right";
		public const string CommandParam_TEXTBOX_CENTER = "center";
		public const string CommandParam_TEXTBOX_ALL = "all";
		
		/// <summary>コンストラクタ</summary>
		public SCCommand() {
			return;
		}
		
		/// <summary>コンストラクタ</summary>
		public SCCommand(TALVORA.Common.Json.Reader __reader) {
			if(__reader == null) {
				return;
			}
			for(;;) {
				TALVORA.Common.Json.Token token = __reader.GetToken();
				if(token.type == TALVORA.Common.Json.Token.Type.ObjectBegin) {
					continue;
				} else if(token.type == TALVORA.Common.Json.Token.Type.ObjectEnd) {
					break;
				}
				this.__parseResponse(token.GetString(), __reader);
			}
			return;
		}
		
		/// <summary>レスポンス解析</summary>
		protected virtual void __parseResponse(string __key, TALVORA.Common.Json.Reader __reader) {
			switch(__key) {
			case "select":
				this.select = (__reader.GetToken()).Int;
				break;
			case "command":
				// command arrives as its integer code, not as a name; stringToCommand is the
				// mapping from names to codes.
				this.command = (__reader.GetToken()).Int;
				break;
			case "param0":
				this.param0 = (__reader.GetToken()).String;
				break;
			case "param1":
				this.param1 = (__reader.GetToken()).String;
				break;
			case "param2":
				this.param2 = (__reader.GetToken()).String;
				break;
			case "param3":
				this.param3 = (__reader.GetToken()).String;
				break;
			case "place":
				this.place = (__reader.GetToken()).String;
				break;
			case "voice":
				this.voice = (__reader.GetToken()).String;
				break;
			case "face":
				this.face = (__reader.GetToken()).String;
				break;
			case "effect":
				this.effect = (__reader.GetToken()).String;
				break;
			default:
				{
					// Unknown keys are skipped, so extra fields in the reply do not break the key
					// loop.
					__reader.SkipValue();
					break;
				}
			}
			return;
		}
		
		/// <summary>
		/// Compares name with each CommandNames entry using ordinal, case-sensitive equality and
		/// returns index + 1. "TALK" sits at index 1 and gives 2, which is Command_TALK, while
		/// "talk", null or an empty string give 0.
		/// </summary>
		public static int stringToCommand(string name) {
			if(string.IsNullOrEmpty(name)) {
				return 0;
			}
			for(int cnt0 = 0; cnt0 < CommandNames.Length; cnt0++) {
				if(name == CommandNames[cnt0]) {
					return cnt0+1;
				}
			}
			return 0;
		}
		
		/// <summary>
		/// int.TryParse fails on null, empty or non-numeric text, so a param0 of "42" gives 42
		/// while "abc" or null gives defaultValue. The other three helpers work the same way on
		/// their own parameter.
		/// </summary>
		public int getParam0AsInt(int defaultValue = 0) {
			int tmpInt;
			if(!int.TryParse(this.param0,out tmpInt)) {
				return defaultValue;
			} else {
				return tmpInt;
			}
		}
		
		public int getParam1AsInt(int defaultValue = 0) {
			int tmpInt;
			if(!int.TryParse(this.param1,out tmpInt)) {
				return defaultValue;
			} else {
				return tmpInt;
			}
		}
		
		public int getParam2AsInt(int defaultValue = 0) {
			int tmpInt;
			if(!int.TryParse(this.param2,out tmpInt)) {
				return defaultValue;
			} else {
				return tmpInt;
			}
		}
		
		public int getParam3AsInt(int defaultValue = 0) {
			int tmpInt;
			if(!int.TryParse(this.param3,out tmpInt)) {
				return defaultValue;
			} else {
				return tmpInt;
			}
		}
		
		/// <summary>
		/// Returns -1 rather than a caller-supplied default when place is not an integer, for
		/// example when it is empty or null.
		/// </summary>
		public int getPlaceAsInt() {
			int tmpInt;
			if(!int.TryParse(this.place,out tmpInt)) {
				return (-1);
			} else {
				return tmpInt;
			}
		}
		
		/// <summary>
		/// Sets command to -1, a value no Command_ constant uses, and the listed strings to empty.
		/// </summary>
		public void reset() {
			this.select = 0;
			this.command = -1;
			this.param0 = string.Empty;
			this.param1 = string.Empty;
			this.param2 = string.Empty;
			this.place = string.Empty;
			this.voice = string.Empty;
			this.face = string.Empty;
			return;
		}
		
		/// <summary>
		/// Reads two Int32 values and then six length-prefixed strings in the order shown; the
		/// binary data must list the values in exactly this order, because no field names are
		/// stored.
		/// </summary>
		public void fromByte(System.IO.BinaryReader breader) {
			this.select = breader.ReadInt32();
			this.command = breader.ReadInt32();
			this.param0 = breader.ReadString();
			this.param1 = breader.ReadString();
			this.param2 = breader.ReadString();
			this.place = breader.ReadString();
			this.voice = breader.ReadString();
			this.face = breader.ReadString();
			return;
		}
	}
}
