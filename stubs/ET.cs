// Stand-in for the ET framework (ETModel, ETHotfix): the scene's components, bundles read from the
// Bundles folder beside the program, timers on the engine's clock, and the debug log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace ETModel
{
    public static class Game
    {
        public static Scene Scene { get; } = new Scene();
    }

    public class Scene
    {
        private readonly Dictionary<Type, object> _components = new Dictionary<Type, object>();

        public T AddComponent<T>() where T : new()
        {
            var component = new T();
            _components[typeof(T)] = component;
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)_components.GetValueOrDefault(typeof(T));
        }
    }

    /// <summary>
    /// A bundle is a JSON file of assets grouped by type: TextAsset (its JSON or string is the text),
    /// SkeletonDataAsset (the skeleton data) and AudioClip (a blank clip).
    /// </summary>
    public class ResourcesComponent
    {
        private readonly Dictionary<string, (int count, Dictionary<string, UnityEngine.Object> assets)> _bundles =
            new Dictionary<string, (int, Dictionary<string, UnityEngine.Object>)>();

        public void LoadBundle(string assetBundleName)
        {
            if (_bundles.TryGetValue(assetBundleName, out var bundle))
            {
                _bundles[assetBundleName] = (bundle.count + 1, bundle.assets);
                return;
            }
            var assets = new Dictionary<string, UnityEngine.Object>();
            var path = Path.Combine(AppContext.BaseDirectory, "Bundles", assetBundleName);
            foreach (var group in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                foreach (var item in ((JObject)group.Value).Properties())
                {
                    UnityEngine.Object asset = group.Name switch
                    {
                        "TextAsset" => new TextAsset(item.Value.Type == JTokenType.String ? (string)item.Value : item.Value.ToString()),
                        "SkeletonDataAsset" => new SkeletonDataAsset(item.Value.ToObject<SkeletonData>()),
                        _ => new AudioClip()
                    };
                    asset.name = item.Name;
                    assets[item.Name] = asset;
                }
            }
            _bundles[assetBundleName] = (1, assets);
        }

        public void UnloadBundle(string assetBundleName)
        {
            var bundle = _bundles[assetBundleName];
            if (bundle.count > 1)
            {
                _bundles[assetBundleName] = (bundle.count - 1, bundle.assets);
            }
            else
            {
                _bundles.Remove(assetBundleName);
            }
        }

        public UnityEngine.Object GetAsset(string bundleName, string prefab)
        {
            return _bundles[bundleName].assets.GetValueOrDefault(prefab);
        }
    }

    /// <summary>
    /// Awaited by WaitAsync; the awaiting code goes on inside the engine loop when it completes.
    /// </summary>
    public class ETTask : INotifyCompletion
    {
        private Action _continuation;

        public bool IsCompleted { get; private set; }

        public ETTask GetAwaiter() => this;

        public void GetResult()
        {
        }

        public void OnCompleted(Action continuation)
        {
            _continuation = continuation;
        }

        internal void SetResult()
        {
            IsCompleted = true;
            _continuation?.Invoke();
        }
    }

    public class TimerComponent
    {
        private readonly List<(float till, ETTask task)> _timers = new List<(float, ETTask)>();

        public TimerComponent()
        {
            Engine.Tick += () =>
            {
                foreach (var timer in _timers.FindAll(timer => Time.time >= timer.till))
                {
                    _timers.Remove(timer);
                    timer.task.SetResult();
                }
            };
        }

        /// <summary>
        /// Completes on the engine loop once time ms have passed.
        /// </summary>
        public ETTask WaitAsync(long time)
        {
            var task = new ETTask();
            _timers.Add((Time.time + time / 1000f, task));
            return task;
        }
    }
}

namespace ETHotfix
{
    public static class Log
    {
        public static void Debug(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
