/*
 * Holds the exchange screen's state: the current tab, the tutorial passed in, the last fetched
 * society and PvP responses, and purchase results from BuyDialog. Each getter switches on the tab,
 * with society using fame and PvP using PvP points, so everything the view shows follows
 * currentTab. Values other than Society and Pvp fall back to null, zero, empty text, the fame type
 * or the normal colour.
 */
using UnityEngine;

namespace Peltevex.Scenes.Exchange
{
	public class Model
	{
        public Scene.SceneType currentTab;
        public Peltevex.Http.Tutorial.SCInGameTutorial igt;
        public Peltevex.Http.Society.SocietyExchangeResponse exchange_res;
        public Peltevex.Http.Pvp.PvpExchangeResponse pvp_exchange_res;
        /// <summary>
        /// Set from BuyDialog's result; Control.OnStart shows a purchase dialog when it is true.
        /// </summary>
        public bool receiveIsBuy;
        public Peltevex.Http.Shop.SCProductItem buyItem;


        /// <summary>
        /// None means the current tab. Returns null until that tab's response is fetched, which
        /// Control uses to decide whether to request it.
        /// </summary>
        public Peltevex.Http.Shop.SCProductItem[] GetExchangeList(Scene.SceneType type = Scene.SceneType.None)
        {
            if(type == Scene.SceneType.None) type = this.currentTab;

            switch(type)
            {
                case Scene.SceneType.Society:
                    if(this.exchange_res == null) return null;
                    return this.exchange_res.exchange_list;

                case Scene.SceneType.Pvp:
                    if(this.pvp_exchange_res == null) return null;
                    return this.pvp_exchange_res.item_list;
            }

            return null;
        }

        /// <summary>
        /// Compared against item prices to grey out buttons the player cannot afford.
        /// </summary>
        public int GetOwnResource()
        {
            var user = Peltevex.Game.PlayerInfo.Model.User;
            switch(this.currentTab)
            {
                case Scene.SceneType.Society: return user.fame;
                case Scene.SceneType.Pvp: return user.pvppt;
            }
            return 0;
        }

        public string GetButtonResourceIconName()
        {
            switch(this.currentTab)
            {
                case Scene.SceneType.Society: return "item_ic_fame";
                case Scene.SceneType.Pvp: return "item_ic_warresult";
            }
            return string.Empty;
        }

        public string GetTextNotEnough()
        {
            switch(this.currentTab)
            {
                case Scene.SceneType.Society: return TALVORA.Text.Manager.GetText("game_less_fame");
                case Scene.SceneType.Pvp: return TALVORA.Text.Manager.GetText("game_less_pvp_pt");
            }
            return string.Empty;
        }

        public Peltevex.Game.PlayerInfo.ResourceType GetResourceType()
        {
            switch(this.currentTab)
            {
                case Scene.SceneType.Society: return Game.PlayerInfo.ResourceType.Fame;
                case Scene.SceneType.Pvp: return Game.PlayerInfo.ResourceType.Reward;
            }
            return Game.PlayerInfo.ResourceType.Fame;
        }

        public Peltevex.Common.UI.ButtonResource.TextColor GetResourceColor()
        {
            switch(this.currentTab)
            {
                case Scene.SceneType.Society: return Peltevex.Common.UI.ButtonResource.TextColor.Fame;
                case Scene.SceneType.Pvp: return Peltevex.Common.UI.ButtonResource.TextColor.PvpPoint;
            }
            return Peltevex.Common.UI.ButtonResource.TextColor.Normal;
        }
	}
}
