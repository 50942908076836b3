// Stand-in for the Unity engine's UI, event and scene parts, not the engine itself.
using System;

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }

    public class Text : Component { public string text; }

    public class Slider : Component
    {
        float current;
        public float maxValue = 1;
        public float value { get => current; set => current = Math.Clamp(value, 0, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    // The scene is cleared and built anew at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(sceneBuildIndex);
    }
}
