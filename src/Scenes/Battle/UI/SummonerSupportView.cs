/*
 * Shows the summoner support-skill cut-in. Create makes the view from a prefab. Setup(summoner,
 * skill) activates it, loads the summoner's Spine object under the spine root and fills the skill
 * name, talk line and description. OnEntry then plays the entry animation with a sound effect,
 * waits for the animation to finish, calls the finish callback, hides the view and destroys the
 * Spine object. Because of that, Setup must come before each OnEntry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Sys.UI;

namespace Peltevex.Scenes.Battle.UI
{
	public class SummonerSupportView : MonoBehaviour
	{
		/// <summary>
		/// Resource name of the view's prefab.
		/// </summary>
		private const string PrefabPath = "battle_summoner_support_skill";
        /// <summary>
        /// Format for the Spine asset name. For a summoner img of "abc" it gives
        /// "spn_btl_abc.prefab".
        /// </summary>
        private const string SpineFileaname = "spn_btl_{0}.prefab";
        
		[SerializeField]
        private Animator animator_ = null;
        
		[SerializeField]
        private Transform trsSpineRoot_ = null;

		[SerializeField]
		private Text txtSkillName_ = null;

		[SerializeField]
		private Text txtSkillTalk_ = null;

		[SerializeField]
		private Text txtDesc_ = null;

		private GameObject spine_ = null;
			
		/// <summary>
		/// The empty Setup is called here; the content comes from the two-argument Setup.
		/// </summary>
		public static SummonerSupportView Create(Transform root)
		{
			var view = Peltevex.Sys.UI.Manager.Create<SummonerSupportView>(ResourcePath.createUI(PrefabPath), root);
			view.Setup();

			return view;
		}

		public void Setup()
		{

		}

		public void Setup(Http.Summoner.SCBD summoner, Http.SummonerSkill.SCObsBD skill)
		{
			this.gameObject.SetActive(true);

			spine_ = Peltevex.Sys.UI.Manager.Create(TALVORA.Ab.Manager.LoadAsset(string.Format(SpineFileaname, summoner.img)), trsSpineRoot_);
			if (spine_ != null)
			{
				// Gives the mesh the same sorting order as the parent canvas, so the Spine mesh
				// sorts with the UI instead of under it.
				var canvas = spine_.GetComponentInParent<Canvas>();
				if (canvas != null)
				{
					var meshRenderer = spine_.GetComponent<MeshRenderer>();
					meshRenderer.sortingOrder = canvas.sortingOrder;
				}

				var smnSkeletonAnimation = spine_.GetComponent<SkeletonAnimation>();
				if (smnSkeletonAnimation != null)
				{
                    // Starts the Spine skeleton on its "entry" animation.
                    smnSkeletonAnimation.AnimationName = "entry";
				}
			}

			txtSkillName_.text = skill.name;
			// The talk line is the summoner's name followed by a localized suffix.
			txtSkillTalk_.text = summoner.HN + TALVORA.Text.Manager.GetText("battle_smn_support_txt");
			txtDesc_.text = skill.desc;
		}
		
		public void OnEntry(Action<SummonerSupportView> finish)
		{
			StartCoroutine(DoOnEntry(finish));
		}

		public void OnOut()
		{
			animator_.SetTrigger("out");
        }
        
		private IEnumerator DoOnEntry(Action<SummonerSupportView> finish)
		{
            animator_.SetTrigger("entry");
            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
            gameManager.Sound.PlaySE(Peltevex.Sound.SE_SYS_CMN.BTL_CHEER_SKILL_IN);
            
            // Waits one frame so the animator has entered the entry state before the loop checks
            // for it.
            yield return null;

            // Polls layer 0 every frame until the animator leaves the entry state.
            while(animator_.GetCurrentAnimatorStateInfo(0).IsName("battle_summoner_support_skill_entry"))
            {
                yield return null;
            }

			// The callback runs before the view is hidden and spine_ is destroyed, so it can still
			// read the view.
			if (finish != null)
			{
				finish(this);
			}

            this.gameObject.SetActive(false);
			Destroy(spine_.gameObject);
            spine_ = null;
		}

		private void Awake()
		{

		}

		private void Start()
		{

		}

		private void Update()
		{

		}

		private void OnDestroy()
		{

		}
	}
}
