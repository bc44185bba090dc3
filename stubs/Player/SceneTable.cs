// Part of the start (stubs/Player): the scenes' root objects. Scenes are not written, so each
// scene is the list of its root objects, the game components on them and the plain data only
// the scene could say (list sizes, children that start hidden). The objects are placeholders:
// their inspector fields fill themselves (see the engine stand-in's Placeholder).
using System;
using System.Collections.Generic;
using Assets.Scripts.AssetBundle;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Managers.Lobby;
using UnityEngine;

namespace Player
{
    public static class SceneTable
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>
        {
            ["LobbyScene"] = () =>
            {
                Root("GameManager", typeof(GameManager));
                Root("ResourceManager", typeof(ResourceManager));
                Root("PopupManager", typeof(PopupManager));
                Root("SoundManager", typeof(SoundManager));
                Root("Lobby", typeof(LobbyManager));
                Root("PreloadAsset", typeof(PreloadAssetManager), inactive: new[] { "LoadingFail" });
            },
        };

        /// <summary>Builds the named scene's root objects (SceneManager's builder).</summary>
        public static void Build(string scene)
        {
            if (!_scenes.TryGetValue(scene, out var build)) throw new ArgumentException("No scene named " + scene);
            build();
        }

        private static GameObject Root(string name, Type component, Dictionary<string, int> lists = null, string[] inactive = null)
        {
            var data = new Placeholder.Data();
            if (lists != null) data.Lists = lists;
            if (inactive != null) data.Inactive.AddRange(inactive);
            var root = Placeholder.Create(name, data);
            root.AddComponent(component);
            return root;
        }
    }
}
