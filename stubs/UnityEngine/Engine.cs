// Stand-in for the Unity player: the scene's objects and the frame loop that the host calls.
using System.Collections.Generic;
using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DOTween")]

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene frame by frame, as the Unity player would. The host builds the scene in code,
    /// feeds touches and clicks, and calls Frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static Vector2? click;

        /// <summary>
        /// Starts from an empty scene at time 0.
        /// </summary>
        public static void NewScene()
        {
            objects.Clear();
            coroutines.Clear();
            contacts.Clear();
            Input.touches.Clear();
            Time.time = 0;
        }

        /// <summary>
        /// A touch that begins at this screen point during the next frame.
        /// </summary>
        public static void Tap(Vector2 screenPoint)
        {
            Input.touches.Add(new Touch { phase = TouchPhase.Began, position = screenPoint });
        }

        /// <summary>
        /// A mouse press at this screen point during the next frame.
        /// </summary>
        public static void Click(Vector2 screenPoint)
        {
            click = screenPoint;
        }

        /// <summary>
        /// The components of type T on active objects.
        /// </summary>
        internal static T[] Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// One frame: Awake, then Start, for components not yet run; physics contacts; the mouse press;
        /// Update; coroutines whose wait is over.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var components = Active<Component>();
            foreach (var c in components.Where(c => !c.awoken))
            {
                c.awoken = true;
                c.Call("Awake");
            }
            foreach (var c in components.Where(c => !c.started))
            {
                c.started = true;
                c.Call("Start");
            }
            Contacts();
            if (click.HasValue)
            {
                Physics2D.Raycast(Camera.main.ScreenToWorldPoint(click.Value), default).collider?.gameObject.SendMessage("OnMouseDown");
                click = null;
            }
            foreach (var c in Active<Component>())
            {
                c.Call("Update");
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.resumeAt <= Time.time) coroutine.Resume();
            }
            coroutines.RemoveAll(c => c.done);
            Input.touches.Clear();
        }

        /// <summary>
        /// Sends OnTriggerEnter2D to both objects of a pair that begins to overlap when either is a
        /// trigger, else OnCollisionEnter2D.
        /// </summary>
        static void Contacts()
        {
            var colliders = Active<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                    else
                    {
                        a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = b });
                        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            }
            contacts = now;
        }
    }
}
