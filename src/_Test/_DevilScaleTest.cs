/*
 * Debug helper that calls methods on the assigned devil's DevilAttributes at a key press: key 1
 * runs InitEffectScale and key 2 runs InitGradationHeight, each followed by a log message.
 */
using UnityEngine;
using Peltevex.Scenes.Battle;

namespace Peltevex._Test
{
    public class _DevilScaleTest : MonoBehaviour
    {
        /// <summary>
        /// 検証対象の悪魔
        /// </summary>
        public GameObject devil;

        void Awake()
        {
		
		}
		
		void Start()
        {
        }
		
		void Update()
        {
            // GetKeyDown is true only in the frame the key goes down, so holding 1 triggers a
            // single call.
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                if (devil != null)
                {
                    var devAttribute = devil.GetComponent<Peltevex.Game.DevilAttributes>();

                    // Nothing happens when devil is unassigned or lacks DevilAttributes.
                    if (devAttribute != null)
                    {
                        devAttribute.InitEffectScale();
                        Debug.Log("Effect Scaled");
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                if (devil != null)
                {
                    var devAttribute = devil.GetComponent<Peltevex.Game.DevilAttributes>();

                    if (devAttribute != null)
                    {
                        devAttribute.InitGradationHeight();
                        Debug.Log("Gradation Scaled");
                    }
                }
            }

        }

        void OnDestroy()
        {

        }
    }
}
