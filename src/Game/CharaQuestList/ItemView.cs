/*
 * Shows one character-quest entry in a list. Create instantiates the item prefab, fills it and
 * plays "entry"; Refresh refills a reused item and plays "scroll_entry". Setting looks up the
 * summoner for the name texts and icon. It then either wires the quest button for an open quest or
 * shows the lock panel, which has its own icon and button. Clicks are forwarded through onQuest
 * and onClickLockCharaQuest, which the owner assigns.
 */
using UnityEngine;
using TALVORA.uGUI;
using Peltevex.Sys.UI;
using Manager = Peltevex.Sys.UI.Manager;
using Peltevex.Http.Map;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Http.Summoner;
using Peltevex.Common.UI;
using UnityEngine.Events;

namespace Peltevex.Game.CharaQuestList
{
	public class ItemView : MonoBehaviour
	{
		#region inspector
		[SerializeField]
		private RawImage icon;
		[SerializeField]
		private RawImage icon_lock;
		[SerializeField]
		private Text smn_hn;
		[SerializeField]
		private Text smn_name;
		[SerializeField]
		private Animator anim;
		[SerializeField]
		private Button btnQuest;
		[SerializeField]
		private Button btnLock;
		[SerializeField]
		private GameObject goLock;
		#endregion

		public System.Action<SCDungeon> onQuest;
		public System.Action onClickLockCharaQuest;

		public static ItemView Create(SCDungeon dungeon, SCCharaQuest charaQuest, Transform root)
		{
			var view = Manager.Create<ItemView>("Prefabs/Map/CharaQuestList/chara_quest_list_item", root);
			view.Setting(dungeon, charaQuest);
			view.anim.SetTrigger("entry");
			return view;
		}

		public void Refresh(SCDungeon dungeon, SCCharaQuest charaQuest)
		{
			this.Setting(dungeon, charaQuest);
			anim.ResetTrigger("out");
			anim.SetTrigger("scroll_entry");
		}

		private void Setting(SCDungeon dungeon, SCCharaQuest charaQuest)
		{
			// If the summoner is not found, the texts and main icon keep their earlier values,
			// which matters when Refresh reuses the item.
			var smnBD = Common.Context.FindSummoner(charaQuest.smn_id);
			var imgUrl = Common.Static.GetImageFilePath(Static.Icon.SummonerPhone, charaQuest.img);
			if (smnBD != null)
			{
				smn_hn.text = smnBD.HN;
				smn_name.text = smnBD.name;
				// The icon stays hidden until the loader's callback runs.
				icon.enabled = false;
				ImageLoader.Request(icon, imgUrl, (texture) =>
				{
					icon.enabled = true;
				});
			}

			if (charaQuest.is_opn)
			{
				goLock.SetActive(false);
				// Clearing first stops repeated Refresh calls from stacking handlers.
				btnQuest.onClick.RemoveAllListeners();
				btnQuest.onClick.AddListener(() =>
				{
					if (onQuest != null)
					{
						// The button sends a new SCDungeon built from the quest's qsts and opn_lv,
						// not the dungeon argument.
						var d = new SCDungeon();
						d.qsts = charaQuest.qsts;
						d.opn_lv = charaQuest.opn_lv;
						onQuest(d);
					}
				});
			}
			else
			{
				icon_lock.enabled = false;
				ImageLoader.Request(icon_lock, imgUrl, (texture) =>
				{
					icon_lock.enabled = true;
				});
				goLock.SetActive(true);
				
				btnLock.onClick.RemoveAllListeners();
				btnLock.onClick.AddListener(() =>
				{
					if(onClickLockCharaQuest != null)
					{
						onClickLockCharaQuest();
					}
				});
			}

			// The Animator is enabled before Create or Refresh sets its triggers.
			if (!anim.enabled)
			{
				anim.enabled = true;
			}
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
