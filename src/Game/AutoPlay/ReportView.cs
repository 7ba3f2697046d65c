/*
 * Mid-session report opened from the auto-play overlay. It builds the base report from the prize
 * list, fills the summary block and adds continue and stop buttons. Each button records its choice
 * in isBreak before closing, so an onClosed handler that reads IsBreak learns which button was
 * pressed; Control uses this to resume or end the session.
 */
using UnityEngine;
using TALVORA.Scene;
using TALVORA.Text;
using TALVORA.uGUI;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Prize;
using Peltevex.Sys;
using Scene = Peltevex.Sys.Scene;

namespace Peltevex.Game.AutoPlay
{
	public class ReportView : Peltevex.Game.Report.View
	{
		[SerializeField] private ReportBasicView basicView;
		[SerializeField] private Transform trsContinueButtonRoot;
		[SerializeField] private Transform trsBreakButtonRoot;

		private bool isBreak;

		public bool IsBreak
		{
			get { return isBreak; }
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public static ReportView Create( List<SCPrizeEx> prizes, int battle, int consumeAp, int ap, int expPlayer, int exp, int macca )
		{
			// Created in the autoplay group on the System layer, so Control.Remove's group clear
			// also discards it.
			ReportView item = Sys.UI.Manager.Create<ReportView>( "Prefabs/AutoPlay/autoplay_report_ui", null, "autoplay", null, Layer.System, true );
			item.Setup( prizes, battle, consumeAp, ap, expPlayer, exp, macca );
			return item;
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		void Setup( List<SCPrizeEx> prizes, int battle, int consumeAp, int ap, int expPlayer, int exp, int macca )
		{
			// ToArray gives the base view a snapshot, so prizes added to the list afterwards do
			// not appear in an open report.
			base.Setup( prizes.ToArray(), true );

			//基本情報.
			basicView.Setup( battle, consumeAp, ap, expPlayer, exp, macca );

			//おかわりボタン.
			ButtonCommon.Create( ButtonCommon.Size.Medium, ButtonCommon.Color.Blue, "autoplay_report_btn_continue".GetText(), () =>
			{
				isBreak = false;
				Close();
			}, trsContinueButtonRoot, null, SE.Cue.CancelNormal );

			//停止ボタン.
			ButtonCommon.Create( ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, "autoplay_report_btn_break".GetText(), () =>
			{
				isBreak = true;
				Close();
			}, trsBreakButtonRoot, null, SE.Cue.DecideNormal );
		}
	}
}
