/*
 * Shows one row of the picture-book grid with up to NUM (3) devil icons. Setup creates icons for
 * the entries starting at idx, and Refresh reuses the row for a new offset or tab by hiding,
 * rebuilding or creating icons. Each icon is built from master data found through
 * Context.FindDevil, with the tab's archetype and the entry's analyze value. An icon is marked
 * valid, and long-press is enabled, only when the devil's type_flag holds the bit for the current
 * archetype. Taps on valid and invalid icons go to the row's onClick, and long presses go to
 * onLongPress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Http;
using TALVORA.Common;
using TALVORA.uGUI;
using TALVORA.Text;

using Peltevex.Common;
using Peltevex.Common.UI;

using Peltevex.Game;
using Peltevex.Game.PlayerInfo;
using Peltevex.Sys.Scene;

using Peltevex.Http;
using Peltevex.Http.Pictures;
using Peltevex.Http.Devil;
using Peltevex.Http.Magatama;
using SCBD = Peltevex.Http.Devil.SCBD;
using Peltevex.Http.User;


namespace Peltevex.Scenes.Pictures {
using Manager = TALVORA.Text.Manager;
public class LineView : MonoBehaviour {
	[Serializable]
	public class DevilIconTrs
	{
		public Transform trsDevil;
		public Text devil_num;
	}

	/// <summary>
	/// Indexed with the same slot number as icons, so it needs at least NUM entries.
	/// </summary>
	[SerializeField]
	private DevilIconTrs[] devil_icon_trs;

	public const int NUM = 3;

	/// <summary>
	/// ボタンがおされた
	/// </summary>
	public Action<SCDevil> onClick = null;

	/// <summary>
	/// ボタンが長押しされた
	/// </summary>
	public Action<SCDevil> onLongPress = null;

	/// <summary>
	/// Bit flags tested against type_flag in CheckType; for example type_flag 6 (binary 110)
	/// matches Str and Int but not Basic.
	/// </summary>
	public const int ARCHETYPE_FLAG_BASIC = 1 << 0;    // 0 : ベーシック
	public const int ARCHETYPE_FLAG_STR = 1 << 1;      // 1 : 筋
	public const int ARCHETYPE_FLAG_INT = 1 << 2;      // 2 : 知
	public const int ARCHETYPE_FLAG_DEX = 1 << 3;      // 3 : 技
	public const int ARCHETYPE_FLAG_CON = 1 << 4;      // 4 : 体

	private Mode mode_;
	private Game.Devil.IconSBtnView[] icons;

	// 悪魔ボタン生成（一列分）
	public void Setup(SCPictureDevil[] devils, int idx, int type)
	{
		// The array is always NUM long; slots past the end of devils stay null, and Refresh fills
		// them through SetIcon if a later list reaches them.
		icons = new Game.Devil.IconSBtnView[NUM];
		for (int i = 0; i < NUM; i++)
		{
			int devilIdx = i + idx;
			if (devilIdx >= devils.Length)
				break;

			this.SetIcon(i, type, devils[devilIdx]);
		}
	}
	public void Refresh(SCPictureDevil[] devils, int idx, int type)
	{
		// Four cases per slot: past the end with an icon, the icon is hidden; an existing icon is
		// rebuilt in place; no icon but data present, one is created; otherwise only the number
		// label is cleared.
		for (int i = 0; i < icons.Length; i++)
		{
			int devilIdx = i + idx;

			if (devilIdx >= devils.Length && icons[i] != null)
			{
				icons[i].gameObject.SetActive(false);
				this.devil_icon_trs[i].devil_num.text = string.Empty;
				this.devil_icon_trs[i].devil_num.gameObject.SetActive(false);
				continue;
			}
			else if (icons[i] != null)
			{
				// デビルナンバーを取得する
				var devil_data = Common.Context.FindDevil(devils[devilIdx].devil_id);

				if (devil_data != null)
				{
					this.devil_icon_trs[i].devil_num.text = Manager.GetText("pictures_no", devil_data.pictures_no);
					this.devil_icon_trs[i].devil_num.gameObject.SetActive(true);
				}
				else
				{
					this.devil_icon_trs[i].devil_num.text = string.Empty;
					this.devil_icon_trs[i].devil_num.gameObject.SetActive(false);
				}

				// A new SCDevil is built on each refresh from master data, with arc set to the
				// row's archetype and anlz set to the entry's analyze value.
				SCDevil devil = new SCDevil();
				devil.createFrom(devil_data);
				devil.arc = type;
				devil.anlz = devils[devilIdx].analyze;

				icons[i].gameObject.SetActive(true);
				icons[i].Refresh(devil);
				icons[i].DisableValueIcon();

				bool is_archetype = this.CheckType(type, devils[devilIdx]);
				// The long-press handler is reset first so a reused icon does not keep the handler
				// from the devil it showed before.
				icons[i].onLongPress = null;
				if (is_archetype)
				{
					icons[i].onLongPress = (_devil) => { if (onLongPress != null) onLongPress(_devil); };
					icons[i].EnableLongPress();
				}
				else
				{
					icons[i].DisableLongPress();
				}
				icons[i].SetValid(is_archetype);
			}
			else if (devilIdx < devils.Length && devils[devilIdx] != null)
			{
				this.SetIcon(i, type, devils[devilIdx]);
			}

			else
			{
				this.devil_icon_trs[i].devil_num.text = string.Empty;
				this.devil_icon_trs[i].devil_num.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// チュートリアル用アイコンObject.
	/// </summary>
	/// <returns>The tutorial icon.</returns>
	/// <param name="idx">Index.</param>
	public GameObject GetTutorialIcon(int idx)
	{
		// Out-of-range indexes return null instead of throwing.
		if (idx < 0 || idx >= this.icons.Length)
		{
			return null;
		}
		return this.icons[idx].gameObject;
	}

	// ボタン生成
	private void SetIcon(int i, int type, SCPictureDevil devil_)
	{
		SCBD devil_data = null;

		// デビルナンバーを取得する
		devil_data = Common.Context.FindDevil(devil_.devil_id);

		if (devil_data != null)
		{
			this.devil_icon_trs[i].devil_num.text = Manager.GetText("pictures_no", devil_data.pictures_no);
		}
		else
		{
			this.devil_icon_trs[i].devil_num.text = string.Empty;
		}

		SCDevil devil = new SCDevil();
		devil.createFrom(devil_data);
		devil.arc = type;
		devil.anlz = devil_.analyze;

		icons[i] = Game.Devil.IconSBtnView.Create(devil, this.devil_icon_trs[i].trsDevil, Game.Devil.IconSBtnView.ViewType.Grade);
		Game.Devil.IconSBtnView icon = icons[i];
		icon.DisableValueIcon();
		// Both tap and invalid-tap go to the row's onClick, and the lambda reads onClick at call
		// time, so the handler can be set after Setup.
		icon.onClick = icon.onInvalid = (_devil) => { if (onClick != null) onClick(_devil); };

		bool is_archetype = this.CheckType(type, devil_);
		if (is_archetype)
		{
			icon.onLongPress = (_devil) => { if (onLongPress != null) onLongPress(_devil); };
			icon.EnableLongPress();
		}
		else
		{
			icon.DisableLongPress();
		}
		icon.SetValid(is_archetype);
	}

	/// <summary>
	/// 該当の悪魔かのチェック
	/// </summary>
	/// <returns><c>true</c>, if type was checked, <c>false</c> otherwise.</returns>
	/// <param name="type">Type.</param>
	/// <param name="check_devil">Check Devil.</param>
	private bool CheckType(int type, SCPictureDevil check_devil)
	{
		// Basic is the fallback when type matches no case. Example: Dex gives 1 << 3 = 8;
		// type_flag 9 & 8 = 8, so the devil counts as that archetype.
		int check_type = ARCHETYPE_FLAG_BASIC;
		switch (type)
		{
		case (int)ControlParam.FilterArchetype.Basic:
			check_type = ARCHETYPE_FLAG_BASIC;
			break;

		case (int)ControlParam.FilterArchetype.Str:
			check_type = ARCHETYPE_FLAG_STR;
			break;

		case (int)ControlParam.FilterArchetype.Int:
			check_type = ARCHETYPE_FLAG_INT;
			break;

		case (int)ControlParam.FilterArchetype.Dex:
			check_type = ARCHETYPE_FLAG_DEX;
			break;

		case (int)ControlParam.FilterArchetype.Con:
			check_type = ARCHETYPE_FLAG_CON;
			break;
		}

		return (check_devil.type_flag & check_type) != 0;
	}
}
} // namespace Peltevex.Scenes.Pictures
