/*
 * Plain fields with no logic: name, text, a height value and a player-select flag.
 */
using UnityEngine;
using Peltevex.Http.Mission;

namespace Peltevex.Http.Drama
{
	/// <summary>
	/// あらすじログのテキストデータ
	/// </summary>
	public class DramaLog
	{
		public string name_;
		public string text_;
		public float height;
		public bool player_select_;
	}
}
