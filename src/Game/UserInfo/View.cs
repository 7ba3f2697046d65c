using System;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using Peltevex.Http.User;
using Peltevex.Http.Devil;
using Peltevex.Http.Summoner;

namespace Peltevex.Game.UserInfo
{
	/// <summary>
	/// Shows one user's profile card. Create instantiates the prefab and Setup fills it from an
	/// InitParam, ending with OnEntry. A non-empty userName decides whether the name, level gauge,
	/// rank and friend-offer button appear. Devil slots are filled either from devils, sorted by
	/// agi descending with nulls last, or from raw devil_id values in order. An optional helper
	/// icon forwards clicks and long presses.
	/// </summary>
	public class View : MonoBehaviour
	{
		public System.Action<int> onClickFriendOffer;
		public System.Action<SCDevil> onClickDevil;
		public System.Action<SCDevil> onLongPressDevil;

		[Serializable]
		public class Devil
		{
			public Transform root = null;
			public RawImage icon;
		}

		[SerializeField]private RawImage smnIcon;

		[SerializeField]private Animator anim;
		[SerializeField]private Text userName;
		[SerializeField]private Text rank;
		[SerializeField]private Text rankName;
		[SerializeField]private Text level;
		[SerializeField]private Image levelGauge; // levelとlevelNextの割合表示
		[SerializeField]private Devil[] devils;
		[SerializeField]private Transform assistRoot;
		[SerializeField]private Button btnFriendOffer; // フレンド申請OR対戦申請するボタン
		[SerializeField]private Button btnFriendAlready; // フレンド済みを表示するボタン

		/// <summary>
		/// Captured when the offer button is clicked and passed to onClickFriendOffer.
		/// </summary>
		private int userID;
		private Game.Devil.IconSView assistDevilView = null;

		public int UserID { get { return userID;}}
		
		public static View Create(InitParam info, Transform parent, string group)
		{
			var view = Manager.Create<View>("Prefabs/User/user_ui", parent, group, null, TALVORA.uGUI.Layer.UI, false);
			view.Setup(info, group);
			return view;
		}

		#region public
		public void SetFriendOfferDisable()
		{
			btnFriendOffer.interactable = false;
		}

		//表示になる処理 アニメーションする
		public void OnEntry()
		{
			anim.SetTrigger("entry");

			if(assistDevilView != null)
				assistDevilView.OnEntry();
		}

		//非表示になる処理 アニメーションする
		public void OnOut()
		{
			anim.SetTrigger("out");

			if(assistDevilView != null)
				assistDevilView.OnOut();
		}
		#endregion

		#region private
		private void Setup(InitParam info, string group)
		{
			userID = info.userID;

			Peltevex.Http.Summoner.SCBD sbd = Peltevex.Common.Context.FindSummoner(info.summonerID);
			// The summoner icon loads only when the summoner id is found; otherwise the image is
			// left as it is.
			if(sbd != null)
				Peltevex.Common.UI.ImageLoader.Request(smnIcon, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.SummonerIcon, sbd.img), null);

			//申請ボタンの設定
			if(info.button == true)
			{
				// Listeners are cleared first so repeated setup doesn't stack handlers.
				btnFriendOffer.onClick.RemoveAllListeners();
				btnFriendOffer.onClick.AddListener(() => {
							if(onClickFriendOffer != null)
								onClickFriendOffer(userID);
						});
				//申請ボタンはプレーヤー情報が設定してあったら表示する
				if(string.IsNullOrEmpty(info.userName) == false)
				{
					btnFriendOffer.gameObject.SetActive(true);
					
					if(info.isFriend == true)
					{
						//フレンドだったら記載がどっちかを切り替えるぞ
						if(btnFriendAlready != null)
						{
							// With a separate "already friends" button the offer button is swapped
							// out; without one, the offer button is just made non-interactive.
							btnFriendOffer.gameObject.SetActive(false);
							btnFriendAlready.gameObject.SetActive(true);
							btnFriendAlready.interactable = false;
						}
						else
							btnFriendOffer.interactable = false;
					}
				}
			}
			else
			{
				// With button false both buttons are hidden, even for friends.
				btnFriendOffer.gameObject.SetActive(false);
				if(btnFriendAlready != null)
					btnFriendAlready.gameObject.SetActive(false);
			}

			//プレイヤー名が空だったら表示を消す万
			if(string.IsNullOrEmpty(info.userName) == false)
				userName.text = info.userName;
			else
				userName.gameObject.SetActive(false);

			if(string.IsNullOrEmpty(info.userName) == false)
			{
				level.text = info.level.ToString();
				// Gauge = progress within the current level. E.g. now_lv_exp 100, next_lv_exp 300,
				// exp 250 gives 150 / 200 = 0.75. A zero or negative span gives 0.
				int dNeedExp = (info.next_lv_exp - info.now_lv_exp);
				int dExp = (info.exp - info.now_lv_exp);

				float amount = 0f;
				if(dNeedExp <= 0)
					amount = 0f;
				else
					amount = ((float)dExp /(float)dNeedExp);
				
				levelGauge.fillAmount = amount;
			}
			else
			{
				level.gameObject.SetActive(false);
				levelGauge.fillAmount = 0f;
			}

			if(string.IsNullOrEmpty(info.userName) == false)
			{
				rank.text = info.rank;
				rankName.text = info.summonerName;
			}
			else
			{
				rank.gameObject.SetActive(false);
				rankName.gameObject.SetActive(false);
			}

			//悪魔一覧
			if(info.devils != null)
			{
				//悪魔を複製
				var copyDevils = new SCDevil[ info.devils.Length ];
				// The sort runs on a copy so the caller's array keeps its order.
				System.Array.Copy(info.devils, copyDevils, copyDevils.Length);
				//素早さの降順に並び変える
				System.Array.Sort( copyDevils, ((l, r) => {
							//どちらかがnullだったら、いないほうが後にする
							if(l == null && r != null) return 1;
							else if(l != null && r == null) return -1;
							else if(l == null && r == null) return 0;

							//素早さを比較
							if(l.agi < r.agi)
								return 1;
							else if(l.agi > r.agi)
								return -1;

							return 0;
						}));

				// Only as many slots as both arrays allow are filled; the loop below hides the
				// remaining slots.
				int num = Mathf.Min(devils.Length, copyDevils.Length);
				for(int i = 0; i < num; i++)
				{
					var devil = devils[ i ];
					var info_ = copyDevils[ i ];

					// Null entries sort to the end; an empty slot within the shown range is hidden.
					devil.root.gameObject.SetActive(info_ != null);
					if(info_ == null)
						continue;

					var bd = Peltevex.Common.Context.FindDevil(info_.id);
					if(bd != null)
						Peltevex.Common.UI.ImageLoader.Request(devil.icon, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilMedium, bd.img), null);
				}

				//足らない分は消し込む
				for(int i = num; i < devils.Length; i++)
				{
					var devil = devils[ i ];

					devil.root.gameObject.SetActive(false);
				}

			}
			//レイド報酬獲得ダイアログで出すために増設
			else if(info.devil_id != null)
			{
				// Unlike the devils path, ids are shown in array order. A slot is hidden when its
				// id is missing or unknown.
				for(int i = 0; i < devils.Length; i++)
				{
					var devil = devils[ i ];
					var bd = i < info.devil_id.Length ? Peltevex.Common.Context.FindDevil(info.devil_id[ i ]) : null;
					if(bd != null)
					{
						devil.root.gameObject.SetActive(true);
						Peltevex.Common.UI.ImageLoader.Request(devil.icon, Peltevex.Common.Static.GetImageFilePath(Peltevex.Common.Static.Icon.DevilMedium, bd.img), null);
					}
					else
						devil.root.gameObject.SetActive(false);
				}
			}

			if(info.helper != null)
			{
				// Only a helper object gives a clickable view with forwarded callbacks. The
				// helper_id path builds the view with true and attaches no handlers.
				assistDevilView = Game.Devil.IconSView.Create(info.helper, assistRoot, group, false);
				assistDevilView.onClick = (SCDevil _devil) => 
				{
					if(onClickDevil != null)
						onClickDevil(_devil);
				};
				assistDevilView.onLongPress = (SCDevil _devil) => 
				{
					if(onLongPressDevil != null)
						onLongPressDevil(_devil);
				};
			}
			else if(info.helper_id != 0)
			{
				assistDevilView = Game.Devil.IconSView.Create(info.helper_id, assistRoot, group, true);
			}

			// Runs the entry animation for the card and the helper view.
			OnEntry();
		}
		#endregion

		public struct InitParam
		{
			public int userID;
			public string userName; // 自分は ID と間違えないように
			public string rank;
			public string rankName;
			public string summonerName;
			public int summonerID;
			public int level;
			public int exp;
			public int now_lv_exp;
			public int next_lv_exp;
			public bool isFriend; // フレンドかどうか
			public SCDevilSimple[] devils;
			public SCDevilSimple helper;
			public int[] devil_id;
			public int helper_id;
			public bool button;

			/// <summary>
			/// Fills everything except devil_id and helper_id, and always enables the button.
			/// FindSummoner's result is dereferenced directly, so an unknown smn_id throws. Setup
			/// shows summonerName, not rankName, in the rank-name label.
			/// </summary>
			public void @set(SCUser user, SCDevilSimple[] devils_, SCDevilSimple helper_, bool isFriend_)
			{
				this.userID = user.usr_id;
				this.userName = user.name;
				this.rank = user.rnk;
				this.rankName = user.rnknm;
				this.summonerID = user.smn_id;
				this.summonerName = Common.Context.FindSummoner(user.smn_id).HN;
				this.level = user.lv;
				this.exp = user.exp;
				this.now_lv_exp = user.clv_exp;
				this.next_lv_exp = user.nlv_exp;
				this.isFriend = isFriend_;
				this.devils = devils_;
				this.helper = helper_;
				this.button = true;
			}
		}
	}
}
