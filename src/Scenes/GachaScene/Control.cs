/*
 * Runs the gacha reveal sequence. OnStart finds the 3D stage in the loaded "gacha" scene, builds
 * the View around it and moves the state machine to Wait. Each onNext callback from the view
 * records the current devil index and skip flag. Each onDevilModelNext then calls NextModel, which
 * either plays the next reveal or opens the GachaResult scene with the same model. Update advances
 * the Mode state machine every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Mode = TALVORA.Common.Mode;

namespace Peltevex.Scenes.GachaScene{
public class Control : MonoBehaviour {

	private Scene scene_;

	Model model_;
	View view_;
	View3D view3D_;
	Mode mode_;

	//==========================================

	enum State : int {
		None = 0,
		Init,
		Wait,
		Result,
		Term,
	}

	/// <summary>
	/// Index of the reveal most recently reported by the view's onNext. NextModel and Result_Init
	/// read it.
	/// </summary>
	int devil_idx;

	//==========================================


	public void OnInit(){

	}
	public void OnStart(){
		TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera (true);
		Peltevex.Game.MainMenu.Control.Remove();
		// The null check means a repeated OnStart does not build a second view.
		if (view_ == null) {
			var WK_OBJ = GetView3DObject ();
			// If no "gacha" scene root is found, view3D_ stays null and View.Create receives null.
			if (WK_OBJ != null) {
				Transform trs = WK_OBJ.transform;
				view3D_ = trs.GetComponent<View3D> ();
				view3D_.Setup ();
			}
			view_ = View.Create(model_, view3D_);
			mode_.set(State.Wait);

			// These two handlers are set here rather than in StartControl, so StopControl does not
			// clear them.
			view_.onDevilModelNext = delegate {
				NextModel();
			};
			view_.onResultPartFinish = delegate {
				//ガチャ結果リストのやつが演出終わってボタン押した時のタイミングで呼ばれる
			};
		}
	}

	public void StartControl(){

		// Stores the index and skip flag that GetNextModel later reads through NextModel.
		view_.onNext = delegate( int idx, bool isSkip) {
			devil_idx = idx;
			this.isSkip = isSkip;
		};
		view_.onLast = delegate {
			view_.onEnd();
			mode_.set(State.Term);
		};

		view_.onLongPressDevil = delegate(Peltevex.Http.Devil.SCDevil devil) {
			// Entries with a non-positive id or level open no detail scene.
			if( devil.id <= 0 || devil.lv <= 0 ) return;
			scene_.OnAddScene("DevilSimple", Peltevex.Scenes.DevilSimple.Argument.SelfDevil(devil, true, false));
		};
		view_.onSkill = delegate(Peltevex.Http.DevilSkill.SCSkill skill, bool is_awk) {
			if( skill.id <= 0 || skill.lv <= 0 ) return;
			scene_.OnAddScene("DevilSkillSimple", new Peltevex.Scenes.DevilSkillSimple.Argument(skill, is_awk, null));
		};
	}
	
	public void StopControl(){


		// Clears only the four handlers set in StartControl.
		view_.onNext = null;
		view_.onLast = null;
		view_.onLongPressDevil = null;
		view_.onSkill = null;
	}

//================================================================================

	public void OnEnd(){
		TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance.SetEnableClearCamera (true);
	}
	
	public void End(){
	}

	
	/// <summary>
	/// Does the same as the onLast handler: ends the view and moves to Term.
	/// </summary>
	public void EndResult () {
		view_.onEnd();
		mode_.set(State.Term);
	}

	//-------------------


	//次のやつ
	private void NextModel(){
		//最後のやつか、ガチャ等の演出か判定
		bool isFind = false;

		//ガチャの演出だった場合、次の演出を実施
		if( model_.gacha_category == 1 ){	//普通のガチャ
			//次の演出
			int nextIdx = GetNextModel(devil_idx, isSkip);
			if( nextIdx >= 0 ){
				view_.onSet(nextIdx);
			}
			else {
				isFind = true;
			}
		}
		else {
			//ガチャの演出ではないので、結果リスト表示して次の
			isFind = true;
		}


		//演出必ず終わってるはずなので、ここで
		if( isFind ){
			view_.onEndModelAndUI();
			scene_.OnAddScene("GachaScene.GachaResult", new GachaResult.Argument(model_));				
		}
	}

	/// <summary>
	/// With skip on, returns the next index after idx whose devil is_new; otherwise returns idx +
	/// 1. Returns -1 past the end. Example: is_new flags [true, false, false, true] with idx 0 give
	/// 3 with skip and 1 without; with idx 3 both give -1.
	/// </summary>
	private int GetNextModel(int idx, bool isSkip){

		if( isSkip ){
			for( int i = idx + 1; i < model_.devils.Length; ++i ){
				if( model_.devils[i].is_new ){
					return i;
				}
			}
		}
		else {
			//新デビルに限っていない場合は、ひとつ次を流すだけ。
			if( idx + 1 < model_.devils.Length ){
				return idx + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Scans every loaded scene named "gacha" and returns the first root object tagged "scene", or
	/// null if there is none.
	/// </summary>
	GameObject GetView3DObject(){
		for(int i = 0; i < SceneManager.sceneCount; ++i){
			UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneAt(i);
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

	private void Init_Init(){
	}

	private void Wait_Init(){
	}

	private void Wait_Proc(){
	}

	private void Result_Init(){

		// Opens the detail scene for the current devil only when the list exists and the index is
		// below its length. Otherwise it goes straight to Term.
		if( model_.devils != null && devil_idx < model_.devils.Length ){
			var arg = Peltevex.Scenes.DevilSimple.Argument.SelfDevil(model_.devils[ devil_idx ], true, false);
			scene_.OnAddScene( "DevilSimple", arg );
		}
		else {
			mode_.set(State.Term);
		}
	}

	/// <summary>
	/// Returns to the previous scene, then resets the state to None.
	/// </summary>
	private void Term_Init(){
			scene_.OnBackScene();
			mode_.set(State.None);
	}



//====================================================

	// Use this for initialization
	void Awake () {
		// Binds a Mode over the State enum to this controller and starts it at None. Update calls
		// proc on every frame.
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
	/// Set together with devil_idx by the onNext handler.
	/// </summary>
	private bool isSkip;
}
}
