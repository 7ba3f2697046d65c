/*
 * Loads the prefab named by PrefabPath through the UI manager, with no parent, and returns it;
 * Setup and the Unity message methods are empty, so the class adds no behavior beyond Create.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;


namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// PT演出エフェクト.
	/// </summary>
	public class MPDecEffectView : MonoBehaviour {

		private const string PrefabPath = "battle_pressturn_icon";

		private const string AnimatorEntry = "entry";

		public static MPDecEffectView Create()
		{
			var view =  Sys.UI.Manager.Create<MPDecEffectView>(
				ResourcePath.createUI(PrefabPath), null, "battle");
		
			view.Setup();
			
			return view;
		}
		
		private void Setup()
		{
		}

		/// <summary>アウェイク.</summary>
		void Awake() {
        }
        
		/// <summary>スタート.</summary>
		void Start() {

        }

        /// <summary>
        ///	アップデート.
        /// </summary>
		void Update() {
      	}
	
 	    /// <summary>
 	    /// 削除.
 	    /// </summary>
  	   void OnDestroy() {
        }
	}
}
