// Stand-in for UnityEngine.SceneManagement. The scene files are not part of this source: a scene is
// built from the layout registered under its name (Register), at the end of the frame it was asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();

        /// <summary>Registers the layout that builds the named scene; not part of Unity's API.</summary>
        public static void Register(string name, Action layout) => layouts[name] = layout;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!layouts.TryGetValue(sceneName, out var layout))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            World.SceneOps.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var s in World.Scenes.ToList()) Unload(s);
                var data = new SceneData(sceneName);
                World.Scenes.Add(data);
                World.Building = data;
                try { layout(); }
                finally { World.Building = null; }
                data.loaded = true;
                if (mode == LoadSceneMode.Single || World.Active == null) World.Active = data;
                Loop.Print("scene loaded: " + sceneName);
                World.AwakeAll(World.Objects.Where(g => g.transform.root.gameObject.sceneData == data));
            });
        }

        public static Scene GetSceneByName(string name) => new Scene(World.Scenes.FirstOrDefault(s => s.name == name));
        public static Scene GetActiveScene() => new Scene(World.Active);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            World.Active = scene.data;
            return true;
        }

        /// <summary>As in Unity, the last loaded scene is not unloaded: an error is logged and null returned.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (World.Scenes.Count(s => s.loaded) <= 1)
            {
                Debug.LogError("Unloading the last loaded scene " + scene.name + " is not supported");
                return null;
            }
            var op = new AsyncOperation();
            World.SceneOps.Add(() => { Unload(scene.data); op.isDone = true; });
            return op;
        }

        static void Unload(SceneData data)
        {
            foreach (var go in World.Objects.Where(g => g.transform.parent is null && g.sceneData == data).ToList()) World.Remove(go);
            data.loaded = false;
            World.Scenes.Remove(data);
            if (World.Active == data) World.Active = World.Scenes.FirstOrDefault();
            Loop.Print("scene unloaded: " + data.name);
        }
    }
}
