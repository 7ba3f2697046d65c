/*
 * Spawns a copy of the effect prefab and, while updating is on, copies ARCore's point cloud into
 * that effect's position array on each frame the cloud changes. Start creates the shared
 * m_searchingArea. SetUpdatePointCloud, Update and OnDestroy use it without a null check, so they
 * rely on Start having run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GoogleARCore;

namespace Peltevex.Scenes.AR
{
    public class ARPointCloud : MonoBehaviour
    {
        /// <summary>
        /// Effectの元プレファブ
        /// </summary>
        [UnityEngine.SerializeField]
        GameObject eff_original;

        [SerializeField]
        private Camera m_camera;

        /// <summary>
        /// Reused buffer. It is cleared and refilled, then copied with ToArray, so the effect gets
        /// its own array each time.
        /// </summary>
        private List<Vector3> m_PointCloudData = new List<Vector3>();

        private SearchingArea m_searchingArea;

        [SerializeField]
        private bool isUpdatePointCloud = true;

        public void EffectSetActive(bool flg)
        {
            if (m_searchingArea != null)
            {
                m_searchingArea.gameObject.SetActive(flg);
            }
        }

        void Start()
        {
            if (m_searchingArea == null)
            {
                GameObject obj_effect = GameObject.Instantiate(eff_original);
                m_searchingArea = obj_effect.GetComponent<SearchingArea>();
                m_searchingArea.m_camera = m_camera;
            }
        }

        public void SetUpdatePointCloud(bool flg)
        {
            isUpdatePointCloud = flg;

            if (!isUpdatePointCloud)
            {
                // Turning updates off empties the effect's positions so old points stop being
                // passed on.
                m_searchingArea.posList = new Vector3[0];
            }
        }

        void Update()
        {
            if (isUpdatePointCloud)
            {
                if (Frame.PointCloud.IsUpdatedThisFrame)
                {
                    //  Frame.PointCloud.GetPointsメソッドは重いため、代用・・・
                    List<Vector4> list = new List<Vector4>();

                    Frame.PointCloud.CopyPoints(list);

                    m_PointCloudData.Clear();

                    // The foreach cast turns each Vector4 into a Vector3 and drops its w
                    // component.
                    foreach (Vector3 pos in list)
                    {
                        m_PointCloudData.Add(pos);
                    }

                    m_searchingArea.posList = m_PointCloudData.ToArray();
                }
            }
        }

        void OnDestroy()
        {
            // The effect was instantiated without a parent, so it is not destroyed along with this
            // object.
            Destroy(m_searchingArea.gameObject);
        }
    }

}
