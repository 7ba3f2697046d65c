/*
 * One row of the usage ranking. Create loads a row prefab under the given root, and Setup fills it
 * with the devil icon, a rank label, a rank-coloured gauge and a usage rate. The gauge's target
 * height is scaled against the criterion rate and grown toward it in Update. The percentage text
 * appears only once the gauge has nearly reached its target.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Common;
using Peltevex.Game.Devil;
using Peltevex.Http.Devil;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilUseRanking
		{
			public class ItemView : MonoBehaviour
			{
				[SerializeField]
				private Color clr1st = Color.white;
				[SerializeField]
				private Color clr2st = Color.white;
				[SerializeField]
				private Color clr3st = Color.white;
				[SerializeField]
				private Color clrOther = Color.white;

				[SerializeField]
				private Animator anim = null;
				[SerializeField]
				private Text txtRank = null;
				[SerializeField]
				private Text txtUseRate = null;
				[SerializeField]
				private Transform trsDevilRoot = null;
				[SerializeField]
				private Transform trsGauge = null;
				/// <summary>
				/// The gauge transform, its working size and its target height are fields because
				/// Update animates them each frame.
				/// </summary>
				private RectTransform rtrs;
				private Vector2 size;

				private float sizeYMax;
				private float rate;

				private const int RANKFIRST = 1;
				private const int RANKSECOND = 2;
				private const int RANKTHIRD = 3;

				public Action<Http.Devil.SCDevil> onLongPressDevil;
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public static ItemView Create(int rankNum,float gaugeCriteria,Transform root,Http.Quest.SCUseDevil useDevil)
				{
					ItemView view = Sys.UI.Manager.Create<ItemView>(
						"Prefabs/DevilUseRanking/devil_use_ranking_item",
						root,
						"devil_use_ranking",
						null,
						TALVORA.uGUI.Layer.UI,
						false
					);
					view.Setup(rankNum, gaugeCriteria,useDevil);

					return view;
				}

				public void Setup(int rank, float gaugeCriteria,Http.Quest.SCUseDevil useDevil)
				{
					var icon = IconSView.Create(useDevil.dvl,trsDevilRoot);
					icon.levelOff();
					icon.onLongPress = (Http.Devil.SCDevil devil) =>
					{
						if (onLongPressDevil != null)
						{
							onLongPressDevil(devil);
						}
					};
					
					rtrs = trsGauge.GetComponent<RectTransform>();
					size = rtrs.sizeDelta;
					// The target is the prefab's gauge height times this devil's rate over the
					// criterion. For example, height 200, rate 0.3 and criterion 0.6 give 100.
					sizeYMax = size.y * useDevil.rate / gaugeCriteria;
					// The height starts at 0, so the gauge grows from empty.
					size.y = 0f;
					rtrs.sizeDelta = size;

					Color clr;

					// Ranks 1 to 3 get their own colours; every other rank uses clrOther.
					switch (rank)
					{
						case RANKFIRST:
							clr = clr1st;
							break;
						case RANKSECOND:
							clr = clr2st;
							break;
						case RANKTHIRD:
							clr = clr3st;
							break;
						default:
							clr = clrOther;
							break;
					}
					var img = trsGauge.GetComponent<Image>();
					img.color = clr;

					// パーセントを10倍にして、ブレをなくすため四捨五入
					rate = useDevil.rate * 1000;
					rate = Mathf.Round(rate);
					rate = rate / 10;
					// The rate text stays blank until Update finishes the gauge.
					txtUseRate.text = string.Empty;
					txtRank.text = TALVORA.Text.Manager.GetText("special_dungeon_use_ranking_rank", rank);

					anim.SetTrigger("entry");
				}

				/// <summary>
				/// ユーセージ内で既に%をつけているため使用使用率をセットして再度%を付ける処置
				/// </summary>
				private void SetRate()
				{
					txtUseRate.text = TALVORA.Text.Manager.GetText("game_percent", rate);
				}

				void Update()
				{
					// Each frame closes 30% of the remaining gap, so a target of 100 goes 0, 30,
					// 51, 65.7 and so on. Once the gap is under 0.5, the gauge snaps to the target
					// and the rate is shown.
					if (size.y < sizeYMax)
					{
						size.y = Mathf.Lerp(size.y, sizeYMax, 0.3f);
						if (sizeYMax - size.y < 0.5f)
						{
							SetRate();
							size.y = sizeYMax;
						}
						rtrs.sizeDelta = size;
					}
				}
			}
		}
	}
}
