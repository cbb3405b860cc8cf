// Stand-in for Unity's engine components and assets, holding values only: Animator (keeps its
// parameters; Play sets the state that GetCurrentAnimatorStateInfo reports; no transitions and
// no clip events), audio (no sound), Camera, colliders and Physics (a raycast finds the nearest collider on its
// layers close to the ray; there are no contacts), and the blank assets Sprite, AudioClip and Texture2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture2D : Object { }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> _Events = new List<AnimationEvent>();
        public AnimationEvent[] events { get => _Events.ToArray(); set { _Events.Clear(); _Events.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) => _Events.Add(evt);
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] clips = new AnimationClip[0];
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
        public AnimationClip[] animationClips => clips;
    }

    public struct AnimatorStateInfo
    {
        internal int _Hash;
        public int fullPathHash => _Hash;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, object> _Params = new Dictionary<string, object>();
        int _StateHash;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorControllerParameter[] parameters => runtimeAnimatorController?.parameters ?? new AnimatorControllerParameter[0];

        public void SetTrigger(string name) => _Params[name] = true;
        public void ResetTrigger(string name) => _Params[name] = false;
        public void SetInteger(string name, int value) => _Params[name] = value;
        public void SetFloat(string name, float value) => _Params[name] = value;
        public bool GetBool(string name) => _Params.TryGetValue(name, out var v) && v is bool b && b;

        /// Sets the current state; "Attack" is taken as "Base Layer.Attack".
        public void Play(string stateName) => _StateHash = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _Hash = _StateHash };

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class SphereCollider : Collider { }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// The nearest enabled collider of an active object on the mask's layers, ahead of the origin within the
        /// distance, whose object stands (as an upright body) within one unit of the ray.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction / direction.magnitude;
            float nearest = float.MaxValue;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 to = c.transform.position - origin;
                float along = to.x * dir.x + to.y * dir.y + to.z * dir.z;
                Vector3 side = to - dir * along;
                side.y = 0f;
                if (along < 0f || along > maxDistance || along >= nearest || side.magnitude > 1f) continue;
                nearest = along;
                hitInfo = new RaycastHit { transform = c.transform, point = origin + dir * along };
            }
            return hitInfo.transform != null;
        }
    }
}
