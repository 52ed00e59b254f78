// Stand-in for the Unity engine's UI text, scene manager, audio namespace and ad service, with only
// what src/ calls. Text draws nothing; scenes are the builders the host registers; the ad service
// shows nothing and is never ready unless the host or a test says so.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Text : MonoBehaviour
    {
        public string text;

        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of this frame, as Host.Load does.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.PendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.Audio
{
    // The scripts name this namespace and use nothing in it.
    internal static class Empty
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Set by the host or a test; the service is not ready otherwise.</summary>
        public static bool Ready;
        /// <summary>How many ads Show has shown.</summary>
        public static int Shown;

        public static bool IsReady() => Ready;

        public static void Show()
        {
            if (Ready) Shown++;
        }
    }
}
