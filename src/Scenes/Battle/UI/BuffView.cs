/*
 * Manages three BuffElementView instances, one each for attack, vit and agi. Each SetValue shows
 * the elements whose value and turn count are both nonzero, parents them into roots in that order,
 * and clears the others. The last arguments are kept, so Resume can redraw them after a Hide or a
 * reset of the elements.
 */
using UnityEngine;
using Sys = Peltevex.Sys.UI;

namespace Peltevex.Scenes.Battle.UI
{
    public class BuffView : MonoBehaviour
    {
        [SerializeField]
        private Transform[] roots;

        private BuffElementView mAtk;
        private BuffElementView mVit;
        private BuffElementView mAgi;

		/// <summary>
		/// Holds the raw inputs of the last SetValue, including those of hidden elements, for
		/// Resume.
		/// </summary>
		private Status prevStatus_ = new Status();

        struct Status
        {
            public int Atk { get; set; }
            public int Vit { get; set; }
            public int Agi { get; set; }
            public int AtkTurn { get; set; }
            public int VitTurn { get; set; }
            public int AgiTurn { get; set; }
        }

        public void Init()
        {
            mAtk = Sys.UI.Manager.Create<BuffElementView>(ResourcePath.createUI("battle_buff_offense"), transform, "battle", (string)null, TALVORA.uGUI.Layer.UI, false);
            mVit = Sys.UI.Manager.Create<BuffElementView>(ResourcePath.createUI("battle_buff_defense"), transform, "battle", (string)null, TALVORA.uGUI.Layer.UI, false);
            mAgi = Sys.UI.Manager.Create<BuffElementView>(ResourcePath.createUI("battle_buff_speed"), transform, "battle", (string)null, TALVORA.uGUI.Layer.UI, false);

            // Each element is switched on once and then off, so all three start hidden.
            mAtk.gameObject.SetActive(true);
            mVit.gameObject.SetActive(true);
            mAgi.gameObject.SetActive(true);

            mAtk.gameObject.SetActive(false);
            mVit.gameObject.SetActive(false);
            mAgi.gameObject.SetActive(false);

			// These zero calls leave the elements hidden, because SetTurn and SetBuff ignore zero
			// on inactive objects.
			SetValue(0, 0, 0, 0, 0, 0);
        }

        public void SetValue(int atk, int vit, int agi, int atkTurn, int vitTurn, int agiTurn)
        {
            // index counts the shown elements so they fill roots from slot 0 upward. For example,
            // with atk 0, vit 2 for 3 turns and agi -1 for 1 turn, vit goes to roots[0] and agi to
            // roots[1]. roots needs as many entries as elements shown at once, up to three.
            var index = 0;

            if (atk != 0 && atkTurn != 0)
            {
                mAtk.SetTurn(atkTurn);
                mAtk.SetBuff(atk);
                ConnectView(mAtk, roots[index]);
                index++;
            }
            else
            {
                // Clearing a visible element fires its "out_up" or "out_down" trigger and resets
                // its turn count.
                mAtk.SetTurn(0);
                mAtk.SetBuff(0);
            }

            if (vit != 0 && vitTurn != 0)
            {
                mVit.SetTurn(vitTurn);
                mVit.SetBuff(vit);
                ConnectView(mVit, roots[index]);
                index++;
            }
            else
            {
                mVit.SetTurn(0);
                mVit.SetBuff(0);
            }

            if (agi != 0 && agiTurn != 0)
            {
                mAgi.SetTurn(agiTurn);
                mAgi.SetBuff(agi);
                ConnectView(mAgi, roots[index]);
                index++;
            }
            else
            {
                mAgi.SetTurn(0);
                mAgi.SetBuff(0);
            }

            prevStatus_.Atk = atk;
            prevStatus_.Vit = vit;
            prevStatus_.Agi = agi;
            prevStatus_.AtkTurn = atkTurn;
            prevStatus_.VitTurn = vitTurn;
            prevStatus_.AgiTurn = agiTurn;
        }

        /// <summary>
        /// With isClear the elements first play their clear transitions and the stored status
        /// becomes zero. Without it, the status is kept for Resume. Either way the elements are
        /// forced inactive at once.
        /// </summary>
        public void Hide(bool isClear = false)
        {
            if (isClear)
            {
                SetValue(0, 0, 0, 0, 0, 0);
            }
			mAtk.gameObject.SetActive(false);
    		mVit.gameObject.SetActive(false);
			mAgi.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resetting first makes each element treat the redraw as a first display, so stale counts
        /// produce no transition triggers.
        /// </summary>
        public void Resume()
        {
            mAtk.Reset();
			mVit.Reset();
            mAgi.Reset();

            SetValue(prevStatus_.Atk,
                      prevStatus_.Vit,
                      prevStatus_.Agi,
                      prevStatus_.AtkTurn,
                      prevStatus_.VitTurn,
                      prevStatus_.AgiTurn);
        }

        private void ConnectView(BuffElementView view, Transform parent)
        {
            // A null root leaves the element under its current parent.
            if (parent == null) return;

            view.gameObject.transform.SetParent(parent, false);
        }

        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// The elements are destroyed explicitly, because ConnectView may have moved them under
        /// roots outside this object's hierarchy.
        /// </summary>
        void OnDestroy()
        {
            if (mAtk != null && mAtk.gameObject != null)
            {
                Destroy(mAtk.gameObject);
            }
            if (mVit != null && mVit.gameObject != null)
            {
                Destroy(mVit.gameObject);
            }
            if (mAgi != null && mAgi.gameObject != null)
            {
                Destroy(mAgi.gameObject);
            }
        }
   }
}
