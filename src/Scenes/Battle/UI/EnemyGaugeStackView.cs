/*
 * Shows and hides a marker of the remaining HP stack through animator triggers, with isShow_
 * recording the intended state. OnDecrease plays the decrease trigger, marks the marker hidden,
 * and deactivates the object once the decrease state has ended. OnShow reactivates it, plays the
 * ascent trigger and cancels any hide still waiting. Create loads the prefab and starts it in the
 * shown state.
 */
using UnityEngine;
using TALVORA.uGUI;

using System.Collections;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI
{
    /// <summary>
    /// ゲート敵残Hpスタック数管理
    /// </summary>
    public class EnemyGaugeStackView : MonoBehaviour
    {
        [SerializeField] private Animator animator_;
        private bool isShow_;

        public static EnemyGaugeStackView Create(Transform root, Color imageColor)
        {
            var view = Sys.UI.Manager.Create<EnemyGaugeStackView>(ResourcePath.createUI("battle_gk_hp_stack"), root, "battle");
            view.Setup();
            view.SetImageColor(imageColor);

            return view;
        }

        public void OnDecrease()
        {
            // Ignored when already hidden, so repeated calls do not restart the hide.
            if (isShow_) {
                StartCoroutine(DoOnDecrease());
            }
        }

        private IEnumerator DoOnDecrease()
        {
            animator_.SetTrigger("decrease");
            isShow_ = false;

            // wait hide
            yield return null;
            // One frame passes first so the animator can enter the decrease state before it is
            // polled; otherwise the loop could see the old state and deactivate the object at
            // once.
            while (animator_.GetCurrentAnimatorStateInfo(0).IsName("battle_gk_hp_stack_decrease"))
            {
                yield return null;
            }

            SetActive(false);
        }

        public void OnShow()
        {
            if (!isShow_) {
                // Stops a pending DoOnDecrease so it cannot deactivate the object after it has
                // been shown again.
                StopAllCoroutines();
                SetActive(true);
                animator_.SetTrigger("ascent");
                isShow_ = true;
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetImageColor(Color imageColor)
        {
        }

        private void Setup()
        {
            isShow_ = true;
        }

        private void Awake()
        {
            
        }

        // Use this for initialization
        private void Start()
        {
            
        }

        // Update is called once per frame
        private void Update()
        {
            
        }

        private void OnDestroy()
        {  
        }
    }
}
