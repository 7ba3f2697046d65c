/*
 * Holds shared constants and small helpers for drama playback. These cover id checks, drama types,
 * actor positions, language suffixes, transition names, timings, resource paths and animation
 * trigger names, plus screen-shake parameters chosen by strength.
 */
using UnityEngine;
using Peltevex.Http.ThreeSixty;

namespace Peltevex.Game.Drama{
	// 定数
	public static class DramaStatic{

		public const string InvalidID = "0";

		/// <summary>
		/// Null, empty and "0" all count as no id.
		/// </summary>
		public static bool IsInvalidID( string id ){
			return string.IsNullOrEmpty( id ) || id == InvalidID;
		}


		public enum Scene
		{
			main_01_s1a
		}

		// 種類
		public const int Type_Drama2D = 0;
		public const int Type_Drama3D = 1;
		public const int Type_Tutorial = 2;

		// 立ち位置
		public const int Place_None = -1;
		public const int Place_Right = 0;
		public const int Place_Left = 1;
		public const int Place_Center = 2;


		// 言語別リソースの接尾辞
		public static readonly string[] ResourceLangSafix = new string[]{ "_ja" , "_en" };


		// トランジション
		public const string Transition_BlackFadeOut = "bout";
		public const string Transition_BlackFadeIn = "bin";
		public const string Transition_WhiteFadeOut = "wout";
		public const string Transition_WhiteFadeIn = "win";

		// 選択肢上限数
		public const int MaxSelections = 4;

		/// <summary>
		/// These two per-character display times are static fields rather than constants, so they
		/// can be changed at run time.
		/// </summary>
		public static float DefaultDisplayCharTimeInSec = 0.01f;
		public static float AutoDisplayCharTimeInSec = 0.05f;

		public const string PathResourcePrefabPrefix = "Prefabs/Drama/";
		public const string PathNameCharacters = "name_characters";
		public const string PathCharacters = "characters";

		public static readonly Color HalfClear = new Color( 0 , 0 , 0 , 0.5f );
		/// <summary>
		/// About one frame at 30 frames per second.
		/// </summary>
		public const float FrameTimeInSec = 0.0333f;


		public const float FadeTime = 0.75f;
		public const float SkipFadeTime = 0.3f;
		public const float NarrationFadeTime = 0.5f;

		public const float ActorIconAnimTime = 0.2f;

		// 自動再生の次の台詞に行くまでの時間
		public const float AutoWaitTime = 0.75f;

		// スクリーンシェイクの種類
		public static void getScreenShakeParam(out float min , out float max , out float speed ,int strength) {
			// Maps a shake strength to a min/max range and a speed. Easy gives 5 to 10 at speed
			// 60, hard gives 10 to 20 at speed 80, and any other value falls back to the easy
			// values.
			if (strength == (int)SCScenarioAnimation.ANIMATION_TYPE.SHAKE_STRENGTH_EASY)
			{
				min = 5.0f;
				max = 10.0f;
				speed = 60.0f;
			}
			else if (strength == (int)SCScenarioAnimation.ANIMATION_TYPE.SHAKE_STRENGTH_HARD)
			{
				min = 10.0f;
				max = 20.0f;
				speed = 80.0f;
			}
			else
			{
				min = 5.0f;
				max = 10.0f;
				speed = 60.0f;
			}
		}


		public const string AnimRoot = "anim_root";
		public const string AnimationTrigger_Enter = "entry";
		public const string AnimationTrigger_Leave = "out";
	}
}
