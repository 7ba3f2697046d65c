/*
 * An effect piece laid on an HP gauge, in a damage or recovery variant chosen at creation. Create
 * loads the matching prefab through the UI manager and runs Setup, which hides it and makes the
 * HpBarEff out-end callback hide it again. Setup also caches the image's Italic component. Play
 * shows the effect and fires the entry trigger, while Stop only fires the out trigger and leaves
 * the hiding to that out-end callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

namespace Peltevex.Scenes.Battle.UI {
	/// <summary>
	/// HP エフェクト 中段.
	/// </summary>
	public class HPEffectBase : MonoBehaviour{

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
				"battle_hp_damage_eff_base", "battle_hp_recovery_eff_base"
			};

		/// アニメーター.
		[SerializeField]
		private Animator animator_;

		[SerializeField]
		private RectTransform imageRect_;

		public Italic GaugeItalic { get; private set; }

		[SerializeField]
		private AnimEvent.HpBarEff animHpBarEff_;
		
		public static HPEffectBase Create(Type type, Transform root)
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

			var view =
				Sys.UI.Manager.Create<HPEffectBase>(
					ResourcePath.createUI(path),
					root, "battle");
			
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
			animator_.SetTrigger( AnimationOut );
		
		}
		
		public void SetParent(Transform parent)
		{	
			gameObject.transform.SetParent(parent);
		}

		public void SetSizeW(float sizeW)
		{
			// Only the width changes; the height is read back from the current sizeDelta.
			imageRect_.sizeDelta = new Vector2(){x = sizeW,y = imageRect_.sizeDelta.y};
		}

		private void Setup()
		{
			gameObject.SetActive(false);
			
			animHpBarEff_.OutEnd = () =>
			{
				gameObject.SetActive(false);
			};
			
			// GetComponent yields null if the image carries no Italic component.
			GaugeItalic = imageRect_.GetComponent<Italic>();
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
