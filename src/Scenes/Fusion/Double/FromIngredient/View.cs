/*
 * Drives a Unity screen where the player picks two ingredient devils from a scrolling list and
 * sees a preview of the devil they fuse into. The left and right slots are held in uniqA and
 * uniqB, where 0 means empty. Every tap goes through OnIngredientClicked, which redraws the slot
 * icons, then re-checks each list icon through SelectableCheck and BtnSelectableCheck. Once both
 * slots are filled, that check looks up the matching pair and fills the result panel through
 * RefreshResultDevil. Create must build the screen because Setup makes the sub views before
 * anything uses them. The owner learns about taps through the public Action fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;
using TALVORA.Http;
using TALVORA.Common;
using Peltevex.Common;
using Peltevex.Http;
using Peltevex.Utility;

namespace Peltevex.Scenes.Fusion.Double.FromIngredient
{
	public class View : Peltevex.Utility.MVC.View
	{
		/// <summary>
		/// Only OnFusionClick invokes this: both slots filled, a pair found, no fusion limit, and
		/// enough magnetite or the tutorial active.
		/// </summary>
		public System.Action<Peltevex.Game.Fusion.Manager.Pair> onPairSelect; //!<悪魔クリック時

		public System.Action onClickChart;

		public System.Action onClickFilter;
		public System.Action onClickOrder;

		public System.Action<Peltevex.Http.Devil.SCDevil> onLongPressItem;

		public System.Action onClickBack;

		/// <summary>
		/// Receives the description that fusionMng.isLimit writes out when the fusion button is
		/// pressed for a limited result.
		/// </summary>
		public System.Action<string> onFusionLimit;

		[SerializeField] private Animator anim;

		[SerializeField] private UnityEngine.UI.Button chartBtn;
		[SerializeField] private UnityEngine.UI.Button switchBtn;
		[SerializeField] private UnityEngine.UI.Button fusionBtn; //!<合体ボタン

		[SerializeField] private UnityEngine.UI.Text decisionTxt;
		[SerializeField] private TextWithRawImage magNumTxt; //!<磁石必要量

		[SerializeField] private ReuseScroll rscr;
		[SerializeField] private Transform content; //!<部材選択カード一覧
		//結果系
		[SerializeField] private UnityEngine.UI.RawImage iconImg; //!<悪魔アイコン
		[SerializeField] private UnityEngine.Animator resultAnim;
		[SerializeField] private UnityEngine.UI.Text nameTxt; //!<悪魔名
		[SerializeField] private Transform newRoot; //!<NEWアイコン
		[SerializeField] private UnityEngine.UI.Text raceTxt; //!<種族名
		[SerializeField] private Transform gradeRoot; //!<グレード
		[SerializeField] private Transform archeRoot;
		[SerializeField] private List<GameObject> rarityObjList;
														   // 基礎ステータス
		[SerializeField] private UnityEngine.UI.Text hpNumTxt; //!<HP数値
		[SerializeField] private Text resultLv; //!<レベル
		//部材入力
		[SerializeField] private Transform leftNode;
		[SerializeField] private Transform rightNode; //!<部材ノード

		//スキル、ステータス、耐性切替
		[SerializeField] private Transform resultSkillNode;
		[SerializeField] private Transform resultStatusNode;
		[SerializeField] private Transform resultResistNode;
		[SerializeField] private Transform resultHpNode;

		[SerializeField] private Texture texDummy;

		[SerializeField] private Text limitTxt; //!<アイテム合成制限

		[SerializeField] private Transform filterRoot; //!<フィルタルート

		[SerializeField] private GameObject tutTgt;
		[SerializeField] private GameObject tutWipe;

		[SerializeField] Material greyMat;
		[SerializeField] Material normMat;

		//右上のとこのみにゃ
		[SerializeField] Transform expRoot;
		[SerializeField] GameObject goEmpty; //!<一致ゼロ

		private Peltevex.Game.Devil.IconSBtnView iconBtnLeft;
		private Peltevex.Game.Devil.IconSBtnView iconBtnRight;

		/// <summary>
		/// Set by BtnSelectableCheck only when both slots are filled. Its uniqA and uniqB fields
		/// are then overwritten with the current selection. Reset sets it back to null.
		/// </summary>
		private Peltevex.Game.Fusion.Manager.Pair fusion_pair = null;

		/// <summary>
		/// Setup calls SwitchDisp once, which flips this to false, so the screen opens on the
		/// status, resist and HP page rather than the skill page.
		/// </summary>
		private bool dispSwitch = true;
		public System.Action<Http.DevilSkill.SCSkill, bool> onClickSkill;

		private void OnClickSkill(Http.DevilSkill.SCSkill skill, bool is_awk)
		{
			onClickSkill(skill, is_awk);
		}

		public void ChangeSort(string sortName, bool filter)
		{
			viewFilter.ChangeSort(sortName);
			viewFilter.EnableFilter(filter);
		}

		/// <summary>
		/// Unique ids of the devils in the left (A) and right (B) slots, with 0 for an empty slot.
		/// OnIngredientClicked never lets one devil fill both slots.
		/// </summary>
		private long uniqA, uniqB;
		private Game.Devil.StatusView statusView;
		private Game.Devil.SimpleSkillView skillView;
		private Game.Devil.ResistView resistView;
		private Game.SortFilter.Button viewFilter;
		private Common.UI.InfoView infoView;
		private Common.UI.ButtonBack btnBack;

		private Game.PlayerInfo.ResourceView resView;
		private Game.Fusion.Manager fusionMng;

		/// <summary>
		/// Only the icons currently instantiated under content are returned, so devils on lines
		/// scrolled out of the reuse scroll are missing.
		/// </summary>
		public Game.Devil.IconSBtnView[] DevilIcons { get { return GetDevilIcons(); } }

		public static View Create(Http.Devil.SCDevil[] devils, string sortName, bool filter, Game.Fusion.Manager fmng)
		{
			var view = Sys.UI.Manager.Create<View>(
				"Prefabs/Fusion/Double/FromIngredient/from_ingredient_ui",
				null, "from_ingredient");
			view.Setup(devils, sortName, filter, fmng);
			return view;
		}

		/// <summary>
		/// Order matters here. The skill, status and resist views must exist before SwitchDisp
		/// restarts them and before RefreshDevils clears them through RefreshResultDevil.
		/// </summary>
		private void Setup(Http.Devil.SCDevil[] devils, string sortName, bool filter, Game.Fusion.Manager fmng)
		{
			fusionMng = fmng;

			skillView = Game.Devil.SimpleSkillView.Create(resultSkillNode);
			skillView.onClickSkill = OnClickSkill;

			statusView = Game.Devil.StatusView.Create(resultStatusNode);

			resistView = Game.Devil.ResistView.Create(null, resultResistNode);

			Sys.UI.Manager.Create("Prefabs/Common/UI/icon_new", newRoot);

			// The fusion button starts grey and only turns normal once RefreshResultDevil finds a
			// fusable, affordable result.
			fusionBtn.image.material = greyMat;
			fusionBtn.onClick.AddListener(OnFusionClick);

			switchBtn.onClick.AddListener(() => SwitchDisp());

			SwitchDisp();

			viewFilter = Game.SortFilter.Button.Create(filterRoot, sortName, true);
			viewFilter.onClickFilter = OnClickFilter;

			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max",
				Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
			chartBtn.onClick.AddListener(() =>
			{
				if (onClickChart != null)
					onClickChart();
			});

			// Both slots are cleared before the first RefreshDevils, so no stock devils are put in
			// front of the list.
			uniqA = uniqB = 0;

			RefreshDevils(devils);

			ChangeSort(sortName, filter);
			anim.SetTrigger("entry");

			resView = Game.PlayerInfo.ResourceView.CreateSingle(Game.PlayerInfo.ResourceType.Mag, this.transform, TALVORA.uGUI.Layer.Overlay);

			// Experience within the current level. For example, exp 1500 with clv_exp 1000 and
			// nlv_exp 2000 gives 500 out of 1000.
			var lv = fmng.User.lv;
			var exp = fmng.User.exp - fmng.User.clv_exp;
			var next = fmng.User.nlv_exp - fmng.User.clv_exp;
			Game.PlayerInfo.ExpView.Create(lv, expRoot, exp, next);
		}

		/// <summary>
		/// Hides the info banner while another screen is in front. Restart and RestartForBack show
		/// it again.
		/// </summary>
		public void End()
		{
			if(infoView)
				infoView.gameObject.SetActive(false);
		}

		/// <summary>
		/// Resets both slots one after the other. Clearing the right slot fires the result "out"
		/// animation, and RefreshResultDevil(0) empties the preview. The list icons are not
		/// re-checked here.
		/// </summary>
		public void Reset()
		{
			fusion_pair = null;

			uniqA = 0L; //アイコンクリック時に上書きしている
			RefreshIngredientDevil(0, 0L);
			uniqB = 0L;
			RefreshIngredientDevil(1, 0L);

			RefreshResultDevil(0);
		}

		private Vector2 content_pos = Vector2.zero;
		/// <summary>
		/// Stores the scroll offset so Restart can put the list back where it was.
		/// </summary>
		public void OnEnd()
		{
			content_pos = content.GetComponent<RectTransform>().anchoredPosition;
		}

		/// <summary>
		/// Rebuilds the list only when the devils it shows differ from the new array. Otherwise it
		/// only re-checks which icons are valid, then restores the saved scroll offset.
		/// </summary>
		public void Restart(Http.Devil.SCDevil[] devils)
		{
			if (needRefresh(devils))
				RefreshDevils(devils);
			else
				SelectableCheck();

			content.GetComponent<RectTransform>().anchoredPosition = content_pos;

			if (iconBtnLeft != null)
				iconBtnLeft.Restart();
			if (iconBtnRight != null)
				iconBtnRight.Restart();

			viewFilter.SetNum(TALVORA.Text.Manager.GetText("game_num_slash_max",
				Peltevex.Game.DevilList.Model.DevilNum, Peltevex.Game.DevilList.Model.DevilMax));
			viewFilter.OnEntry();

			if (infoView)
				infoView.gameObject.SetActive(true);
			if (resView != null)
				resView.OnEntry();
		}

		public void RestartForBack()
		{
			if (infoView)
				infoView.gameObject.SetActive(true);
		}

		/// <summary>
		/// Toggles between the skill page and the status, resist and HP page. The HP node appears
		/// only when both slots are filled.
		/// </summary>
		public void SwitchDisp()
		{
			dispSwitch = !dispSwitch;

			if (dispSwitch)
			{
				resultSkillNode.gameObject.SetActive(true);
				resultStatusNode.gameObject.SetActive(false);
				resultResistNode.gameObject.SetActive(false);
				resultHpNode.gameObject.SetActive(false);

				skillView.RestartAnim();
			}
			else
			{
				resultSkillNode.gameObject.SetActive(false);
				resultStatusNode.gameObject.SetActive(true);
				resultResistNode.gameObject.SetActive(true);
				resultHpNode.gameObject.SetActive(uniqA != 0L && uniqB != 0L);

				statusView.Restart();
				resistView.Restart();
			}
		}

		/// <summary>
		/// Compares the devils on the instantiated icons with the new array, in order, by uniq. For
		/// example, [5,7] against [5,7] gives false, while [7,5] or a different length gives true.
		/// </summary>
		private bool needRefresh(Http.Devil.SCDevil[] devils)
		{
			var va = content.GetComponentsInChildren<Game.Devil.IconSBtnView>().Select(T => T.Devil).ToArray();
			if (va.Length != devils.Length)
				return true;
			//uniqしか残しちゃだめ
			if(va.Select(T => T.uniq).SequenceEqual(devils.Select(T => T.uniq)))
				return false;
			return true;
		}

		/// <summary>
		/// The number of lines is the ceiling of devils over LineView.NUM. If NUM were 4, 10 devils
		/// would give (10+3)/4 = 3 lines, and 0 devils would give 0 lines.
		/// </summary>
		private void CreateLines(Http.Devil.SCDevil[] devils)
		{
			rscr.Clear();
			var viewType = Game.Devil.IconSBtnView.ViewType.Grade;
			var lines = (devils.Length + LineView.NUM - 1) / LineView.NUM;
			// The same callback serves start and update, so a recycled line binds again to the
			// devils starting at idx*NUM and re-applies the validity marks.
			rscr.onStartItem = rscr.onUpdateItem = (int idx, GameObject go) =>
			{
				var line = go.GetComponent<LineView>();
				line.Setup(devils, idx * LineView.NUM, viewType);
				line.onClick = OnIngredientClicked;
				line.onLongPress = OnLongPressItem;
				UpdateDevilIcons(line.Icons);
			};
			rscr.Setup(lines, 0);
			ScreenInfoUpdate();
		}
		//部材選択欄にリスト更新
		public void RefreshDevils(Http.Devil.SCDevil[] devils)
		{
			var tmp = new List<Http.Devil.SCDevil>();
			// A selected devil missing from the incoming list is fetched from stock and put first,
			// A before B. This keeps it visible and able to be deselected.
			if (uniqA != 0L && !Array.Exists(devils, T => T.uniq == uniqA))
				tmp.Add(fusionMng.GetStockDevilUniq(uniqA));
			if (uniqB != 0L && !Array.Exists(devils, T => T.uniq == uniqB))
				tmp.Add(fusionMng.GetStockDevilUniq(uniqB));
			tmp.AddRange(devils);
			devils = tmp.ToArray();

			// With a slot still empty the preview is cleared. Otherwise the result animation
			// replays and the page currently shown restarts.
			if (uniqA == 0L || uniqB == 0L)
			{
				RefreshResultDevil(0);
			}
			else
			{
				resultAnim.SetTrigger("entry");

				if (dispSwitch)
					skillView.Restart();
				else
				{
					statusView.Restart();
					resistView.Restart();
				}
			}

			// Shows the "no match" object when the combined list has no entries.
			goEmpty.SetActive((devils == null) || !(devils.Length > 0));

			CreateLines(devils);
		}

		private void OnLongPressItem(Http.Devil.SCDevil devil)
		{
			if (onLongPressItem != null)
				onLongPressItem(devil);
		}
		//部材選択欄にてクリック時
		private void OnIngredientClicked(Http.Devil.SCDevil devil, Game.Devil.IconSBtnView btn)
		{
			//選んでいる時にクリックしていたら選択解除
			if(devil.uniq == uniqA)
			{
				uniqA = 0;
				RefreshIngredientDevil(0, 0L);

				if (btn != null)
				{
					btn.SetMaterial (false, 1);

					if (fusionMng.isArcheBasic(btn.Devil.uniq))
						btn.EnableValueIcon();

					if (fusionMng.isGateDungeon(btn.Devil.uniq))
						btn.SetDungeon();
					else if (fusionMng.isDefence(btn.Devil.uniq))
						btn.SetDefence();
					else if (fusionMng.isHelper(btn.Devil.uniq))
						btn.SetHelper();
					else if (fusionMng.isInParty(btn.Devil.uniq))
						btn.SetParty(false, false);
				}
			}
			else if(devil.uniq == uniqB)
			{
				uniqB = 0;
				RefreshIngredientDevil(1, 0L);

				if (btn != null)
				{
					btn.SetMaterial (false, 1);

					if (fusionMng.isArcheBasic(btn.Devil.uniq))
						btn.EnableValueIcon();

					if (fusionMng.isGateDungeon(btn.Devil.uniq))
						btn.SetDungeon();
					else if (fusionMng.isDefence(btn.Devil.uniq))
						btn.SetDefence();
					else if (fusionMng.isHelper(btn.Devil.uniq))
						btn.SetHelper();
					else if (fusionMng.isInParty(btn.Devil.uniq))
						btn.SetParty(false, false);
				}
			}
			else if(uniqA == 0L)
			{
				uniqA = devil.uniq;
				RefreshIngredientDevil(0, devil.uniq);

				if (btn != null)
					btn.SetMaterial(true, 1);
			}
			else if(uniqB == 0L)
			{
				uniqB = devil.uniq;
				RefreshIngredientDevil(1, devil.uniq);

				if (btn != null)
					btn.SetMaterial(true, 2);
			}

			SelectableCheck();
			ScreenInfoUpdate();
		}

		/// <summary>
		/// Chooses the banner text by whether both slots are filled. It creates the info view and
		/// the back button on first use. Later calls move the back button last so it draws above
		/// anything added since.
		/// </summary>
		public void ScreenInfoUpdate()
		{
			string msg = "fusion_double_from_ingredient_msg";
			if (uniqA != 0L && uniqB != 0L)
				msg = "fusion_double_from_ingredient_result_msg";

			if(infoView != null)
			{
				infoView.UpdateText(TALVORA.Text.Manager.GetText(msg));
			}
			else
				infoView = Peltevex.Common.UI.InfoView.Create(
					TALVORA.Text.Manager.GetText(msg),
					"from_ingredient");

			if(btnBack != null)
			{
				btnBack.transform.SetAsLastSibling();
				btnBack.onClick = OnClickBack;
			}
			else
			{
				btnBack = Peltevex.Common.UI.ButtonBack.Create(transform);
				btnBack.onClick = OnClickBack;
			}
		}

		/// <summary>
		/// Returns true when the devil can be picked; dele receives the message
		/// shown when a greyed icon is tapped, or stays null.
		/// </summary>
		private bool IsValidDevil(Http.Devil.SCDevil devil, Http.Devil.SCDevil ops, out System.Action<Http.Devil.SCDevil> dele)
		{
			var helper = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_helper"));
			});
			var dungeon = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_dungeon"));
			});
			var ingred = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_ingr_disable"));
			});
			var prenium = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_premium"));
			});
			var notfound = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_notfound"));
			});
			var lockdev = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_lock"));
			});
			var def = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_defence"));
			});

			//対象となるデビルが合成不可なら
			var flag = true;
			dele = null;
			if (fusionMng.isGateDungeon(devil.uniq))
			{
				dele = dungeon;
				flag = false;
			}
			else if (fusionMng.isDefence(devil.uniq))
			{
				dele = def;
				flag = false;
			}
			else if (fusionMng.isHelper(devil.uniq))
			{
				dele = helper;
				flag = false;
			}
			else if (devil.is_lck && devil.uniq != uniqA && devil.uniq != uniqB)
			{
				dele = lockdev;
				flag = false;
			}
			else if (fusionMng.isIngredientDisable(devil.id))
			{
				dele = ingred;
				flag = false;
			}
			//ペアが見つからない
			if (ops != null && devil.uniq != ops.uniq)
			{
				//対象デビルとペアのデビルが見つからないなら
				if (!Array.Exists(fusionMng.AllPair(), T => (T.a == devil.id && T.b == ops.id) || (T.a == ops.id && T.b == devil.id)))
				{
					dele = notfound;
					flag = false;
				}
				//アルケナルール上
				else if(fusionMng.ArcheRuleInvalid(devil.uniq, ops.uniq))
				{
					dele = prenium;
					flag = false;
				}
			}
			
			return flag;
		}

		private Game.Devil.IconSBtnView[] GetDevilIcons() { return content.GetComponentsInChildren<Game.Devil.IconSBtnView>(); }

		/// <summary>
		/// Called for each line as it is bound. Inactive icons, such as padding on a short last
		/// line, are skipped.
		/// </summary>
		private void UpdateDevilIcons(Game.Devil.IconSBtnView[] items)
		{
			if (items == null)
				return;


			//相棒１体一覧での相棒ヘルパーダンジョン扱い無効処理
			var partner_regist_0 = new System.Action<Http.Devil.SCDevil>(dv =>
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_select_done"));
			});
			foreach (var inst in items)
			{
				if(inst == null) continue;
				//非表示だったら
				if(!inst.gameObject.activeSelf)
					continue;


				//相棒表示
				if (fusionMng.isArcheBasic(inst.Devil.uniq))
					inst.EnableValueIcon();

				if (fusionMng.isGateDungeon(inst.Devil.uniq))
					inst.SetDungeon();
				else if (fusionMng.isDefence(inst.Devil.uniq))
					inst.SetDefence();
				else if (fusionMng.isHelper(inst.Devil.uniq))
					inst.SetHelper();
				else if (fusionMng.isInParty(inst.Devil.uniq))
					inst.SetParty (false, false);

				//選択状態
				if (inst.Devil.uniq == uniqA)
					inst.SetMaterial(true, 1);
				else if (inst.Devil.uniq == uniqB)
					inst.SetMaterial(true, 2);

				//合成可能・不可
				if (uniqA == 0L && uniqB == 0L)
				{
					// With no selection, each icon is checked alone. With one slot filled, each
					// icon is checked against that devil. With both filled, only the two chosen
					// devils stay valid.
					inst.SetValid(IsValidDevil(inst.Devil, null, out inst.onInvalid));
				}
				else if (uniqA != 0L && uniqB == 0L)
				{
					inst.SetValid(IsValidDevil(inst.Devil, fusionMng.GetStockDevilUniq(uniqA), out inst.onInvalid));
				}
				else if (uniqA == 0L && uniqB != 0L)
				{
					inst.SetValid(IsValidDevil(inst.Devil, fusionMng.GetStockDevilUniq(uniqB), out inst.onInvalid));
				}
				else if (uniqA != 0L && uniqB != 0L)
				{
					if (inst.Devil.uniq == uniqA || inst.Devil.uniq == uniqB)
					{
						inst.SetValid(true);
						inst.onInvalid = null;
					}
					else
					{
						inst.SetValid(false);
						inst.onInvalid = partner_regist_0;
					}
				}
			}
		}

		/// <summary>
		/// Searches only the lines on screen. A devil whose icon is not instantiated is left
		/// unchanged until its line is bound again.
		/// </summary>
		public void UpdateDevil(Http.Devil.SCDevil devil)
		{
			if (devil == null)
				return;

			Game.Devil.IconSBtnView btn = null;
			foreach (RectTransform t in rscr.ItemList)
			{
				var icons = t.GetComponentsInChildren<Game.Devil.IconSBtnView>();
				btn = Array.Find(icons, T => T.Devil.uniq == devil.uniq);
				if (btn != null)
					break;
			}
			if (btn != null)
			{
				btn.SetNew(devil.is_new);
				btn.DispLock(devil.is_lck);
				BtnSelectableCheck(btn);
			}
		}

		/// <summary>
		/// Repeats the marking of UpdateDevilIcons for one button and also refreshes the result
		/// panel. Because of this, SelectableCheck recomputes the preview once per icon.
		/// </summary>
		private void BtnSelectableCheck(Game.Devil.IconSBtnView btn)
		{
			if (fusionMng.isArcheBasic(btn.Devil.uniq))
				btn.EnableValueIcon();

			if (fusionMng.isGateDungeon(btn.Devil.uniq))
				btn.SetDungeon();
			else if (fusionMng.isDefence(btn.Devil.uniq))
				btn.SetDefence();
			else if (fusionMng.isHelper(btn.Devil.uniq))
				btn.SetHelper();
			else if (fusionMng.isInParty(btn.Devil.uniq))
				btn.SetParty (false, false);

			//選択状態
			if (btn.Devil.uniq == uniqA)
				btn.SetMaterial(true, 1);
			else if (btn.Devil.uniq == uniqB)
				btn.SetMaterial(true, 2);

			// Master ids of the slotted devils, or 0 for an empty slot. Pairs are matched on these
			// ids, not on uniq.
			int idA = (uniqA == 0 ? 0 : fusionMng.GetStockDevilUniq(uniqA).id);
			int idB = (uniqB == 0 ? 0 : fusionMng.GetStockDevilUniq(uniqB).id);

			if (uniqA == 0 && uniqB == 0)
			{
				btn.SetValid(IsValidDevil(btn.Devil, null, out btn.onInvalid));
				RefreshResultDevil(0);
			}
			else if (uniqA != 0 && uniqB == 0)
			{
				btn.SetValid(IsValidDevil(btn.Devil, fusionMng.GetStockDevilUniq(uniqA), out btn.onInvalid));
				RefreshResultDevil(0);
			}
			else if (uniqA == 0 && uniqB != 0)
			{
				btn.SetValid(IsValidDevil(btn.Devil, fusionMng.GetStockDevilUniq(uniqB), out btn.onInvalid));
				RefreshResultDevil(0);
			}
			else if (uniqA != 0 && uniqB != 0)
			{
				if (btn.Devil.uniq == uniqA || btn.Devil.uniq == uniqB)
				{
					btn.SetValid(true);
					btn.onInvalid = null;
				}
				else
				{
					btn.SetValid(false);
					System.Action<Http.Devil.SCDevil> partner_regist_0 = (dv =>
					{
						Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_because_select_done"));
					});
					btn.onInvalid = partner_regist_0;
				}

				var pairs = fusionMng.AllPair();
				// The pair lookup ignores order, so (idA, idB) and (idB, idA) match the same
				// entry.
				fusion_pair = Array.Find(pairs, T => (T.a == idA && T.b == idB) || (T.a == idB && T.b == idA));
				RefreshResultDevil(fusion_pair.res, fusionMng.GetArche(uniqA, uniqB));
				fusion_pair.uniqA = uniqA;
				fusion_pair.uniqB = uniqB;
			}
		}

		private void SelectableCheck()
		{
			var btns = GetDevilIcons();

			foreach (var btn in btns)
				BtnSelectableCheck(btn);
		}

		/// <summary>
		/// stexNum is 1 plus the number of filled slots. With only A filled it is 2, which shows
		/// "fusion_double_select_devil_2". Only 3 goes on.
		/// </summary>
		private void OnFusionClick()
		{
			int stexNum = 1;
			if (uniqA != 0L)
				stexNum++;
			if (uniqB != 0L)
				stexNum++;
			if (stexNum <= 2)
			{
				Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_double_select_devil_" + stexNum.ToString()));
				return;
			}

			if (fusion_pair == null)
				return;


			//選ばれた悪魔のレア度に合わせてキャップレベルが変わることがあるため合体ボタンを押した際に判定を行う
			string limit_desc = string.Empty;
			if (fusionMng.isLimit(out limit_desc, fusion_pair.res))
			{
				if (onFusionLimit != null)
					onFusionLimit(limit_desc);
				return;
			}
			else if (uniqA != 0L && uniqB != 0L)
			{
				// Allowed when the magnetite cost of the two slotted devils is at most the
				// magnetite owned, or during the tutorial.
				var flag =
					fusionMng.getMagnetite(fusionMng.GetStockDevilUniq(uniqA), fusionMng.GetStockDevilUniq(uniqB)) <= fusionMng.getMagnetiteOwn()
					|| fusionMng.isTutorial();

				if (flag)
				{
					if (onPairSelect != null)
						onPairSelect(fusion_pair);
				}
				else
					Common.UI.FlyText.View.Add(TALVORA.Text.Manager.GetText("fusion_not_enough_mag"));
			}
			else
				return;
		}
		//部材欄にて更新
		private void RefreshIngredientDevil(int side, long uniq)
		{
			var node = (side == 0) ? leftNode : rightNode;

			Game.Devil.IconSBtnView icon;

			//add icon mode
			if (uniq != 0L)
			{
				var viewType = Game.Devil.IconSBtnView.ViewType.Grade;

				var devil = fusionMng.GetStockDevilUniq(uniq);
				icon = Game.Devil.IconSBtnView.Create(devil, null, viewType, false, node);
				icon.onLongPress = OnLongPressItem;
				// Tapping the slot icon goes through OnIngredientClicked, which clears the slot.
				// It is passed the matching list icon so that icon's marks can be restored, or
				// null if that icon is not on screen.
				icon.onClick = dv =>
				{
					var btns = GetDevilIcons();
					var found = Array.Find(btns, T => T.Devil.uniq == uniq);
					OnIngredientClicked(dv, found);
				};

				if (fusionMng.isInParty(uniq))
					icon.SetParty(false, false);


				if (fusionMng.isArcheBasic(uniq))
				{
					icon.EnableValueIcon();
				}

				if (side != 0)
					resultAnim.SetTrigger("entry");
			}
			//destroy mode
			else
			{
				// Destroy takes effect at the end of the frame, so childCount stays stable while
				// this loop runs by index.
				for (int i = 0; i < node.childCount; i++)
				{
					var inst = node.GetChild(i);
					UnityEngine.Object.Destroy(inst.gameObject);
				}

				icon = null;

				if (side != 0)
					resultAnim.SetTrigger("out");
			}

			if (side == 0)
			{
				iconBtnLeft = icon;
			}
			else
			{
				iconBtnRight = icon;
			}
		}

		/// <summary>
		/// res 0 clears the whole preview and greys the button. A nonzero res is a master id,
		/// looked up to fill the preview. arche is given to the copied devil, which only the skill
		/// view uses.
		/// </summary>
		private void RefreshResultDevil(int res, int arche = 0)
		{
			Utility.ObjectUtil.destroyChildren(gradeRoot);
			Utility.ObjectUtil.destroyChildren(archeRoot);
			if(res == 0)
			{
				skillView.Setup(null, true);
				statusView.Reset();
				resistView.Refresh(null);

				for (int i = 0; i < rarityObjList.Count; i++)
					rarityObjList[i].SetActive(false);
				nameTxt.text = "";
				hpNumTxt.text = "";
				raceTxt.text = "";
				resultLv.text = "";
				iconImg.texture = texDummy;
				decisionTxt.text = "";
				magNumTxt.text = "";
				fusionBtn.image.material = greyMat;

				newRoot.gameObject.SetActive(false);

				limitTxt.gameObject.SetActive(false);
				limitTxt.text = "";

				resultHpNode.gameObject.SetActive(false);

				return;
			}
			resultHpNode.gameObject.SetActive(!dispSwitch);
				var dv = Common.Context.FindDevil(res);

				// A copy with the given arche is passed to the skill view, while the status and
				// resist views take the master record.
				var cutDevil = new Http.Devil.SCDevil();
				cutDevil.createFrom(dv);

				cutDevil.arc = arche;
				resultSkillNode.gameObject.SetActive(dispSwitch);
				skillView.Setup(cutDevil, !dispSwitch);
				statusView.Refresh(dv);
				resistView.Refresh(dv);

				// Shows the first dv.rarity stars. For example, rarity 3 with five objects turns
				// on indices 0 to 2.
				for (int i = 0; i < rarityObjList.Count; i++)
					rarityObjList[i].SetActive(i < dv.rarity);

			iconImg.texture = texDummy;
			Common.UI.ImageLoader.Request(iconImg, Common.Static.GetImageFilePath(Common.Static.Icon.DevilMedium, dv.img));

			newRoot.gameObject.SetActive(fusionMng.isNewDevil(res));

			nameTxt.text = dv.name;

			raceTxt.text = Common.Context.FindDevilRaceName(dv.race);

			Game.Devil.GradeView.Create(gradeRoot, dv.grade);

			Game.Devil.ArcheView.Create(arche, archeRoot, Game.Devil.ArcheView.Size.L);

			hpNumTxt.text = dv.hp_max.ToString();

			//結果予想レベルのキャップ計算は上限超える場合下限取る
			var ingrlevelup = new long[] { uniqA, uniqB };
			//予想合成レベルを超過経験値付きで計算
			var rae = fusionMng.GetResultExp(ingrlevelup);
			//同レア度でMAXまで育てた時の完全経験値を取る
			var fra = Common.Context.GetExpFloor(Common.Context.GetDevilMaxLevel(dv.rarity));

			//完全経験値超過していないなら通常計算したもの
			if (rae <= fra)
			{
			}
			//完全経験値を超過しているなら同レア度でMAXが適応されたので
			else
			{
				rae = fra;
			}
			// The predicted exp is capped at the floor exp of the rarity's maximum level. For
			// example, a prediction of 12000 with a cap of 9000 shows the maximum level.
			var lv = Common.Context.GetLevel(rae);
			resultLv.text = lv.ToString();

			decisionTxt.text = TALVORA.Text.Manager.GetText("fusion_fusion_decision_btn");


			var devA = fusionMng.GetStockDevilUniq(uniqA);
			var devB = fusionMng.GetStockDevilUniq(uniqB);

			var flag = true;
			string limit_txt = null;

			//合体制限(デビルが合体不可能)
			if (fusionMng.isLimit(out limit_txt, dv.id))
				flag = false;
			if (flag)
			{
				if (!fusionMng.isTutorial())
					magNumTxt.SetText("fusion_icon_magnetite", fusionMng.getMagnetite(devA, devB).ToString());
				else
					magNumTxt.SetText("fusion_icon_magnetite", "0");

				limitTxt.gameObject.SetActive(false);
				limitTxt.text = "";
			}
			else if (fusionMng.IsLevelCapLimit(dv.id))
			{
				limitTxt.gameObject.SetActive(true);
				limitTxt.text = TALVORA.Text.Manager.GetText("fusion_because_limit_facility_level_short");

				decisionTxt.text = "";
				magNumTxt.text = "";
			}
			//デビルレベル制限の条件にて
			else if (fusionMng.IsLevelLimit(dv.id))
			{
				limitTxt.gameObject.SetActive(true);
				//デビル最大レベルに達していない為、合体できません
				var devl = Common.Context.FindDevil(dv.id);
				limitTxt.text =
					TALVORA.Text.Manager.GetText("fusion_because_limit_level_short", devl.fusion_limit_level.ToString());

				decisionTxt.text = "";
				magNumTxt.text = "";
			}
			//ダンジョン最終フロアクリアしていない為、合体できない
			else if (fusionMng.IsDungeonLimit(dv.id))
			{
				limitTxt.gameObject.SetActive(true);
				var devl = Common.Context.FindDevil(dv.id);
				limitTxt.text =
					TALVORA.Text.Manager.GetText("fusion_because_limit_dungeon_short", devl.fusion_limit_str);
				decisionTxt.text = "";
				magNumTxt.text = "";
			}

			// Even without a limit, too little magnetite greys out the icon and the button. The
			// tutorial always forces them to normal.
			if (fusionMng.getMagnetiteOwn() < fusionMng.getMagnetite(fusionMng.GetStockDevilUniq(uniqA), fusionMng.GetStockDevilUniq(uniqB)))
				flag = false;

			if (fusionMng.isTutorial())
				flag = true;

			if (flag)
			{
				iconImg.material = normMat;
				fusionBtn.image.material = normMat;
			}
			else
			{
				iconImg.material = greyMat;
				fusionBtn.image.material = greyMat;
			}
		}

		private void OnClickFilter()
		{
			if (onClickFilter != null)
				onClickFilter();
		}

		private void OnClickOrder()
		{
			if (onClickOrder != null)
				onClickOrder();
		}

		private void OnClickBack()
		{
			if (onClickBack != null)
				onClickBack();
		}

		public enum DramaType
		{
			Normal,
			Tutorial
		}

		/// <summary>
		/// Sends the drama event to the handler for its type. Normal drama start and end do
		/// nothing.
		/// </summary>
		public void OnDramaStart(int idx, DramaType type)
		{
			switch(type)
			{
				case DramaType.Normal:
					OnNormaDramaStart(idx);
					break;
				case DramaType.Tutorial:
					OnTutorialDramaStart(idx);
					break;
				default:
					break;
			}
		}

		public void OnDramaEnd(int idx, DramaType type)
		{
			switch(type)
			{
				case DramaType.Normal:
					OnNormaDramaEnd(idx);
					break;
				case DramaType.Tutorial:
					OnTutorialDramaEnd(idx);
					break;
				default:
					break;
			}
		}

		public void OnNormaDramaStart(int idx)
		{
		}

		public void OnNormaDramaEnd(int idx)
		{
		}

		/// <summary>
		/// At step 0, every object holding one of these tags is untagged first, so each tag ends up
		/// on exactly one object. The first two list icons must be instantiated for devObjs[0] and
		/// devObjs[1].
		/// </summary>
		public void OnTutorialDramaStart(int idx)
		{
			var devObjs = GetDevilIcons();

			switch(idx)
			{
				case 0:
					var tags = new string[]
					{
						"tutorial_tgt_node_0", "tutorial_tgt_node_1",
						"tutorial_tgt_node_2",
						"tutorial_tgt_wipe_0",
						"tutorial_tgt_node_3",
					};
					foreach (var tag in tags)
					{
						var ary = GameObject.FindGameObjectsWithTag(tag);
						foreach (var o in ary)
							o.tag = "Untagged";
					}
					devObjs[0].tag = "tutorial_tgt_node_0";
					devObjs[1].tag = "tutorial_tgt_node_1";
					tutTgt.tag = "tutorial_tgt_node_2";
					tutWipe.tag = "tutorial_tgt_wipe_0";
					fusionBtn.tag = "tutorial_tgt_node_3";

					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Acts out the tapped target. The tag is removed, then the icon's onClick delegate runs,
		/// or the drama ends before the fusion button's listeners run. tutorial_tgt_node_2 has no
		/// case, so tapping it does nothing.
		/// </summary>
		public void InvokeDramaTap(int idx, string tag)
		{
			var devObjs = GetDevilIcons();

			switch(tag)
			{
				case "tutorial_tgt_node_0":
					devObjs[0].tag = "Untagged";
					devObjs[0].onClick(devObjs[0].Devil);
					break;
				case "tutorial_tgt_node_1":
					devObjs[1].tag = "Untagged";
					devObjs[1].onClick(devObjs[1].Devil);
					break;
				case "tutorial_tgt_node_3":
					fusionBtn.tag = "Untagged";
					Game.Drama.ViewOnDrama.End();
					fusionBtn.onClick.Invoke();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// No tutorial step needs any work when its drama ends.
		/// </summary>
		public void OnTutorialDramaEnd(int idx)
		{
			switch(idx)
			{
				case 0:

					break;
				default:
					break;
			}
		}
	}
}
