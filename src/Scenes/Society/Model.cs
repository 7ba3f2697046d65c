namespace Peltevex.Scenes.Society {
  /// <summary>
  /// モデル
  /// </summary>
  public class Model {
    /// <summary> ランクアップシーンから戻ってきたかどうか </summary>
    public bool is_return_rankup;
    /// <summary> 交換所シーンから戻ってきたかどうか </summary>
    public bool is_return_exchange;
    /// <summary> 戻る操作 </summary>
    public bool is_back;

    /* チュートリアル用 */
    private bool                                is_tutorial;
    /// <summary>
    /// Set from outside through the property; when true a drama is meant to be inserted before
    /// continuing.
    /// </summary>
    private bool                                is_tutorial_next;
    private Http.Tutorial.TutorialSocietyResponse tutorial_society_res;
    private Http.Society.SocietyResponse          society_res;
    private Http.Tutorial.SCInGameTutorial        igt;

    #region properties
    /// <summary> チュートリアル中かどうか </summary>
    public bool Is_tutorial { get { return is_tutorial; } }

    /// <summary> ドラマを挟むかどうか </summary>
    public bool Is_tutorial_next { get { return is_tutorial_next; }
                                        set { is_tutorial_next = value; } }

    /// <summary> チュートリアル　学園レスポンス </summary>
    public Http.Tutorial.TutorialSocietyResponse Tutorial_society_res { get { return tutorial_society_res; } }

    /// <summary> 学園レスポンス </summary>
    public Http.Society.SocietyResponse Society_res { get { return society_res; } }

    /// <summary> イベントチュートリアル進行管理情報 </summary>
    public Http.Tutorial.SCInGameTutorial Igt { get { return igt; } }
    #endregion

    #region public method

    /// <summary>
    /// 初期化
    /// チュートリアル時用
    /// </summary>
    /// <param name="is_tutorial"> チュートリアル中かどうか </param>
    /// <param name="igt"> イベントチュートリアル進行管理情報 </param>
    public void Initialize(bool is_tutorial, Http.Tutorial.SCInGameTutorial igt) {
      // Unlike igt, the tutorial flag is overwritten on every call.
      this.is_tutorial = is_tutorial;
      // Only the first non-null igt is kept, so later calls with a different or null value never
      // replace it; IgtEnd is the only way to clear it.
      if (this.igt == null && igt != null) {
        this.igt = igt;
      }
    }

    /// <summary>
    /// 初期化
    /// チュートリアル時用
    /// </summary>
    /// <param name="tutorial_society_res"> チュートリアル　学園レスポンス </param>
    public void Initialize(Http.Tutorial.TutorialSocietyResponse tutorial_society_res) {
      // Each Initialize overload fills only its own field and leaves the others untouched, so the
      // tutorial and normal responses can coexist.
      this.tutorial_society_res = tutorial_society_res;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="society_res"> 学園レスポンス </param>
    public void Initialize (Http.Society.SocietyResponse society_res) {
      this.society_res = society_res;
    }

    /// <summary>
    /// チュートリアル終了時処理
    /// </summary>
    public void IgtEnd() {
      // Clearing igt lets the next Initialize call store a fresh tutorial progress value.
      igt = null;
    }
    #endregion
  }
}
