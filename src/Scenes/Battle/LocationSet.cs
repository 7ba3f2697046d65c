/*
 * Per-battle-location scene settings. locations is indexed by location. Floor, skybox and back
 * effects take an explicit index, while fog, shadow colour and the one-argument rim call use
 * ActiveIndex. An index at or beyond the array length makes each method return without changes.
 * Start turns off optional objects and realtime shadows when the graphics quality setting is zero
 * or below.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using Peltevex.Common;

namespace Peltevex.Scenes.Battle
{
    public class LocationSet:MonoBehaviour
    {
        public int ActiveIndex { get; set; }

        //------------------------------------------------------------------------
        // フォグタイプ
        public enum CustomFogMode
        {
            None = 0,
            /// <summary>
            /// Linear, Exponential and ExponentialSquared take 1 to 3, the same numbers as
            /// UnityEngine.FogMode, which the cast in SetFog depends on. None and Disable are
            /// handled before that cast.
            /// </summary>
            Linear,
            Exponential,
            ExponentialSquared,
            Disable = 100
        }

        [Serializable]
        /// <summary>
        /// 戦闘場所へパラメータのセット情報
        /// </summary>
        public class Location
        {
            public Transform reference;
            public Vector3 skyPos = Vector3.zero;
            public float skyScale = 1f;
            public float skyRotY;
            public float minRotY;
            public float maxRotY;

            public GameObject backEffObj;
			public GameObject[] backObj;

            public float rimLightParam = 0.1f;
            public float giDiffuseScaleParam = 1.0f;
            public Color fogColor = new Color();
            public CustomFogMode fogMode;
            public float fogStart;
            public float fogEnd = 300f;
            public float fogDensity = 0.01f;

            public Color shadowColor = new Color(0f, 0f, 0f, 0.5f);

            public LightParam[] lights;
        }

        [Serializable]
        /// <summary>
        /// 戦闘場所へパラメータのセットのライト情報
        /// </summary>
        public class LightParam
        {
            public Light        light;
            public Color		color		= Color.white;
            public float		intensity	= 1f;
            public Vector3		rotation	= Vector3.zero;
        }
        //-----------------------------------------------------------------------------
        // 軽量化で消すライト
        public Light realtimeLight;

        // 軽量化で消すスカイボックス
        public GameObject skyBoxObj;

        // 軽量化で消すフロアエフェクト
        public GameObject floorEffObj;

        // xx化で消すオブジェクト
        public GameObject[] omitOptions;

        // グリッド
        public GameObject gdFloorEffObj;

        public Location[] locations;

        public void ChangeFloorTransfrom(int index)
        {
            if (locations.Length <= index)
            {
                return;
            }
            var location = locations[index];
            // A location without a reference transform leaves the floor effects where they are.
            if (location.reference == null)
            {
                return;
            }

            if (floorEffObj != null)
            {
                floorEffObj.transform.localPosition = location.reference.transform.localPosition;
                floorEffObj.transform.localRotation = location.reference.transform.localRotation;
            }

            if( gdFloorEffObj != null )
            {
                // The grid floor follows only the reference position, not its rotation.
                gdFloorEffObj.transform.localPosition = location.reference.transform.localPosition;
            }
        }

        public void ChangeSkyBoxTransform(int index)
        {
            if (skyBoxObj == null)
            {
                return;
            }
            if (locations.Length <= index)
            {
                return;
            }
            var location = locations[index];
            skyBoxObj.transform.localPosition = location.skyPos;
            // The turn is added to the skybox's current world rotation rather than replacing it.
            // With an unrotated parent, two calls with skyRotY 30 leave it turned 60 degrees.
            skyBoxObj.transform.localRotation = skyBoxObj.transform.rotation * Quaternion.AngleAxis(location.skyRotY, Vector3.up);
            skyBoxObj.transform.localScale = new Vector3(location.skyScale, location.skyScale, location.skyScale);
        }

        public void BackEffectActive(int index)
        {
            // First resets every location: back effects off and back objects on. Then the chosen
            // location is flipped, so for index 1, locations 0 and 2 show their back objects while
            // location 1 shows its back effect instead.
            foreach (var loc in locations)
            {
                if (loc.backEffObj != null)
                {
                    loc.backEffObj.SetActive(false);
                }

				if (loc.backObj != null)
				{
					foreach(GameObject go in loc.backObj)
					{
						if (go != null)
						{
							go.SetActive(true);
						}
					}
				}
			}
			// An out-of-range index leaves every location in the reset state.
			if (locations.Length <= index)
            {
                return;
            }

            if (locations[index].backEffObj != null)
            {
                locations[index].backEffObj.SetActive(true);
            }

			if (locations[index].backObj != null)
			{
				foreach(GameObject go in locations[index].backObj)
				{
					if (go != null)
					{
						go.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// リムライトの出力調整
		/// </summary>
		/// <param name="unitObj">敵や味方</param>
		public void SetRimScale(GameObject[] unitObj)
        {
			SetRimScale(unitObj, ActiveIndex);
		}

		public void SetRimScale(GameObject[] unitObj, int idx)
		{
			if (locations.Length <= idx)
			{
				return;
			}

			// 引数の unityきゃらの
			foreach (GameObject unit in unitObj)
			{
				if (unit == null)
				{
					continue;
				}

				// 子から所有するChanrenderer
				var renderers = unit.GetComponentsInChildren<Renderer>();

				// mat の分取得する
				foreach (var renderer in renderers)
				{
					// The material array is edited and then assigned back, so the changes reach
					// the renderer.
					var mats = renderer.materials;

					// フィールドパラメータを変更する
					foreach (var mat in mats)
					{
						// Only materials whose shader has the property are changed; others are
						// left as they are.
						if (mat.HasProperty("_RimEffectScale"))
						{
							mat.SetFloat("_RimEffectScale", locations[idx].rimLightParam);
						}

						if (mat.HasProperty("_GIDiffuseScale"))
						{
							mat.SetFloat("_GIDiffuseScale", locations[idx].giDiffuseScaleParam);
						}
					}

					renderer.materials = mats;
				}
			}
		}
		/// <summary>
		/// 場所セット時にフォグをセットする
		/// </summary>
		public void SetFog()
        {
            if (locations.Length <= ActiveIndex)
            {
                return;
            }

            var location = locations[ActiveIndex];
            
            // Disable turns fog off, and None turns it on but keeps the current RenderSettings
            // values. Any other mode writes colour, mode, distances and density from the location.
            if (location.fogMode == CustomFogMode.Disable)
            {
                RenderSettings.fog = false;
            } else if (CustomFogMode.None != location.fogMode)
            {
                RenderSettings.fog = true;
                RenderSettings.fogColor = location.fogColor;
                RenderSettings.fogMode = (FogMode)location.fogMode;
                RenderSettings.fogStartDistance = location.fogStart;
                RenderSettings.fogEndDistance = location.fogEnd;
                RenderSettings.fogDensity = location.fogDensity;
            } else
            {
                RenderSettings.fog = true;
            }

            // サンステータスの設定
            if (location.lights != null)
            {
                foreach (var light in location.lights)
                {
                    // Each LightParam needs a Light assigned; colour, intensity and local rotation
                    // from Euler angles are applied.
                    light.light.color = light.color;
                    light.light.intensity = light.intensity;
                    light.light.transform.localRotation = Quaternion.Euler(light.rotation);
                }
            }
        }

        /// <summary>
        /// 影の色を戦闘マップごとに設定する
        /// </summary>
        public void SetShadowColor(GameObject shadowPlane)
        {
            if (shadowPlane == null)
            {
                return;
            }

            if (locations.Length <= ActiveIndex)
            {
                return;
            }

            var location = locations[ActiveIndex];
            // Needs a MeshRenderer on the plane; the colour is set on that renderer's material.
            var shadowMaterial = shadowPlane.GetComponent<MeshRenderer>().material;
		    shadowMaterial.color = location.shadowColor;
        }

        //==========================================================================
        //
        // 軽量化処理
        //
        private void Start()
        {
            bool force_disable = false;
            //==============================================================================
            // プレイヤーシーンで軽量化判定
            Peltevex.Common.Context context = TALVORA.Common.Singleton<Peltevex.Common.Context>.Instance;
            // Quality is read as an int, and zero or below counts as the lowest setting. Without a
            // Context, nothing is reduced.
            if( context != null &&
                (int)context.GraphicsQuality <= 0 )
            {
                force_disable = true;
            }

            if(force_disable)
            {
                if (omitOptions != null)
                {
                    foreach (GameObject i in omitOptions)
                    {
                        // Entries are not null-checked, so every omitOptions slot must be filled.
                        i.SetActive(false);
                    }
                }

                if (realtimeLight != null)
                {
                    // The realtime light stays on but casts no shadows.
                    this.realtimeLight.shadows = LightShadows.None;
                }
            }
        }
    }
}
