/*
 * Shows one mission row. Setup and Refresh behave the same way. Each call clears every field and
 * listener, hides the row, and then fills it again when data is given. The fill picks one of three
 * states: claimable, received, or in progress with a move button. It also clamps the progress,
 * loads the summoner image, and finally shows the row and fires its entry animation. Button clicks
 * are forwarded to onClear with the mission id and prizes, or to onMove with the transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using Peltevex.Tools;
using Peltevex.Common.UI;

namespace Peltevex.Scenes.Society.Mission
{
	public class CharaItemView : MonoBehaviour
	{
		public Action<int, Http.Prize.SCPrizeText[]> onClear;
		public Action<Http.Game.SCTransition> onMove;

		[SerializeField]
		private Animator anim;
		[SerializeField]
		private TextWithRawImage smn_name;
		[SerializeField]
		private Text detail;
		[SerializeField]
		private Button clear_btn;
		[SerializeField]
		private Button move_btn;
		[SerializeField]
		private Text clear_btn_txt;
		[SerializeField]
		private Text clear_txt;
		[SerializeField]
		private Text progress_txt;
		[SerializeField]
		private RawImage chara_img;
		[SerializeField]
		private Text reward_txt;
		[SerializeField]
		private Image new_icon;
		[SerializeField]
		private GameObject complete_cover;

        private Peltevex.Sys.Scene.Attribute attr;

        public void Setup(Http.Society.SCSocietyMission mission_data)
		{
			// Clearing first removes the old click listeners, so a reused row cannot fire the
			// previous mission's callbacks. Null data leaves the row hidden.
			clear();

			if (mission_data != null)
				setting(mission_data);
		}

		public void Refresh(Http.Society.SCSocietyMission mission_data)
		{
			clear();

			if (mission_data != null)
				setting(mission_data);
		}

		private void clear()
		{
			smn_name.text = string.Empty;
			detail.text = string.Empty;
			clear_btn_txt.text = string.Empty;
			clear_txt.text = string.Empty;
			progress_txt.text = string.Empty;
			clear_btn.interactable = false;
			clear_btn.onClick.RemoveAllListeners();
			move_btn.interactable = false;
			move_btn.onClick.RemoveAllListeners();
			// The row stays hidden until setting reactivates it as its last step.
			gameObject.SetActive(false);
			new_icon.gameObject.SetActive(false);
		}

		private void setting(Http.Society.SCSocietyMission mission_data)
		{
			detail.text = mission_data.desc;

			// is_clear is tested before is_received, so a mission flagged both ways shows the
			// claim button.
			if (mission_data.is_clear)
			{
				clear_btn.gameObject.SetActive(true);
				move_btn.gameObject.SetActive(false);
				complete_cover.SetActive(false);
				clear_btn.interactable = true;
				//クリアテキスト
				clear_btn_txt.text = TALVORA.Text.Manager.GetText("mission_text_can");
				clear_txt.text = TALVORA.Text.Manager.GetText("mission_text_clear");
				clear_btn.onClick.AddListener(() => {
					if (onClear != null)
						onClear(mission_data.id, mission_data.prizes);
				});
			}
			else if (mission_data.is_received)
			{
				clear_btn.gameObject.SetActive(false);
				move_btn.gameObject.SetActive(false);
				clear_txt.text = TALVORA.Text.Manager.GetText("mission_text_clear");
				complete_cover.SetActive(true);
			}
			else
			{
				complete_cover.SetActive(false);
				clear_btn.gameObject.SetActive(false);
				move_btn.interactable = true;
				move_btn.gameObject.SetActive(true);
				move_btn.onClick.AddListener(() => {
					if (onMove != null)
						onMove(mission_data.trns);
				});
			}

			// Only the first prize's text is shown. clear does not reset reward_txt, so with no
			// prizes the earlier text remains.
			if (mission_data.prizes != null && mission_data.prizes.Length > 0)
			{
                reward_txt.text = mission_data.prizes[0].txt;
            }
			// The clamp writes back into the passed mission object. For example, now_step 7 with
			// end_step 5 displays 5 of 5, and the object then holds 5.
			if(mission_data.now_step > mission_data.end_step)
			{
				mission_data.now_step = mission_data.end_step;
			}
			progress_txt.text = TALVORA.Text.Manager.GetText("mission_step_text", mission_data.now_step, mission_data.end_step);
			// The new icon needs is_new and must not already be received.
			new_icon.gameObject.SetActive(mission_data.is_new && !mission_data.is_received);

            var smn_bd = Common.Context.FindSummoner(mission_data.smn_id);
            // The "dummy" path is requested when the summoner is not found, and the name then
            // stays empty.
            string sumnImagePath = "dummy";
            //召喚師データから召喚師情報を取得する
            if (smn_bd != null)
            {
                TextManager.SetTextRaw(smn_name, smn_bd.hn);
				sumnImagePath = Common.Static.GetImageFilePath(Common.Static.Icon.SummonerBustup, smn_bd.img);
            }
            Common.UI.ImageLoader.Request(chara_img, sumnImagePath);

            gameObject.SetActive(true);
			// The entry trigger fires after the object is reactivated, so each Setup or Refresh
			// replays it.
			anim.SetTrigger("entry");
		}
	}
}
