/*
 * When a Context instance exists and graphics quality is Low or lower, Apply disables the
 * InstantiatePrefab and SimpleRotation components under this object. It runs once on Awake. Higher
 * quality levels return without touching anything, and nothing is re-enabled later.
 */
using Peltevex.Common;
using UnityEngine;
using Peltevex.Common.Animation;
using Peltevex.Common.Prefab;

namespace Peltevex.Scenes.Dungeon.Setting
{
    public class GraphicSetting : MonoBehaviour
    {
        public void Apply()
        {
            if (Context.Instance != null)
            {
                var quality = Context.Instance.GraphicsQuality;
                // This relies on the enum order: any level above Low returns early.
                if (quality > Utility.ShaderSet.GraphicsQualityLevel.Low)
                    return;

                // 一部のエフェクトを無効化.
                var prefabs = gameObject.GetComponentsInChildren<InstantiatePrefab>();
                foreach (var prefab in prefabs)
                    prefab.enabled = false;

                // 一部アニメーションを無効化.
                var animations = gameObject.GetComponentsInChildren<SimpleRotation>();
                foreach (var animation in animations)
                    animation.enabled = false;
                
            }
        }

        private void Awake()
        {
            Apply();
        }
    }
}
