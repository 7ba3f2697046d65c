// Stand-in for Unity's Screen: a portrait phone screen of fixed size.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are settable fixed sizes here; Unity's width and height are read-only and come
        /// from the display.
        /// </summary>
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = -2;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }
}
