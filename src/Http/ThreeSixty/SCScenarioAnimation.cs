namespace Peltevex.Http.ThreeSixty
{
	/// <summary>
	/// シナリオ演出の種類.
	/// </summary>
	public class SCScenarioAnimation
	{
		/// <summary>
		/// 画面揺れの強さ(SHAKE_SCREENのparam0). 0以下は揺らさない.
		/// </summary>
		public enum ANIMATION_TYPE
		{
			SHAKE_STRENGTH_EASY = 1,	// 弱
			SHAKE_STRENGTH_HARD = 2,	// 強
		}
	}
}
