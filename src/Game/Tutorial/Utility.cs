using System;
using Peltevex.Game.Drama;
using Game = Peltevex.Game;
using Common = Peltevex.Common;

namespace Peltevex.Game.Tutorial
{
	public class Utility
	{
		/// <summary>
		/// True only when the given tutorial matches id and that id is still pending locally, so
		/// finished tutorials are not played again.
		/// </summary>
		public static bool IsPlay( Peltevex.Http.Tutorial.SCInGameTutorial igt, int id )
		{
			//チュートリアルがnullか
			if( igt == null )
				return false;

			//同じIDの場合に次に進める
			if( igt.id != id )
				return false;

			//ローカルに同じIDがあればOK
			if( !Common.Context.IsInGameTutorialList( id ))
				return false;

			return true;
		}
		/// <summary>
		/// TutorialIDを取得したらローカルにTutorialIDがあるか確認する
		/// Dramaの再生をする
		/// </summary>
		/// <param name="igt">Sc in game tutorial.</param>
		/// <param name="id">TutorialId</param>
		/// <param name="suffix">チュートリアルのDramaの名前</param>
		public static void Play( Peltevex.Http.Tutorial.SCInGameTutorial igt, int id, string suffix, Action<bool> end = null, Action<string> tap = null, Action<string[]> evt = null, bool black = false, TALVORA.uGUI.Layer layer = TALVORA.uGUI.Layer.Overlay, bool menu = false )
		{
			if( !IsPlay( igt, id ))
			{
				return;
			}

			ViewOnDrama.Create( igt, suffix, end, tap, evt, black, layer, menu );
		}
		/// <summary>
		/// Ingame tutorial endの通信
		/// </summary>
		/// <param name="igt">Igt.</param>
		/// <param name="skip">If set to <c>true</c> skip.</param>
		/// <param name="success">Success.</param>
		public static void End( Peltevex.Http.Tutorial.SCInGameTutorial igt, bool skip, Action success )
		{
			// Any failure to report the tutorial end sends the player back to the title. igt must
			// not be null.
			Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd( igt.id, skip, () =>
			{
				if( success != null )
				{
					success();
				}
			}, ( int _ ) =>
				{
					Common.Static.ReturnTitle();
				}, 0 );
		}
		/// <summary>
		/// タグのnameを取得
		/// </summary>
		/// <returns>The tag name.</returns>
		/// <param name="value">node value.</param>
		public static string GetNodeTag( int value )
		{
			string ret = "Untagged";
			// A negative value returns Unity's default "Untagged", so nothing is matched as a
			// tutorial target.
			if( value >= 0 )
			{
				ret = "tutorial_tgt_node_" + value;
			}
			return ret;
		}

		public static string GetWipeTag( int value )
		{
			string ret = "Untagged";
			if( value >= 0 )
			{
				ret = "tutorial_tgt_wipe_" + value;
			}
			return ret;
		}
	}
}
