using UnityEngine;

namespace Peltevex.Scenes.Society.Rankup {
  /// <summary>
  /// 学舎ランクアップシーン引数
  /// </summary>
  public class Argument {
    /// <summary> イベントチュートリアル用 進行管理情報 </summary>
    public Http.Tutorial.SCInGameTutorial igt;        

    /// <summary>
    /// Defaults to null, which means the rank-up scene runs without the event tutorial.
    /// </summary>
    public Argument (Http.Tutorial.SCInGameTutorial igt = null) {
      this.igt = igt;
    }
  }
}
