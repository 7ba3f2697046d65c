/*
 * Argument carries a skill, an awakened flag and an optional finish callback into the scene. Scene
 * copies them field by field into Model, where Control reads them to build the View.
 */
using System;
using UnityEngine;

namespace Peltevex
{
	namespace Scenes
	{
		namespace DevilSkillSimple
		{
			public class Argument
			{
				public Http.DevilSkill.SCSkill skill;
				public bool is_awk;
				public Action onFinish;

				public Argument(Http.DevilSkill.SCSkill skill, bool is_awk, Action onFinish = null)
				{
					this.skill = skill;
					this.is_awk = is_awk;
					this.onFinish = onFinish;
				}
			}

			public class Model
			{
				public Http.DevilSkill.SCSkill skill;
				public bool is_awk;
				public Action onFinish;
			}
		}
	}
}
