/*
 * Runs the game over screen as a coroutine: Initialize shows the object, fades the message in over
 * two seconds and then waits for a tap before calling onEnd. Taps arrive through the button
 * listener added in Awake and set mIsClicked, which the coroutine polls each frame.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using TALVORA.uGUI;

using Text = TALVORA.Text.Manager;

using UI = Peltevex.Sys.UI.Manager;

namespace Peltevex.Scenes.Battle.UI {
    public class GameOverView : MonoBehaviour
	{
        [SerializeField] private UnityEngine.UI.Text mText;
        [SerializeField] private UnityEngine.UI.Text mTips;
        [SerializeField] private Button mTouch;

        private bool mIsClicked;

        public GameOverView()
        {
        }

        public IEnumerator Initialize(string text, string tips, System.Action onEnd)
        {
            Show();
            // Discards any tap made before the screen opened.
            mIsClicked = false;

            mText.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            mText.text = text;
            mTips.text = tips;

            var time = 0.0f;
            // Alpha follows time / 2, so after one second the text is half visible.
            while (time < 2.0f) {
                yield return null;
                time += Time.deltaTime;
                if (mIsClicked) {
                    // A tap during the fade finishes it at once; the flag is cleared so the same
                    // tap does not also end the wait below.
                    time = 2.0f;
                    mIsClicked = false;
                }
                var ratio = time / 2.0f;
                if (ratio > 1.0f) {
                    ratio = 1.0f;
                }
                mText.color = new Color(1.0f, 1.0f, 1.0f, ratio);
            }

            // A second tap is needed once the text is fully shown.
            while (!mIsClicked) {
                yield return null;
            }

            // onEnd may be null, in which case the coroutine just ends.
            if (onEnd != null) {
                onEnd();
            }
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void OnClicked()
        {
            this.mIsClicked = true;
        }

        private void Awake()
        {
            mTouch.onClick.AddListener(this.OnClicked);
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
