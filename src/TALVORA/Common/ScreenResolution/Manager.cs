/*
 * Records the screen size at startup, rescales the resolution relative to it, and maps native
 * drawing-area and safe-area rectangles into Unity screen coordinates. On awake it applies the
 * full-screen setting and, after a short delay, stores the shorter and longer screen sides. Until
 * those are stored, the scale properties return 0 and resolution requests wait. Original width and
 * height are taken from the stored sides by current orientation, so a rotation swaps them. Update
 * compares the screen size each frame and invokes onScreenResolutionChanged when it changes.
 */
using UnityEngine;
using System;
using System.Collections;
using TALVORA.Common.NativePlugin;

namespace TALVORA.Common.ScreenResolution
{
	/// <summary>
	/// 画面解像度の管理
	/// </summary>
	public class Manager : Singleton<Manager>
	{
		/// <summary>
		/// 画面サイズを更新するまで待つ時間
		/// </summary>
		private const float UPDATE_SIZE_WAIT_TIME = 0.2f;

		/// <summary>
		/// iPhoneXエミュレータを有効にするか
		/// </summary>
		public bool iPhoneXEmulation;

		/// <summary>
		///画面スケール引数は width,height
		/// </summary>
		public Action<int, int> onScreenResolutionChanged;

		/// <summary>
		/// 元の1辺の長さ「短い方」
		/// </summary>
		private int originalLengthShort = 0;

		/// <summary>
		/// 元の1辺の長さ「長い方」
		/// </summary>
		private int originalLengthLong = 0;

		/// <summary>
		/// 初期化状態か
		/// </summary>
		private bool isInitialized = false;

		/// <summary>
		/// プレビスの画面の横
		/// </summary>
		private int prevScreenWidth;

		/// <summary>
		/// プレビスの画面の縦
		/// </summary>
		private int prevScreenHeight;

		/// <summary>
		/// フルスクリーンにするかどうか
		/// </summary>
		[SerializeField]
		private bool isFullScreen = true;

		/// <summary>
		/// 現在、縦向きかどうか
		/// </summary>
		public bool IsPortraitNow{ 
			get{
				// Uses the physical display size rather than Screen.width and height, so a lowered
				// render resolution does not change the orientation reading.
				return Display.main.systemHeight > Display.main.systemWidth;
			}
		}

		/// <summary>
		/// 元の画面の横
		/// </summary>
		public int OriginalWidth
		{
			get 
			{
				return IsPortraitNow ? this.originalLengthShort : this.originalLengthLong;
			}
		}

		/// <summary>
		/// 元の画面の縦
		/// </summary>
		public int OriginalHeight
		{
			get 
			{
				return IsPortraitNow ? this.originalLengthLong : this.originalLengthShort;
			}
		}

		/// <summary>
		/// 現在の横のスケール
		/// </summary>
		public float CurrentWidthScale
		{
			get
			{
				if (isInitialized == false)
					return 0;

				// Example: original portrait 1080x1920 with Screen.width 540 gives 0.5.
				return (float)Screen.width / OriginalWidth;
			}
		}

		/// <summary>
		/// 現在の高さのスケール
		/// </summary>
		public float CurrentHeightScale
		{
			get
			{
				if (isInitialized == false)
					return 0;

				return (float)Screen.height / OriginalHeight;
			}
		}

		/// <summary>
		/// Unityが描画するエリア
		/// </summary>
		public Rect RenderingArea
		{
			get
			{
				// Native values are in original pixels. Multiplying by the current scale brings
				// them to the present resolution, and the y flip turns a top-origin y into Unity's
				// bottom-origin y. Example: y 0, height 900, Screen.height 960 gives y 60. Before
				// initialization the scales are 0 and the rect collapses.
				Rect renderingArea = new Rect(
					ScreenInfo.GetNativeRenderScreenX(),
					ScreenInfo.GetNativeRenderScreenY(),
					ScreenInfo.GetNativeRenderScreenWidth(),
					ScreenInfo.GetNativeRenderScreenHeight());

				// スケーリングする
				renderingArea.x *= this.CurrentWidthScale;
				renderingArea.y *= this.CurrentHeightScale;
				renderingArea.width  *= this.CurrentWidthScale;
				renderingArea.height *= this.CurrentHeightScale;

				// 原点をネイティブと合わせる
				renderingArea.y = Screen.height - (renderingArea.y + renderingArea.height);

				return renderingArea;
			}
		}

		/// <summary>
		/// SafeArea
		/// </summary>
		public Rect SafeArea
		{
			get
			{
				//iPhoneXエミュレーションが有効
				if( iPhoneXEmulation )
				{
					//描画範囲
					Rect renderingArea = RenderingArea;
					float x,y,width,height;

					//縦
					if( IsPortraitNow ) {
						//1モクの割合
						float prog = renderingArea.height / 2436;
						// Portrait emulation scales fixed insets against a reference height of
						// 2436: 102 off the low-y edge and 234 in total. Example: height 1218
						// gives prog 0.5, y 51 and height 1101.
						x = 0;
						y = 102 * prog;
						width = renderingArea.width;
						height = renderingArea.height - 234 * prog;
					}
					else
					{
						// ツマミが左に出る方の横向き
						//1モクの割合
						float progW = renderingArea.width / 2436;
						float progH = renderingArea.height / 1125;
						// Landscape uses references of 2436 by 1125 and removes 132 from each side
						// and 63 from the low-y edge. Example: a 2436x1125 area gives x 132, y 63,
						// width 2172 and height 1062.
						x = 132 * progW;
						y = 63 * progH;
						width = renderingArea.width - 264 * progW;
						height = renderingArea.height - 63 * progH;
					}

					return new Rect(x,y,width,height);
				}


				// Same scaling and y flip as RenderingArea, applied to the native safe area.
				Rect safeArea = ScreenInfo.GetNativeSafeArea ();

				// スケーリングする
				safeArea.x *= this.CurrentWidthScale;
				safeArea.y *= this.CurrentHeightScale;
				safeArea.width  *= this.CurrentWidthScale;
				safeArea.height *= this.CurrentHeightScale;

				// 原点をネイティブと合わせる
				safeArea.y = Screen.height - (safeArea.y + safeArea.height);

				return safeArea;
			}
		}

		/// <summary>
		/// Android ４.２以上が対象 解像度を調整
		/// 拡大縮小、同じＷ・Ｈ
		/// </summary>
		/// <param name="scale">スケール</param>
		public void SetResolutionScale(float scale)
		{
			// The scale applies to the recorded original size, not the current one, so repeated
			// calls do not compound: calling with 0.5 twice still gives half size.
			StartCoroutine ("SetResolutionIntl", new Vector2 (scale, scale));
		}

		/// <summary>
		/// Android ４.２以上が対象 解像度を調整
		/// 拡大縮小 向きの縦と横でどう調整するか
		/// </summary>
		/// <param name="scaleW">スケール(横)</param>
		/// <param name="scaleH">スケール(縦)</param>
		public void SetResolutionScaleAnisotropic(float scaleW , float scaleH)
		{
			StartCoroutine ("SetResolutionIntl", new Vector2 (scaleW, scaleH));
		}

		/// <summary>
		/// Awake
		/// </summary>
		protected override void OnSingletonAwake()
		{
			// フルスクリーン
			Screen.fullScreen = isFullScreen;

			// 解像度記録
			StartCoroutine ("RecordScreenSizeIntl");
		}

		/// <summary>
		/// 処理終了時の処理
		/// </summary>
		protected override void OnSingletonDestroy()
		{
		}

		/// <summary>
		/// 画面が変更されたら通知する
		/// </summary>
		private void Update()
		{
			// The previous-size fields start at 0, so the callback also fires on the first frame.
			if (this.prevScreenWidth != Screen.width || this.prevScreenHeight != Screen.height)
			{
				if (onScreenResolutionChanged != null)
				{
					onScreenResolutionChanged(Screen.width, Screen.height);
				}
				
				this.prevScreenWidth = Screen.width;
				this.prevScreenHeight = Screen.height;
			}
		}

		/// <summary>
		/// 画面情報を記録する
		/// </summary>
		/// <returns>処理行</returns>
		private IEnumerator RecordScreenSizeIntl()
		{
			// The sides are read only after this delay, which follows the full-screen change made
			// in OnSingletonAwake.
			yield return new WaitForSeconds(UPDATE_SIZE_WAIT_TIME);
			
			this.originalLengthShort  = Math.Min(Screen.width, Screen.height);
			this.originalLengthLong = Math.Max(Screen.width, Screen.height);
			
			this.isInitialized = true;
		}

		/// <summary>
		/// 解像度の調整
		/// </summary>
		/// <param name="scale">横・縦のスケール</param>
		/// <returns>処理行</returns>
		private IEnumerator SetResolutionIntl(Vector2 scale)
		{
			// スクリーンの初期化が完了しているか
			while (this.isInitialized == false)
			{
				// Polls once per frame until RecordScreenSizeIntl has stored the original sides.
				yield return null;
			}
			
			// Casting truncates: original 1080x1920 at scale 0.75 gives 810x1440. The current
			// full-screen mode is passed on unchanged.
			int newWidth = (int)(OriginalWidth * scale.x);
			int newHeight = (int)(OriginalHeight * scale.y);
			
			Screen.SetResolution(newWidth, newHeight, Screen.fullScreen);
		}
	}
}
