/*
 * Shows the "GATEKEEPER" title animation in battle. Create loads the prefab under the given root,
 * writes the word into the main text and one letter per sub text, and routes the animation event
 * receiver to OnAnimationEnd. Entry shows the object and fires the "entry" trigger. The static
 * IsPlaying flag is true from Entry until the animation event destroys the object.
 */
using TALVORA.Common;
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;
using uGUI = TALVORA.uGUI;

namespace Peltevex.Scenes.Battle
{
    public class GkTitleView : MonoBehaviour
    {
        public const string GateKeeper = "GATEKEEPER";

        //-----------------------------------------------------------------------------
        // inspector表示用の変数

        [SerializeField] private Common.Animation.EventReceiver receiver;

        [SerializeField] private Animator anim;

        [SerializeField] private Text txtMain_;

        /// <summary>0文字目から順に8文字</summary>
        [SerializeField] private Text[] txtSub_;

        //-----------------------------------------------------------------------------
        // 処理
        public static GkTitleView Create(Transform root)
        {
            var ui = Manager.Create<GkTitleView>(ResourcePath.createUI("gk_title"), root, "battle", null, uGUI.Layer.UI);
            ui.Setup();
            // Create resets the shared flag, so a view that has been made but not yet entered
            // never counts as playing.
            IsPlaying = false;
            return ui;
        }

        public void Entry()
        {
            gameObject.SetActive(true);
            anim.SetTrigger("entry");
            IsPlaying = true;
        }

        //-------------------------------------------------------------------------

        #region function
        private void Setup()
        {
            txtMain_.text = GateKeeper;
            // One sub text per character of GateKeeper, so txtSub_ needs at least 10 elements or
            // this loop throws.
            for (int i = 0; i < GateKeeper.Length; i++)
            {
                txtSub_[i].text = GateKeeper[i].ToString();
            }

            // Any event from the receiver ends the view, whatever its id.
            receiver.onEvent = OnAnimationEnd;
        }

        #endregion



        #region built-in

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

        #endregion

        #region 

        public void OnAnimationEnd(int id)
        {
            // The flag is cleared before Destroy, because the object is gone once the frame ends.
            IsPlaying = false;
            Destroy(gameObject);
        }

        #endregion
        //-----------------------------------------------------------------------------

        /// <summary>
        /// 再生中か
        /// </summary>
        public static bool IsPlaying = false;
    }
}
