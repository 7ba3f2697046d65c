/*
 * Holds the normal and social present arrays, the log array and any pending in-game tutorial for
 * the present screen. Initialize stores an array into one slot chosen by is_social, and
 * RefreshPresents does the same; the arrays are stored as given and exposed through read-only
 * properties.
 */
namespace Peltevex
{
	namespace Scenes
	{
		namespace Present
		{
			public class Model
			{
				Http.Present.SCPresent[] normal_presents;

				public Http.Present.SCPresent[] Normal_presents {
					get {
						return normal_presents;
					}
				}

				Http.Present.SCPresent[] social_presents;

				public Http.Present.SCPresent[] Social_presents {
					get {
						return social_presents;
					}
				}

				public Http.Tutorial.SCInGameTutorial igt = null;

				Http.Present.SCPresent[] log;

				public Http.Present.SCPresent[] Log {
					get {
						return log;
					}
				}

				/// <summary>
				/// 初期化
				/// </summary>
				public void Initialize (Http.Present.SCPresent[] presents, bool is_social)
				{
					if (is_social) {
						social_presents = presents;
					}
					else {
						normal_presents = presents;
					}
				}

				public void InitializeLog (Http.Present.SCPresent[] log) {
					this.log = log;
				}

				/// <summary>
				/// プレゼント一覧を更新
				/// </summary>
				public void RefreshPresents (Http.Present.SCPresent[] present_list, bool is_social)
				{
					Initialize (present_list, is_social);
				}
			}
		}
	}
}
