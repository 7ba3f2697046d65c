/*
 * Drama commands expose Init, a Proc coroutine returning IEnumerator, and Term, and each takes a
 * DramaPlayer.
 */
using System.Collections;

namespace Peltevex.Game.Drama
{
/// <summary>
/// 画面定義
/// </summary>
	public interface ICommand
	{
		void Init(DramaPlayer drama_player);
		IEnumerator Proc(DramaPlayer drama_player);
		void Term(DramaPlayer drama_player);
	}
}
