// Stand-in for the Unity engine: plain physics (bodies, box-shaped bounds, trigger and collision events, rays, terrain ground).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// This stub never turns a body. Simulate does not read angularVelocity, angularDrag or
        /// constraints, whereas Unity rotates bodies by their angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        internal Vector3 force;

        /// <summary>A force over the next step: the velocity gains force / mass * step.</summary>
        public void AddForce(Vector3 f) { force += f; }

        /// <summary>
        /// Unlike Unity, which applies the full force at any distance when the radius is 0, a
        /// radius of 0 here gives no force to a body away from the centre. upwardsModifier here
        /// tilts the direction by a tenth of its value, instead of lowering the explosion centre by
        /// that many units as Unity does.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance > explosionRadius) return;
            Vector3 direction = (away.normalized + Vector3.up * upwardsModifier * 0.1f).normalized;
            AddForce(direction * explosionForce * (1f - distance / Math.Max(explosionRadius, 1e-3f)));
        }

        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; force = Vector3.zero; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        /// <summary>The shape's centre in the object's own frame (in Unity a member of each collider shape).</summary>
        public Vector3 center;
        internal Vector3 lastPosition;
        internal bool moved;

        /// <summary>Half of the box that holds the shape, around the object's position.</summary>
        internal virtual Vector3 Extents => Vector3.one * 0.5f;

        /// <summary>
        /// Every shape is tested as this axis-aligned box, swept back to lastPosition while moved
        /// is set. Spheres and capsules therefore touch at the box's corners, and rotation does not
        /// turn the box, unlike Unity's exact shapes.
        /// </summary>
        internal (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 offset = transform.rotation * center, p = transform.position + offset, e = Extents;
                Vector3 a = moved ? lastPosition + offset : p;
                return (new Vector3(Math.Min(a.x, p.x), Math.Min(a.y, p.y), Math.Min(a.z, p.z)) - e,
                        new Vector3(Math.Max(a.x, p.x), Math.Max(a.y, p.y), Math.Max(a.z, p.z)) + e);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Extents => new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents => size * 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Terrain : Component
    {
        public TerrainData terrainData = new TerrainData();

        /// <summary>The ground's height at a world position, above the terrain's own position.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return terrainData.HeightAt(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }

        internal float GroundY(Vector3 p) => transform.position.y + SampleHeight(p);
    }

    public class TerrainData
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int heightmapResolution = 65;
        public int alphamapWidth = 64, alphamapHeight = 64, alphamapLayers = 4;
        float[,] heights;
        float[,,] alphamaps;

        float[,] Heights => heights ??= new float[heightmapResolution, heightmapResolution];
        float[,,] Alphamaps => alphamaps ??= new float[alphamapHeight, alphamapWidth, alphamapLayers];

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++) result[y, x] = Heights[yBase + y, xBase + x];
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++) Heights[yBase + y, xBase + x] = Mathf.Clamp01(values[y, x]);
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            var result = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++) result[j, i, l] = Alphamaps[y + j, x + i, l];
            return result;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < map.GetLength(2); l++) Alphamaps[y + j, x + i, l] = map[j, i, l];
        }

        /// <summary>Height at a point given as fractions of the size, read off the nearest heightmap sample.</summary>
        internal float HeightAt(float u, float v)
        {
            int n = heightmapResolution - 1;
            int x = Mathf.Clamp(Mathf.RoundToInt(u * n), 0, n), y = Mathf.Clamp(Mathf.RoundToInt(v * n), 0, n);
            return Heights[y, x] * size.y;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<Rigidbody> grounded = new HashSet<Rigidbody>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        static List<T> Active<T>() where T : Component => Engine.Active<T>();

        /// <summary>One step: bodies move, terrain holds them up, and pairs that start or stop overlapping are told.</summary>
        internal static void Simulate(float dt)
        {
            List<Terrain> terrains = Active<Terrain>();
            List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
            foreach (Collider c in colliders) c.lastPosition = c.transform.position;
            foreach (Rigidbody body in Active<Rigidbody>())
            {
                if (body.isKinematic) { body.force = Vector3.zero; continue; }
                body.velocity += body.force / body.mass * dt;
                body.force = Vector3.zero;
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= 1f / (1f + body.drag * dt);
                Vector3 p = body.transform.position + body.velocity * dt;
                Terrain landed = null;
                foreach (Terrain t in terrains)
                {
                    float ground = t.GroundY(p);
                    if (p.y < ground) { p.y = ground; if (body.velocity.y < 0f) body.velocity.y = 0f; landed = t; }
                }
                body.transform.position = p;
                // Landing on the terrain is a collision, as with Unity's terrain collider.
                if (landed == null) grounded.Remove(body);
                else if (grounded.Add(body)) Engine.Send(body.gameObject, "OnCollisionEnter", new Collision { gameObject = landed.gameObject });
            }
            foreach (Collider c in colliders) c.moved = true;
            // The bounds of this step, swept from the last position, taken in order along x.
            var boxes = colliders.Select(c => (c, bounds: c.Bounds, body: Body(c))).OrderBy(x => x.bounds.min.x).ToList();
            foreach (Collider c in colliders) c.moved = false;
            ignored.RemoveWhere(p => !p.Item1 || !p.Item2);
            var pairs = new List<(int, int)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count && boxes[j].bounds.min.x <= boxes[i].bounds.max.x; j++)
                {
                    Collider a = boxes[i].c, b = boxes[j].c;
                    // Unlike Unity, which reports trigger and collision events only when at least
                    // one of the pair has a Rigidbody, any two enabled colliders of different
                    // objects and bodies report here.
                    if (a.gameObject == b.gameObject || boxes[i].body != null && boxes[i].body == boxes[j].body || ignored.Contains((a, b)) || ignored.Contains((b, a))
                        || !Overlap(boxes[i].bounds, boxes[j].bounds)) continue;
                    pairs.Add((i, j));
                }
            // A fast body, one that moves farther than its own thickness, meets only the first solid collider on its path
            // that it did not touch already, and its step ends there.
            var first = new Dictionary<Collider, (Collider c, float d)>();
            foreach ((int i, int j) in pairs)
                foreach (var (x, y) in new[] { (boxes[i], boxes[j]), (boxes[j], boxes[i]) })
                    if (!x.c.isTrigger && !y.c.isTrigger && Fast(x.c) && !Touches(x.c, y.c))
                    {
                        float d = Entry(x.c, y.bounds);
                        if (!first.TryGetValue(x.c, out var f) || d < f.d) first[x.c] = (d < float.MaxValue ? y.c : null, d);
                    }
            foreach (var body in first.Where(f => f.Value.c != null).GroupBy(f => Body(f.Key)))
            {
                var (c, (_, d)) = body.OrderBy(f => f.Value.d).First();
                Vector3 path = c.transform.position - c.lastPosition;
                body.Key.transform.position -= path.normalized * (path.magnitude - d);
            }
            // Apart from the fast-body stop above, overlapping solid bodies are never pushed
            // apart. Only the Enter messages and OnTriggerExit are sent, whereas Unity also
            // separates solid bodies and sends the Stay messages and OnCollisionExit.
            var now = new HashSet<(Collider, Collider)>();
            foreach ((int i, int j) in pairs)
            {
                Collider a = boxes[i].c, b = boxes[j].c;
                if (!a.isTrigger && !b.isTrigger && !Touches(a, b) && (first.TryGetValue(a, out var f) && f.c != b || first.TryGetValue(b, out f) && f.c != a)) continue;
                if (touching.Contains((b, a))) (a, b) = (b, a);
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    // As in Unity, the object hit is that of the other collider's body, else the collider's own.
                    Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = (Body(b) ?? (Component)b).gameObject });
                    Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = (Body(a) ?? (Component)a).gameObject });
                }
            }
            foreach ((Collider a, Collider b) in touching)
                if (!now.Contains((a, b)) && a && b && a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy
                    && (a.isTrigger || b.isTrigger))
                {
                    Engine.Send(a.gameObject, "OnTriggerExit", b);
                    Engine.Send(b.gameObject, "OnTriggerExit", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static Rigidbody Body(Collider c) => c.GetComponentInParent<Rigidbody>();

        static bool Touches(Collider a, Collider b) => touching.Contains((a, b)) || touching.Contains((b, a));

        static bool Fast(Collider c)
        {
            Vector3 e = c.Extents;
            return (c.transform.position - c.lastPosition).magnitude > 2f * Math.Min(e.x, Math.Min(e.y, e.z));
        }

        /// <summary>How far along its step the collider's path enters the bounds, or MaxValue if it misses them.</summary>
        static float Entry(Collider c, (Vector3 min, Vector3 max) other)
        {
            Vector3 path = c.transform.position - c.lastPosition, e = c.Extents;
            bool hit = RayBox(c.lastPosition + c.transform.rotation * c.center, path.normalized, other.min - e, other.max + e, out float d, out _);
            return hit && d <= path.magnitude ? d : float.MaxValue;
        }

        /// <summary>The two colliders pass through each other from now on.</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { ignored.Add((collider1, collider2)); }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            var (amin, amax) = a;
            var (bmin, bmax) = b;
            return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
        }

        /// <summary>The nearest solid collider or terrain on the ray; triggers are passed through.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool hit = false;
            // Triggers are always skipped and there is no layer mask. Unity's Raycast hits
            // triggers while Physics.queriesHitTriggers is true, which is its default.
            foreach (Collider c in Active<Collider>().Where(c => c.enabled && !c.isTrigger))
            {
                var (min, max) = c.Bounds;
                if (Inside(origin, min, max)) continue;
                if (RayBox(origin, d, min, max, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    hit = true;
                    hitInfo = new RaycastHit { transform = c.transform, point = origin + d * distance, normal = normal };
                }
            }
            foreach (Terrain t in Active<Terrain>())
            {
                float step = 0.05f;
                for (float s = 0f; s <= best; s += step)
                {
                    Vector3 p = origin + d * s;
                    if (p.y > t.GroundY(p)) continue;
                    float h = 0.5f;
                    float dx = t.GroundY(p + Vector3.right * h) - t.GroundY(p - Vector3.right * h);
                    float dz = t.GroundY(p + Vector3.forward * h) - t.GroundY(p - Vector3.forward * h);
                    best = s;
                    hit = true;
                    hitInfo = new RaycastHit { transform = t.transform, point = p, normal = new Vector3(-dx, 2f * h, -dz).normalized };
                    break;
                }
            }
            return hit;
        }

        /// <summary>A ray that starts inside a collider does not hit it, as in Unity.</summary>
        static bool Inside(Vector3 p, Vector3 min, Vector3 max)
        {
            return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        }

        static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float near = 0f, far = float.MaxValue;
            normal = Vector3.up;
            distance = 0f;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                float sign = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1f; }
                if (t1 > near)
                {
                    near = t1;
                    normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
                }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }
}
