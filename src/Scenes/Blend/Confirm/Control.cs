/*
 * Drives the blend confirm screen. OnStart builds the view from the Model along with a gold
 * display and a back button, and StartControl wires the back, commit and long-press handlers. A
 * commit stops input and clears is_back, so back is refused while Scene.ConnectBlend runs. On
 * success it plays a sound, allows back again and shows a completion dialog whose close returns to
 * the previous scene.
 */
using UnityEngine;
using Peltevex;
using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Common.UI.Dialog;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Blend.Confirm{
	public class Control : MonoBehaviour{
		private Scene		scene_	= null;
		private Model		model_	= null;
		private View		view_	= null;
		private ButtonBack	btnBack_= null;
		/// <summary>
		/// Read by Scene.OnBackScene; false only while a blend request is in flight.
		/// </summary>
		private bool		is_back = true;

		private Peltevex.Common.UI.Dialog.View	dialog = null;

		public Control(){
		}

		public void OnInit(){
		}

		public void OnStart(){

			if(view_ == null)
			{
				view_ = View.Create(model_.Use_item_data, model_.Use_num, model_.Create_item_data, model_.Create_num, model_.Cost);
				Peltevex.Game.PlayerInfo.ResourceView.CreateDialog(Peltevex.Game.PlayerInfo.ResourceType.Gold, view_.transform, Layer.Overlay);

				btnBack_ = ButtonBack.Create(view_.transform);
			}
		}

		public void StartControl(){
			is_back = true;

			btnBack_.onClick = delegate {
				scene_.OnBackScene();
			};

			view_.onCommit = delegate(int use_id, int create_id)
			{
				StopControl();
				is_back = false;
				scene_.ConnectBlend(use_id, create_id, delegate {
					Peltevex.Sys.Sound.SE.Player.Play(Peltevex.Sound.SE_SYS_CMN.BLD_DEC_SP);
					is_back = true;
					dialog = Peltevex.Common.UI.Dialog.View.Create(string.Empty, TALVORA.Text.Manager.GetText("blend_create_end"), onCloseDialog, Peltevex.Common.UI.Dialog.Size.S, Layer.System, new Peltevex.Common.UI.Dialog.Button[]{Peltevex.Common.UI.Dialog.Button.Close});
				});
			};

			view_.onLongPressItem = (Peltevex.Http.Prize.SCPrize prize) => {
				ShowItemDialog(prize);
			};
		}
		public void StopControl(){
			btnBack_.onClick = null;
			view_.onCommit = null;

			// Closes the dialog with status -1, not the 0 that onCloseDialog acts on.
			if(dialog != null) dialog.Close(-1);
		}

		public void OnEnd(){
		}

		public bool IsBack() {
			return is_back;
		}

		/// <summary>
		/// Status 0 leaves through OnNextScene, which goes back with the blend result.
		/// </summary>
		private void onCloseDialog(int status)
		{
			if(status == 0){
				scene_.OnNextScene();
			}
		}

		void ShowItemDialog(Peltevex.Http.Prize.SCPrize prize)
		{
			scene_.OnAddScene( "ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(prize, false) );
		}
	}
}
