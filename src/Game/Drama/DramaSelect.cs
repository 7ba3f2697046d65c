/*
 * Shows a drama choice dialog. Create instantiates the question prefab, and Setup keeps the
 * selections up to the first entry whose id_ is -1. It picks the anchor array matching that count
 * and builds one DramaSelectItem per anchor. A choice recorded earlier for the same dialog id in
 * Select_data_list marks its item as already chosen. Items report one-based numbers: a click
 * closes the other items, and an item's animation end reaches onSelect only while this dialog's
 * animator is in its stay state. Outside the editor it also loads the player model under
 * trs_player.
 */
using System;
using TALVORA.uGUI;
using Peltevex.Http.Drama;
using Peltevex.Sound;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.UI;
using TALVORA.Ab;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Game.Chara;

namespace Peltevex.Game.Drama
{
	public class DramaSelect : MonoBehaviour
	{
		/// <summary>アニメ.</summary>
		[SerializeField]
		private Animator anim;
		
		/// <summary>プレイヤーの位置.</summary>
		[SerializeField]
		private Transform trs_player;
		
		/// <summary>選択肢1.</summary>
		[SerializeField]
		private Transform[] trs_one;
		
		/// <summary>選択肢2.</summary>
		[SerializeField]
		private Transform[] trs_two;
		
		/// <summary>選択肢3.</summary>
		[SerializeField]
		private Transform[] trs_three;
		
		/// <summary>選択肢4.</summary>
		[SerializeField]
		private Transform[] trs_four;

		/// <summary>名前テキスト.</summary>
		[SerializeField]
		private Text txt_name;
		
		/// <summary>メッセージテキスト.</summary>
		[SerializeField]
		private TextWithRawImage txt_msg;
		
		/// <summary>メッセージテキスト.</summary>
		[SerializeField]
		private TextWithRawImage txt_msg_only;
		
		/// <summary>選択肢より直接値を持ってくるように修正(本家の元あったので)</summary>
		private DramaContext.Selection[] selections_;
			
		/// <summary>アイテム</summary>
		private DramaSelectItem[] items_;

		/// <summary>選んだ位置</summary>
		private int selected_id = -1;

		/// <summary>選択以前から選んでいるか</summary>
		public const int Status_Select_one   = 1;

		public const int Status_Select_two   = 2;

		public const int Status_Select_three = 3;

		public const int Status_Select_four  = 4;

		/// <summary>選択したとき.</summary>
		public Action<int> onSelect;

		/// <summary>エディターからのアクセスかどうか.</summary>
		public bool isEditor_;

		private Transform[] use_trs;
		/// <summary>
		/// This proxy sits on trs_player's root, so it can outlive this dialog. Close clears its
		/// onLoaded callback before destroying the dialog.
		/// </summary>
		private LoadProxy proxy;

		public static DramaSelect Create(int id, string name, string text, DramaContext.Selection[] selections, DramaPlayer drama_player, Transform trs)
		{
			var dramaSelect = Peltevex.Sys.UI.Manager.Create<DramaSelect>("Prefabs/Drama/drama_question", trs, "drama", null, TALVORA.uGUI.Layer.UI, false);
			dramaSelect.Setup(id,name,text,selections,drama_player);
			return dramaSelect;
		}
		
		public void Close()
		{
			if (proxy != null)
			{
				proxy.onLoaded = null;
			}
			Destroy(gameObject);
		}

		private void Setup(int id, string name, string text, DramaContext.Selection[] selections, DramaPlayer drama_player)
		{
			//ここで選択肢を配置する
			var select_num = 0;
			// Counts the leading valid entries and stops at the first -1. For example, ids {5, 7,
			// -1, 9} give 2, and the 9 is dropped.
			for (int i = 0; i < selections.Length; i++)
			{
				if (selections[i].id_ != -1)
				{
					select_num++;
				}
				else
				{
					break;
				}
			}

			selections_ = new DramaContext.Selection [select_num];

			for (int		i = 0; i < select_num; i++)
			{
				selections_[i] = selections[i];
			}

			items_      = new DramaSelectItem [selections_.Length];

			// A count of 0 or more than 4 leaves use_trs null, so no items are created and items_
			// keeps null slots.
			switch (selections_.Length)
			{	
				case 1:
					use_trs = trs_one;
					break;
				case 2:
					use_trs = trs_two;
					break;
				case 3:
					use_trs = trs_three;
					break;
				case 4:
					use_trs = trs_four;
					break;
				default :
					use_trs = null;
					break;
			}
			
			//選ばれていた位置を探す
			var selected = drama_player.Select_data_list.Find(data => { return data.id == id; });
			if (selected != null)
			{
				selected_id = selected.select;
			}

			for (int i = 0; i < items_.Length; i++)
			{
				// selections[i] and selections_[i] are the same entry here, because the first
				// select_num entries were copied unchanged.
				if (use_trs != null && use_trs[i] != null)
				{
					SetItem(i, selected_id, selections[i].textId_, selections_[i].player_attr, drama_player, use_trs[i]);
				}
			}
			
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_SELECTOR_IN);
			anim.SetTrigger("entry");
			
			// Name and text together go to the named message box, and text alone goes to
			// txt_msg_only. With no text, neither box is written.
			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(text))
			{
				txt_name.text = name;
				TALVORA.uGUI.TextManager.SetTextRaw(txt_msg, text);
			}
			else if (!string.IsNullOrEmpty(text))
			{
				TALVORA.uGUI.TextManager.SetTextRaw(txt_msg_only, text);
			}

			string gnd;
			// gnd 0 selects the "male" model path; any other value selects "female".
			if (PlayerInfo.Model.User.gnd == 0) //0が男
			{
				gnd = "male";
			}
			else
			{
				gnd = "female";
			}
			
			if(isEditor_)
			{
			}
			else {
				// An existing LoadProxy on the root is reused and its onLoaded is replaced, so
				// only the latest dialog's callback creates the model.
				proxy = trs_player.root.GetComponent<LoadProxy>();
				if (proxy == null) {
					proxy = trs_player.root.gameObject.AddComponent<LoadProxy>();
				}
				proxy.onLoaded = (obj, _proxy) =>
				{
					Peltevex.Game.Chara.View.Create(obj, trs_player, "drama", "face_01", null, null, null);
				};
				ProxyManager.Load(Peltevex.Game.Chara.View.GetPath(gnd), proxy, true, false);
			}
		}

		private void SetItem(int id, int selected_id, int textId, int param, DramaPlayer drama_player, Transform trs)
		{
			//textId の文字列を持ってくる
			var text = drama_player.FindText(textId);
			items_[id] = DramaSelectItem.Create(id, text.text, param, trs);
			items_[id].onSelect = (value) => { onClickSelect(value); };
			items_[id].onAnimEnd = (value) => { onAnimEnd(value); };
			
			// id is the zero-based item index and selected_id is one-based. A recorded select of 2
			// marks index 1, and -1 matches no item.
			if (id == (selected_id - 1))
			{
				items_[id].Selected();
			}
		}

		/// <summary>
		/// id is the item's one-based select_id, so id 3 closes indices 0, 1 and 3 and leaves index
		/// 2 open.
		/// </summary>
		private void onClickSelect(int id)
		{
			for (int i = 0; i < items_.Length; i++)
			{
				if (i != id - 1)
				{
					items_[i].Close();
				}
			}
			
		}

		private void onAnimEnd(int id)
		{
			if (onSelect != null)
			{
				// Animation-end reports that arrive while layer 0 is in any other state are
				// dropped, not queued.
				if (anim.GetCurrentAnimatorStateInfo(0).IsName("drama_choices_stay") && onSelect != null)
				{
					onSelect(id);
				}
			}
		}
	}
}
