using UnityEngine;

namespace Peltevex.Scenes.Society.Rankup
{
  /// <summary>
  /// 学舎ランクアップシーンのリザルト情報
  /// </summary>
  public class Result {} 
}
