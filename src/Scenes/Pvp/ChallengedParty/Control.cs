/*
 * Runs the challenged-party screen. OnStart removes the main menu. While view_ is null it also
 * creates the party background, an edit view of the model's single friend party, an info banner
 * and a back button, so repeated starts reuse them. StartControl binds back to Scene.OnBackScene
 * and opens summoner, devil and summoner-skill detail scenes as added scenes, ignoring taps on a
 * null summoner or devil. StopControl unbinds each handler. Both need OnStart to have created
 * view_ and btnBack_ first.
 */
using UnityEngine;

namespace Peltevex.Scenes.Pvp.ChallengedParty
{
	public class Control : MonoBehaviour
	{
		private Scene scene_;
		private Model model_;

		private Peltevex.Game.Edit.View		view_;
		private Peltevex.Common.UI.ButtonBack	btnBack_;

		//--------------------------------------------------------------------

		public void OnInit()
		{
		}

		public void OnStart()
		{
			Peltevex.Game.MainMenu.Control.Remove();

			if (this.view_ == null) {
				Peltevex.Game.Party.BG.Create();
				this.view_ = Peltevex.Game.Edit.View.Create( model_.Friend_party, 0, model_.User_name );
				Peltevex.Common.UI.InfoView.Create( TALVORA.Text.Manager.GetText("edit_msg"), "edit" );
				this.btnBack_ = Peltevex.Common.UI.ButtonBack.Create( view_.transform );
			}
		}

		public void StartControl()
		{
			this.btnBack_.onClick = () =>
			{
				scene_.OnBackScene();
			};

			// A click and a long press on the summoner open the same scene with the model's user
			// name.
			this.view_.onClickSummoner = ( summoner ) =>
			{
				if (summoner == null) {
					return;
				}

				scene_.OnAddScene( "SummonerSimple", new SummonerSimple.Argument( summoner, model_.User_name ) );
			};

			this.view_.onLongPressSummoner = (summoner) =>
			{
				if (summoner == null) {
					return;
				}

				scene_.OnAddScene ("SummonerSimple", new SummonerSimple.Argument (summoner, model_.User_name));
			};

			this.view_.onLongPressDevil = (devil, party) =>
			{
				if( devil == null ) {
					return;
				}

				scene_.OnAddScene( "DevilSimple", new DevilSimple.Argument( devil, false, false, 0, false, false, false, true) );
			};

			this.view_.onClickDevil = ( idx, devil ) =>
			{
				if( devil == null ) {
					return;
				}

				scene_.OnAddScene( "DevilSimple", new DevilSimple.Argument( devil, false, false, 0, false, false, false, true ) );
			};

            this.view_.onClickSummonerSkill = ( summoner, _sbd ) =>
            {
                scene_.OnAddScene( "SummonerSkillSimple", new Peltevex.Scenes.SummonerSkillSimple.Argument( _sbd ) );
            };
        }
		
		public void StopControl()
		{
			this.btnBack_.onClick    = null;
			this.view_.onClickSummoner = null;
			this.view_.onLongPressSummoner = null;
			this.view_.onLongPressDevil = null;
			this.view_.onClickDevil = null;
            this.view_.onClickSummonerSkill = null;
		}

		public void OnEnd()
		{
		}
	}
}
