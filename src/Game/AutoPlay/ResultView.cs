/*
 * Final result screen shown after a session stops. It shows the stop message, the prize report and
 * the summary block, with one OK button that closes it. Tapping or long-pressing a prize opens a
 * detail scene for items, for magatama that carry data, or for devils; any other prize opens
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Scene;
using TALVORA.Text;
using TALVORA.uGUI;
using System.Collections.Generic;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Prize;
using Peltevex.Http.Devil;
using Peltevex.Sys;
using Scene = Peltevex.Sys.Scene;

namespace Peltevex.Game.AutoPlay
{
	public class ResultView : Peltevex.Game.Report.View
	{
		[SerializeField] private Text txtMsg;
		[SerializeField] private ReportBasicView basicView;
		[SerializeField] private Transform trsButtonRoot;

		/// <summary>
		/// 生成.
		/// </summary>
		public static ResultView Create( List<SCPrizeEx> prizes, string msg, int battle, int consumeAp, int ap, int expPlayer, int exp, int macca )
		{
			// Uses the Overlay layer and the autoplay group. Control creates it after Remove has
			// cleared that group.
			ResultView item = Sys.UI.Manager.Create<ResultView>( "Prefabs/AutoPlay/autoplay_result_ui", null, "autoplay", null, Layer.Overlay, true );
			item.Setup( prizes, msg, battle, consumeAp, ap, expPlayer, exp, macca );
			return item;
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		void Setup( List<SCPrizeEx> prizes, string msg, int battle, int consumeAp, int ap, int expPlayer, int exp, int macca )
		{
			// The base view gets a snapshot array of the prizes and false as its flag, where
			// ReportView passes true.
			base.Setup( prizes.ToArray(), false );
			txtMsg.text = msg;

			//基本情報.
			basicView.Setup( battle, consumeAp, ap, expPlayer, exp, macca );

			ButtonCommon.Create( ButtonCommon.Size.Medium, ButtonCommon.Color.Yellow, "common_ok".GetText(), () =>
			{
				Close();
			}, trsButtonRoot, null, SE.Cue.DecideNormal );

			//ここから、アイテム.

			//アイテム情報表示.
			prizeView.onClickItem = prizeView.onLongPressItem = ( _prize ) =>
			{
				// Input stays off until the detail scene reaches Destroy; when no detail scene
				// opens, it is re-enabled at once.
				Disable();
				// Prize type 2 opens the item scene. Type 6 opens the magatama scene only when
				// mgtm is set. Every other type opens nothing.
				switch( _prize.type )
				{
					case 2:	//アイテム.
						Scene.Manager.Add( "ItemSimple", new Scenes.ItemSimple.Argument( _prize ), ( TALVORA.Scene.Base _scene ) =>
						{
							_scene.onChangeState = ( TALVORA.Scene.Base.State _state ) =>
							{
								if( _state == Base.State.Destroy ) Enable();
							};
						});
					break;

					case 6:	//真アミ.
						if( _prize.mgtm != null )
						{
							Scene.Manager.Add( "MagatamaSimple", new Scenes.MagatamaSimple.Argument( _prize.mgtm ), ( TALVORA.Scene.Base _scene ) =>
							{
								_scene.onChangeState = ( TALVORA.Scene.Base.State _state ) =>
								{
									if( _state == Base.State.Destroy ) Enable();
								};
							});
						}
						else Enable();
					break;

					default:
						Enable();
					break;
				}
			};

			//悪魔情報表示.
			prizeView.onClickDevil = prizeView.onLongPressDevil = ( _devil ) =>
			{
				Disable();
				Scene.Manager.Add( "DevilSimple", new Scenes.DevilSimple.Argument( _devil, false ), ( TALVORA.Scene.Base _scene ) =>
				{
					_scene.onChangeState = ( TALVORA.Scene.Base.State _state ) =>
					{
						if( _state == Base.State.Destroy ) Enable();
					};
				});
			};

		}
	}
}
