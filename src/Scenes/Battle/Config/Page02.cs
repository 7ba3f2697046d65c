/*
 * A battle config page whose serialized OptData block holds inspector references to a set of
 * option buttons and one InputFieldItem. Unity's Awake forwards to opt_.Setup, and the
 * PageBase.Open override forwards to opt_.Open. Close and the other Unity callbacks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine.Video;

namespace Peltevex.Scenes.Battle.Config
{
    public class Page02 : PageBase
    {
        /// <summary>
        /// Serializable so that Unity stores its button and input references inside the page's opt_
        /// field and fills them from the inspector.
        /// </summary>
        [Serializable]
        public class OptData
        {
            [SerializeField]
            Button btnStage_ = null;

            /// <summary>
            /// Reports isEffectDisable_, which is assigned only by its initializer in the code
            /// shown here.
            /// </summary>
            public bool IsEffectDisable
            {
                get
                {
                    return isEffectDisable_;
                }
            }

            [SerializeField]
            Button btnSkillEffect_ = null;

            [SerializeField]
            Button btnUIAnim_ = null;

            [SerializeField]
            Button btnParticle_ = null;

            [SerializeField]
            Button btnBlur_ = null;

            [SerializeField]
            Button btnMSAA_ = null;

            [SerializeField]
            Button btnModel_ = null;

            [SerializeField]
            Button btnAllUI_ = null;

            [SerializeField]
            Button btnAnalyze_ = null;

            [SerializeField]
            Button btnPressturn_ = null;

            [SerializeField]
            Button btn3D_ = null;

            [SerializeField]
            Button btnPlayerSts_ = null;

            [SerializeField]
            Button btnCommand_ = null;

            [SerializeField]
            Button btnSceneGacha_ = null;

            [SerializeField]
            InputFieldItem inputActive_ = null;

            bool isEffectDisable_ = false;

            Control control_ = null;

            public void Setup()
            {
            }

            public void Open()
            {
            }
        }

        /// <summary>
        /// Filled by Unity serialization from the inspector. Awake and Open call into it without a
        /// null check, so it must exist before either runs.
        /// </summary>
        [SerializeField]
        OptData opt_ = null;

        public OptData Opt
        {
            get
            {
                return opt_;
            }
        }

        /// <summary>
        /// Forwards the PageBase open request to the option block.
        /// </summary>
        public override void Open()
        {
            opt_.Open();
        }

        public override void Close()
        {
        }

        /// <summary>
        /// Prepares the option block when Unity wakes the component.
        /// </summary>
        void Awake()
        {
            opt_.Setup();
        }

        void Start()
        {
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }
    }
}
