// Stand-in for Unity's immediate-mode GUI: what OnGUI draws is recorded each frame for the
// screen dump, and GUILayout.Button returns true once for the button the user clicked.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
        public GUIStyle() { }
        public GUIStyle(string name) { }
        /// <summary>
        /// The style given is not copied, so the new style keeps default alignment, size and font
        /// style, unlike Unity, which copies the other style's settings.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public static Color color = Color.white;
        public static GUISkin skin;
        static List<string> drawing = new List<string>();
        /// <summary>What OnGUI drew in the last frame: labels, buttons and textures.</summary>
        public static List<string> Drawn { get; private set; } = new List<string>();
        static string click;
        static int clickIndex, seen;
        static bool clickUsed;

        /// <summary>The host asks for the Nth IMGUI button with this label to be clicked next frame.</summary>
        public static bool Click(string label, int index = 1)
        {
            if (Drawn.Count(d => d == "[" + label + "]") < index) return false;
            click = label; clickIndex = index; clickUsed = false;
            return true;
        }

        internal static void Reset() { Drawn = new List<string>(); drawing = new List<string>(); click = null; }
        internal static void BeginFrame() { drawing = new List<string>(); color = Color.white; seen = 0; }
        internal static void EndFrame()
        {
            Drawn = drawing;
            if (clickUsed) click = null;
        }
        internal static void Record(string s) { if (color.a > 0) drawing.Add(s); }
        internal static bool Pressed(string label)
        {
            Record("[" + label + "]");
            if (click != null && click == label && !clickUsed && ++seen == clickIndex) { clickUsed = true; return true; }
            return false;
        }

        public static void Label(Rect r, string text) => Record(text);
        public static void Label(Rect r, string text, GUIStyle style) => Record(text);
        public static bool Button(Rect r, string text) => Pressed(text);
        public static bool Button(Rect r, string text, GUIStyle style) => Pressed(text);
        public static void Label(Rect r, Texture t, GUIStyle style) => Record("<texture " + (t ? t.name : "none") + ">");
        public static void DrawTexture(Rect r, Texture t) => Record("<texture " + (t ? t.name : "none") + ">");
    }

    public static class GUILayout
    {
        /// <summary>
        /// The option carries no size, and the layout calls around it compute no positions.
        /// </summary>
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] o) => GUI.Record(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) => GUI.Record(text);
        public static bool Button(string text, params GUILayoutOption[] o) => GUI.Pressed(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] o) => GUI.Pressed(text);
        public static void BeginArea(Rect r) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void BeginHorizontal(string style, params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] o) { }
        public static void BeginVertical(string style, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 v, params GUILayoutOption[] o) => v;
        public static void EndScrollView() { }
    }

    /// <summary>Fetches with HttpClient at once (so HTTP_PROXY applies); error is null on 2xx.</summary>
    public class WWW
    {
        public string url { get; }
        public string text { get; } = "";
        public string error { get; }
        /// <summary>
        /// The constructor has already finished the download, so isDone is true at once, unlike
        /// Unity's WWW, which downloads in the background.
        /// </summary>
        public bool isDone => true;
        /// <summary>
        /// Each read gives a new empty Texture2D named after the url, with no pixels decoded from
        /// the response, unlike Unity, which loads the downloaded image.
        /// </summary>
        public Texture2D texture => new Texture2D { name = url };
        public WWW(string url)
        {
            this.url = url;
            string proxy = System.Environment.GetEnvironmentVariable("HTTP_PROXY") ?? System.Environment.GetEnvironmentVariable("http_proxy");
            var handler = new System.Net.Http.HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new System.Net.WebProxy(proxy) };
            using var client = new System.Net.Http.HttpClient(handler) { Timeout = System.TimeSpan.FromSeconds(5) };
            try
            {
                var r = client.GetAsync(url).GetAwaiter().GetResult();
                text = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
            }
            catch (System.Exception e) { error = e.Message; }
        }
    }
}
