/*
 * Manages one analyze-icon effect object that is created hidden, shown again each time it plays,
 * and reports that it has finished through a single callback. Create builds the object through the
 * UI manager and runs Setup, which switches it on and then off so it starts inactive.
 * SetAnimFinish stores the callback and gives it two routes: the animation receiver's Finish
 * action and a fallback coroutine. Whichever route runs first calls the callback and clears it, so
 * the other route finds null. Hiding through SetActive(false) also runs a callback that is still
 * pending.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Peltevex.Scenes.Battle.UI.Analyze
{
    public class IconEffBase : MonoBehaviour
    {
        /// <summary>
        /// Prefab names passed to Create; IconInfo builds one effect of each kind.
        /// </summary>
        public const string PrefabDemerit = "eff_analyze_demerit";

        public const string PrefabMerit = "eff_analyze_merit";

        public const string PrefabFound = "eff_analyze_found";

        public const string PrefabFake = "eff_analyze_fake";

        /// <summary>
        /// アニメーションイベント受信
        /// </summary>
        [SerializeField] private IconEffAnim iconEffAnim_;

        /// <summary>
        /// アニメーション終了アクション
        /// </summary>
        private System.Action finishAction_;

        /// <summary>
        /// アニメーション演出用コルーチン
        /// </summary>
        private IEnumerator animEnumerator_;

        public static IconEffBase Create(string prefabName, Transform root)
        {
            IconEffBase ret = Peltevex.Sys.UI.Manager.Create<IconEffBase>(
                ResourcePath.createUI(prefabName),
                root,
                "battle", null,
                TALVORA.uGUI.Layer.UI, false
            );

            // When the manager returns null, Setup is skipped and the caller receives null.
            if (ret != null)
            {
                ret.Setup();
            }
            return ret;

        }

        public void SetAnimFinish(System.Action finishAction)
        {
            if (iconEffAnim_ != null)
            {
                finishAction_ = finishAction;

                iconEffAnim_.Finish = () =>
                {
                    if (finishAction_ != null)
                    {
                        finishAction_();
                        finishAction_ = null;
                    }

                    // The animation route also hides the object; the coroutine route only runs the
                    // callback.
                    SetActive(false);
                };

                // An older coroutine is stopped before a replay. It reads finishAction_ when it
                // fires, so if it were left running it would call the new callback early.
                if (animEnumerator_ != null)
                {
                    StopCoroutine(animEnumerator_);
                    animEnumerator_ = null;
                }

                // Fallback coroutine, created with a 2.0 second argument, that runs the callback
                // if the animation route has not.
                animEnumerator_ = BattleCommon.WaitActionWithParam(2.0f, () => {
                    if (finishAction_ != null)
                    {
                        finishAction_();
                        finishAction_ = null;
                    }

                    animEnumerator_ = null;
                }, false);
                StartCoroutine(animEnumerator_);
            }
        }

        public void SetActive(bool isActive)
        {
            if (!isActive)
            {
                if (finishAction_ != null)
                {
                    finishAction_();
                    finishAction_ = null;
                }
                animEnumerator_ = null;

            }
            gameObject.SetActive(isActive);
        }

        private void Setup()
        {
            SetActive(true);
            SetActive(false);
        }

        private void Awake()
        {
        }

        private void OnDestroy()
        {
        }
    }
}
