// Stand-in for Unity's 2D physics (no Unity engine here): box colliders in world space, OverlapPoint, and OnTriggerEnter2D when a pair starts to overlap.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        internal bool Live => !m_Destroyed && m_Enabled && m_GameObject.m_Kind != SceneKind.Asset && m_GameObject.activeInHierarchy;

        /// <summary>Whether the world point lies in the collider (false while disabled or inactive).</summary>
        public bool OverlapPoint(Vector2 point) => Live && Contains(point);

        internal abstract bool Contains(Vector2 worldPoint);

        /// <summary>World-space axis-aligned bounds (min, max).</summary>
        internal abstract void WorldBounds(out Vector2 min, out Vector2 max);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool Contains(Vector2 worldPoint)
        {
            Transform t = transform;
            Vector3 local = t.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, t.position.z));
            return Math.Abs(local.x - offset.x) <= Math.Abs(m_Size.x) * 0.5f && Math.Abs(local.y - offset.y) <= Math.Abs(m_Size.y) * 0.5f;
        }

        internal override void WorldBounds(out Vector2 min, out Vector2 max)
        {
            Affine m = transform.LocalToWorld();
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                float x = offset.x + ((i & 1) == 0 ? -0.5f : 0.5f) * m_Size.x;
                float y = offset.y + ((i & 2) == 0 ? -0.5f : 0.5f) * m_Size.y;
                Vector3 w = m.MultiplyPoint(new Vector3(x, y, 0f));
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
        }
    }

    /// <summary>Each fixed step: pairs of live colliders (one a trigger) whose bounds newly overlap get OnTriggerEnter2D on both objects.</summary>
    internal static class Physics2DWorld
    {
        static HashSet<(int, int)> s_Overlapping = new HashSet<(int, int)>();
        static HashSet<(int, int)> s_Next = new HashSet<(int, int)>();
        static readonly List<(Collider2D, Collider2D)> s_Entered = new List<(Collider2D, Collider2D)>();

        internal static void Clear() => s_Overlapping.Clear();

        internal static void Step()
        {
            List<Collider2D> all = Engine.s_Colliders;
            int n = all.Count;
            Collider2D[] live = new Collider2D[n];
            Vector2[] mins = new Vector2[n], maxs = new Vector2[n];
            int count = 0;
            for (int i = 0; i < n; i++)
            {
                Collider2D c = all[i];
                if (!c.Live) continue;
                c.WorldBounds(out mins[count], out maxs[count]);
                live[count++] = c;
            }
            s_Next.Clear();
            s_Entered.Clear();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // Unlike Unity, neither object needs a Rigidbody2D: any live pair in which one
                    // collider is a trigger is tested.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if ((object)a.m_GameObject == b.m_GameObject) continue;
                    // This compares world axis-aligned bounds, not shapes, so a rotated box counts
                    // as touched anywhere inside its bounds; Unity tests the rotated box itself.
                    if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y) continue;
                    var key = a.m_InstanceID < b.m_InstanceID ? (a.m_InstanceID, b.m_InstanceID) : (b.m_InstanceID, a.m_InstanceID);
                    s_Next.Add(key);
                    if (!s_Overlapping.Contains(key)) s_Entered.Add((a, b));
                }
            }
            (s_Overlapping, s_Next) = (s_Next, s_Overlapping);
            foreach (var (a, b) in s_Entered)
            {
                Send(a, b);
                Send(b, a);
            }
        }

        static void Send(Collider2D to, Collider2D other)
        {
            if (to.m_Destroyed) return;
            foreach (Component c in to.m_GameObject.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || !b.m_Awoken || b.m_Destroyed) continue;
                MethodInfo m = Lifecycle.Get(b.GetType()).OnTriggerEnter2D;
                if (m != null) Engine.Call(() => m.Invoke(b, new object[] { other }));
            }
        }
    }
}
