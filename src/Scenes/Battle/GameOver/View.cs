/*
 * Runs the animations of the continue and game-over screen: the entry into the continue stay
 * state, the out animation on a revive, and the full game-over sequence with the advice panel.
 * Each public coroutine sets an animator trigger, then waits on a flag. A polling coroutine sets
 * that flag once layer 0 reaches, or leaves, a named state. Control gets the view from Create and
 * reaches its EventView through Event.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Common.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex
{
    namespace Scenes.Battle.GameOver
    {
        public class View : Peltevex.Utility.MVC.View
        {
            // しゃがみ状態維持
            private const string AnimationContinue = "out";
            // 始まり
            private const string AnimationGameOver = "gameover";
            // 待機
            private const string AnimationGameOverStay = "gameover_stay";

            // 復活待機
            private const string AnimNameStay           = "battle_continue_stay";
            // 復活選択時の消滅
            private const string AnimNameContinue       = "battle_continue_out";
            // GameOver
            private const string AnimNameGameOver       = "battle_gameover_stay";
            // GameOver
            private const string AnimNameGameOverOut    = "battle_gameover_out";

            [SerializeField]
            private Animator animator_;

            [SerializeField]
            private EventView eventView_;

            [SerializeField]
            private GameObject gameOverRoot_;

            [SerializeField]
            private GameObject noizRoot_;

            [SerializeField]
            private AnimView animView_;

            [SerializeField]
            private RawImage rimgBG_;
            
            public EventView Event { get { return eventView_; } }

            /// <summary>
            /// Loads the battle_continue_ui prefab through the UI manager and starts the entry at
            /// once; entryEnd runs when the continue stay state is reached.
            /// </summary>
            public static View Create(System.Action entryEnd)
            {
                var view = Sys.UI.Manager.Create<View>(
                    "Prefabs/Battle/UI/battle_continue_ui",
                    null,
                    AnimationGameOver
                );

                view.Init();
                view.Entry(entryEnd);
                return view;
            }

            /// <summary>
            /// Triggers out and finishes once the animator is no longer in battle_continue_out.
            /// </summary>
            public IEnumerator OnContinue()
            {
                var isEndFlag = false;

                animator_.SetTrigger(AnimationContinue);
                AnimNextCallback(
                    AnimNameContinue,
                    () =>
                    {
                        isEndFlag = true;
                    },
                    true
                );

                while (isEndFlag == false)
                {
                    yield return null;
                }
            }

            /// <summary>
            /// Runs in four phases. First it shows the game-over and noise roots and plays the
            /// first sound while waiting for the game-over stay state. Next it fills and enters the
            /// advice panel and waits for it to settle. Then it waits for a tap, assigning OnClick
            /// only now so earlier taps are ignored. Last it triggers out, plays the second sound
            /// and waits until battle_gameover_out has been left. isEndFlag is reset to gate each
            /// phase.
            /// </summary>
            public IEnumerator OnGameOver(string advice)
            {
                noizRoot_.SetActive(true);
                gameOverRoot_.SetActive(true);

                var isEndFlag = false;
                animator_.SetTrigger(AnimationGameOver);
                var gm = Scenes.Battle.BattleCommon.Singleton<GameManager>.Instance;
                gm.Sound.PlaySE(Sound.SE_SYS_CMN.GOV_DEAD_ANM01);
                
                AnimNextCallback(
                    AnimNameGameOver,
                    () =>
                    {
                        animView_.SetAdviceText(advice);
                        animView_.AdviceEntry(() =>
                        {
                            isEndFlag = true;
                        });
                    },
                    false
                );
                while (isEndFlag == false)
                {
                    yield return null;
                }

                isEndFlag = false;
                animView_.OnClick = () =>
                    {
                        isEndFlag = true;
                    };
                while (isEndFlag == false)
                {
                    yield return null;
                }

                isEndFlag = false;
                animator_.SetTrigger(AnimationContinue);
                gm.Sound.PlaySE(Sound.SE_SYS_CMN.GOV_DEAD_ANM02);

                AnimNextCallback(
                    AnimNameGameOverOut,
                    () =>
                    {
                        isEndFlag = true;
                    },
                    true
                );

                while (isEndFlag == false)
                {
                    yield return null;
                }
            }

            private void Init()
            {

            }
            /// <summary>
            /// Both roots are hidden here and shown again only by OnGameOver, so the continue
            /// question appears without the game-over layers.
            /// </summary>
            private void Entry(System.Action entryEnd)
            {
                animator_.SetTrigger("entry");
                gameOverRoot_.SetActive(false);
                noizRoot_.SetActive(false);
                AnimNextCallback(
                    AnimNameStay,
                    () =>
                    {
                        if (entryEnd != null)
                        {
                            entryEnd();
                        }
                    },
                    false
                );
            }

            private void AnimNextCallback(string nextAnimName, System.Action callback, bool isReverce = false)
            {
                StartCoroutine(
                    DoAnimNextCallback(
                        nextAnimName,
                        callback,
                        isReverce
                    )
                );
            }

            /// <summary>
            /// The first yield gives the animator a frame to act on a trigger set just before the
            /// call. With isReverce, the callback fires once the named state is no longer current;
            /// otherwise it fires once that state is current. A state that never matches, or never
            /// ends, leaves the coroutine waiting.
            /// </summary>
            private IEnumerator DoAnimNextCallback(string nextAnimName, System.Action callback, bool isReverce = false)
            {
                yield return null;

                if (isReverce == true)
                {
                    while (animator_.GetCurrentAnimatorStateInfo(0).IsName(nextAnimName))
                    {
                        yield return null;
                    }
                }
                else
                {
                    while (!animator_.GetCurrentAnimatorStateInfo(0).IsName(nextAnimName))
                    {
                        yield return null;
                    }
                }

                if (callback != null)
                {
                    callback();
                }
            }

            /// <summary>
            /// The background image is requested as soon as the view object wakes.
            /// </summary>
            private void Awake()
            {
                Peltevex.Common.UI.ImageLoader.Request(rimgBG_, "continue_bg.png");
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
