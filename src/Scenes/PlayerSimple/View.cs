/*
 * Builds and drives the profile popup for one player. Create instantiates the prefab in the
 * player_simple overlay group, and Setup fills it from an SCFriend: name, rank, message, gender
 * icon, supporter devil, player status, alignment styling, dungeon and park records, PvP tier and
 * guild button. When a remark is given, Setup also nests a CurrentView. User actions are not
 * handled here; they are raised through the public Action fields for the owner to subscribe to.
 * user_id is cached so the summoner long press can report it later.
 */
using TALVORA.uGUI;
using System;
using Ui=UnityEngine.UI;
using Peltevex.Game.Devil;
using Peltevex.Game.PlayerInfo;
using Peltevex.Http.Devil;
using UnityEngine;
using Peltevex.Http.Friend;
using Peltevex.Common;
using Peltevex.Sound;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.PlayerSimple {
	public class View : Peltevex.Utility.MVC.View {
		public Action onClosed;
		public Action<SCDevil> onLongPressDevil;
		public Action<int> onLongPressPlayer;
		public Action<int> onRequest;
		public Action<int> onCancel;
		public Action<SCFriend> onReactionClick;
		public Action onGuild;

		[SerializeField]
		private Peltevex.Common.UI.Wall wall = null;
		[SerializeField]
		private Ui.Button btn_request_friend = null;
		[SerializeField]
		private Animator anim = null;
		[SerializeField]
		private Ui.Text name_ = null;
		[SerializeField]
		private Ui.Text rank_name = null;
		[SerializeField]
		private Ui.Text message = null;
		[SerializeField]
		private Ui.Text id = null;
		[SerializeField]
		private GameObject img_male = null;
		[SerializeField]
		private GameObject img_female = null;
		[SerializeField]
		private Transform trs_player_root = null;
		[SerializeField]
		private Transform trs_devil_root = null;
		[SerializeField]
		private Transform trs_current_root = null;
		[SerializeField]
		private Ui.Image img_base_law = null;
		[SerializeField]
		private Ui.Image img_base_neutral = null;
		[SerializeField]
		private Ui.Image img_base_chaos = null;
		[SerializeField]
		private Ui.Text player_attr = null;
		[SerializeField]
		private Color color_txt_chaos = default(Color);
		[SerializeField]
		private Color color_txt_law = default(Color);
		[SerializeField]
		private Color color_txt_neutral = default(Color);
		[SerializeField]
		private TextWithRawImage progress_duengeon = null;
		[SerializeField]
		private TextWithRawImage progress_park = null;
		[SerializeField]
		private GameObject pvp_rank_root = null;
		[SerializeField]
		private GameObject pvp_rank_value = null;
		[SerializeField]
		private UiEffect.GradientColor color_lnc = null;

		[SerializeField]
		private LncColor color_lnc_cover_law;
		[SerializeField]
		private LncColor color_lnc_cover_neutral;
		[SerializeField]
		private LncColor color_lnc_cover_chaos;
		[SerializeField]
		private GameObject supporter_empty;

		[SerializeField]
		private Ui.Button btnGuild;

		/// <summary>
		/// Serializable so each alignment's top and bottom gradient colors can be set in the
		/// Inspector.
		/// </summary>
		[Serializable]
		public class LncColor
        {
			public Color top;
			public Color bottom;
        }

		/// <summary>
		/// Created at most once; Setup checks it before building a tier icon.
		/// </summary>
		private Peltevex.Game.Pvp.IconTierView iconTierView;
		private IconSBtnView devil_icon;
		private int user_id;

		#region static

		public static View Create(string current_text, string reaction_text, bool interactableReactionButton, SCFriend user_data)
		{
			var ins = Peltevex.Sys.UI.Manager.Create<View>("Prefabs/PlayerSimple/player_simple", null, "player_simple", null, TALVORA.uGUI.Layer.Overlay, true);
			ins.Setup(current_text, reaction_text, interactableReactionButton, user_data);
			return ins;
		}

		/// <summary>
		/// Setup calls this for profiles that are already offered, already friends, or the user's
		/// own. It is public so other callers can disable the button too.
		/// </summary>
		public void InactiveFriendBtn()
        {
			btn_request_friend.interactable = false;
		}

		private void Setup(string current_text, string reaction_text, bool interactableReactionButton, SCFriend user_data)
		{
			anim.SetTrigger("entry");

			user_id = user_data.user_id;

			// The fid is formatted through the profile_id text entry.
			id.text = TALVORA.Text.Manager.GetText("profile_id", user_data.fid);
			if (user_data != null)
			{
				name_.text = user_data.name;
				rank_name.text = user_data.rank_name;
				
				message.text = user_data.msg;
				// Gender 0 shows the male icon and 1 shows the female icon. Any other value hides
				// both.
				switch (user_data.gender)
				{
					case 0:
						img_male.SetActive(true);
						img_female.SetActive(false);
						break;
					case 1:
						img_male.SetActive(false);
						img_female.SetActive(true);
						break;
					default:
						img_male.SetActive(false);
						img_female.SetActive(false);
						break;
				}

				// Without a helper, the empty-supporter placeholder is shown instead of a devil
				// icon.
				if (user_data.helper != null)
				{
					devil_icon = Peltevex.Game.Devil.IconSBtnView.Create(user_data.helper, trs_devil_root, null);
					devil_icon.DisableValueIcon();
					// Both tap and long press go to OnDevil, which raises onLongPressDevil.
					devil_icon.onClick = OnDevil;
					devil_icon.onLongPress = OnDevil;
					supporter_empty.SetActive(false);
				}
				else
                {
					supporter_empty.SetActive(true);
				}

				PlayerStatusView.Create(user_data.rank, user_data.summoner_id, trs_player_root, user_data.lv, 1, 1, OnLongPressSummoner);

				// The handler captures user_data and passes its user_id. AddListener adds to any
				// listeners already on the button.
				btn_request_friend.onClick.AddListener(()=> 
				{
					if (onRequest != null) 
					{
						onRequest(user_data.user_id);
					}
				});

				//フレンド申請中ボタンの無効化
				if (user_data.is_offer || user_data.is_friend || user_data.user_id == Static.UserID)
				{
					InactiveFriendBtn();
				}

				// lnc_type 1 is chaos and 2 is law. 0 and any unknown value fall to neutral. Only
				// the matching base image is activated; the others keep their prefab state.
				switch (user_data.lnc_type)
				{
					case 0:
					default:
                        {
							img_base_neutral.gameObject.SetActive(true);
							player_attr.text = TALVORA.Text.Manager.GetText("profile_neutral");
							color_lnc.colorTop = color_lnc_cover_neutral.top;
							color_lnc.colorBottom = color_lnc_cover_neutral.bottom;
							player_attr.color = color_txt_neutral;
						}
						break;
					case 1:
                        {
							img_base_chaos.gameObject.SetActive(true);
							color_lnc.colorTop = color_lnc_cover_chaos.top;
							color_lnc.colorBottom = color_lnc_cover_chaos.bottom;
							player_attr.text = TALVORA.Text.Manager.GetText("profile_chaos");
							player_attr.color = color_txt_chaos;
						}
						break;
					case 2:
                        {
							img_base_law.gameObject.SetActive(true);
							color_lnc.colorTop = color_lnc_cover_law.top;
							color_lnc.colorBottom = color_lnc_cover_law.bottom;
							player_attr.text = TALVORA.Text.Manager.GetText("profile_law");
							player_attr.color = color_txt_law;
						}
						break;
				}
			}

			// Called after the colors are assigned so the gradient uses the new top and bottom
			// values.
			color_lnc.Refresh();

			// A nonzero gd equal to gd_max shows the value wrapped with the icon_traverse icon, gd
			// 0 shows the none text, and anything else shows the plain value. For example, gd 5
			// with gd_max 5 takes the first branch, and gd 3 with gd_max 5 takes the third.
			if (user_data.gd != 0 && user_data.gd == user_data.gd_max)
			{
				progress_duengeon.SetTextRaw(TALVORA.Text.Manager.GetText("game_icon_num", "icon_traverse", TALVORA.Text.Manager.GetText("player_simple_record_gd_value", user_data.gd)));
			}
			else if (user_data.gd == 0)
			{
				progress_duengeon.SetTextRaw(TALVORA.Text.Manager.GetText("player_simple_record_gd_none"));
			}
			else
			{
				progress_duengeon.SetTextRaw(TALVORA.Text.Manager.GetText("player_simple_record_gd_value", user_data.gd));
			}

			// park 0 shows the none text instead of a number.
			if (user_data.park == 0)
			{
				progress_park.SetTextRaw(TALVORA.Text.Manager.GetText("player_simple_record_park_none"));
			}
			else
			{
				progress_park.SetTextRaw(TALVORA.Text.Manager.GetText("player_simple_record_park_value", user_data.park));
			}

			// Nonzero pvp builds the tier icon and hides the plain value object. Otherwise the
			// value object is shown.
			if (iconTierView == null && user_data.pvp != 0)
			{
				// FindLast picks the last tier whose need_point the points reach. With tiers
				// listed in ascending order, need_points 0, 100 and 300 with pvp 150 select the
				// 100 tier.
				var tier = Array.FindLast(Peltevex.Common.Context.pvpTier, T => T.need_point <= user_data.pvp);
				iconTierView = Peltevex.Game.Pvp.IconTierView.Create(tier.id, user_data.pvp, pvp_rank_root.transform, true);
				pvp_rank_value.SetActive(false);
			}
			else
            {
				pvp_rank_value.SetActive(true);
			}

			// Tapping the backdrop wall closes the popup the same way as the × button.
			wall.onClick = OnClose;
			// The remark view is created only for non-empty text. Its click is re-raised with this
			// player's data.
			if (!string.IsNullOrEmpty(current_text))
			{
				var current_view = CurrentView.Create(current_text, reaction_text, interactableReactionButton, trs_current_root);
				current_view.onReactionClick = () =>
				{
					onReactionClick?.Invoke(user_data);
				};
			}
			// The guild button is disabled when there is no guild, its id is not positive, or its
			// symbol is 0. The listener is added either way.
			if (user_data.guild == null || user_data.guild.id <= 0 || user_data.guild.symbol == 0)
				btnGuild.interactable = false;
			btnGuild.onClick.AddListener(() =>
			{
				onGuild?.Invoke();
			});
		}

		private void OnDevil(SCDevil devil)
		{
			onLongPressDevil?.Invoke(devil);
		}
		
		private void OnLongPressSummoner()
		{
			onLongPressPlayer?.Invoke(user_id);
		}


		//プレイーヤーシンプル[×]ボタン
		private void OnClose()
		{
			// Plays the close sound and the out animation, then notifies the owner. The view does
			// not destroy itself here.
			Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
			anim.SetTrigger("out");
			onClosed?.Invoke();
		}

		#endregion

	}
}
