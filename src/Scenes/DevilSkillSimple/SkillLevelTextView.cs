/*
 * One row of the skill-level list. It shows a level number and up to txtDesc_.Length description
 * lines. When the row's level equals the current level, it uses clrNow_ and turns its shadows on;
 * otherwise it uses clrNormal_ with shadows off. The Setup and typed Refresh overloads take an
 * active or passive level record, unwrap its level and funnel into the int Refresh, which does all
 * the work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilSkillSimple
		{
			public class SkillLevelTextView : MonoBehaviour
			{
				[SerializeField]
				private Text txtLv_ = null;
				[SerializeField]
				private Text txtLvValue_ = null;
				[SerializeField]
				private Text[] txtDesc_ = null;
				[SerializeField]
				private Shadow[] shadow_ = null;
				[SerializeField]
				private Color clrNormal_ = Color.gray;
				[SerializeField]
				private Color clrNow_ = Color.gray;

				public void Setup(Http.DevilSkill.SCSkillLevel sklLevel, int nowLevel, List<string> desc)
				{
					Refresh(sklLevel, nowLevel, desc);
				}

				public void Setup(Http.DevilSkill.SCSkillLevelPassive sklLevel, int nowLevel, List<string> desc)
				{
					Refresh(sklLevel, nowLevel, desc);
				}

				public void Refresh(int level, int nowLevel, List<string> desc)
				{
					bool isNow = level == nowLevel;
					if (isNow)
					{
						txtLv_.color = clrNow_;
						txtLvValue_.color = clrNow_;
						foreach (var elm in txtDesc_)
						{
							elm.color = clrNow_;
						}
					}
					else
					{
						txtLv_.color = clrNormal_;
						txtLvValue_.color = clrNormal_;
						foreach (var elm in txtDesc_)
						{
							elm.color = clrNormal_;
						}
					}
					foreach (var elm in shadow_)
					{
						elm.enabled = isNow;
					}

					txtLvValue_.text = level.ToString();

					// Each slot is blanked first, so lines from an earlier use of this row don't
					// linger. For example, 3 slots and 2 lines leave slot 2 empty, and lines
					// beyond the slot count are dropped.
					for (int i = 0; i < txtDesc_.Length; i++)
					{
						txtDesc_[i].text = string.Empty;

						if (i >= desc.Count)
						{
							continue;
						}

						txtDesc_[i].text = desc[i];
					}
				}
				
				public void Refresh(Http.DevilSkill.SCSkillLevelPassive sklLevel, int nowLevel, List<string> desc)
				{
					// A null record returns early, leaving the row showing whatever it last held.
					if (sklLevel == null)
					{
						return;
					}

					Refresh(sklLevel.level, nowLevel, desc);
				}

				public void Refresh(Http.DevilSkill.SCSkillLevel sklLevel, int nowLevel, List<string> desc)
				{
					if (sklLevel == null)
					{
						return;
					}

					Refresh(sklLevel.level, nowLevel, desc);
				}
				
			}
		}
	}
}
