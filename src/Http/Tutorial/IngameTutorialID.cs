/*
 * Aliases the server tutorial definitions so each in-game tutorial ID keeps the server's number.
 */
using TutorialDefine = Peltevex.Server.Define.Tutorial;

namespace Peltevex.Http.Tutorial
{
	/// <summary>
	/// インゲームチュートリアルのID(SCInGameTutorial.id).
	/// </summary>
	public enum IngameTutorialID
	{
		BattlePartyParam	= TutorialDefine.INGAME_BATTLE_PARTY,	//戦闘で見れる編成
		Talk				= TutorialDefine.INGAME_DEVIL_TALK,	//悪魔会話
	}
}
