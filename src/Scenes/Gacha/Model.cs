/*
 * Holds the gacha scene's shared state: the server's gacha array, offer and tutorial data, and
 * fields carrying category, scroll position and focus across scene changes. Initialize should run
 * after focusId is set, since it picks initCategory from the gacha whose id matches it.
 */
using UnityEngine;
using Peltevex.Http.Gacha;
using Peltevex.Http.Tutorial;
using Peltevex.Http.Offer;

namespace Peltevex.Scenes.Gacha
{
	public class Model
	{
		public SCOffer                  offer = null;
		public SCInGameTutorial igt   = null;

		public void Initialize (SCGacha[] gachas)
		{
			this.gachas_ = gachas;
			for (int i = 0; i < gachas_.Length; i++) {
				if (gachas_ [i].material.type == 3) {
					gachas_ [i].material.own = Peltevex.Game.PlayerInfo.Model.User.cp;
				}
				// Server categories 1 to 3 map to enum values one lower; other values leave
				// initCategory unchanged.
				if (gachas_ [i].id == focusId) {
					if (gachas_ [i].category == 1) {
						initCategory = Category.Summon;
					} else if (gachas_ [i].category == 2) {
						initCategory = Category.Generate;
					} else if (gachas_ [i].category == 3) {
						initCategory = Category.Exchange;
					}
				}
			}
		}

		/// <summary>
		/// Returns whether play can start and sets num for the label. Example: material.num 100 and
		/// own 350 give 3, capped at 10 and at times when limited; multi then needs at least 2, and
		/// single sets num to 1. With own 50, single returns false with 0, and multi returns false
		/// with 10.
		/// </summary>
		public static bool IsPlay (SCGacha gacha, bool multi, out int num)
		{
			num = 0;
			if (gacha.is_lock) {
				// キャンプメダルが足りない（ロックされている）
				if (!multi) {
					num = 1;
				}
				else {
					num = GACHA_PLAY_MAX;
				}
				return false;
			}

			if (!multi && gacha.is_lock_one) {
				// ガチャ回数がたりない
				num = 1;
				return false;
			}

			if (multi && gacha.is_lock_multi) {
				// ガチャ回数が足りない
				num = GACHA_PLAY_MAX;
				return false;
			}

			if (gacha.material.num > 0) {
				num = gacha.material.own / gacha.material.num;
				num = Mathf.Min (num, GACHA_PLAY_MAX);
				if (gacha.is_times) {
					num = Mathf.Min (num, gacha.times);
				}
			} else {
				num = 1;
				if (multi) {
					num = GACHA_PLAY_MAX;
				}
				return false;
			}
			if (multi) {
				if (num <= 1) {
					num = GACHA_PLAY_MAX;
					return false;
				}
			} else {
				if (num <= 0) {
					return false;
				}
				num = 1;
			}
			return true;
		}

		public void UpdateGachaMaterial (SCGacha[] gachas)
		{
			foreach (var g in gachas) {
				if (g.material.type == 3) {
					g.material.own = Peltevex.Game.PlayerInfo.Model.User.cp;
				}
			}
		}
		//各ガチャの最大回数
		public const int GACHA_PLAY_MAX = 10;

		public SCOfferGacha     gacha_data      = null;
		public SCOfferGachaNext gacha_data_next	= null;

		public enum Category
		{
			Summon = 0,
			Generate = 1,
			Exchange = 2,
			SkillCard = 3
		}

		public SCGacha[] Gachas {
			get { return gachas_; }
		}

		private SCGacha[] gachas_;
		
		public Category nowCategory {
			get {
				return this.initCategory;
			}
		}

		public Category 	initCategory 		= Category.Summon;
		public float        scrollPos           = 0f;
		public bool         isBuy               = false;
		public string       use_present_msg     = null;
		public bool         isNextGachaScene    = false;
		public bool         isPrevGachaScene    = false;

		//既に遷移済みのガチャシーンからガチャのフォーカスを指定したい場合にここに格納してくる。
		public int          focusId             = 0;
		public bool			firstFocusId			=	false;
	}
}
