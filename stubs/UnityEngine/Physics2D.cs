// Stand-in for Unity's input, orthographic camera and 2D physics: every collider is a box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The touches of this frame, fed by Engine.Tap.
    /// </summary>
    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    /// <summary>
    /// An orthographic camera: orthographicSize is half the view's height in world units.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public int pixelWidth = 900, pixelHeight = 1600;

        public static Camera main => Engine.Active<Camera>().FirstOrDefault();

        float unitsPerPixel => 2 * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var p = transform.position;
            return new Vector3(p.x + (screen.x - pixelWidth / 2f) * unitsPerPixel, p.y + (screen.y - pixelHeight / 2f) * unitsPerPixel, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var p = transform.position;
            return new Vector3(pixelWidth / 2f + (world.x - p.x) / unitsPerPixel, pixelHeight / 2f + (world.y - p.y) / unitsPerPixel, world.z - p.z);
        }
    }

    /// <summary>
    /// A box of size, centred at offset from its object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        Vector3 center => transform.position + offset;

        internal bool Contains(Vector2 point)
        {
            return Math.Abs(point.x - center.x) <= size.x / 2 && Math.Abs(point.y - center.y) <= size.y / 2;
        }

        internal bool Overlaps(Collider2D other)
        {
            return Math.Abs(other.center.x - center.x) < (size.x + other.size.x) / 2 && Math.Abs(other.center.y - center.y) < (size.y + other.size.y) / 2;
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first active collider under the origin. A 2D scene's rays start inside what they hit, so
        /// only the point matters.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D { collider = Engine.Active<Collider2D>().FirstOrDefault(c => c.Contains(origin)) };
        }
    }
}
