/*
 * One reward row of the growth offer. Create places the row prefab under a parent, labels its
 * level and shows the obtained marker once the player's level reaches it. It also builds a prize
 * view whose click and long press both forward the prize to onReward.
 */
namespace Peltevex.Scenes.GrowupOffer {
//----
public class ItemView : UnityEngine.MonoBehaviour {
	public	System.Action<Http.Prize.SCPrize>			onReward		;

	[UnityEngine.SerializeField]
	private					UnityEngine.Transform		reward_root		; 
	[UnityEngine.SerializeField]
	private					UnityEngine.GameObject		go_get			; 
	[UnityEngine.SerializeField]
	private					UnityEngine.UI.Text			txt_lv		;
	private					Peltevex.Game.Prize.View		prize_view		;

	//========
	public ItemView() {
	}

	//----
	public static ItemView Create(UnityEngine.Transform trs, int user_lv, Http.Offer.SCLevelReward reward)
	{
		var obj = Peltevex.Sys.UI.Manager.Create<ItemView>("Prefabs/Offer/grow_up_reward_item", trs, "growup_offer");

		obj.Setup(user_lv, reward);

		return obj;
	}

	//----
	public void Entry()
	{
		// Does nothing when Setup has not built a prize view.
		if (prize_view != null)
		{
			prize_view.Entry();
		}
	}

	//----
	private void Setup(int user_lv, Http.Offer.SCLevelReward reward)
	{
		txt_lv.text = TALVORA.Text.Manager.GetText("game_level", reward.lv);
		// Equal levels count: player level 10 and reward level 10 show the marker.
		go_get.SetActive(user_lv >= reward.lv);
		prize_view = Peltevex.Game.Prize.View.Create(reward.reward, reward_root);
		prize_view.onClick = (value) => {
			if (onReward != null) {
				onReward(value);
			}
		};
		prize_view.onLongPress = (value) => {
			if (onReward != null) {
				onReward(value);
			}
		};
	}
}
}
