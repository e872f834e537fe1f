// Stand-in of the Unity engine: colliders and raycasts, the camera, renderers, particles, sound and
// the canvas group. There is no renderer, sound device or physics engine here: boxes and plain code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Every collider here is a box of size times the transform's scale, centred on its position.
    /// </summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        internal float Half(int axis) => size[axis] * transform.localScale[axis] / 2;

        internal bool Overlaps(Collider other)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(transform.position[axis] - other.transform.position[axis]) >= Half(axis) + other.Half(axis))
                    return false;
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box that the ray enters, triggers included.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (Collider collider in Engine.Each<Collider>())
            {
                float enter = 0, exit = nearest;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    float low = collider.transform.position[axis] - collider.Half(axis) - ray.origin[axis];
                    float high = collider.transform.position[axis] + collider.Half(axis) - ray.origin[axis];
                    float d = ray.direction[axis];
                    if (d == 0)
                    {
                        if (low > 0 || high < 0)
                            exit = -1;
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min(low / d, high / d));
                    exit = Math.Min(exit, Math.Max(low / d, high / d));
                }
                if (enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = collider };
                }
            }
            return hitInfo.collider;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main => Array.Find(Engine.Each<Camera>(), c => c.enabled && c.CompareTag("MainCamera"));

        float HalfHeight => MathF.Tan(fieldOfView * MathF.PI / 360);

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(transform.position, transform.rotation * new Vector3((2 * position.x / Screen.width - 1) * HalfHeight * aspect, (2 * position.y / Screen.height - 1) * HalfHeight, 1));

        internal bool Sees(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return local.z > nearClipPlane && Math.Abs(local.x) <= local.z * HalfHeight * aspect && Math.Abs(local.y) <= local.z * HalfHeight;
        }
    }

    public class Renderer : Behaviour
    {
        internal bool visible;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        // No particles are drawn here, so there is nothing to stop.
        public void Stop()
        {
        }
    }

    /// <summary>
    /// A blank placeholder clip that has only a name.
    /// </summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        // The sound device: it writes the clip's name to the log.
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
