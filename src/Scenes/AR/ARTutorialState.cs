namespace Peltevex.Scenes.AR
{
	/// <summary>
	/// ARチュートリアル演出指定
	/// </summary>
	public enum ARTutorialState
	{
		/// <summary>
		/// Each wait state sits right after its step, so step + 1 is that step's wait, for example
		/// Second 1 and SecondWait 2. First has no wait, and Finish is 7.
		/// </summary>
		First,                                  // 演出１
		Second,                                 // 演出２
		SecondWait,                             // 演出２待ち
		Third,                                  // 演出３
		ThirdWait,                              // 演出３直後待ち
		Fourth,                                 // 演出４
		FourthWait,                             // 演出４直後待ち
		Finish,
	}
}
