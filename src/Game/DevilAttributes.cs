/*
 * Per-model component on a demon's root object that supplies anchor transforms, a lazily found
 * camera target, a size class from its radius and timed effects keyed by animation state. Callers
 * fetch EffectTimming entries with GetEffectTimmingForState and call Do with the state's
 * normalized time to fire particles once and animate material properties. OnEnable binds missing
 * anchors and the first skinned renderer and records the position that LateUpdate uses to ease the
 * camera target. InitEffectScale and InitGradationHeight rescale particles, lights and shader
 * values by the scale change since prevScale.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Peltevex.Game
{
    public class DevilAttributes : MonoBehaviour
    {
        public const int NodeScaleIndex=1;

        /// <summary>
        /// The numeric values are stored in serialized EffectTimming entries, so reordering this
        /// enum changes which state existing data refers to.
        /// </summary>
        public enum AnimationStateName
        {
            idle=0,
            idle_01=1,
            attack=2,
            damage=3,
            skill=4,
            dead=5
        }

        public enum ParticleState
        {
            Play=0,
            Stop=1,
        }

        public enum PropertyType
        {
            Float=0,
            Vector=1,                   // Vector4
            Color=2,
        }

        [System.Serializable]
        public class PropertyCurve
        {
            /// <summary>
            /// Selects which source is evaluated: Float uses curve[0], Vector uses curve[0..3] and
            /// Color uses gradient. Every result is multiplied by scale.
            /// </summary>
            public PropertyType propertyType;
            public string propertyName;
            public AnimationCurve[] curve;
            public Gradient gradient;

            public float scale = 1f;

            int propID;

            /// <summary>
            /// Must run before UpdatePropertyBlock, because propID stays 0 until the shader
            /// property name is resolved here.
            /// </summary>
            public void Init() {
                propID = Shader.PropertyToID( propertyName );
            }

            public void UpdatePropertyBlock( MaterialPropertyBlock propBlock, float normalizedTime )
            {
                switch(propertyType) {
                case PropertyType.Float:
                    {
                        // For example, a curve value of 0.5 at this time with scale 2 writes 1.0.
                        propBlock.SetFloat( propID, curve[ 0 ].Evaluate( normalizedTime ) * scale );
                    }
                    break;

                case PropertyType.Vector:
                    {
                        // Each of the four curves drives one component independently, so Vector
                        // needs at least four curves.
                        Vector4 v;
                        v.x = curve[ 0 ].Evaluate( normalizedTime );
                        v.y = curve[ 1 ].Evaluate( normalizedTime );
                        v.z = curve[ 2 ].Evaluate( normalizedTime );
                        v.w = curve[ 3 ].Evaluate( normalizedTime );
                        propBlock.SetVector( propID, v * scale );
                    }
                    break;

                case PropertyType.Color:
                    {
                        propBlock.SetColor( propID, gradient.Evaluate( normalizedTime ) * scale );
                    }
                    break;
                }
            }
        }

        [System.Serializable]
        public class EffectTimming
        {
            /// <summary>
            /// Particles fire when the animation for stateName reaches normalizedTime. state
            /// decides whether that moment plays or stops them.
            /// </summary>
            public AnimationStateName stateName;
            public float normalizedTime;
            public ParticleSystem[] particles;

            public ParticleState state;

            public PropertyCurve[] materialAnims = null;

            /// <summary>
            /// Latch that makes the particle action happen once per Init, even though Do is called
            /// every frame.
            /// </summary>
            private bool isDone;
            private Renderer renderer;
            private MaterialPropertyBlock propBlock;

            public void Init()
            {
                isDone =false;
            }

            /// <summary>
            /// Each timing gets its own property block, which is written to the shared renderer on
            /// every Do.
            /// </summary>
            public void InitMaterial( Renderer rend )
            {
                renderer = rend;
                propBlock = new MaterialPropertyBlock();
                for( int i = 0; i < materialAnims.Length; ++i ) {
                    materialAnims[ i ].Init();
                }
            }

            public void Play()
            {
                foreach( var particle in particles ) {
                    particle.Play();
                }
            }
            public void Stop()
            {
                foreach( var particle in particles ) {
                    particle.Stop();
                }
            }

            public void Do( float currentTime )
            {
                // For example, with normalizedTime 0.4, calls at 0.1 and 0.3 do nothing, 0.45
                // plays or stops, and later calls skip until Init clears isDone.
                if( !isDone && currentTime >= normalizedTime ) {
                    if( state == ParticleState.Play ) {
                        Play();
                    } else {
                        Stop();
                    }
                    isDone = true;
                }

                // Material animation runs on every call regardless of isDone, and only after
                // InitMaterial has set a renderer.
                if( renderer != null ) {
                    for( int i = 0; i < materialAnims.Length; ++i ) {
                        materialAnims[ i ].UpdatePropertyBlock( propBlock, currentTime );
                    }
                    renderer.SetPropertyBlock( propBlock );
                }
            }
        }

        // reference
        public Transform ground_;
        public Transform head_;
        public Transform chest_;
        Transform cameraTarget;                       // 注視点
        /// <summary>
        /// The child is searched by name only until it is found. If it is missing, every read
        /// searches again and returns null.
        /// </summary>
        public Transform cameraTarget_ {
            get {
                if (cameraTarget != null) return cameraTarget;
                cameraTarget = Peltevex.Utility.ObjectUtil.findChildNodeByName( transform, "camera_target" );
                return cameraTarget;
            }
        }
        [SerializeField]
        private float radiusOffset_=0;                    

        [SerializeField]
        private EffectTimming[] effectTimmings_;

        [SerializeField]
        private Vector3 cameraTargetOffset_ = Vector3.zero;

        public Vector3 wipeCameraTargetOffset_=Vector3.zero;

        public bool hideEffectInWipe_=false;

        /// <summary>
        /// radius_ multiplies the base plus the offset by local X scale. For example, 0.125 at
        /// scale 1 gives size_ 1, while scale 0.5 gives 0.0625 and size_ 0.
        /// </summary>
        public float radiusBase_=0.125f;

        public float wipeScaleOffset_ = 1f;

        float prevScale = 1f;

        public float radius_
        {
            get { return (radiusBase_ + radiusOffset_) * transform.localScale.x; }
        }

        public int size_
        {
            get
            {
                if(radius_ < 0.1f)
                {
                    return 0;
                }
                else if(radius_ < 0.15f)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
        }

        /// <summary>
        /// Type 0 is ground, 1 is head, 2 is chest and 3 is the camera target. A missing component,
        /// an unknown type or a null anchor all fall back to the object's own transform.
        /// </summary>
        public static Transform find( GameObject gob, int targetType )
        {
            DevilAttributes attr = gob.GetComponent<DevilAttributes>();
            if( null == attr ) {
                return gob.transform;
            }

            Transform targetTrans;
            switch( targetType ) {
            case 0:
                targetTrans = attr.ground_;
                break;
            case 1:
                targetTrans = attr.head_;
                break;
            case 2:
                targetTrans = attr.chest_;
                break;
            case 3:
                targetTrans = attr.cameraTarget_;
                break;
            default:
                return gob.transform;
            }

            return (null == targetTrans) ? gob.transform : targetTrans;
        }

        public void OnCreateInDungeon( float unit_len, Vector3 eulerAngle ){
        }

        void OnEnable()
        {
            // Missing anchors fall back to the root so that the centroid used for the camera
            // target never reads a null transform.
            if( ground_ == null ) {
                ground_ = transform;
            }
            if( head_ == null ) {
                head_ = transform;
            }
            if( chest_ == null ) {
                chest_ = transform;
            }
            // Only the first skinned renderer found in the children receives the material
            // animations of every timing.
            SkinnedMeshRenderer rend = GetComponentInChildren<SkinnedMeshRenderer>();
            foreach( var timming in effectTimmings_ ) {
                timming.InitMaterial( rend );
            }

            // Seeds the previous position so the first LateUpdate does not treat the whole
            // distance from origin as movement.
            prevPos = transform.position;
        }

        void OnAwake()
        {
            prevScale = transform.lossyScale.x;
        }

        /// <summary>
        /// Returns a new array filtered in serialized order. It is empty when nothing matches.
        /// </summary>
        public EffectTimming[] GetEffectTimmingForState( AnimationStateName name )
        {
            List<EffectTimming> list = new List<EffectTimming>();
            foreach( var timming in effectTimmings_ ) {
                if( timming.stateName == name ) {
                    list.Add( timming );
                }
            }
            return list.ToArray();
        }

        // Camera Target
        public Vector3 GetCameraTargetPosition()
        {
            // The offset is rotated by the model's rotation and scaled by lossy Y. For example,
            // anchors at y 0, 2 and 1 average to y 1, and offset (0, 0.5, 0) at scale 2 adds 1,
            // giving y 2.
            Vector3 p = transform.rotation * cameraTargetOffset_;
            p = (ground_.position + head_.position + chest_.position) / 3 + p * transform.lossyScale.y;
            return p;
        }

        public Vector3 GetCameraTargetLocalPosition()
        {
            // Unlike the world version, the offset is added unrotated, because it is already in
            // local space after the centroid is converted.
            Vector3 p = transform.worldToLocalMatrix.MultiplyPoint3x4((ground_.position + head_.position + chest_.position) / 3) + cameraTargetOffset_ * transform.lossyScale.y;
            return p;
        }

        public void ResetCameraTarget()
        {
            cameraTarget_.position = GetCameraTargetPosition();
        }

        /// <summary>
        /// иリフレーム時に参照しているデータを消去した際などに、attribuesのノード定義から参照を再構築する
        /// </summary>
        public void ReconnectNodes(){
            // Repeats the OnEnable fallback so anchors cleared at runtime point at the root again.
            if (ground_ == null) {
                ground_ = transform;
            }
            if (head_ == null) {
                head_ = transform;
            }
            if (chest_ == null) {
                chest_ = transform;
            }
        }

        //ダンジョン内表示デビルのエフェクト位置リセット
        public void InitEffectScale()
        {
            // The scale is measured against the one of the last call, so repeat calls scale only by
            // the change since then.
            float scaled = transform.lossyScale.x / prevScale;
            // For example, with prevScale 1 and lossy X 2, scaled is 2: particles are scaled by 2,
            // point-light ranges double, soft fade is divided by 1 and Z offset is multiplied by
            // 4.
            TALVORA.Art.Particle.Utility.ScaleParticle( transform, scaled );
            //エミターの大きさにあわせてオフセットも調整する
            prevScale = transform.lossyScale.x;

            //マテリアルのスケーリングを変更
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach ( Renderer r in renderers )
            {
                for ( int i=0; i<r.sharedMaterials.Length; i++ )
                {
                    // Original values are read from the shared materials and written to
                    // r.materials, which in Unity gives each renderer its own material instances.
                    Material m = r.sharedMaterials[i];
                    if ( m.HasProperty( "_ZOffsetSoftParticlesInvFade" ) )
                    {
                        float fade = m.GetFloat( "_ZOffsetSoftParticlesInvFade" );
                        r.materials[i].SetFloat( "_ZOffsetSoftParticlesInvFade", fade / ( scaled * 0.5f ) );
                    }
                    if ( m.HasProperty( "_ZOffsetParam" ) )
                    {
                        float offset = m.GetFloat( "_ZOffsetParam" );
                        r.materials[i].SetFloat( "_ZOffsetParam", offset * scaled * 2f );
                    }
                }
            }

            Light[] lights = GetComponentsInChildren<Light>();
            foreach( Light l in lights ){
                if( l.type == LightType.Point ) {
                    l.range *= scaled;
                }
            }
        }

        //ダンジョン内表示デビルにグラデーションシェーダがアタッチされていたら適用しなおす
        //エフェクト位置がずれるのを解消
        public void InitGradationHeight()
        {
            //値調整
            float scaled = transform.lossyScale.x / prevScale;

            //マテリアルのスケーリングを変更
            SkinnedMeshRenderer[] Renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            // scaled is measured against prevScale, which InitEffectScale overwrites. If
            // InitEffectScale ran first and the scale has not changed since, scaled here is 1.
            foreach( SkinnedMeshRenderer r in Renderers )
            {
                for ( int i=0; i<r.sharedMaterials.Length; i++ )
                {
                    Material m = r.sharedMaterials[i];
                    if ( m.HasProperty( "_HeightGrad" ) )
                    {
                        float grad = m.GetFloat( "_HeightGrad" ) * scaled;
                        r.materials[i].SetFloat( "_HeightGrad", grad );
                    }

                    if( m.HasProperty( "_HeightGradBase" ) )
                    {
                        // Anchors the height gradient at the model's current world Y so the
                        // gradient follows the model's placement.
                        r.materials[ i ].SetFloat( "_HeightGradBase", transform.position.y );
                    }


                    if ( m.HasProperty( "_ZOffsetSoftParticlesInvFade" ) )
                    {
                        float fade = m.GetFloat( "_ZOffsetSoftParticlesInvFade" ) / scaled;
                        r.materials[i].SetFloat( "_ZOffsetSoftParticlesInvFade", fade );
                    }
                }
            }
        }


        // Update is called once per frame
        private Vector3 prevPos;
        void LateUpdate()
        {          
            // Frame movement of the root is damped by Lerp with a clamped t. Steps of 0.01 or less
            // are kept in full, 0.06 is halved, and 0.11 or more is dropped.
            Vector3 vector = transform.position - prevPos;
            vector = Vector3.Lerp( vector, Vector3.zero, (vector.magnitude-0.01f)/0.1f );
            prevPos = transform.position;

            // Smoothing factor with a floor. For example, 60 fps at timeScale 1 gives 0.025, which
            // is raised to 0.05.
            float t = Mathf.Max(0.05f, 1.5f  *Time.deltaTime * Time.timeScale);

            // 注視点を移動.
            cameraTarget_.position = Vector3.Lerp( cameraTarget_.position, GetCameraTargetPosition(), t) - vector;
        }


        /// <summary>
        /// 所持しているEffecttimmingをすべて取得する
        /// </summary>
        /// <returns></returns>
        public EffectTimming[] GetAllTimmings()
        {
            // Returns the serialized array itself, not a copy, so changes by the caller affect
            // this component.
            return effectTimmings_;
        }


        /// <summary>
        /// Replaces the timings without calling InitMaterial or Init, so the new entries have no
        /// renderer and keep whatever isDone state they carry.
        /// </summary>
        public void SetEffectTimming( EffectTimming[] t )
        {
            effectTimmings_ = t;
        }

        public Vector3 GetCameraTargetOffset()
        {
            return cameraTargetOffset_;
        }
        public void SetCameraTargetOffset( Vector3 value )
        {
            cameraTargetOffset_ = value;
        }

        public float GetRadiusOffset()
        {
            return radiusOffset_;
        }

        public void SetRadiusOffset( float value )
        {
            radiusOffset_ = value;
        }

    }
}
