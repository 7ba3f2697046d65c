/*
 * Shows the secret dungeon discovery effect. Create loads the prefab under a parent, and Setup
 * fills in the message and devil icon and starts the entry animation, the sound and the optional
 * vibration. A coroutine then waits one second and fires onTutorialStartTiming. It waits until the
 * player taps the touch area or the animation reports completion, then fires onClickNext and
 * destroys the view. Both callbacks are read only after the delay, so a caller can assign them
 * after Create returns.
 */
using System;
using System.Collections;
using Peltevex.Common;
using Peltevex.Common.Animation;
using Peltevex.Common.UI;
using Peltevex.Http.Devil;
using Peltevex.Sound;
using Peltevex.Sys.UI;
using Peltevex.Sys.Sound.BGM;
using Peltevex.Sys.Sound.SE;
using Peltevex.Sys.Vibrator;
using Peltevex.Utility;
using UnityEngine;
using UnityEngine.UI;
using SE = Peltevex.Sys.Sound.SE;
using VibratorPlayer = Peltevex.Sys.Vibrator.Player;

namespace Peltevex.Scenes.Result
{
    /// <summary>
    /// 秘密ダンジョン演出
    /// </summary>
    public class ViewSecretDungeon : MonoBehaviour
    {
        /// <summary>
        /// 起動パラメータ
        /// </summary>
        public class InitParam
        {
            /// <summary>
            /// Text shown in txtMessage; devil_id selects the devil whose medium icon is loaded
            /// into rimg.
            /// </summary>
            public string message;
            public int devil_id;
            public InitParam(int devil_id, string message)
            {
                this.devil_id = devil_id;
                this.message = message;
            }
        }

        /// <summary>
        /// 次へ進むときのコールバック
        /// </summary>
        public Action onClickNext;

        public Action onTutorialStartTiming;

        /// <summary>
        /// 演出アニメーション
        /// </summary>
        [SerializeField]
        private Animator anim;

        [SerializeField]
        private EventReceiver animEvent;

        [SerializeField]
        private Utility.EventTrigger touchArea;
        [SerializeField]
        private RawImage rimg;
        [SerializeField]
        private Text txtMessage;

        /// <summary>
        /// Set by the animation event, reset in Setup, and read each frame by WaitForTouch. An
        /// event that arrives during the one-second delay therefore ends the wait on its first
        /// check.
        /// </summary>
        private bool isAnimFinish = false;


        /// <summary>
        /// 秘密ダンジョン演出ビュー作成
        /// </summary>
        /// <param name="param"></param>
        /// <param name="parent"></param>
        public static ViewSecretDungeon Create(InitParam param, Transform parent)
        {
            ViewSecretDungeon view = Manager.Create<ViewSecretDungeon>(
                "Prefabs/Result/secret_dungeon", parent, null, null, TALVORA.uGUI.Layer.UI
            );
            view.Setup(param);
            return view;
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="param"></param>
        private void Setup(InitParam param)
        {
            txtMessage.text = param.message;
            SCBD cbd = Context.FindDevil(param.devil_id);
            // When no devil matches the id, the icon request is skipped and the image is left as
            // it is.
            if (cbd != null)
            {
                string path = Static.GetImageFilePath(Static.Icon.DevilMedium, cbd.img);
                ImageLoader.Request(rimg, path);
            }

            anim.SetTrigger("entry");
            SE.Player.Play(SE_SYS_CMN.RSLT_SECRET_QUEST_FIND);

            if (VibratorPlayer.Enable) VibratorPlayer.Play(1.5f, 0.3f);

            // Cleared before the handler is attached. The handler ignores its int argument, so any
            // animation event counts as completion.
            isAnimFinish = false;
            animEvent.onEvent = (int d) => { isAnimFinish = true; };  // アニメーション側のイベントで完了とする

            StartCoroutine(SetActiveDelay());
        }

        private IEnumerator SetActiveDelay()
        {
            // The touch area is enabled only after this wait, so taps in the first second are not
            // taken.
            yield return new WaitForSeconds(1.0f);

            if (onTutorialStartTiming != null)
            {
                onTutorialStartTiming();
            }

            // タッチ処理
            yield return StartCoroutine(WaitForTouch());

            if (onClickNext != null)
            {
                onClickNext();
            }

            // 自身を破棄
            Destroy(this.gameObject);
        }

        /// <summary>
        /// タッチかアニメーション完了を待つ
        /// </summary>
        /// <returns></returns>
        public IEnumerator WaitForTouch()
        {
            bool isDone = false;
            // The touch area is enabled only for the wait and disabled again on both exit paths;
            // this also replaces any earlier onClick handler.
            touchArea.gameObject.SetActive(true);
            touchArea.onClick = () => { isDone = true; };

            // タッチかアニメ完了を待つ
            while (!isDone)
            {
                // Checked once per frame after the null yield, so completion is noticed at most a
                // frame late.
                if (isAnimFinish)
                {
                    break;
                }
                yield return null;
            }

            touchArea.gameObject.SetActive(false);
            yield break;
        }
    }
}
