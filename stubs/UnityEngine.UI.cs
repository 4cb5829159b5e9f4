// Stand-in for Unity's UI and scene types (namespaces UnityEngine.UI, UnityEngine.SceneManagement):
// only what the game's scripts use. Nothing is drawn; a scene is built by the host's builder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RectTransform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public readonly RectTransform rectTransform = new RectTransform();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scenes by name; the host registers a builder for each.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Destroys all that DontDestroyOnLoad did not keep, then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.objects.Where(o => !o.kept).ToList())
                Object.Destroy(go);
            builders[sceneName]();
        }
    }
}
