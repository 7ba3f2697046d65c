/*
 * Plays system sound effects from the cue sheet named by SYSTEM, turning each Cue into its cue
 * name through CUE_NAME.
 */
using UnityEngine;
using Peltevex.Sys.Sound.SE;

namespace Peltevex.Common
{
	public class SE
	{
		public const string SYSTEM = "se_sys_cmn";

		public enum Cue
		{
			None,
			SelectNormal,
			DialogOpen,
			DialogClose,
			DecideNormal,
			DecideSpecial,
			DecideTitle,
			DecideShop,
			DecideFusion,
			CancelNormal,
			DecideLong,
			ErrorNormal,
			DialogErrorOpen,
			FusionDecSp,		//育成強化(ビルドアップ)
			BuildUpDecSp,		//育成強化(魔界刻印)
			MagaSetSp,			//魔鏡配符
			DispatchGet,		//派遣報酬
		}

		/// <summary>
		/// Indexed by the Cue's integer value, so entries must stay in the same order as the enum;
		/// None maps to null.
		/// </summary>
		public static readonly string[] CUE_NAME =
		{
			null,
			"sys_select_nrm",
			"sys_dlg_open",
			"sys_dlg_close",
			"sys_dec_nrm",
			"sys_dec_sp",
			"sys_dec_title",
			"shop_buy_dec",
			"fsn_dec_exec",
			"sys_cancel_nrm",
			"sys_dec_long",
			"sys_error_nrm",
			"sys_error_dlg_open",
			"fsn_dec_sp",
			"bup_dec_sp",
			"bup_mark_dec_sp",
			"dispatch_rwd_get",
		};

		public static void Play(Cue cue) {
			Peltevex.Sys.Sound.SE.Player.Play(SYSTEM, CUE_NAME[(int)cue]);
		}
	}
}
