// Stand-in for the Unity engine's player loop: frames, coroutines and scene loads. Engine is not
// Unity's API: it is the one call (Step) and the scene registry that the example program and the
// tests use to do what Unity does by itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each frame builds any scene that LoadScene queued, after destroying every root object not
    /// kept on load, then advances the clock by FrameTime, calls Start once for each running
    /// behaviour not yet started, then Update, and last resumes the coroutines whose wait is over;
    /// script methods are found by name through reflection.
    /// </summary>
    public static class Engine
    {
        /// <summary>Simulated seconds per frame: Time.deltaTime.</summary>
        public const float FrameTime = 0.02f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static string pendingScene;
        static int frameCount;
        static double now;

        /// <summary>Registers how the named scene is built; SceneManager.LoadScene builds it.</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        /// <summary>Runs frames of FrameTime for that much simulated time, at least one frame.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.001));
            for (int i = 0; i < frames; i++)
                Frame();
        }

        internal static void LoadScene(string sceneName)
        {
            // An unregistered name throws here, where Unity logs an error and loads nothing.
            if (!scenes.ContainsKey(sceneName))
                throw new ArgumentException("Scene not registered: " + sceneName);
            pendingScene = sceneName;
        }

        static void Frame()
        {
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                foreach (GameObject go in GameObject.live.Where(go => go.transform.parent == null && !go.keptOnLoad).ToArray())
                    go.DestroyNow();
                scenes[sceneName]();
            }
            frameCount++;
            now += FrameTime;

            Behaviour[] running = GameObject.live.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Behaviour>()).ToArray();
            Func<Behaviour, bool> isRunning = b => b.enabled && b.gameObject.activeInHierarchy && !b.destroyed;
            foreach (Behaviour behaviour in running.Where(b => !b.started))
            {
                if (isRunning(behaviour))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
            foreach (Behaviour behaviour in running)
            {
                if (behaviour.started && isRunning(behaviour))
                    Call(behaviour, "Update", null);
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.startFrame < frameCount && now + 0.0001 >= coroutine.wakeTime && coroutines.Contains(coroutine))
                    Advance(coroutine);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName, startFrame = frameCount };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner, string methodName)
        {
            coroutines.RemoveAll(c => c.owner == owner && (methodName == null || c.methodName == methodName));
        }

        static void Advance(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(coroutine);
                return;
            }
            WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds counts as no wait, so the coroutine goes on at
            // the next frame: Unity resumes WaitForEndOfFrame later in the same frame and makes a
            // yielded Coroutine wait until that coroutine ends.
            coroutine.wakeTime = now + (wait != null ? wait.seconds : 0f);
            coroutine.startFrame = frameCount;
        }

        /// <summary>Calls the named method where the behaviour has it; false where it has none.</summary>
        internal static bool Call(Behaviour target, string methodName, object value)
        {
            MethodInfo method = Find(target, methodName, value);
            if (method == null)
                return false;
            Invoke(target, method, value);
            return true;
        }

        internal static object Invoke(Behaviour target, string methodName, object value)
        {
            MethodInfo method = Find(target, methodName, value);
            if (method == null)
                throw new MissingMethodException(target.GetType().Name, methodName);
            return Invoke(target, method, value);
        }

        static object Invoke(Behaviour target, MethodInfo method, object value)
        {
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        static MethodInfo Find(Behaviour target, string methodName, object value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo[] methods = type.GetMethods(flags).Where(m => m.Name == methodName).ToArray();
                MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null
                        && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (method != null)
                    return method;
            }
            return null;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal int startFrame;
        internal double wakeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        /// <summary>
        /// Always FrameTime, where Unity's deltaTime is the real time the last frame took.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
