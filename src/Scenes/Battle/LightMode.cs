/*
 * Light (reduced-load) mode support for the battle scene. LightMode only holds an enabled flag,
 * false until Init sets it. The serializable Data holds scene object lists set in the inspector.
 * Its Process acts only when GameManager.IsLightMode is set, and then it deactivates, activates
 * and destroys objects, runs the material changer, destroys particle components, and finally calls
 * the DoProcess hook.
 */
using TALVORA.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Peltevex.Common;
using Peltevex.Game;
using Peltevex.Scenes.Battle.Conditional;
using Peltevex.Scenes.Battle.UI;
using Peltevex.Sys.UI;
using Peltevex.Utility;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// 軽量モードクラス
    /// </summary>
    public class LightMode
    {
        //==============================================================================
        public bool IsEnable { get; private set; }

        //==============================================================================
        //
        // 処理
        //
        public LightMode()
        {
            IsEnable = false;
        }

        public void Init(bool isEnable)
        {
            IsEnable = isEnable;
        }

        //==============================================================================
        //
        // クラス
        //
        [System.Serializable]
        public class Data
        {
            [SerializeField]
            private List<GameObject> gobInActiveList_ = null;

            [SerializeField]
            private List<GameObject> gobActiveList_ = null;

            [SerializeField]
            private List<GameObject> gobRemoveList_ = null;

            [SerializeField]
            private MaterialChanger matChanger_ = null;

            [SerializeField]
            private List<ParticleSystem> removeParticleList_ = null;


            public Data()
            {
            }

            public void Process()
            {
                // This checks the static GameManager.IsLightMode, not any LightMode instance's
                // IsEnable.
                if (!GameManager.IsLightMode)
                {
                    return;
                }

                // Every list is optional, and null entries are skipped. Because deactivation runs
                // before activation, an object in both lists ends up active.
                if (gobInActiveList_ != null)
                {
                    foreach (GameObject i in gobInActiveList_)
                    {
                        if (i == null)
                        {
                            continue;
                        }

                        i.SetActive(false);
                    }
                }

                if (gobActiveList_ != null)
                {
                    foreach (GameObject i in gobActiveList_)
                    {
                        if (i == null)
                        {
                            continue;
                        }

                        i.SetActive(true);
                    }
                }

                if (gobRemoveList_ != null)
                {
                    foreach (GameObject i in gobRemoveList_)
                    {
                        if (i == null)
                        {
                            continue;
                        }

                        // Destroying a GameObject removes it with all its children, and Unity
                        // carries this out at the end of the frame.
                        UnityEngine.Object.Destroy(i);
                    }
                }

                if (matChanger_ != null)
                {
                    matChanger_.Process();
                }

                if (removeParticleList_ != null)
                {
                    foreach (ParticleSystem i in removeParticleList_)
                    {
                        if (i == null)
                        {
                            continue;
                        }

                        // Here only the ParticleSystem component is destroyed; its GameObject
                        // stays.
                        UnityEngine.Object.Destroy(i);
                    }
                }

                // Runs after all the built-in steps, as a hook for derived Data types; the base
                // version does nothing.
                this.DoProcess();
            }

            protected virtual void DoProcess()
            {
            }

            [System.Serializable]
            public class MaterialChanger
            {
                [SerializeField]
                private List<Image> imgList_ = null;

                public MaterialChanger()
                {
                }

                public void Process()
                {
                    foreach (Image i in imgList_)
                    {
                        if (i == null)
                        {
                            continue;
                        }
                    }
                }
            }
        }
    }
}
