// Stand-in for the Unity engine's player loop, and the host's controls over it (frames, quit, focus),
// used by example/ and the tests.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;

        internal static readonly List<GameObject> objects = new List<GameObject>();

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        /// <summary>Every object of the scene, active or not.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects; } }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var r = new Routine { owner = owner, body = body, name = name };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield, and notes what it waits for.</summary>
        static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frameCount + 1;
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds - 0.0001f : 0f;
        }

        internal static void StopCoroutines(Behaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && (name == null || r.name == name));
        }

        static List<MonoBehaviour> Active()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        /// <summary>One frame: Start for new scripts, then coroutines, then tweens.</summary>
        public static void Frame(float dt)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Active())
            {
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (var r in routines.ToList())
            {
                if (routines.Contains(r) && frameCount >= r.frame && Time.time >= r.until)
                {
                    Step(r);
                }
            }
            DG.Tweening.Core.TweenManager.Update(Time.deltaTime);
        }

        public static void Advance(float seconds)
        {
            for (int i = 0; i < (int)System.Math.Round(seconds / FrameTime); i++)
            {
                Frame(FrameTime);
            }
        }

        public static void Focus(bool hasFocus)
        {
            foreach (var b in Active())
            {
                b.Send("OnApplicationFocus", hasFocus);
            }
        }

        /// <summary>The app closes: OnDisable to every active script, and the player data is saved.</summary>
        public static void Quit()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList())
            {
                go.SetActive(false);
            }
            PlayerPrefs.Save();
        }

        /// <summary>Ends the scene (as Quit, if it still runs) so that a new one can be built.</summary>
        public static void Reset()
        {
            Quit();
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear();
            routines.Clear();
            DG.Tweening.Core.TweenManager.active.Clear();
            Time.timeScale = 1f;
        }
    }
}
