/*
 * Shows one PvP reward item by handing the prize to a Game.Prize.Control placed under
 * trsPrizeRoot, and forwards Entry and Out to that control when it exists.
 */
using UnityEngine;
using UnityEngine.UI ;
using Peltevex.Sys.UI;
using Peltevex.Http.Prize;
using Peltevex.Http.Result;

namespace Peltevex.Scenes.Result.Page
{
	/// <summary>
	/// PVP用報酬アイテム表示のスクリプト
	/// </summary>
	public class PvpPrizeItemView : MonoBehaviour , IAnim
	{
        [SerializeField]
		private Transform trsPrizeRoot ;
		
		private Game.Prize.Control prizeControl ;
		
		public static PvpPrizeItemView Create( SCPrizeEx prize , Transform parent , string group )
		{
			var view = Peltevex.Sys.UI.Manager.Create< PvpPrizeItemView >( "Prefabs/Result/result_pvp_prize_item" , parent , group ) ;
			view.Setup( prize , group ) ;

			return view ;
		}
		
		public void Entry()
        { 
			if ( prizeControl != null ) {
				prizeControl.Entry() ;
			}
		}

        public void Out()
        {
			if ( prizeControl != null ) {
				prizeControl.Out() ;
			}
        }
		
		private void Setup( SCPrizeEx prize , string group )
		{
			// The control receives the same group string that Create used for the row prefab.
			prizeControl = new Peltevex.Game.Prize.Control( prize , trsPrizeRoot , group , false , true , false , string.Empty ) ;
		}
	}
}
