// Stand-in for the Unity engine: UnityEngine.Collider2D (every collider acts as a trigger; world boxes ignore rotation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<(Collider2D a, Collider2D b)> contacts = new List<(Collider2D, Collider2D)>();

        /// <summary>The local box: a unit box unless the shape says otherwise.</summary>
        internal virtual Vector2 LocalSize => Vector2.one;

        /// <summary>
        /// Overlapping enabled colliders on active objects, when at least one has a simulated Rigidbody2D (on it or a
        /// parent) and they are not on one body, get OnTriggerEnter2D, then OnTriggerStay2D each frame, then OnTriggerExit2D.
        /// </summary>
        internal static void UpdateContacts()
        {
            Collider2D[] all = EngineHost.FindAll<Collider2D>().Where(c => c.enabled).ToArray();
            var now = new List<(Collider2D a, Collider2D b)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    if (Touch(all[i], all[j]))
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(old => !now.Any(p => Same(p, old))).ToArray())
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            foreach ((Collider2D a, Collider2D b) pair in now)
            {
                string message = contacts.Any(old => Same(old, pair)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(pair.a, message, pair.b);
                Send(pair.b, message, pair.a);
            }
            contacts.Clear();
            contacts.AddRange(now);
        }

        private static bool Same((Collider2D a, Collider2D b) x, (Collider2D a, Collider2D b) y) => ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b);

        /// <summary>As in Unity, also to disabled scripts.</summary>
        private static void Send(Collider2D to, string message, Collider2D other)
        {
            if (!to.destroyed)
            {
                foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                {
                    mb.Message(message, other);
                }
            }
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            Rigidbody2D ra = a.GetComponentInParent<Rigidbody2D>();
            Rigidbody2D rb = b.GetComponentInParent<Rigidbody2D>();
            if (a.gameObject == b.gameObject || (ra != null && ra == rb) || !(ra != null && ra.simulated || rb != null && rb.simulated))
            {
                return false;
            }
            a.Box(out Vector2 aMin, out Vector2 aMax);
            b.Box(out Vector2 bMin, out Vector2 bMax);
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
        }

        private void Box(out Vector2 min, out Vector2 max)
        {
            Vector2 center = transform.position;
            Vector3 scale = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(LocalSize.x * scale.x), Math.Abs(LocalSize.y * scale.y)) * 0.5f;
            min = center - half;
            max = center + half;
        }
    }
}
