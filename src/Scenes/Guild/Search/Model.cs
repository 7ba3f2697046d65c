/*
 * Search scene data: the guild list inherited from the list model, plus the join list and tutorial
 * data received from the previous scene.
 */
using System.Collections.Generic;
using Peltevex.Game.Guild.List;
using Peltevex.Http.Guild;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.Guild.Search
{
	public class Model : Peltevex.Game.Guild.List.Model
	{
		public Peltevex.Http.Guild.SCGuildData[] joins;
		// チュートリアルデータ
		public Peltevex.Http.Tutorial.SCInGameTutorial igt;

		/// <summary>
		/// True only when joins is non-null and holds at least one entry.
		/// </summary>
		public bool IsOtherEntry
		{
			get
			{
				if(joins == null)
				{
					return false;
				}
				if(joins.Length <= 0)
				{
					return false;
				}
				return true;
			}
		}
	}
}
