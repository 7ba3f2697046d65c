/*
 * Draws one buff or debuff indicator: a sign shown through animator triggers, and a remaining-turn
 * count split over two text fields. SetBuff and SetTurn compare each new value with the last one
 * they drew to pick a transition trigger. Animation events then copy the new count into the main
 * text or hide the object.
 */
using Peltevex.Common.Animation;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Scenes.Battle.UI
{
    public class BuffElementView : MonoBehaviour
    {
        [SerializeField]
        private Text[] mTurnText;
        [SerializeField]
        private Animator mAnimator;

        private int mPrevBuff = 0;
        private int mPrevTurn = 0;

        [SerializeField]
        private EventReceiver mEventReceiver;

        /// <summary>
        /// Forgets the last drawn values, so the next SetTurn and SetBuff act as a first display.
        /// The animator and the texts are left as they are.
        /// </summary>
        public void Reset()
        {
            mPrevBuff = 0;
            mPrevTurn = 0;
        }

        public void SetTurn(int turn)
        {
            // A zero on a hidden element is ignored, so clearing one that is already hidden does
            // not make it visible.
            if (turn == 0 && !gameObject.activeSelf) return;
            if (!gameObject.activeSelf) gameObject.SetActive(true);

            // The first count after a reset goes straight into text 0. Later counts go into text
            // 1, and animation event 0 copies mPrevTurn into text 0.
            if (mPrevTurn == 0) mTurnText[0].text = turn.ToString();
            else mTurnText[1].text = turn.ToString();

            // The trigger depends on the buff sign and on whether turns fell or rose. For example,
            // a positive buff going from 3 to 2 turns fires "up_count", and going from 2 to 4
            // fires "up_to_up".
            if (mPrevTurn != 0 && mPrevTurn != turn)
            {
                if (mPrevBuff > 0)
                {
                    if (mPrevTurn > turn) mAnimator.SetTrigger("up_count");
                    else mAnimator.SetTrigger("up_to_up");
                }
                if (mPrevBuff < 0)
                {
                    if (mPrevTurn > turn) mAnimator.SetTrigger("down_count");
                    else mAnimator.SetTrigger("down_to_down");
                }
            }

            mPrevTurn = turn;
        }

        public void SetBuff(int val)
        {
            if (val == 0 && !gameObject.activeSelf) return;
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            // Setting the same value again fires no trigger.
            if (val == mPrevBuff) return;

            if (val > 0) { mAnimator.SetTrigger("up"); }
            if (val < 0) { mAnimator.SetTrigger("down"); }
            if (val == 0)
            {
                if (mPrevBuff > 0)
                {
                    mAnimator.SetTrigger("out_up");
                    // Clearing the remembered turn lets the next SetTurn write text 0 directly,
                    // with no count animation.
                    mPrevTurn = 0;
                }
                if (mPrevBuff < 0)
                {
                    mAnimator.SetTrigger("out_down");
                    mPrevTurn = 0;
                }
            }

            mPrevBuff = val;
        }

        private void Start()
        {
            // Event id 0 copies the current turn into text 0. Any other id hides the element.
            mEventReceiver.onEvent = new Action<int>((id) =>
            {
                if (id == 0) mTurnText[0].text = mPrevTurn.ToString();
                else gameObject.SetActive(false);
            });
        }
    }
}
