/*
 * Builds the player status panel from a prefab. Create instantiates it under a root, and Setup
 * fills in a summoner icon, a rank symbol and a rank experience bar. It can also wire one callback
 * to both long press and click.
 */
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace Peltevex.Game.PlayerInfo
{
	// プレイヤーステータス(ランク、顔アイコン、EXP)
	public class PlayerStatusView : MonoBehaviour
	{
		const string PrefabName = "Prefabs/Player/player_status";
        
		[SerializeField] private Transform trsRankRoot_;
		[SerializeField] private Transform trsExpRoot_;
		[SerializeField] private RawImage rimgSummoner_;
		[SerializeField] private Common.UI.LongPressEventWithSE ev_long_press;

		[SerializeField] private Texture texDummy;

		public static PlayerStatusView Create(string rank, int summonId, Transform root, int level, int nowExp=1, int maxExp=1, System.Action onLongpress = null)
		{
			var view = Manager.Create<PlayerStatusView>(PrefabName, root);
			view.Setup(rank, summonId, level, nowExp, maxExp, onLongpress);

			return view;
		}

		private void Setup(string rank, int summonId, int level, int nowExp, int maxExp, System.Action onLongpress)
		{
			// The dummy texture is shown first and stays if no summoner matches summonId;
			// otherwise the image loader is asked to replace it from the icon path.
			var summoner = Common.Context.FindSummoner(summonId);
            
			// サマナーアイコン
			rimgSummoner_.texture = texDummy;
			if (summoner != null)
			{
				var file = Common.Static.GetImageFilePath(Common.Static.Icon.SummonerIcon, summoner.img);
				Common.UI.ImageLoader.Request(rimgSummoner_, file);
			}

			// ランク記号
			var rank_symbol = RankSymbolView.Create(rank, trsRankRoot_, true);

			// ランク経験値
			var rank_exp = ExpView.Create(level, trsExpRoot_, nowExp, maxExp);

			// ロングプレス
			if (onLongpress != null)
			{
				ev_long_press.isLongPressView = true;
				// Listeners are cleared before adding so a reused view does not run the callback
				// twice. With a null callback, the prefab's existing listeners are kept.
				ev_long_press.onLongPress.RemoveAllListeners();
				ev_long_press.onLongPress.AddListener(() => onLongpress());
                
				ev_long_press.onClick.RemoveAllListeners();
				ev_long_press.onClick.AddListener(() => onLongpress());
			}
		}

    }
}
