/*
 * The leading tip of an HP gauge effect, in a damage or recovery variant chosen at creation.
 * Create loads the matching prefab and runs Setup, which hides it and makes the HpBarEff out-end
 * callback hide it again. Play shows it with the entry trigger; Stop fires the out trigger, and
 * the tip disappears when that animation's out-end callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// HPエフェクトの先端.
	/// </summary>
	public class HPEffectTip : MonoBehaviour{

		private const string AnimationEntry = "entry";
		private const string AnimationOut = "out";

		public enum Type
		{
			Damage, //ダメージ
			Recovery //回復
		}

		/// prefab パス
		private static readonly string[]
			PrefabPath =
			{
				"battle_hp_damage_eff_tip", "battle_hp_recovery_eff_tip"
			};

		/// アニメーター.
		[SerializeField]
		private Animator animator_;
		
		[SerializeField]
		private AnimEvent.HpBarEff animHpBarEff_;
		
		public static HPEffectTip Create(Type type, Transform root)
		{
			// Any Type value outside the switch keeps the damage prefab.
			var path = PrefabPath[0];
			
			switch (type)
			{
				case Type.Damage:
					path = PrefabPath[0];
					break;
				
				case Type.Recovery:
					path = PrefabPath[1];
					break;
			}
			
			var view = Sys.UI.Manager.Create<HPEffectTip>(
				ResourcePath.createUI(path),
				root, "battle");
			
			// Setup must run before Play, because Play relies on the out-end callback it installs.
			view.Setup();

			return view;
		}
		
		public void Play()
		{
			gameObject.SetActive(true);
			animator_.SetTrigger( AnimationEntry );
		
		}

		public void Stop()
		{
			// Stop does not deactivate the object itself; the out-end callback does.
			animator_.SetTrigger( AnimationOut );
		
		}
		
		public void SetParent(Transform parent)
		{	
			gameObject.transform.SetParent(parent);
		}

		private void Setup()
		{
			gameObject.SetActive(false);
			
			animHpBarEff_.OutEnd = () =>
			{
				gameObject.SetActive(false);
			};
		}
		
		/// <summary>アウェイク.</summary>
		void Awake() {
	        }
	        
		/// <summary>スタート.</summary>
		void Start () {
	
	        }
	
		/// <summary>
		///	アップデート.
		/// </summary>
		void Update () {
	      	}
		
		 /// <summary>
		/// 削除.
		/// </summary>
		void OnDestroy() {
	        }
	}
}
