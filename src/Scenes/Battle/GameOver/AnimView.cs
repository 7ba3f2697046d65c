/*
 * Drives the advice panel shown during the game-over sequence. It sets the panel's title and
 * advice text, plays the entry animation, and reports through a callback once its animator reaches
 * the stay state. Taps on the full-screen wall button go to whatever OnClick handler is set;
 * View.OnGameOver sets that handler only after the advice entry finishes, then waits for the
 * player's tap.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class AnimView : MonoBehaviour
        {
            private const string AnimNameStay = "gameover_advice_stay";

            /// <summary>
            /// Raised by a tap on btnWall_. While it is null a tap does nothing, so taps made
            /// before a handler is assigned are lost.
            /// </summary>
            public System.Action OnClick
            {
                get;
                set;
            }

            [SerializeField]
            private Animator animator_;

            [SerializeField]
            private Text txtAdviceTitle_;

            [SerializeField]
            private Text txtAdvice_;

            [SerializeField]
            private Button btnWall_;

            /// <summary>
            /// Sets the entry trigger, then calls entryEnd once layer 0 is in the
            /// gameover_advice_stay state; entryEnd may be null.
            /// </summary>
            public void AdviceEntry(System.Action entryEnd)
            {
                animator_.SetTrigger("entry");
                AnimNextCallback(
                    AnimNameStay,
                    () =>
                    {
                        if (entryEnd != null)
                        {
                            entryEnd();
                        }
                    }
                );
            }

            public void AdviceOut()
            {
                animator_.SetTrigger("out");
            }

            public void SetAdviceText(string adviceText)
            {
                var title = TALVORA.Text.Manager.GetText("battle_game_over_advice_title");
                txtAdviceTitle_.text = title;
                txtAdvice_.text = adviceText;
            }

            private void OnWallClick()
            {
                if (OnClick != null) OnClick();
            }

            private void AnimNextCallback(string nextAnimName, System.Action callback)
            {
                StartCoroutine(
                    DoAnimNextCallback(
                        nextAnimName,
                        callback
                    )
                );
            }

            /// <summary>
            /// Polls layer 0 once per frame, starting with a check in the same frame the coroutine
            /// begins. It runs callback on the first frame the state name matches; if that state is
            /// never reached, the coroutine keeps waiting for as long as the object lives.
            /// </summary>
            private IEnumerator DoAnimNextCallback(string nextAnimName, System.Action callback)
            {
                while (!animator_.GetCurrentAnimatorStateInfo(0).IsName(nextAnimName))
                {
                    yield return null;
                }

                if (callback != null)
                {
                    callback();
                }
            }

            private void Awake()
            {
                btnWall_.onClick.AddListener(() =>
                {
                    OnWallClick();
                });
            }

            // Use this for initialization
            void Start()
            {

            }

            // Update is called once per frame
            void Update()
            {

            }

            private void OnDestroy()
            {

            }
        }
    }
}
