/*
 * Lays out one row of up to NUM character-quest items, taken from charaQuests starting at idx.
 * ItemViews are created lazily under the chara_trs slots and reused on Refresh. Each item's
 * callbacks are rewired, so a quest click reports the array index j along with the dungeon.
 */
using UnityEngine;
using Peltevex.Http.Map;
using TALVORA.uGUI;
using Peltevex.Common;
using Peltevex.Http.Summoner;
using System;

namespace Peltevex.Game.CharaQuestList
{
	public class LineView : MonoBehaviour
	{
		public const int NUM = 2;

		#region inspector
		[SerializeField]
		private AlphaMaskItem alpha_mask_item;
		[SerializeField]
		private Transform[] chara_trs;
		#endregion

		public Action<SCDungeon, int> onQuest;
		public Action onClickLockCharaQuest;

		private ItemView[] item_view_array = new ItemView[NUM];

		public void Setup(SCDungeon dungeon, SCCharaQuest[] charaQuests, int idx)
		{
			for (var i = 0; i < NUM; ++i)
			{
				// With idx 4 and 5 quests, slot 0 gets quest 4 and the loop stops.
				var j = i + idx;
				if (j >= charaQuests.Length)
				{
					break;
				}

				this.Create(dungeon, charaQuests, i, j);
			}
		}

		public void Refresh(SCDungeon dungeon, SCCharaQuest[] charaQuests, int idx)
		{
			for (var i = 0; i < NUM; ++i)
			{
				var j = i + idx;
				if (j >= charaQuests.Length)
				{
					// Slots past the end are hidden, not destroyed, so a later Refresh can reuse
					// them.
					if (this.item_view_array[i] != null)
					{
						this.item_view_array[i].gameObject.SetActive(false);
					}
				}
				else
				{
					// Create instantiates only into an empty slot but always rewires the
					// callbacks, so j matches the current data.
					this.Create(dungeon, charaQuests, i, j);
					this.item_view_array[i].gameObject.SetActive(true);
					this.item_view_array[i].Refresh(dungeon, charaQuests[j]);
				}
			}

			this.alpha_mask_item.Apply();
		}

		private void Create(SCDungeon dungeon, SCCharaQuest[] charaQuests, int i, int j)
		{
			if (this.item_view_array[i] == null)
			{
				// chara_trs needs at least NUM entries.
				this.item_view_array[i] = ItemView.Create(dungeon, charaQuests[j], this.chara_trs[i]);
			}
			this.item_view_array[i].onQuest = (_dungeon) =>
			{
				if(onQuest != null)
				{
					// j is captured per call, so each slot reports its own quest index.
					onQuest(_dungeon, j);
				}
			};

			item_view_array[i].onClickLockCharaQuest = () =>
			{
				if(onClickLockCharaQuest != null)
				{
					onClickLockCharaQuest();
				}
			};
		}

		#region MonoBehaviour

		void Awake()
		{

		}

		void Start()
		{

		}

		void Update()
		{
		}

		void OnDestroy()
		{
		}

		#endregion
	}
}
