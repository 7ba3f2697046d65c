/*
 * Builds a mesh from an AR plane's boundary polygon plus an inner ring pulled toward the plane
 * centre, and uses that mesh as the emission shape of a particle system whose rate grows with the
 * plane's area. _UpdateMeshIfNeeded feeds the plane's bounds to UpdateRect and rebuilds the mesh
 * only when the polygon changes. Awake must run first, because it creates the mesh and points the
 * particle shape at it. Renderer visibility callbacks update IsVisible and fire OnVisible or
 * OnInvisible.
 */
using System;
using System.Collections.Generic;
using TALVORA.Art.Particle;
using Peltevex.Common.AR;
using UnityEngine;

namespace Peltevex {
  namespace Scenes {
    namespace AR {
      /// <summary>
      /// ARPlaneManagerに追加し、エリア外を書くために使用する
      /// </summary>
      public class RecognizedArea : MonoBehaviour
      {
        /// <summary>
        /// Each inner vertex moves 0.2 toward the centre, or 20% of its distance when that distance
        /// is under 1.
        /// </summary>
        const float kFeatheringDistance = 0.2f;

        public Action OnVisible;
        public Action OnInvisible;

        public Mesh m_Mesh;

        public List<Vector3> m_MeshVertices = new List<Vector3>();
        List<Vector3> m_PreviousFrameMeshVertices = new List<Vector3>();

        List<int> m_MeshIndices = new List<int>();
        
        bool m_isVisible;

        [SerializeField]
		PlaceToGrid placeToGrid;

        [SerializeField]
        ParticleSystem particle;

        [SerializeField]
        float particleRate = 15;

        public bool IsVisible { get { return m_isVisible; } }
        
        /// <summary>
        /// The rate is particleRate times width times depth, so width 2 and depth 1 give 30 with
        /// the default 15. Nothing changes when the bounds equal the last ones.
        /// </summary>
        public void UpdateRect(Bounds bounds)
        {
            if (placeToGrid.min != bounds.min ||
                placeToGrid.max != bounds.max)
            {
                placeToGrid.min = bounds.min;
                placeToGrid.max = bounds.max;
                var emission = particle.emission;
                emission.rateOverTime = particleRate * (placeToGrid.max.x - placeToGrid.min.x)
                    * (placeToGrid.max.z - placeToGrid.min.z);
                placeToGrid.Reset();
            }
        }


        public void _UpdateMeshIfNeeded(ARPlane plane)
        {
            // Bounds takes a size, so ExtentX and ExtentZ span the full width and depth centred on
            // the plane position.
            UpdateRect(new Bounds(plane.Position, new Vector3(plane.ExtentX, 0.0f, plane.ExtentZ)));

            m_MeshVertices = plane.GetBoundaryPolygon();

            // Fewer than three points form no polygon. Emission stops and the grid shrinks to a
            // 0.2 square round the origin, while the mesh keeps its last shape.
            if (m_MeshVertices.Count < 3)
            {
                var emission = particle.emission;
                emission.rateOverTime = 0f;
                placeToGrid.min = new Vector3(-0.1f, 0.0f, -0.1f);
                placeToGrid.max = new Vector3(0.1f, 0.0f, 0.1f);
                placeToGrid.Reset();
                return;
            }
			
            // Compared before the inner vertices are appended, so the saved copy holds only the
            // perimeter.
            if (_AreVerticesListsEqual(m_PreviousFrameMeshVertices, m_MeshVertices))
            {
                return;
            }
            m_PreviousFrameMeshVertices.Clear();
            m_PreviousFrameMeshVertices.AddRange(m_MeshVertices);


            int perimeterVertexCount = m_MeshVertices.Count;
            for (int i = 0; i < perimeterVertexCount; ++i)
            {
                Vector3 vertex = m_MeshVertices[i];

                Vector3 directionFromCenterToPerimeter = vertex - plane.Position;

                // The pull distance is min(0.2, 0.2 × distance): a vertex 2 away moves to 1.8, and
                // one 0.5 away moves to 0.4.
                float scalingFactor = 1.0f - Mathf.Min(kFeatheringDistance / directionFromCenterToPerimeter.magnitude,
                    kFeatheringDistance);

                m_MeshVertices.Add(
                    (scalingFactor * directionFromCenterToPerimeter) + plane.Position);
            }


            m_MeshIndices.Clear();

            // fill in the triangles.
            int planeCenterVertexIndex = 0;
            int firstInnerVertexIndex = perimeterVertexCount;
            // Fan of perimeterVertexCount − 2 triangles over the inner ring, all sharing its first
            // vertex; 4 perimeter points give (4,5,6) and (4,6,7).
            for (int i = 0; i < perimeterVertexCount-2; ++i)
            {
                m_MeshIndices.Add(firstInnerVertexIndex);
                m_MeshIndices.Add(firstInnerVertexIndex + i + 1);
                m_MeshIndices.Add(firstInnerVertexIndex + i + 2);
            }

            // Generate triangle (6 vertices per face on the radius).
            for (int i = 0; i < perimeterVertexCount; i++)
            {
                // Cache indices to make the code more readable
                int idxInnerVertex1 = planeCenterVertexIndex + i;
                // The modulo wraps the last edge back to index 0, closing the band of two
                // triangles per edge between the perimeter and the inner ring.
                int idxInnerVertex2 = planeCenterVertexIndex + ((i + 1) % perimeterVertexCount);
                int idxOuterVertex1 = firstInnerVertexIndex + i;
                int idxOuterVertex2 = firstInnerVertexIndex + ((i + 1) % perimeterVertexCount);

                // this code is creating the triangles on the border between the polygon and the feathering mesh.
                m_MeshIndices.Add(idxInnerVertex1);
                m_MeshIndices.Add(idxInnerVertex2);
                m_MeshIndices.Add(idxOuterVertex1);

                m_MeshIndices.Add(idxOuterVertex1);
                m_MeshIndices.Add(idxInnerVertex2);
                m_MeshIndices.Add(idxOuterVertex2);
            }


            // Clearing first drops the old indices before the vertex count changes. The particle
            // shape shares this mesh, so emission follows the new shape.
            m_Mesh.Clear();
            m_Mesh.SetVertices(m_MeshVertices);
            m_Mesh.SetIndices(m_MeshIndices.ToArray(), MeshTopology.Triangles, 0);
            m_Mesh.RecalculateBounds();
            m_Mesh.RecalculateNormals();
        }

        bool _AreVerticesListsEqual(List<Vector3> firstList, List<Vector3> secondList)
        {
            if (firstList.Count != secondList.Count)
            {
                return false;
            }

            for (int i = 0; i < firstList.Count; i++)
            {
                if (firstList[i] != secondList[i])
                {
                    return false;
                }
            }

            return true;
        }


        //--------------------------------------
        // MonoBehaviour

        void Awake()
        {
            // OnBecameVisible and OnBecameInvisible are only called on objects with a renderer;
            // this one is given no materials.
            gameObject.AddComponent<MeshRenderer>().materials = new Material[0];
            gameObject.AddComponent<MeshFilter>();
            m_Mesh = GetComponent<MeshFilter>().mesh;

            var shape = particle.shape;
            shape.shapeType = ParticleSystemShapeType.Mesh;
            shape.meshShapeType = ParticleSystemMeshShapeType.Triangle;
            shape.mesh = m_Mesh;
            shape.scale = new Vector3(1, 1, 1);

            // placeToGrid starts disabled, and UpdateRect only sets its bounds and calls Reset.
            placeToGrid.enabled = false;
        }

        void Update()
        {
        }


        void OnBecameVisible()
        {
            m_isVisible = true;
            if (OnVisible != null)
            {
                OnVisible();
            }
        }

        void OnBecameInvisible()
        {
            m_isVisible = false;
            if (OnInvisible != null)
            {
                OnInvisible();
            }
        }
      }
    }
  }
}
