// Plain stand-in of the Unity engine for running the game headless: the player loop (EngineLoop), Time, coroutines and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in only: runs Unity's player loop one frame at a time.</summary>
    public static class EngineLoop
    {
        internal const int Start = 1;
        internal const int Update = 2;
        internal const int LateUpdate = 3;
        internal const int OnDestroy = 4;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }

        public static void RunFrame()
        {
            RunFrame(1f / 60f);
        }

        /// <summary>
        /// One frame: Time advances; Start for new behaviours; WaitForFixedUpdate coroutines; Update;
        /// coroutines waiting for the next frame, for seconds or for a load; LateUpdate; end-of-frame
        /// coroutines; pending Destroy carried out; scene loads progress.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.IsRunning)
                {
                    b.started = true;
                    b.Call(Start);
                }
            }
            ResumeCoroutines(Coroutine.Stage.FixedUpdate);
            CallStarted(Update);
            ResumeCoroutines(Coroutine.Stage.Frame);
            CallStarted(LateUpdate);
            ResumeCoroutines(Coroutine.Stage.EndOfFrame);
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o)
                {
                    DestroyNow(o);
                }
            }
            foreach (AsyncOperation load in loads.ToArray())
            {
                load.Progress();
            }
        }

        /// <summary>
        /// Stand-in only, for tests: destroys every object at once, forgets DontDestroyOnLoad,
        /// pending loads and destroys, and resets Time to zero.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            loads.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            SceneManagement.SceneManager.LastRequestedScene = null;
        }

        private static void CallStarted(int message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.IsRunning)
                {
                    b.Call(message);
                }
            }
        }

        private static void ResumeCoroutines(Coroutine.Stage stage)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready(stage))
                {
                    c.Step();
                }
            }
        }

        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                }
            }
        }

        /// <summary>Destroys now: OnDestroy of awoken behaviours, children too, coroutines stopped.</summary>
        internal static void DestroyNow(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                if (go.destroying)
                {
                    return;
                }
                go.destroying = true;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awoken)
                    {
                        b.Call(OnDestroy);
                    }
                }
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                go.transform.Attach(null);
                objects.Remove(go);
                foreach (Component c in go.components)
                {
                    behaviours.Remove(c as MonoBehaviour);
                    c.destroyed = true;
                }
                go.destroyed = true;
                StopInactiveCoroutines();
                return;
            }
            Component comp = o as Component;
            if (comp is Transform)
            {
                return;
            }
            if (comp != null)
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null && b.awoken)
                {
                    b.Call(OnDestroy);
                }
                comp.gameObject.components.Remove(comp);
                behaviours.Remove(b);
            }
            o.destroyed = true;
            if (comp != null)
            {
                StopInactiveCoroutines();
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        /// <summary>Waits this many seconds of scaled game time (at least one frame).</summary>
        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine. What it yields decides when it goes on: null or any other value, the next
    /// frame; WaitForSeconds, once that much Time.time has passed; WaitForFixedUpdate, the next
    /// frame before Update; WaitForEndOfFrame, the end of this frame; an IEnumerator, started as a
    /// nested coroutine and waited for; a Coroutine or AsyncOperation, when it is done.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Stage { FixedUpdate, Frame, EndOfFrame }

        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object waitFor;
        private int yieldFrame;
        private float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready(Stage stage)
        {
            bool laterFrame = yieldFrame < Time.frameCount;
            if (waitFor is WaitForEndOfFrame)
            {
                return stage == Stage.EndOfFrame;
            }
            if (waitFor is WaitForFixedUpdate)
            {
                return stage == Stage.FixedUpdate && laterFrame;
            }
            if (waitFor is Coroutine)
            {
                return false;
            }
            if (waitFor is AsyncOperation)
            {
                return stage == Stage.Frame && ((AsyncOperation)waitFor).isDone;
            }
            return stage == Stage.Frame && laterFrame && Time.time >= resumeTime;
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                foreach (Coroutine c in EngineLoop.coroutines.ToArray())
                {
                    if (c.waitFor == this && !c.done)
                    {
                        c.Step();
                    }
                }
                return;
            }
            waitFor = routine.Current;
            yieldFrame = Time.frameCount;
            WaitForSeconds seconds = waitFor as WaitForSeconds;
            resumeTime = seconds != null ? Time.time + seconds.seconds : 0;
            IEnumerator nested = waitFor as IEnumerator;
            if (nested != null)
            {
                Coroutine child = new Coroutine(owner, nested);
                waitFor = child;
                EngineLoop.coroutines.Add(child);
                child.Step();
            }
        }

        internal void Stop()
        {
            done = true;
            EngineLoop.coroutines.Remove(this);
        }
    }

    /// <summary>A scene load: progress rises over a few frames to 1, then isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private int frames;

        public float progress { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>
        /// One frame of loading; on the fourth the load is done (progress 1), and on the next the
        /// scene is swapped: every root object not kept by DontDestroyOnLoad is destroyed.
        /// </summary>
        internal void Progress()
        {
            frames++;
            if (frames < 4)
            {
                progress = 0.3f * frames;
                return;
            }
            if (frames == 4)
            {
                progress = 1;
                isDone = true;
                return;
            }
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad)
                {
                    EngineLoop.DestroyNow(go);
                }
            }
            EngineLoop.loads.Remove(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Stand-in only: the name given to the last LoadSceneAsync.</summary>
        public static string LastRequestedScene { get; internal set; }

        /// <summary>Starts loading the named scene; no scenes exist here, so loading only swaps out the objects.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LastRequestedScene = sceneName;
            AsyncOperation load = new AsyncOperation();
            EngineLoop.loads.Add(load);
            return load;
        }
    }
}
