/*
 * Holds the rank table, current rank and total fame taken from the initial rank-up response. After
 * a rank-up executes, InitializeExec updates only the current rank, so the rank table and total
 * fame keep their initial values.
 */
using UnityEngine;
using Peltevex.Http.Society;
using Peltevex.Scenes.Society;

namespace Peltevex.Scenes.Society.Rankup {
  /// <summary>
  /// 学舎ランクアップシーンモデル
  /// </summary>
  public class Model {

    public Http.Tutorial.SCInGameTutorial igt;  // イベントチュートリアル用 　進行管理情報

    private SCSocietyRankup[] rank_data;
    private int current_rank;
    private int total_fame;

    public Model () { }

    public SCSocietyRankup[] Rank_data { get { return rank_data; } }

    public int Current_rank { get { return current_rank; } }

    public int Total_fame { get { return total_fame; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize (SocietyRankupResponse response) {

      total_fame = response.total_fame;
      current_rank = response.current_rank;
      rank_data = response.rank_data;
    }

    public void InitializeExec(SocietyRankupExecResponse response) {
      current_rank = response.current_rank;
    }
  }
}
