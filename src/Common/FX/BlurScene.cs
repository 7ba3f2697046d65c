/*
 * Renders a camera's scene into an offscreen multisampled color and depth buffer, then builds
 * Unity command buffers that blur that image and add bloom before it reaches the screen. Update
 * runs the setup whenever camera_ is unset: createMainRenderBuffer sets the sizes and the second
 * camera, then createBlurCommandBuffer and createBloomCommandBuffer read those sizes, the shared
 * material and each other's targets, so that order must hold. Each frame OnPostRender empties the
 * bloom target and renders the second camera with a replacement shader. The bloom buffer on that
 * camera composites into the main color and copies it to the screen. destroy undoes all of it and
 * nulls camera_, which lets Update build again.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using TALVORA;
using TALVORA.Common;

namespace Peltevex.Common.FX
{
    [RequireComponent(typeof(Camera))]
    public class BlurScene : MonoBehaviour
    {
        /// <summary>
        /// 品質。
        /// </summary>
        public enum Quality
        {
            /// <summary>
            /// The numeric order matters: code tests 0 &lt;= (int)quality_ to treat every level but
            /// Lowest as full blur, so Lowest must stay negative.
            /// </summary>
            Lowest = -1,            ///< 最低品質。
            Disabled,               ///< 使用しない。
            Low,                    ///< 低品質。
            Middle,                 ///< 中品質。
            High,                   ///< 高品質。
            Invalid,                ///< 無効。
        }

        /// <summary>
        /// 解像度。
        /// </summary>
        public enum Resolution
        {
            /// <summary>
            /// GetMainResolution turns Default into High or Low; Lowest passes through unchanged
            /// and getResolution treats it as full size.
            /// </summary>
            Lowest = -1,            ///< 最低解像度。
            Default,                ///< デフォルト。
            Low,                    ///< 低解像度。
            Middle,                 ///< 中解像度。
            High,                   ///< 高解像度。
        };

        /// <summary>
        /// 品質。
        /// </summary>
        public Quality quality_ { get
        {
            // Without a Context the effect runs at full quality.
            if (null == Context.Instance) {
                return Quality.High;
            }
            switch (Context.Instance.GraphicsQuality) {
            // Only the two lowest graphics levels honour the static Disabled switch; Normal and
            // High keep the effect on regardless of it.
            case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest: if (Disabled) { return Quality.Disabled; } else { return Quality.Lowest; }
            case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Low: if (Disabled) { return Quality.Disabled; } else { return Quality.Low; }
            case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Normal: return Quality.Middle;
            case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High: return Quality.High;
            default: return Quality.High;
            }
        } }
        /// <summary>
        /// Example: mainResolution_ Default with Normal graphics gives Middle quality and thus
        /// Resolution.Low; only High quality maps Default to full size.
        /// </summary>
        Resolution GetMainResolution () { if (mainResolution_ == Resolution.Default) { if (quality_ == Quality.High) { return Resolution.High; } else { return Resolution.Low; } } return mainResolution_; }

        /// <summary>
        /// Global texture names; SetGlobalTexture publishes the screen copy and the blur result
        /// under these for any shader to sample.
        /// </summary>
        public const string UniformNameScreenCopyTexture = "_ScreenCopyTexture";
        public const string UniformNameBlurTexture = "_BlurTex";

        public bool useBlur = true;

        /// <summary>
        /// Static, so setting it affects every BlurScene instance; it only takes effect while
        /// graphics quality is Lowest or Low.
        /// </summary>
        public static bool Disabled
        {
            get;
            set;
        }

        /// <summary>
        /// Quality seen when setup last ran; destroy uses it to tell a camera this component
        /// created from the borrowed UI camera, then resets it to Invalid.
        /// </summary>
        Quality prevQuality = Quality.Invalid;
        /// <summary>
        /// getBloomPixelSize caps a portrait frame's height at 1136 and a landscape or square
        /// frame's width at 640; getResolution's Middle case also caps height at 1136.
        /// </summary>
        const int MaxBlurHeight = 1136, MaxBlurWidth = 640;
        const int MaxBloomHeight = 1136, MaxBloomWidth = 640;

        /// <summary>
        /// Tears down what setup built and returns at once when camera_ is null, so repeated calls
        /// from Update, OnDisable or after a partial setup do nothing.
        /// </summary>
        void destroy()
        {
            if (null == camera_) { return; }

            // Command buffers are detached from both cameras before they are disposed below.
            camera_.RemoveAllCommandBuffers();
            if (null != cameraForMainRender_) {
                cameraForMainRender_.RemoveAllCommandBuffers();
                // The GameObject is destroyed only for a camera this component created; the
                // borrowed UI camera is left alive with its buffers removed.
                if (prevQuality != Quality.Disabled) { Destroy(cameraForMainRender_.gameObject); }
                cameraForMainRender_ = null;
            }
            destroy(ref commandBufferUpscale_);
            destroy(ref commandBufferBloom_);
            destroy(ref commandBufferClear_);
            destroy(ref commandBufferBlur_);
            if (null != mainColorBuffer_) {
                // camera_ is pointed away from the offscreen buffers before those textures are
                // released below.
                camera_.SetTargetBuffers(default(RenderBuffer), default(RenderBuffer));
                // - targetTextureに何かを設定しないと、mainColorBufferを多重処理しに行くのでnullに設定しておく。
                camera_.targetTexture = null;
                destroy(ref mainColorBuffer_);
                destroy(ref mainDepthBuffer_);
            }
            // - マテリアル。
            DestroyImmediate(materialUpscale_); materialUpscale_ = null;
            // The material is destroyed here, so Update creates a new one on the next setup.
            DestroyImmediate(materialBlurDual_);   materialBlurDual_ = null;

            destroy(ref renderTargetBlur_);
            destroy(ref renderTargetBloom_);
            destroy(ref renderTargetBloomDepth_);

            // Clearing camera_ is what lets Update run the whole setup again.
            camera_ = null;

            prevQuality = Quality.Invalid;
        }

        /// <summary>
        /// Each helper releases or disposes, then nulls the field through ref, so a second call on
        /// the same field does nothing.
        /// </summary>
        static void destroy(ref RenderTexture texture) { if (null != texture) { texture.Release(); Destroy(texture); texture = null; } }
        static void destroy(ref CommandBuffer buffer) { if (null != buffer) { buffer.Dispose(); buffer = null; } }

        // - n分の1縮小処理の場合の、キャプチャイメージのピクセルサイズを取得する。
        void getResolution(out int width, out int height, Resolution resolution)
        {
            // Sizes are made even by (n + 1) & -2, which rounds odd values up. Example Low on a
            // 1125x2436 camera: 562x1218; since 1218 exceeds 852, width becomes round(852 / 1218 *
            // 562) = 393 and height 852, and that scaled width is not forced even.
            switch (resolution) {
            case Resolution.Low:
                width = ( (camera_.pixelWidth >> 1) + 1 ) & (-2);
                height = ( (camera_.pixelHeight >> 1) + 1 ) & (-2);
                if (852 < height) {
                    width = Mathf.RoundToInt(852.0f / (float)height * (float)width);
                    height = 852;
                }
                break;
            case Resolution.Middle:
                // Middle keeps 75% of each side, e.g. 1000x1400 becomes 750x1050; a height above
                // 1136 is capped and the width scaled to match.
                width = (Mathf.RoundToInt(camera_.pixelWidth * 0.75f) + 1) & (-2);
                height = (Mathf.RoundToInt(camera_.pixelHeight * 0.75f) + 1) & (-2);
                if (MaxBloomHeight < height) {
                    width = Mathf.RoundToInt((float)MaxBloomHeight / (float)height * (float)width);
                    height = MaxBloomHeight;
                }
                break;
            case Resolution.High:
            // High and any other value, including Lowest, keep full camera size rounded up to
            // even, with no cap.
            default:
                width = (Mathf.RoundToInt(camera_.pixelWidth * 1.0f) + 1) & (-2);
                height = (Mathf.RoundToInt(camera_.pixelHeight * 1.0f) + 1) & (-2);
                break;
            }
        }

        void setOffset(out Vector4 offset, int width, int height)
        {
            // Half a texel in UV units, positive in x and y and negative in z and w; width 256
            // gives x = 0.001953125 and z = -0.001953125. A zero size gives infinite offsets
            // through float division.
            offset.x = 0.5f / width;
            offset.y = 0.5f / height;
            offset.z = -offset.x;
            offset.w = -offset.y;
        }

        /// <summary>
        /// 1/4 縮尺でブラーサンプルを取得する。
        /// </summary>
        void getPixelSize(out int width, out int height, Resolution resolution)
        {
            // - 元が端末の基準縦辺(1136*640)ピクセル数の前提のサイズに対してダウンサンプルする。
            if (mainWidth_ < mainHeight_) {
                height = Mathf.Min(mainHeight_, MaxBlurHeight);
                width = (int)(height * ((float)mainWidth_ / (float)mainHeight_));
            } else {
                width = Mathf.Min(mainWidth_, MaxBlurWidth);
                height = (int)(width * ((float)mainHeight_ / (float)mainWidth_));
            }
            // Every resolution value reaches the default case, so the result is a quarter of the
            // main size, e.g. 750x1334 gives 187x333.
            switch (resolution) {
            default:
                width = mainWidth_ >> 2;
                height = mainHeight_ >> 2;
                break;
            }
        }

        /// <summary>
        /// 1/2 縮尺でブラーサンプルを取得する。
        /// </summary>
        void getBloomPixelSize(out int width, out int height, Resolution resolution)
        {
            // - 元が端末の基準縦辺(1136*640)ピクセル数の前提のサイズに対してダウンサンプルする。
            if (mainWidth_ < mainHeight_) {
                // Portrait frames cap the height and keep aspect by truncating the width, e.g.
                // 750x1334 gives 638x1136 (1136 * 0.5622 = 638.7).
                height = Mathf.Min(mainHeight_, MaxBloomHeight);
                width = (int)(height * ((float)mainWidth_ / (float)mainHeight_));
            } else {
                // Landscape or square frames cap the width at 640 and let the height follow the
                // aspect ratio.
                width = Mathf.Min(mainWidth_, MaxBloomWidth);
                height = (int)(width * ((float)mainHeight_ / (float)mainWidth_));
            }
            // Low quarters the capped size, Middle and High halve it, e.g. 638x1136 becomes
            // 319x568; Default and Lowest leave it unscaled.
            switch (resolution) {
            case Resolution.Low:
                width = width >> 2;
                height = height >> 2;
                break;
            case Resolution.Middle:
                width = width >> 1;
                height = height >> 1;
                break;
            case Resolution.High:
                width = width >> 1;
                height = height >> 1;
                break;
            }
        }

        /// <summary>
        /// 1/2 縮尺でブラーサンプルを取得する。
        /// </summary>
        void getHalfPixelSize(out int width, out int height, Resolution resolution)
        {
            // - 元が端末の基準縦辺(1136*640)ピクセル数の前提のサイズに対してダウンサンプルする。
            switch (resolution) {
            // Size of the first temporary level in the blur chain: Low 1/8 of the main size,
            // Middle and High 1/4, Default and Lowest 1/2; 750x1334 at Low gives 93x166.
            case Resolution.Low:
                width = mainWidth_ >> 3;
                height = mainHeight_ >> 3;
                break;
            case Resolution.Middle:
                width = mainWidth_ >> 2;
                height = mainHeight_ >> 2;
                break;
            case Resolution.High:
                width = mainWidth_ >> 2;
                height = mainHeight_ >> 2;
                break;
            default:
                width = mainWidth_ >> 1;
                height = mainHeight_ >> 1;
                break;
            }
        }

        // - GaussianDualFilter用ブラー。
        int mainWidth_;
        /// <summary>
        /// mainWidth_ and mainHeight_ are set only by createMainRenderBuffer and feed every sizing
        /// helper, so that method must run before the blur and bloom builders.
        /// </summary>
        int mainHeight_;
        /// <summary>
        /// Holds every blur and bloom pass, chosen by pass index; the fallback blur branch and the
        /// bloom chain both read it.
        /// </summary>
        Material materialBlurDual_;
        Material materialUpscale_;
        /// <summary>
        /// ブラーに使用する解像度。
        /// </summary>
        public Resolution blurResolution_ = Resolution.Low;
        /// <summary>
        /// ブラーに使用するイテレーション回数。
        /// </summary>
        [Range(1, 4)] public int blurIterations_ = 3;
        /// <summary>
        /// camera_ is the camera this component sits on, set when setup starts;
        /// cameraForMainRender_ is a hidden second camera or the UI camera, and stays null when the
        /// offscreen buffers were not made.
        /// </summary>
        private Camera camera_;
        private Camera cameraForMainRender_;
        private CommandBuffer commandBufferBlur_, commandBufferClear_;
        private RenderTexture renderTargetBlur_;
        private RenderTargetIdentifier renderTargetIdBlur_;
        void createBlurCommandBuffer()
        {
            // Nothing is built while disabled, so commandBufferBlur_ stays null.
            if (quality_ == Quality.Disabled) {
                return;
            }
            // Full blur for Low, Middle and High quality with useBlur set; Lowest quality or
            // useBlur off takes the cheap branch at the end.
            if (0 <= (int)quality_ && useBlur) {
            int width, height;
            // - ダウンサンプリング後のレンダーターゲット作成。
            getPixelSize(out width, out height, blurResolution_);
            // The blur target keeps its contents between frames; the temporaries below exist only
            // while the buffer executes.
            renderTargetBlur_ = new RenderTexture(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
            renderTargetBlur_.enableRandomWrite = false;
            renderTargetBlur_.Create();
            renderTargetBlur_.DiscardContents(true, true);
            renderTargetIdBlur_ = new RenderTargetIdentifier(renderTargetBlur_);

            commandBufferBlur_ = new CommandBuffer();
            commandBufferBlur_.name = "Blur Screen";
            // Without the offscreen main buffer, the camera image is copied into a temporary of
            // camera pixel size (the -1 arguments) and used as the blur source.
            if (null == cameraForMainRender_) {
                int mainColorBufferUniformId = Shader.PropertyToID(UniformNameScreenCopyTexture);
                mainColorBufferId_ = new RenderTargetIdentifier(mainColorBufferUniformId);
                commandBufferBlur_.GetTemporaryRT(mainColorBufferUniformId, -1, -1, 0, FilterMode.Bilinear);
                commandBufferBlur_.Blit(BuiltinRenderTextureType.CameraTarget, mainColorBufferId_);
            }
            materialBlurDual_ = new Material(shaderBlurDual_);
            {
                Vector4 offset;
                setOffset(out offset, renderTargetBlur_.width, renderTargetBlur_.height);
                // - Blur。
                if (blurIterations_ <= 1) {
                    // With one iteration: pass 8 from the source into the blur target, pass 0 down
                    // into one temporary of getHalfPixelSize, pass 1 back up. Before each blit,
                    // offsets is set to the half texel of the size being written.
                    Vector4 offset2;
                    getHalfPixelSize(out width, out height, blurResolution_);
                    int tempBufferId = Shader.PropertyToID("_Temp1");
                    setOffset(out offset2, width, height);
                    commandBufferBlur_.GetTemporaryRT(tempBufferId, width, height, 0, FilterMode.Bilinear);
                    var command = "offsets";
                    int shaderId = Shader.PropertyToID(command);
                    commandBufferBlur_.SetGlobalVector(shaderId, offset);
                    commandBufferBlur_.Blit(mainColorBufferId_, renderTargetIdBlur_, materialBlurDual_, 8);
                    commandBufferBlur_.SetGlobalVector(shaderId, offset2);
                    commandBufferBlur_.Blit(renderTargetIdBlur_, (RenderTargetIdentifier)tempBufferId, materialBlurDual_, 0);
                    commandBufferBlur_.SetGlobalVector(shaderId, offset);
                    commandBufferBlur_.Blit((RenderTargetIdentifier)tempBufferId, renderTargetIdBlur_, materialBlurDual_, 1);
                    commandBufferBlur_.ReleaseTemporaryRT(tempBufferId);
                } else {
                    // With n iterations, n - 1 temporaries are made, each half the last. Example
                    // blurIterations_ 3 at Low on 750x1334: blur 187x333, _Temp1 93x166, _Temp2
                    // 46x83; source to blur by pass 8, blur to _Temp1 and _Temp1 to _Temp2 by pass
                    // 0, then _Temp2 to _Temp1 and _Temp1 to blur by pass 4.
                    int iterations = blurIterations_ - 1;
                    int[] tempBufferID = new int[iterations];
                    Vector4[] offsets = new Vector4[iterations];
                    getHalfPixelSize(out width, out height, blurResolution_);
                    for (int i = 0; i < iterations; ++i) {
                        tempBufferID[i] = Shader.PropertyToID("_Temp" + (i + 1));
                        setOffset(out offsets[i], width, height);
                        commandBufferBlur_.GetTemporaryRT(tempBufferID[i], width, height, 0, FilterMode.Bilinear);
                        width >>= 1;
                        height >>= 1;
                    }
                    int shaderId;
                    var command = "offsets";
                    shaderId = Shader.PropertyToID(command);

                    commandBufferBlur_.SetGlobalVector(shaderId, offset);
                    commandBufferBlur_.Blit(mainColorBufferId_, renderTargetIdBlur_, materialBlurDual_, 8);
                    commandBufferBlur_.SetGlobalVector(shaderId, offsets[0]);
                    commandBufferBlur_.Blit(renderTargetIdBlur_, (RenderTargetIdentifier)tempBufferID[0], materialBlurDual_, 0);
                    for (int i = 1; i < iterations; ++i) {
                        commandBufferBlur_.SetGlobalVector(shaderId, offsets[i]);
                        commandBufferBlur_.Blit((RenderTargetIdentifier)tempBufferID[i - 1], (RenderTargetIdentifier)tempBufferID[i], materialBlurDual_, 0);
                    }
                    // Upward steps between temporaries use the offsets of the smaller level being
                    // read; the last step into the blur target uses its own.
                    for (int i = iterations - 1; 1 <= i; --i) {
                        commandBufferBlur_.SetGlobalVector(shaderId, offsets[i]);
                        commandBufferBlur_.Blit((RenderTargetIdentifier)tempBufferID[i], (RenderTargetIdentifier)tempBufferID[i - 1], materialBlurDual_, 4);
                    }
                    commandBufferBlur_.SetGlobalVector(shaderId, offset);
                    commandBufferBlur_.Blit((RenderTargetIdentifier)tempBufferID[0], renderTargetIdBlur_, materialBlurDual_, 4);
                    // Temporaries are released once the result is in the blur target.
                    for (int i = 0; i < iterations; ++i) {
                        commandBufferBlur_.ReleaseTemporaryRT(tempBufferID[i]);
                    }
                }

                commandBufferBlur_.SetGlobalTexture(UniformNameBlurTexture, renderTargetIdBlur_);
                // With the second camera, the main color buffer is also published as
                // _ScreenCopyTexture and the blur runs on that camera; otherwise it runs on
                // camera_, both at BeforeImageEffects.
                if (null != cameraForMainRender_) {
                    commandBufferBlur_.SetGlobalTexture(UniformNameScreenCopyTexture, mainColorBufferId_);
                    cameraForMainRender_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                } else {
                    camera_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                }
            }
            } else {
                // Cheap path for Lowest quality or useBlur off; it uses the material Update
                // created, so that material must already exist here.
                commandBufferBlur_ = new CommandBuffer();
                commandBufferBlur_.name = "Blur Screen";
                // A material with at least 10 passes has pass 9, which writes the source into a
                // 2x2 target that becomes _BlurTex.
                if (10 <= materialBlurDual_.passCount) {
                    // - Low処理時は別処理方式。
                    renderTargetBlur_ = new RenderTexture(2, 2, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
                    renderTargetBlur_.enableRandomWrite = false;
                    renderTargetBlur_.Create();
                    renderTargetBlur_.DiscardContents(true, true);
                    renderTargetIdBlur_ = new RenderTargetIdentifier(renderTargetBlur_);
                    commandBufferBlur_.Blit(mainColorBufferId_, renderTargetIdBlur_, materialBlurDual_, 9);

                    commandBufferBlur_.SetGlobalTexture(UniformNameBlurTexture, renderTargetIdBlur_);
                    if (null != cameraForMainRender_) {
                        commandBufferBlur_.SetGlobalTexture(UniformNameScreenCopyTexture, mainColorBufferId_);
                        cameraForMainRender_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                    } else {
                        camera_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                    }
                } else {
                    // Otherwise no blur target is made and _BlurTex points at the unblurred
                    // source; renderTargetBlur_ stays null, which is why the bloom builder repeats
                    // the same quality and useBlur test before touching it.
                    if (null == cameraForMainRender_) {
                        int mainColorBufferUniformId = Shader.PropertyToID(UniformNameScreenCopyTexture);
                        mainColorBufferId_ = new RenderTargetIdentifier(mainColorBufferUniformId);
                        commandBufferBlur_.GetTemporaryRT(mainColorBufferUniformId, -1, -1, 0, FilterMode.Bilinear);
                        commandBufferBlur_.Blit(BuiltinRenderTextureType.CameraTarget, mainColorBufferId_);
                    }
                    commandBufferBlur_.SetGlobalTexture(UniformNameBlurTexture, mainColorBufferId_);
                    if (null != cameraForMainRender_) {
                        commandBufferBlur_.SetGlobalTexture(UniformNameScreenCopyTexture, mainColorBufferId_);
                        cameraForMainRender_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                    } else {
                        camera_.AddCommandBuffer(cameraEventForBlur_, commandBufferBlur_);
                    }
                }
            }
        }

        /// <summary>
        /// Bloom runs after everything on the second camera; blur runs before image effects.
        /// </summary>
        const CameraEvent cameraEventForBloom_ = CameraEvent.AfterEverything;
        const CameraEvent cameraEventForBlur_ = CameraEvent.BeforeImageEffects;
        /// <summary>
        /// Refers to the offscreen main color when it exists, otherwise to the _ScreenCopyTexture
        /// temporary set up by the blur builder.
        /// </summary>
        RenderTargetIdentifier mainColorBufferId_;
        RenderTexture mainColorBuffer_, mainDepthBuffer_;

        /// <summary>
        /// ブルームに使用する解像度。
        /// </summary>
        public Resolution bloomResolution_ = Resolution.Middle;
        /// <summary>
        /// ブルームに使用する強度。
        /// </summary>
        [Range(0.0f, 2.5f)] public float bloomIntensity_ = 1.5f;
        /// <summary>
        /// ブルームに使用するイテレーション回数。
        /// </summary>
        [Range(1, 4)] public int bloomBlurIterations_ = 3;
        /// <summary>
        /// 輝度閾値。
        /// </summary>
        [Range(0.0f, 1.5f)] public float bloomThreshold_;
        /// <summary>
        /// メイン描画に使用する解像度。
        /// </summary>
        public Resolution mainResolution_;
        /// <summary>
        /// Sets mainWidth_ and mainHeight_ even when Depth textures are unsupported and the method
        /// returns early; in that case, or when depth creation fails, the offscreen buffers and
        /// cameraForMainRender_ stay null and the blur falls back to copying the screen.
        /// </summary>
        void createMainRenderBuffer()
        {
            Resolution resolution = GetMainResolution();
            getResolution(out mainWidth_, out mainHeight_, resolution);
            if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)) {
                return;
            }
            // Four-sample color buffer matching the depth buffer's sample count below, since both
            // are bound together as camera_'s targets.
            mainColorBuffer_ = new RenderTexture(mainWidth_, mainHeight_, 0, RenderTextureFormat.Default);
            mainColorBuffer_.filterMode = FilterMode.Bilinear;
            mainColorBuffer_.wrapMode = TextureWrapMode.Clamp;
            mainColorBuffer_.antiAliasing = 4;
            mainColorBufferId_ = new RenderTargetIdentifier(mainColorBuffer_);

            // - 深度情報を取得出来るリソースが欲しいため、UIのブルーム用のリソースを作成。
            mainDepthBuffer_ = new RenderTexture(mainWidth_, mainHeight_, 16, RenderTextureFormat.Depth);
            mainDepthBuffer_.filterMode = FilterMode.Bilinear;
            mainDepthBuffer_.wrapMode = TextureWrapMode.Clamp;
            mainDepthBuffer_.antiAliasing = 4;
            // If the 16-bit depth buffer fails to create, 24 bits is tried once; on a second
            // failure both buffers are released and left null.
            if (!mainDepthBuffer_.Create()) {
                // OpenGL Core で失敗するケースがあるので再度試行。
                mainDepthBuffer_.depth = 24;
                if (!mainDepthBuffer_.Create()) {
                    destroy(ref mainDepthBuffer_);
                    destroy(ref mainColorBuffer_);
                    return;
                }
            }

            // Normally a hidden child camera is made; it stays disabled, so it renders only when
            // OnPostRender calls RenderWithShader.
            if (quality_ != Quality.Disabled) {
                // - 自身のカメラを作成。
                var cameraObject = new GameObject("MainRender");
                cameraObject.transform.SetParent(transform);
                cameraObject.transform.localPosition = Vector3.zero;
                cameraObject.transform.localScale = Vector3.one;
                cameraObject.transform.localRotation = UnityEngine.Quaternion.identity;
                cameraObject.hideFlags = HideFlags.DontSave;
                cameraForMainRender_ = cameraObject.AddComponent<Camera>();
                cameraForMainRender_.CopyFrom(camera_);
                // - UIレイヤの直後に描画する。
                cameraForMainRender_.depth = camera_.depth + 1.0f;
                cameraForMainRender_.useOcclusionCulling = false;
                cameraForMainRender_.backgroundColor = Color.clear;
                // Clearing nothing keeps what commandBufferClear_ prepared in the bloom target
                // before each render.
                cameraForMainRender_.clearFlags = CameraClearFlags.Nothing;
                cameraForMainRender_.targetTexture = null;
                cameraForMainRender_.depthTextureMode = DepthTextureMode.Depth;
                cameraForMainRender_.enabled = false;
            } else {
                // When disabled the UI camera is borrowed instead, and destroy does not delete it.
                cameraForMainRender_ = TALVORA.uGUI.Manager.CameraUI;
            }

            // - このカメラの出力と、UIレイヤのカメラの描画を置き換える。
            camera_.SetTargetBuffers(mainColorBuffer_.colorBuffer, mainDepthBuffer_.depthBuffer);
            camera_.depthTextureMode = DepthTextureMode.Depth;

            // camera_ now renders offscreen, so its image must be copied back: here the borrowed
            // UI camera blits it to the screen before its opaque pass, so UI draws on top;
            // otherwise the bloom buffer's last blit does it.
            if (quality_ == Quality.Disabled) {
                commandBufferClear_ = new CommandBuffer();
                commandBufferClear_.Blit(mainColorBufferId_, BuiltinRenderTextureType.CameraTarget);
                cameraForMainRender_.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBufferClear_);
            }
        }

        RenderTexture renderTargetBloom_, renderTargetBloomDepth_;
        RenderTargetIdentifier renderTargetIdBloom_, renderTargetIdBloomDepth_;
        CommandBuffer commandBufferBloom_, commandBufferUpscale_;

        /// <summary>
        /// Builds commandBufferClear_, which OnPostRender runs before the second camera renders,
        /// and the bloom buffer attached to that camera. It needs cameraForMainRender_,
        /// mainDepthBuffer_ and the material, and reads renderTargetBlur_, so it must follow the
        /// other two builders.
        /// </summary>
        void createBloomCommandBuffer()
        {
            if (quality_ == Quality.Disabled) {
                return;
            }
            if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth)) {
                return;
            }
            // A null depth buffer means createMainRenderBuffer failed or returned early, leaving
            // no second camera to attach to.
            if (null == mainDepthBuffer_) {
                return;
            }

            commandBufferClear_ = new CommandBuffer();
                // - オリジナルサンプリング後のレンダーターゲット作成。
                int width, height;
                getBloomPixelSize(out width, out height, bloomResolution_);
                renderTargetBloom_ = new RenderTexture(width, height, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
                renderTargetBloom_.filterMode = FilterMode.Bilinear;
                renderTargetBloom_.wrapMode = TextureWrapMode.Clamp;
                renderTargetBloom_.enableRandomWrite = false;
                renderTargetBloom_.Create();
                renderTargetBloom_.DiscardContents(true, true);
                renderTargetIdBloom_ = new RenderTargetIdentifier(renderTargetBloom_);
                // At main size the second camera draws into the bloom color with the main depth,
                // so its objects are depth-tested against the scene. Otherwise a depth target of
                // bloom size is made, written by pass 6 from the main color buffer each frame, and
                // used instead.
                if (mainWidth_ == width && mainHeight_ == height) {
                    cameraForMainRender_.SetTargetBuffers(renderTargetBloom_.colorBuffer, mainDepthBuffer_.depthBuffer);
                } else {
                    renderTargetBloomDepth_ = new RenderTexture(width, height, 16, RenderTextureFormat.Depth);
                    renderTargetBloomDepth_.filterMode = FilterMode.Bilinear;
                    renderTargetBloomDepth_.wrapMode = TextureWrapMode.Clamp;
                    renderTargetBloomDepth_.enableRandomWrite = false;
                    renderTargetBloomDepth_.Create();
                    renderTargetBloomDepth_.DiscardContents(true, true);
                    renderTargetIdBloomDepth_ = new RenderTargetIdentifier(renderTargetBloomDepth_);
                    commandBufferClear_.Blit(mainColorBufferId_, renderTargetIdBloomDepth_, materialBlurDual_, 6);
                    cameraForMainRender_.SetTargetBuffers(renderTargetBloom_.colorBuffer, renderTargetBloomDepth_.depthBuffer);
                }
                // The bloom color is then cleared to transparent, color only, so each frame starts
                // empty.
                commandBufferClear_.SetRenderTarget(renderTargetIdBloom_);
                commandBufferClear_.ClearRenderTarget(false, true, Color.clear);

                // - Threshold。
                commandBufferBloom_ = new CommandBuffer();
                commandBufferBloom_.name = "Bloom Filter";
                commandBufferBloom_.SetRenderTarget(BuiltinRenderTextureType.CameraTarget);

                // - 1 を混色で導出するための減衰数値を求める。
                // - いくつのパスで混色されるかに関する数式から導出できる。
                int iterations = bloomBlurIterations_;
                // One temporary per iteration, starting at bloom size and halving; 3 iterations
                // from 319x568 give 319x568, 159x284 and 79x142.
                int[] tempBufferID = new int[iterations];
                Vector4[] offsets = new Vector4[iterations];
                for (int i = 0; i < iterations; ++i) {
                    tempBufferID[i] = Shader.PropertyToID("_Temp" + (i + 1));
                    setOffset(out offsets[i], width, height);
                    commandBufferBloom_.GetTemporaryRT(tempBufferID[i], width, height, 0, FilterMode.Bilinear);
                    width >>= 1;
                    height >>= 1;
                }

                int shaderParameterBloomBlur = Shader.PropertyToID("parameter");
                int shaderOffsetBloomBlur = Shader.PropertyToID("offsets");
                // The parameter global carries the threshold and twice the intensity
                // (bloomIntensity_ 1.5 gives 3.0) for pass 2, which reads the bloom target into
                // _Temp1.
                float power = bloomIntensity_ * 2.0f;
                commandBufferBloom_.SetGlobalVector(shaderParameterBloomBlur,
                    new Vector4(bloomThreshold_, power, 0f, 0f));
                commandBufferBloom_.Blit(renderTargetIdBloom_, (RenderTargetIdentifier)tempBufferID[0], materialBlurDual_, 2);

                // - ダウンサンプル。
                for (int i = 1; i < iterations; ++i) {
                    // Downward steps use pass 0 with the offsets of the level written; upward
                    // steps use pass 1 with those of the level read. With one iteration both loops
                    // are skipped.
                    commandBufferBloom_.SetGlobalVector(shaderOffsetBloomBlur, offsets[i]);
                    commandBufferBloom_.Blit((RenderTargetIdentifier)tempBufferID[i - 1], (RenderTargetIdentifier)tempBufferID[i], materialBlurDual_, 0);
                }
                // - ブライトピクセルをぼかす。
                for (int i = iterations - 1; 1 <= i; --i) {
                    commandBufferBloom_.SetGlobalVector(shaderOffsetBloomBlur, offsets[i]);
                    commandBufferBloom_.Blit((RenderTargetIdentifier)tempBufferID[i], (RenderTargetIdentifier)tempBufferID[i - 1], materialBlurDual_, 1);
                }

                // Pass 5 writes the result back into the bloom target, which outlives the
                // temporaries and is published as _Bloom.
                commandBufferBloom_.Blit((RenderTargetIdentifier)tempBufferID[0], renderTargetIdBloom_, materialBlurDual_, 5);

                // Same test as the blur builder, so renderTargetBlur_ exists here. Pass 7 mixes it
                // into _Temp1, which is copied back into the blur target before the temporaries
                // are released.
                if (0 <= (int)quality_ && useBlur) {
                    // - 結果ブラーと合成して元の描画データにブロックノイズを仕込む。
                    commandBufferBloom_.Blit((Texture)renderTargetBlur_, (RenderTargetIdentifier)tempBufferID[0], materialBlurDual_, 7);
                    commandBufferBloom_.Blit((RenderTargetIdentifier)tempBufferID[0], (RenderTargetIdentifier)(Texture)renderTargetBlur_);
                }

                const string command = "_Bloom";
                for (int i = 0; i < iterations; ++i) {
                    commandBufferBloom_.ReleaseTemporaryRT(tempBufferID[i]);
                }

                int shaderIdBloomBlur = Shader.PropertyToID(command);
                commandBufferBloom_.SetGlobalTexture(shaderIdBloomBlur, renderTargetIdBloom_);

                // - 結果合成。
                if (11 <= materialBlurDual_.passCount) {
                    // Materials with 11 or more passes composite with pass 10, others with pass 3,
                    // reading and writing the main color buffer in place.
                    commandBufferBloom_.Blit(mainColorBufferId_, mainColorBufferId_, materialBlurDual_, 10);
                } else {
                    commandBufferBloom_.Blit(mainColorBufferId_, mainColorBufferId_, materialBlurDual_, 3);
                }
                // Final copy of the composited offscreen image to the screen.
                commandBufferBloom_.Blit(mainColorBufferId_, BuiltinRenderTextureType.CameraTarget);

                // - 結果表示に挿し込む。
                cameraForMainRender_.AddCommandBuffer(cameraEventForBloom_, commandBufferBloom_);
        }

        private void Start()
        {
        }

        /// <summary>
        /// Setup entry point, also called from OnEnable; an inactive object or disabled component
        /// tears everything down instead.
        /// </summary>
        private void Update()
        {
            if (!gameObject.activeInHierarchy || !enabled) {
                destroy();
                return;
            }
            // While disabled nothing is built and any existing buffers are left as they are.
            if (quality_ == Quality.Disabled) {
                return;
            }

            // Once camera_ is set, the setup below does not run again until destroy clears it.
            if (null != camera_) {
                // - プロジェクションパラメータ設定済み。
                return;
            }
            var camera = GetComponent<Camera>();
            if (!camera) {
                return;
            }

            // - Skybox用の描画は行わない。
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera_ = camera;

            // Recorded before building so destroy later knows who owns cameraForMainRender_.
            prevQuality = quality_;
            // The fallback blur branch reads this material's pass count, so it must exist before
            // the builders run.
            if (!materialBlurDual_) {
                materialBlurDual_ = new Material(shaderBlurDual_);
            }
            // Order matters: the main buffers set the sizes and second camera, blur reads them,
            // and bloom reads the blur target.
            createMainRenderBuffer();
            createBlurCommandBuffer();
            createBloomCommandBuffer();
        }

        public Shader shaderBlurDual_;
        public Shader shaderReplacement_;

        /// <summary>
        /// Builds at once on enabling rather than waiting for the first Update.
        /// </summary>
        public void OnEnable()
        {
            Update();
        }

        public void OnDisable()
        {
            destroy();
        }

        /// <summary>
        /// The second camera copied camera_'s settings only once, so field of view is mirrored
        /// every frame; other changes are not.
        /// </summary>
        private void LateUpdate()
        {
            if (null == camera_) {
                return;
            }
            if (null != cameraForMainRender_) {
                cameraForMainRender_.fieldOfView = camera_.fieldOfView;
            }
        }

        /// <summary>
        /// Runs after camera_ has drawn into the offscreen buffers; a null bloom buffer means setup
        /// did not finish, so nothing extra is drawn.
        /// </summary>
        private void OnPostRender()
        {
            if (quality_ != Quality.Disabled) {
                if (null == commandBufferBloom_) {
                    return;
                }

                // The clear must come first: it prepares the reduced depth and empties the bloom
                // target the second camera draws into.
                Graphics.ExecuteCommandBuffer(commandBufferClear_);
                // RenderWithShader draws only objects whose RenderType tag matches a subshader in
                // the replacement shader; the bloom buffer then runs at the end of this render.
                cameraForMainRender_.RenderWithShader(shaderReplacement_, "RenderType");
            }
        }
    }
}
