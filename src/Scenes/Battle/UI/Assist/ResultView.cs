/*
 * Shows the fame, and any prizes, earned from an assist in a timed popup that then destroys
 * itself. Both entry points go through create, which replaces any child with the same prefab name
 * and then applies the lighting data and the canvas sort overrides. CreateWithSend returns its
 * display coroutine for the caller to run, while initialize starts its coroutine on the view
 * itself. Each coroutine sets the text, plays the fame sound, waits DispTime seconds and destroys
 * the object; the send path first also waits for a running assist tutorial to end.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TALVORA.Common;
using TALVORA.Http;
using Peltevex.Utility;
using Peltevex.Sys;
using TALVORA.uGUI;
using UnityEngine.UI;
using Data = Peltevex.Http;
using System.Collections;

namespace Peltevex.Scenes.Battle.UI.Assist
{
    public class ResultView : MonoBehaviour
    {
        public const string PrefabResultName = "battle_get_info";

        [SerializeField]
        private Animator animRoot_;

        [SerializeField]
        private TALVORA.uGUI.TextWithRawImage text_;

        [SerializeField]
        private LightData lightMode_;

        [SerializeField]
        private SortData sortData_;

        /// <summary>
        /// This is the number of seconds the popup stays up before it destroys itself (3 by
        /// default). It is counted by summing Time.deltaTime, so the count pauses while the time
        /// scale is zero.
        /// </summary>
        [SerializeField]
        private float DispTime = 3.0f;

        private static ResultView create(Transform root)
        {
            string path = ResourcePath.createUI(PrefabResultName);

            // The child is found by PrefabResultName, so a second result replaces the first; the
            // old object is only destroyed at the end of the frame.
            Transform child = root.Find(PrefabResultName);
            if (null != child)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            ResultView view = Peltevex.Sys.UI.Manager.Create<ResultView>(
                path, root, "assist", PrefabResultName,
                Layer.UI, false);

            // Lighting and canvas sorting are applied once, right after creation and before any
            // display coroutine runs.
            view.lightMode_.Process();
            view.sortData_.Process();

            return view;
        }

        /// <summary>
        /// Returns the coroutine without starting it, so the view exists but shows no text or entry
        /// animation until the caller runs the coroutine.
        /// </summary>
        public static IEnumerator CreateWithSend(Transform root, Data.Battle.BattleAssistSendResponse sendResponse)
        {
            ResultView view = create(root);

            return view.InitWithSend(sendResponse);
        }
        
        /// <summary>
        /// Starts the display on the view itself, so it runs until the view destroys itself and the
        /// caller does not need to drive it.
        /// </summary>
        public static void initialize(Transform root, int fame)
        {
            ResultView view = create(root);

            view.StartCoroutine(view.initialize(fame));
        }

        private IEnumerator InitWithSend(Data.Battle.BattleAssistSendResponse sendResponse)
        {
            StringBuilder sb = SharedStringBuilder.get();
            sb.Append(TALVORA.Text.Manager.GetText("battle_assist_fame")).
                Append(sendResponse.fame).AppendLine();
            
            // Prizes are optional, and any prize whose id Common.Context.FindItem cannot find is
            // skipped. For example, fame 10 with one known prize gives three lines: the fame text
            // plus 10, one reward line, and then the get text with no trailing line break.
            if (sendResponse.prizes != null && 0 < sendResponse.prizes.Length)
            {
                foreach (Data.Item.SCItem item in sendResponse.prizes)
                {
                    Data.Item.SCBD data = Common.Context.FindItem(item.id);
                    if (data == null)
                    {
                        continue;
                    }
                    sb.AppendLine(TALVORA.Text.Manager.GetText("battle_rescue_reward", item.num, data.name));
                }
            }
            sb.Append(TALVORA.Text.Manager.GetText("battle_assist_get"));

            animRoot_.SetTrigger("entry");
            TextManager.SetTextRaw(text_, sb.ToString());

            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
            var se = Sound.SE_SYS_CMN.BTL_FAME_GET;
            gameManager.Sound.PlaySE(se);

            // Counts scaled frame time up to DispTime; with the 3 s default at 60 fps this is
            // about 180 frames.
            float time = 0f;
            while (time < DispTime)
            {
                time += Time.deltaTime;
                yield return null;
            }

            // チュートリアル中の救援系統の特殊処理
            {
                // チュートリアル中であるか?
                bool isPlayingTutorial = false;
                // When an assist tutorial is playing, its StartB step is started and the loop
                // below waits until DramaEndAction clears the captured isPlayingTutorial flag;
                // with no tutorial the loop is skipped at once.
                Tutorial.Manager tutorialManager = BattleCommon.Singleton<Tutorial.Manager>.Instance;
                Tutorial.Assist assistTutorial = tutorialManager.GetPlayingTutorial<Tutorial.Assist>();
                if (assistTutorial != null)
                {
                    // チュートリアルを再生する
                    isPlayingTutorial = true;
                    assistTutorial.StartB();
                    assistTutorial.DramaEndAction += () =>
                    {
                        isPlayingTutorial = false;
                    };
                }

                while (isPlayingTutorial == true)
                {
                    // チュートリアル中は待機
                    yield return null;
                }
            }

            // The object is destroyed only after the tutorial wait, so the popup stays on screen
            // while the tutorial runs.
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// This variant shows fame only, with no prizes, and puts the get text on the same line as
        /// the number; for example, fame 5 gives the fame text, then 5, then the get text, with no
        /// line break.
        /// </summary>
        private IEnumerator initialize(int fame)
        {
            StringBuilder sb = SharedStringBuilder.get();
            sb.Append(TALVORA.Text.Manager.GetText("battle_assist_fame"))
                .Append(fame)
                .Append(TALVORA.Text.Manager.GetText("battle_assist_get"));

            animRoot_.SetTrigger("entry");
            TextManager.SetTextRaw(text_, sb.ToString());

            GameManager gameManager = BattleCommon.Singleton<GameManager>.Instance;
            var se = Sound.SE_SYS_CMN.BTL_FAME_GET;
            gameManager.Sound.PlaySE(se);

            float time = 0f;
            while (time < DispTime)
            {
                time += Time.deltaTime;
                yield return null;
            }

            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// This subclass's DoProcess does no work of its own, even though create calls Process on
        /// it.
        /// </summary>
        [System.Serializable]
        public class LightData : LightMode.Data
        {
            protected override void DoProcess()
            {
            }
        }

        /// <summary>
        /// Makes each listed canvas override sorting and use orderId_ (122 by default), so that
        /// canvas's sorting order applies instead of the parent canvas's; null entries are skipped.
        /// </summary>
        [System.Serializable]
        public class SortData
        {
            [SerializeField]
            private List<Canvas> changeList_;

            [SerializeField]
            private int orderId_ = 122;

            public void Process()
            {
                foreach (Canvas canvas in changeList_)
                {
                    if (canvas == null)
                    {
                        continue;
                    }

                    canvas.overrideSorting = true;
                    canvas.sortingOrder = orderId_;
                }
            }
        }
    }
}
