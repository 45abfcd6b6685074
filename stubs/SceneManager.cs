// Stand-in for Unity's scene loading, not Unity itself: it drops the scene's objects and builds
// the named scene from stubs/Scenes.cs.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active;

        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("[scene] " + sceneName);
            Engine.Clear();
            active.name = sceneName;
            Scenes.Build(sceneName);
            Engine.Wake();
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}
