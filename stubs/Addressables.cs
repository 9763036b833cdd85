// Stand-in for Addressables (UnityEngine.AddressableAssets): scene loads that EngineHost advances over five frames, then builds the scene the host registered under that name.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    /// <summary>
    /// Empty in this stub, whereas the Addressables SceneInstance carries the loaded Scene and its
    /// activation call.
    /// </summary>
    public struct SceneInstance
    {
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class AsyncOperation<TObject>
    {
        internal string key;
        internal int frames;
        internal float percent;
        internal bool done;
        internal Action<AsyncOperationHandle<TObject>> completed;

        internal void Finish()
        {
            percent = 1f;
            done = true;
            Action<AsyncOperationHandle<TObject>> callbacks = completed;
            completed = null;
            try
            {
                callbacks?.Invoke(new AsyncOperationHandle<TObject>(this));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly AsyncOperation<TObject> op;

        internal AsyncOperationHandle(AsyncOperation<TObject> op)
        {
            this.op = op;
        }

        public float PercentComplete => op == null ? 0f : op.percent;

        // Kept on the shared operation, since the handle is a copied struct; added after completion it runs at once.
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            // Adding a handler after completion runs it at once on the caller's thread.
            add
            {
                if (op == null)
                {
                    return;
                }
                if (op.done)
                {
                    value(this);
                }
                else
                {
                    op.completed += value;
                }
            }
            // C# needs both accessors; nothing removes a handler.
            remove
            {
            }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private const int LoadFrames = 5;
        private static readonly List<AsyncOperation<SceneInstance>> loads = new List<AsyncOperation<SceneInstance>>();

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(string key)
        {
            var op = new AsyncOperation<SceneInstance> { key = key };
            if (!EngineHost.HasScene(key))
            {
                // An unregistered key only logs an error here, and the handle later completes with
                // percent 1. Addressables instead reports an invalid key as a failed operation.
                Debug.LogError("Addressables: no scene registered as " + key);
            }
            loads.Add(op);
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        // One load at a time; an unknown scene fails at its turn without touching the world.
        internal static void Advance()
        {
            if (loads.Count == 0)
            {
                return;
            }
            AsyncOperation<SceneInstance> op = loads[0];
            if (!EngineHost.HasScene(op.key))
            {
                loads.RemoveAt(0);
                op.Finish();
                return;
            }
            op.frames++;
            op.percent = Math.Min(1f, op.frames / (float)LoadFrames);
            if (op.frames < LoadFrames)
            {
                return;
            }
            loads.RemoveAt(0);
            try
            {
                EngineHost.LoadScene(op.key);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            op.Finish();
        }

        internal static void Clear() => loads.Clear();
    }
}
