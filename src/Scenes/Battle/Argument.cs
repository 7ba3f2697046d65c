/*
 * Carries the inputs for starting a battle as public fields. The constructor fills the response,
 * id, area name, the main, sub and helper ints and four flags. Dungeon, social, trap, tutorial and
 * pvp values are written directly into fields afterwards, with drop flags set through SetDrop and
 * the quest category through SetQuest.
 */
using System;
using Peltevex.Http.Dungeon;
using TALVORA.Http;

#pragma warning disable 0219
#pragma warning disable 0168

namespace Peltevex.Scenes.Battle
{
	public class Argument
	{	
		public Response response;
		public int id; 
		public String areaName;
		public String areaNameSub;
		public int main;
		public int sub;
		public int helper;
		public int dungeonId;
		public int dungeonFloor;
		public int dungeonPos;
		public int dungeonDir;

		public int dungeonBattleType;
		public int dungeonTutorialType;
		
		public bool dungeonAutoEnable;
		public SCSocialBattleInfo socBattleInfo;
		public int dungeonAutoHeal;
		public int dungeonLoseHeal;
		public int dungeonActionPoint;
		public bool isCleared;
		public bool isSecretDungeon;
		public bool isPark;
		public string dungeon_tutorial_path;
		public string dungeon_tutorial_suffix;
		public int dungeon_tutorial_id;
		public int use_ap;
		public bool isMagatamaDrop;
		public bool isDevilTalk;
		public bool isDevilFull;

		public int questCategory;

        public string parkGimmickDesc = string.Empty;
		public SCNewTrapInfo gdTrapInfo_;

		// pvp
		public int pvpWinCnt;


		/// <summary>
		/// Sets only its parameters, storing isClearedQuest as isCleared; every other field keeps
		/// its default of 0, false or null until assigned, except parkGimmickDesc.
		/// </summary>
		public Argument(Response response, int id, String areaName, int main, int sub, int helper, bool isClearedQuest, bool isSecretDungeon, bool isPark, bool isDevilFull )
		{
			this.response = response;
			this.id = id;
			this.areaName = areaName;
			this.main = main;
			this.sub = sub;
			this.helper = helper;
			this.isCleared = isClearedQuest;
			this.isSecretDungeon = isSecretDungeon;
			this.isPark = isPark;
			this.isDevilFull = isDevilFull;
		}

		public void SetDrop(bool isMagatamaDrop, bool isDevilTalk)
		{
			this.isMagatamaDrop = isMagatamaDrop;
			this.isDevilTalk = isDevilTalk;
		}

		public void SetQuest(int questCategory)
		{
			this.questCategory = questCategory;
		}
	}
}
