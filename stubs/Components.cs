// Stand-in for the Unity engine's built-in components: Camera, colliders and Physics.Raycast, NavMesh and
// NavMeshAgent (the walkable surface is the plane y = 0), and the parts that only render or play (line,
// animator, audio, timeline, projector, UI image, canvas group, sprites), which keep what is set on them
// and print one line for what a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public abstract class Collider : Behaviour
    {
        internal abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance);
    }

    /// <summary>An axis-aligned box around center, sized by size and the transform's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// The box stays axis-aligned here, since rotation is ignored; in Unity a box collider
        /// turns with its transform.
        /// </summary>
        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 middle = transform.position + Vector3.Scale(scale, center);
            Vector3 half = Vector3.Scale(scale, size) * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x - middle.x, origin.y - middle.y, origin.z - middle.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] h = { Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > h[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            // A ray that starts inside the box does not hit it.
            return near <= far && near >= 0;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~4)
        {
            hitInfo = default;
            direction = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
                    && c.Intersect(origin, direction, out float d) && d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = origin + direction * d, distance = d, collider = c };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        /// <summary>
        /// Here main is the first enabled camera found, whatever its tag; Unity picks an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(0.5f + p.x / (2 * halfWidth), 0.5f + p.y / (2 * halfHeight), p.z);
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
    }

    public class LineRenderer : Behaviour
    {
        private Vector3[] positions = new Vector3[2];

        public Material sharedMaterial { get; set; } = new Material();

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(values.Length, positions.Length));
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// A trigger only prints here and no state machine runs, so no animation plays; in Unity
        /// the trigger drives the animator's transitions.
        /// </summary>
        public void SetTrigger(string name) => Debug.Log($"{this.name} animator: {name}");

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            Debug.Log($"{this.name} animator: {name} = {value}");
        }

        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts 0.5 s here unless set; in Unity length is read-only and comes from the
        /// audio data.
        /// </summary>
        public float length { get; set; } = 0.5f;
    }

    public class AudioSource : Behaviour
    {
        private float playingUntil = -1;

        public bool isPlaying => Time.time < playingUntil;

        public void PlayOneShot(AudioClip clip)
        {
            playingUntil = Time.time + clip.length;
            Debug.Log($"{name} plays {clip.name}");
        }
    }

    public class Projector : Behaviour
    {
        public float orthographicSize { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Sprite : Object { }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>The art is not here: each name gives a blank sprite.</summary>
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1f;
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// The snapshot only prints its name here; timeToReach is ignored and no mixer changes,
        /// while Unity blends to the snapshot over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) => Debug.Log($"Audio snapshot: {name}");
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public void Play() => Debug.Log($"{name} timeline played");
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static Vector3 OnSurface(Vector3 p) => new Vector3(p.x, 0f, p.z);

        /// <summary>The nearest point of the plane y = 0 within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // areaMask is ignored here and in CalculatePath, and any x and z count as surface;
            // Unity finds only baked areas selected by the mask.
            hit = new NavMeshHit { position = OnSurface(sourcePosition) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }

        /// <summary>The surface is open, so the path is straight: [from, to].</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { OnSurface(sourcePosition), OnSurface(targetPosition) };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3[] corners;
        private int next;

        public float radius { get; set; } = 0.5f;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        /// <summary>
        /// updateRotation is stored but never read, so the agent never turns its object; Unity's
        /// agent turns it by default.
        /// </summary>
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; private set; }
        public Vector3 nextPosition { get; set; }

        public float remainingDistance
        {
            get
            {
                if (corners == null || next >= corners.Length)
                    return 0f;
                float length = Vector3.Distance(transform.position, corners[next]);
                for (int i = next + 1; i < corners.Length; i++)
                    length += Vector3.Distance(corners[i - 1], corners[i]);
                return length;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            var path = new NavMeshPath();
            NavMesh.CalculatePath(transform.position, target, NavMesh.AllAreas, path);
            return SetPath(path);
        }

        public bool SetPath(NavMeshPath path)
        {
            corners = path.corners.ToArray();
            next = 1;
            return true;
        }

        public void ResetPath()
        {
            corners = null;
            velocity = Vector3.zero;
        }

        /// <summary>Follows the path at speed, stopping stoppingDistance short of its end.</summary>
        internal void Move(float deltaTime)
        {
            Vector3 start = transform.position, position = start;
            // The agent moves at full speed at once, with no acceleration or avoidance, unlike
            // Unity's agent.
            float step = Math.Min(speed * deltaTime, Math.Max(0f, remainingDistance - stoppingDistance));
            while (corners != null && next < corners.Length && step > 0)
            {
                Vector3 corner = corners[next];
                float distance = Vector3.Distance(position, corner);
                if (distance <= step)
                {
                    position = corner;
                    step -= distance;
                    next++;
                }
                else
                {
                    position += (corner - position) * (step / distance);
                    step = 0;
                }
            }
            velocity = (position - start) / deltaTime;
            nextPosition = position;
            transform.position = position;
        }
    }
}
