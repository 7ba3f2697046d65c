/*
 * Holds the list scene state taken from the server. The full Initialize copies the category,
 * dungeons, item count, awaken command timestamp, event flag and event timestamp from a list
 * response. The short overload changes only the item count, command timestamp and dungeons,
 * leaving category and event data as they were. CategoryID and igt are public and can be set from
 * outside.
 */
using Peltevex.Http.SpecialDungeon;
using Peltevex.Http.Tutorial;

namespace Peltevex.Scenes.SpecialDungeonList
{
	public class Model
	{
		public int CategoryID { get; set; } // 大分類ID
		public bool is_return_quest = false;

		private SCDungeon[] dungeons;
		public SCDungeon[] Dungeons{ get{ return dungeons;} } 

		private SCCategory category;
		public SCCategory Category{ get { return category; } } 

		private int item_num;
		public int Item_num{ get { return item_num; } }

		private long time_awaken_ts;
		public long Awaken_command_ts{ get { return time_awaken_ts; } }

		private bool is_event;
		public bool Is_event{ get{ return is_event; } }
		private long event_ts;
		public long Event_ts{ get{ return event_ts; } }

		public SCInGameTutorial igt;


		public Model(){}

		public void Initialize(SpecialDungeonListResponse _res)
		{
			this.category = _res.category;
			this.dungeons = _res.dungeons;
			// 妙薬
			this.item_num = _res.item_num;
			// 妙薬利用期限
			this.time_awaken_ts = _res.awaken_comannd_ts;
			// 超限界破壊中
			this.is_event = _res.is_event;
			this.event_ts = _res.event_ts;
			// A response without tutorial data keeps whatever igt was already set.
			if( _res.igt != null )
			{
				this.igt = _res.igt;
			}
		}

		public void Initialize(int item_num, long time_awaken_comannd, SCDungeon[] dungeons)
		{
			// 妙薬
			this.item_num = item_num;
			// 妙薬利用期限
			this.time_awaken_ts = time_awaken_comannd;
			// 特異点情報更新
			this.dungeons = dungeons;
		}
	}
}
