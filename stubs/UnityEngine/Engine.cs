// A plain stand-in for the Unity engine, not the engine: the host's side (scenes, frames, contacts),
// coroutines, scene loading, time, logging, platform and random numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host drives: which code builds each scene, the frames and the contacts.</summary>
    public static class Engine
    {
        public static readonly List<Action> scenes = new List<Action>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(GameObject target, double at)> doomed = new List<(GameObject, double)>();
        static double time;
        static int frame;
        static bool endOfFrame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public double at;
            public int frame;
        }

        /// <summary>
        /// Sets Time.deltaTime, then: Start on scripts not yet started, the physics step, Update, the
        /// coroutines, and last the objects whose Destroy time came leave the scene.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * deltaTime;
            }
            foreach (MonoBehaviour script in Active<MonoBehaviour>().Where(s => s.started))
            {
                if (script && script.enabled && script.gameObject.activeInHierarchy)
                {
                    Send(script, "Update");
                }
            }
            Resume(r => r.wait is WaitForSeconds ? time >= r.at - 1e-4 : r.wait is not WaitForEndOfFrame && r.frame <= frame);
            endOfFrame = true;
            Resume(r => r.wait is WaitForEndOfFrame && r.frame <= frame);
            endOfFrame = false;
            foreach (var entry in doomed.Where(d => time >= d.at - 1e-4).ToList())
            {
                doomed.Remove(entry);
                Remove(entry.target);
            }
            Input.EndFrame();
        }

        /// <summary>Sends OnCollisionEnter to the scripts of each side, unless a collider is off or the pair is ignored.</summary>
        public static void Collide(Collider a, Collider b, Vector3 normal)
        {
            if (a.enabled && b.enabled && !Physics.Ignored(a, b))
            {
                Deliver(a, "OnCollisionEnter", new Collision(b, normal));
                Deliver(b, "OnCollisionEnter", new Collision(a, -normal));
            }
        }

        /// <summary>Sends message ("OnTriggerEnter", "OnTriggerStay" or "OnTriggerExit") to each side with the other collider.</summary>
        public static void Trigger(Collider a, Collider b, string message)
        {
            if (a.enabled && b.enabled && !Physics.Ignored(a, b))
            {
                Deliver(a, message, b);
                Deliver(b, message, a);
            }
        }

        /// <summary>The scripts on the collider's object and on the nearest object up its parents that has a Rigidbody.</summary>
        static void Deliver(Collider side, string message, object argument)
        {
            Transform owner = BodyOf(side);
            var scripts = side.gameObject.components.OfType<MonoBehaviour>().ToList();
            if (owner != null)
            {
                scripts = scripts.Union(owner.gameObject.components.OfType<MonoBehaviour>()).ToList();
            }
            scripts.ForEach(script => Send(script, message, argument));
        }

        /// <summary>The collider's object or the nearest one up its parents that has a Rigidbody; null if none has.</summary>
        internal static Transform BodyOf(Collider collider)
        {
            Transform body = collider.transform;
            while (body != null && !body.GetComponent<Rigidbody>())
            {
                body = body.parent;
            }
            return body;
        }

        static void Send(MonoBehaviour script, string method, object argument = null)
        {
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null || !script)
            {
                return;
            }
            try
            {
                info.Invoke(script, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{script.GetType().Name}.{method}: {e.InnerException}");
            }
        }

        internal static void Run(Routine routine)
        {
            if (!routine.owner || !routine.body.MoveNext())
            {
                return;
            }
            routine.wait = routine.body.Current;
            routine.at = time + ((routine.wait as WaitForSeconds)?.seconds ?? 0);
            routine.frame = routine.wait is WaitForEndOfFrame && !endOfFrame ? frame : frame + 1;
            routines.Add(routine);
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.Where(due).ToList())
            {
                routines.Remove(routine);
                Run(routine);
            }
        }

        internal static void ScheduleDestroy(GameObject target, float delay) => doomed.Add((target, time + delay));

        static void Remove(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            target.transform.Detach();
            Below(target).ForEach(o => o.destroyed = true);
        }

        static List<GameObject> Below(GameObject top)
        {
            var all = new List<GameObject> { top };
            for (int i = 0; i < all.Count; i++)
            {
                all.AddRange(all[i].transform.children.Select(c => c.gameObject));
            }
            return all;
        }

        internal static List<GameObject> AllObjects() => roots.SelectMany(Below).ToList();

        internal static List<T> Active<T>() =>
            AllObjects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Load(int index)
        {
            AllObjects().ForEach(o => o.destroyed = true);
            roots.Clear();
            routines.Clear();
            doomed.Clear();
            Physics.ignored.Clear();
            scenes[index]();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        /// <summary>The player platform of the OS this runs on.</summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        /// <summary>A whole number from min up to max, max excluded.</summary>
        public static int Range(int min, int max) => source.Next(min, max);

        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes every object out of the scene and builds scene index from Engine.scenes.</summary>
        public static void LoadScene(int index) => Engine.Load(index);
    }
}
