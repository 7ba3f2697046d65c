/*
 * Shows the gacha result list for a Model passed in through Argument. OnStart builds the View and
 * then takes at most one branch: the tutorial with id 331, any other non-zero tutorial, or an
 * offer popup. After that it enters Wait. A tap on the view, or the end of a non-331 tutorial,
 * moves to Term, which unwinds the scene stack back to the gacha scene. Long presses open devil,
 * item or skill detail scenes on top.
 */
using UnityEngine;
using System.Collections.Generic;
using Mode = TALVORA.Common.Mode;

namespace Peltevex.Scenes.GachaScene.GachaResult{
	/// <summary>
	/// Carries the model into the scene. Scene.ReceiveArgument copies it into Control.model_.
	/// </summary>
	public class Argument{
		public Model model;
		public Argument(Model model){
			this.model = model;
		}
	}

	public class Control : MonoBehaviour {

		private Scene scene_;
		/// <summary>
		/// Public so that the Scene can assign it before OnStart runs.
		/// </summary>
		public Model model_;
		View view_;
		Mode mode_;

		//==========================================

		enum State : int {
			None = 0,
			Init,
			Wait,
			Term,
		}

		//==========================================


		public void OnInit(){

		}
		public void OnStart(){
			if (view_ == null) {

				view_ = View.Create(model_);

				// Tutorial 331 plays drama "001" with the first skill card tagged as the tutorial
				// target. When the drama ends, it reports the tutorial end, removes the tag and
				// clears the tutorial. It does not move to Term.
				if (model_.inGameTutorial != null && model_.inGameTutorial.id == 331) {
					view_.TutorialSet();
					view_.SetTutorialSkillCard(true);
					Peltevex.Game.Drama.ViewOnDrama.Create(model_.inGameTutorial, "001", (bool is_skip) => {
						Peltevex.Game.Tutorial.TutorialDramaConnect.InGameTutorialEnd(model_.inGameTutorial.id, is_skip);
						view_.SetTutorialSkillCard(false);
						model_.inGameTutorial = null;
					});
				}
				else if (model_.inGameTutorial != null && model_.inGameTutorial.id != 0)
				{
					view_.TutorialSet();
					Peltevex.Game.Drama.ViewOnDrama.Create(model_.inGameTutorial, "003", OnTutorialEnd);
				}
				else if( model_.offer != null && model_.offer.pcks != null ){
					new Peltevex.Game.Offer.Control( model_.offer, true );
				}

				mode_.set(State.Wait);
			}
		}
		public void StartControl(){
			view_.onClick = delegate {
				//結果表示スキップ
				mode_.set(State.Term);
			};
			view_.onLongPressDevil = delegate(Peltevex.Http.Gacha.SCGachaExecDevil devil, int idx) {
				// Category 4 results open the item detail for the prize skill card. Other
				// categories open the devil detail, with the ownership flag passed both as-is and
				// negated.
				if (model_.gacha_category != 4) {
					scene_.OnAddScene("DevilSimple", new Peltevex.Scenes.DevilSimple.Argument(devil, false, false, 0, false, devil.is_own, !devil.is_own, true, false));
				} else {
					scene_.OnAddScene("ItemSimple", new Peltevex.Scenes.ItemSimple.Argument(devil.PrizeSkillCard, false));
				}
			};
			view_.onLongPressSkill = delegate(Http.DevilSkill.SCSkill skill, bool is_awk) {
				scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk, null));
			};
		}
		public void StopControl(){
			view_.onClick = null;
			view_.onLongPressDevil = null;
			view_.onLongPressSkill = null;
		}

//================================================================================

		public void OnEnd(){
		}
		
		/// <summary>
		/// Resets the 3D stage in the "gacha" scene, found the same way as in the reveal
		/// controller. It does nothing if the stage is absent.
		/// </summary>
		public void OnDestroyScene(){
			var WK_OBJ = GetView3DObject ();
			if (WK_OBJ != null) {
				Transform trs = WK_OBJ.transform;
				View3D view3D = trs.GetComponent<View3D> ();
				view3D.Reset ();
			}
		}

//================================================================================

		GameObject GetView3DObject(){
			for(int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i){
				UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
				if(scene.name == "gacha"){
					//特定シーンのみ
					var roots = new List<GameObject>();
					scene.GetRootGameObjects(roots);
					foreach(var root in roots){
						if(root.tag == "scene"){
							return root;
						}
					}
				}
			}
			return null;
		}

//================================================================================

		private void Init_Init(){
		}

		private void Wait_Init(){
		}

		private void Wait_Proc(){
		}
		


		/// <summary>
		/// OnNextScene pops every scene above the gacha scene and then goes back to it. The state
		/// is then reset to None.
		/// </summary>
		private void Term_Init(){

			scene_.OnNextScene();
			mode_.set(State.None);
		}
	
	
	
//====================================================

		// Use this for initialization
		void Awake () {
			mode_ = Mode.create<State>(this);
			mode_.set(State.None);
		}
		
		void Start () {
		}

		void Update () {
			mode_.proc();
		}
		
		void OnDestroy() {
		}

		/// <summary>
		/// Pops any pending mission orders. If there are some, it shows them and moves to Term when
		/// they finish. Otherwise it moves to Term at once.
		/// </summary>
		void OnTutorialEnd(bool is_skip)
		{
			// チュートリアル報酬直後のMission Orderを取得し、表示する
			Http.Mission.SCOrder[] orders = Peltevex.Game.Order.Model.Pop();
			if (orders != null)
			{
				var orderCtrl = Peltevex.Game.Order.Control.Create(orders);
				orderCtrl.onFinished = delegate
				{
					OnTutorialOrderEnd();
				};
			}
			else
			{
				OnTutorialOrderEnd();
			}
		}

		void OnTutorialOrderEnd()
		{
			mode_.set(State.Term);
		}
	}
}
