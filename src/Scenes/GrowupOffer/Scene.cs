/*
 * Growth offer scene that loads the offer before showing it. OnInitScene registers a connect
 * progress item and requests the offer for the id set by ReceiveArgument. The item is marked done
 * whatever the outcome, and a null response leaves the scene. After a result error the start and
 * control steps do nothing. Leaving hands Result back, and ConnectBuyEnd refetches the offer after
 * a purchase.
 */
namespace Peltevex.Scenes.GrowupOffer {
public class Scene : Common.Scene.Base {
	private			Control				control_;
	private			Model				model_;
	private 		Result				result_;
	/// <summary>
	/// Holds the scene until the first offer response arrives.
	/// </summary>
	private readonly 	uint			ProgressID_Connect			= TALVORA.Scene.Base.calcHash("connect");
	private			Connect				connect_					= new Connect();

	//========
	public override void OnInitScene()
	{
		addProgress(ProgressID_Connect);

		control_.OnInit();

		Connect();
	}

	//----
	public override void OnStartScene()
	{
		if(connect_.error == true){
			return;
		}
		// This cue sheet is removed again in OnOverrideDestroyScene.
		Peltevex.Sys.Sound.Voice.Player.AddCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
		control_.OnStart();
	}

	//----
	public override void OnStartControl()
	{
		if(connect_.error == true){
			return;
		}
		enableBack = true;
		control_.StartControl();
	}

	//----
	public override void OnStopControl()
	{
		if(connect_.error == true){
			return;
		}
		enableBack = false;
		control_.StopControl();
	}

	//----
	public override			void						OnPrepareEndScene		(bool isNextAddScene) {
	}

	//----
	public override			void						OnPrepareEndSceneWait	() {
	}

	//----
	public override void OnEndScene()
	{
		control_.OnEnd();
	}

	//----
	protected override void OnOverrideDestroyScene() {
		Peltevex.Sys.Sound.Voice.Player.RemoveCueSheet(Peltevex.Game.Facility.Serif.CueSheetName);
		TALVORA.uGUI.Manager.ClearGroup("growup");
	}
	//----
	public override void OnBackScene(){
		Sys.Scene.Manager.Back(result_);
	}

	//----
	public void OnNextScene(string sceneId = null, Sys.Scene.Attribute attr = null){
		if(string.IsNullOrEmpty(sceneId)){
			Sys.Scene.Manager.Back(result_);
		} else {
			Sys.Scene.Manager.Change(sceneId, attr);
		}
	}

	//----
	public void OnAddScene(string sceneId, object arg){
		Sys.Scene.Manager.Add(sceneId, arg);
	}

	//--------
	public void ConnectBuyEnd(System.Action onEnd)
	{
		connect_.RequestGrowupOffer(model_.Offer_id, (Http.Home.GrowupOfferResponse res) => {
			if (null != res) {
				model_.Offer_data = res.offer_data;
				if(onEnd != null){
					onEnd();
				}
			} else {
				// On a null response the post-purchase step is skipped and the screen's handlers
				// are restored.
				control_.StartControl();
			}
		});
	}

	//----
	private void Connect()
	{
		connect_.RequestGrowupOffer(model_.Offer_id, (Http.Home.GrowupOfferResponse res) => {
			setDoneProgress(ProgressID_Connect, true);
			if (null != res) {
				model_.Offer_data = res.offer_data;
			} else {
				OnNextScene();
			}
		});
	}

	//----
	//--------
	private			void			ReceiveArgument			(string prevSceneId, Argument arg)
	{
		model_.Offer_id = arg.offer_id;
	}
}
}
