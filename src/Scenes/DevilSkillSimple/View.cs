/*
 * Builds the popup describing one devil skill. Create loads the prefab into the overlay layer,
 * fills it from the skill definition found by id, and plays the open sound. Setup branches on
 * passive or active data to set the icon, attribute, MP cost, target, use limit, current and next
 * level effects, and a scrollable per-level list. Close only plays the close sound and starts the
 * "out" animation. onClosed is raised later from the animation event receiver, which is how
 * Control learns the popup is done.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TALVORA.uGUI;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilSkillSimple
		{
			public class View : Utility.MVC.View
			{
				/// <summary>
				/// Raised from the animation receiver's callback, not from Close, so listeners hear
				/// about the close after the exit animation.
				/// </summary>
				public Action onClosed = null;

				[SerializeField]
				private Common.UI.Wall wall = null;

				[SerializeField]
				private Text txtAttr = null;

				/// <summary>
				/// パッシブスキル用オブジェクト
				/// </summary>
				[SerializeField]
				private GameObject txt_passive = null;

				[SerializeField]
				private Text txtName = null;

				[SerializeField]
				private TextHyphenation txtDesc = null;

				[SerializeField]
				private GameObject goConsumeMp = null;

				[SerializeField]
				private Text txtConsumeMp = null;

				[SerializeField]
				private RawImage rimgSkillIcon = null;

				[SerializeField]
				private Image imgTargetIcon = null;

				[SerializeField]
				private Animator animator = null;

				[SerializeField]
				private Common.Animation.EventReceiver receiver = null;

				[SerializeField]
				private Text txtNowLevel = null;
				[SerializeField]
				private Text txtMaxLevel = null;
				[SerializeField]
				private TextWithRawImage txt_pt = null;

				[SerializeField]
				private Sprite spr_target_single = null;
				[SerializeField]
				private Sprite spr_target_random = null;
				[SerializeField]
				private Sprite spr_target_all = null;

				[SerializeField]
				private Text txtTarget = null;
				[SerializeField]
				private Text[] txtSkillLevelEffect = null;
				[SerializeField]
				private Text[] txtSkillNextLevelEffect = null;

				[SerializeField]
				private GameObject goLevelRoot = null;

				[SerializeField]
				private GameObject goLimit = null;

				[SerializeField]
				private Text txtLimit = null;

				[SerializeField]
				private GameObject gobNextSkillRoot_ = null;

				[SerializeField]
				private GameObject gobBaseButtomRoot_ = null;

				[SerializeField]
				private Button btnSkilLv_ = null;

				[SerializeField]
				private ReuseScroll reuseScroll_ = null;

				[SerializeField]
				private GameObject goMP_less;

				[SerializeField]
				private Text txt_mp_less;

				/// <summary>
				/// 表示魔法レベル
				/// </summary>
				private Http.DevilSkill.SCSkillLevel[] sklLevels_ = null;

				/// <summary>
				/// パッシブスキルの表示魔法レベル
				/// </summary>
				private Http.DevilSkill.SCSkillLevelPassive[] sklPsvLevels_ = null;
				/// <summary>
				/// Description lines per level, read with the same row index as whichever of
				/// sklLevels_ or sklPsvLevels_ this Setup filled.
				/// </summary>
				private List<string>[] sklLevelDesc_ = null;

				/// <summary>
				/// Kept as a field because the scroll callbacks compare each row's level against it
				/// after Setup has returned.
				/// </summary>
				private int level_;
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				//--------------------------------------------------------------
				public static View Create(Http.DevilSkill.SCSkill skill, bool is_awk)
				{
					// Uses the "devil_skill_simple" group, which Scene clears when it is
					// destroyed.
					View view = Sys.UI.Manager.Create<View>(
						"Prefabs/DevilSkillSimple/devil_skill_simple",
						null,
						"devil_skill_simple",
						null,
						TALVORA.uGUI.Layer.Overlay,
						true
					);
					view.Setup(skill, is_awk);

					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_OPEN);

					return view;
				}

				/// <summary>
				/// Starts the exit animation only; onClosed follows when the animation receiver
				/// fires.
				/// </summary>
				public void Close()
				{
					OnClose();
				}

				private void Setup(Http.DevilSkill.SCSkill skill, bool is_awk)
				{
					// 悪魔スキル情報
					var sbd = Common.Context.FindDevilSkill(skill.id);
					// For an id with no definition, Setup stops here, so the wall click, the
					// receiver callback and the entry trigger below are never set.
					if (sbd == null)
					{
						return;
					}

					txtName.text = sbd.name;
					txtDesc.Text = sbd.desc;

					// If the definition has passive data, it takes the passive layout even when
					// active data also exists; the active part then only decides whether the icon
					// shows.
					if (sbd.passive != null)
					{
						// パッシブスキルの時はパッシブ
						txt_passive.SetActive(true);

						// 消費MP非表示
						goConsumeMp.SetActive(false);

						if (sbd.active != null)
						{
							// The icon is hidden when the active attr is 0, though the image is
							// still requested below.
							rimgSkillIcon.gameObject.SetActive(sbd.active.attr != 0);
						}

						var img = Common.Static.GetImageFilePath(
							Common.Static.Icon.Skill,
							sbd.img
						);
						Common.UI.ImageLoader.Request(rimgSkillIcon, img);
					}
					else
					{
						txtAttr.gameObject.SetActive(true);
						txtAttr.text = sbd.active != null ? Common.Context.FindSkillAttr(sbd.active.attr) : string.Empty;

						// 消費MP表示
						goConsumeMp.SetActive(true);

						// The cost comes from GetCalcCost for this skill instance, or is 0 when
						// there is no active data.
						int mp = sbd.active != null ? sbd.active.GetCalcCost(skill) : 0;
						if (sbd.active != null)
						{
							if (goMP_less != null)
							{
								// 「追撃はMP-??」表示
								goMP_less.SetActive(is_awk);

								// When awakened, the shown cost drops by one but never below 1. A
								// cost of 5 shows 4 and a cost of 1 stays 1. This only happens
								// when goMP_less is assigned.
								if (is_awk == true)
								{
									int val = 1;
									txt_mp_less.text = TALVORA.Text.Manager.GetText("skill_less_mp_num", val);
									if (mp > 1)
									{
										mp--;
									}
								}
							}

							rimgSkillIcon.gameObject.SetActive(sbd.active.attr != 0);

							var imgs = Common.Static.GetImageFilePath(
								Common.Static.Icon.Skill,
								sbd.img
							);
							Common.UI.ImageLoader.Request(rimgSkillIcon, imgs);
						}
						else
						{
							rimgSkillIcon.gameObject.SetActive(false);
						}

						txtConsumeMp.text = mp.ToString();
					}

					// Tapping the wall behind the popup closes it the same way the back key does.
					wall.onClick = OnClose;

					// The event id is ignored, so any event the receiver passes raises onClosed.
					receiver.onEvent = (id) =>
					{
						if (onClosed != null)
						{
							onClosed();
						}
					};

					txtNowLevel.text = skill.lv.ToString();
					txtMaxLevel.text = TALVORA.Text.Manager.GetText("devil_skill_level_max", sbd.max_level);

					var txtPt = TALVORA.Text.Manager.GetText("devil_skill_learn_pt_none");
					// A cap_pt of 0 or less shows the "none" text in place of a number.
					if (sbd.cap_pt > 0)
					{
						txtPt = sbd.cap_pt.ToString();
					}

					TextManager.SetTextRaw(txt_pt, TALVORA.Text.Manager.GetText("devil_skill_learn_pt", txtPt));

					// Local helper shared by the active and passive branches. It takes whether
					// level data exists plus the description lists for the current and next level.
					Action<bool, List<string>, List<string>> SetupLevelTextView = (_isExistLevel, _sklLevelDesc, _nextSklLevelDesc) =>
					{
						// スキルレベルテキスト表示
						goLevelRoot.SetActive(true);

						// スキルレベルデータが存在する場合
						if (_isExistLevel == true)
						{
							// At level 1, or when the skill's max level is 1, the current-effect
							// area shows the not-applicable text. For example, lv 3 of max 5 shows
							// the list, while lv 1 of max 5 does not.
							if (skill.lv != 1 && sbd.max_level != 1)
							{
								SetLevelEffectText(_sklLevelDesc);
							}
							else
							{
								// 効果追加は次のスキルLvを見ろ
								SetLevelEffectText(TALVORA.Text.Manager.GetText("devil_skill_level_effect_not"));
							}

							// 次のスキルレベルが存在する場合
							if (skill.lv < sbd.max_level)
							{
								// 次レベルアップでの効果テキスト表記
								SetNextLevelEffectText(_nextSklLevelDesc);
							}
							else
							{
								// At or above max level there is no next level, so the next-effect
								// area shows the not-applicable text.
								SetNextLevelEffectText(TALVORA.Text.Manager.GetText("devil_skill_level_effect_not"));
							}
						}
						else
						{
							SetLevelEffectText(TALVORA.Text.Manager.GetText("devil_skill_level_effect_not"));
							SetNextLevelEffectText(TALVORA.Text.Manager.GetText("devil_skill_level_effect_not"));
						}
					};

					if (sbd.active != null)
					{
						// 対象の場合はタゲ情報
						switch (sbd.active.type)
						{
							// Only these active type codes show target info; other types leave the
							// target icon untouched.
							case 1:
							case 2:
							case 5:
							case 6:
								{
									SetupTarget(sbd.active.target);
									break;
								}
							default:
								break;
						}

						// GetLvUpDesc receives lv - 1 for the current effects and lv for the next,
						// so at lv 3 it is passed 2 and 3.
						SetupLevelTextView(sbd.active.skl_levels != null, sbd.active.GetLvUpDesc(skill.lv - 1), sbd.active.GetLvUpDesc(skill.lv));

						// 使用限回数が存在するか
						if (sbd.active.use_limit_count > 0)
						{
							// A positive use limit shows its count; zero or less hides the limit
							// area.
							goLimit.SetActive(true);
							txtLimit.text = sbd.active.use_limit_count.ToString();
						}
						else
						{
							goLimit.SetActive(false);
						}
					}//パッシブスキル
					else if (sbd.passive != null)
					{
						SetupLevelTextView(sbd.passive.skl_levels != null, sbd.passive.GetLvUpDesc(skill.lv - 1), sbd.passive.GetLvUpDesc(skill.lv));

						goLimit.SetActive(false);
					}
					else
					{
						// With neither active nor passive data, the level and limit areas are both
						// hidden.
						goLevelRoot.SetActive(false);
						goLimit.SetActive(false);
					}

					// The level list prefers active level data; passive levels are used only when
					// active has none, so a given Setup fills just one of sklLevels_ and
					// sklPsvLevels_.
					if ((sbd.active != null) && (sbd.active.skl_levels != null) && sbd.active.skl_levels.Length > 0)
					{
						sklLevels_ = sbd.active.skl_levels;
						sklLevelDesc_ = sbd.active.GetLvDesc();
						level_ = skill.lv;

						// レベル表記ボタン
						btnSkilLv_.gameObject.SetActive(true);

						// レベルアップ欄
						gobNextSkillRoot_.SetActive(true);

						gobBaseButtomRoot_.SetActive(true);

						// Removing the listeners first keeps exactly one handler on the button.
						btnSkilLv_.onClick.RemoveAllListeners();
						btnSkilLv_.onClick.AddListener(() =>
						{
							animator.SetTrigger("change");
						});

						// The scroll is cleared and given its row callbacks before Setup receives
						// the row count.
						reuseScroll_.Clear();

						// Both row callbacks skip indexes outside sklLevels_ and null objects.
						// They then hand that row's level record, the current level and its
						// description lines to SkillLevelTextView.
						reuseScroll_.onStartItem = (_index, _gameObject) =>
						{
							if (sklLevels_ == null || sklLevels_.Length <= _index || _index < 0) {
								return;
							}
							if (_gameObject == null) {
								return;
							}

							var obj = _gameObject.GetComponent<SkillLevelTextView>();

							obj.Setup(sklLevels_[_index], level_, sklLevelDesc_[_index]);
						};

						reuseScroll_.onUpdateItem = (_index, _gameObject) =>
						{
							if (sklLevels_ == null || sklLevels_.Length <= _index || _index < 0) {
								return;
							}
							if (_gameObject == null) {
								return;
							}

							var obj = _gameObject.GetComponent<SkillLevelTextView>();

							obj.Refresh(sklLevels_[_index], level_, sklLevelDesc_[_index]);
						};

						reuseScroll_.Setup(sklLevels_ != null ? sklLevels_.Length : 0);
                    }
                    else if ((sbd.passive != null) && (sbd.passive.skl_levels != null) && sbd.passive.skl_levels.Length > 0)
                    {
                        // This branch mirrors the active one but reads sklPsvLevels_ and goes
                        // through the passive Setup and Refresh overloads.
                        sklPsvLevels_ = sbd.passive.skl_levels;
                        sklLevelDesc_ = sbd.passive.GetLvDesc();
                        level_ = skill.lv;

                        // レベル表記ボタン
                        btnSkilLv_.gameObject.SetActive(true);

                        // レベルアップ欄
                        gobNextSkillRoot_.SetActive(true);

                        gobBaseButtomRoot_.SetActive(true);

                        btnSkilLv_.onClick.RemoveAllListeners();
                        btnSkilLv_.onClick.AddListener(() =>
                        {
                            animator.SetTrigger("change");
                        });

                        reuseScroll_.Clear();

                        reuseScroll_.onStartItem = (_index, _gameObject) =>
                        {
                            if (sklPsvLevels_ == null || sklPsvLevels_.Length <= _index || _index < 0)
                            {
                                return;
                            }
                            if (_gameObject == null)
                            {
                                return;
                            }

                            var obj = _gameObject.GetComponent<SkillLevelTextView>();

                            obj.Setup(sklPsvLevels_[_index], level_, sklLevelDesc_[_index]);
                        };

                        reuseScroll_.onUpdateItem = (_index, _gameObject) =>
                        {
                            if (sklPsvLevels_ == null || sklPsvLevels_.Length <= _index || _index < 0)
                            {
                                return;
                            }
                            if (_gameObject == null)
                            {
                                return;
                            }

                            var obj = _gameObject.GetComponent<SkillLevelTextView>();

                            obj.Refresh(sklPsvLevels_[_index], level_, sklLevelDesc_[_index]);
                        };

                        reuseScroll_.Setup(sklPsvLevels_ != null ? sklPsvLevels_.Length : 0);
                    }
					else
					{
						// レベル表記ボタン
						btnSkilLv_.gameObject.SetActive(false);

						// レベルアップ欄
						gobNextSkillRoot_.SetActive(false);

						// With no level records in either part, the level button, next-level area
						// and bottom area are all hidden.
						gobBaseButtomRoot_.SetActive(false);
					}

					// The entry animation starts only after all content has been set.
					animator.SetTrigger("entry");
				}

				private void OnClose()
				{
					Sys.Sound.SE.Player.Play(Sound.SE_SYS_CMN.SYS_DLG_CLOSE);
					animator.SetTrigger("out");
				}

				// 対象のIDテキスト・アイコンをセットアップ
				private void SetupTarget(int target_type)
				{
					imgTargetIcon.gameObject.SetActive(true);

					// Target codes map in pairs onto three sprites and texts. Any other code hides
					// the icon and leaves txtTarget's text as it was.
					switch (target_type)
					{
						// 単体対象
						case 0:
						case 3:
						{
							imgTargetIcon.sprite = this.spr_target_single;
							this.txtTarget.text = TALVORA.Text.Manager.GetText("devil_skill_target_single");
							break;
						}
						// 単体対象(ランダム)
						case 2:
						case 5:
						{
							imgTargetIcon.sprite = this.spr_target_random;
							this.txtTarget.text = TALVORA.Text.Manager.GetText("devil_skill_target_random");
							break;
						}
						// 全体対象
						case 1:
						case 4:
						{
							imgTargetIcon.sprite = this.spr_target_all;
							this.txtTarget.text = TALVORA.Text.Manager.GetText("devil_skill_target_all");
							break;
						}
						default:
						{
							imgTargetIcon.gameObject.SetActive(false);
							break;
						}
					}
				}

				//--------------------------
				// 代入
				private void SetText(Text[] textElm, List<string> texts)
				{
					// Every slot is blanked, then filled from texts in order. For example, a
					// one-string list on 3 slots puts the string in slot 0 and leaves slots 1 and
					// 2 empty.
					for (int i = 0; i < textElm.Length; i++)
					{
						var elm = textElm[i];
						elm.text = string.Empty;

						if (i >= texts.Count)
						{
							continue;
						}

						elm.text = texts[i];
					}
				}

				private void SetLevelEffectText(List<string> texts)
				{
					SetText(txtSkillLevelEffect, texts);
				}

				/// <summary>
				/// Wraps one message in a single-element list, so it goes through the same
				/// slot-clearing path.
				/// </summary>
				private void SetLevelEffectText(string text)
				{
					var texts = new List<string>();
					texts.Add(text);
					SetLevelEffectText(texts);
				}

				private void SetNextLevelEffectText(List<string> texts)
				{
					SetText(txtSkillNextLevelEffect, texts);
				}

				private void SetNextLevelEffectText(string text)
				{
					var texts = new List<string>();
					texts.Add(text);
					SetNextLevelEffectText(texts);
				}
			}
		}
	}
}
