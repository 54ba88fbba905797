// Stand-in for Unity's Animator, audio, ParticleSystem, Camera, CanvasGroup and Sprite: the
// members that the scripts call. Nothing is drawn or heard. Not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashes = new Dictionary<int, string>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Entry";

        public static int StringToHash(string name)
        {
            int hash = StringComparer.Ordinal.GetHashCode(name);
            hashes[hash] = name;
            return hash;
        }

        internal override void OnCopied()
        {
            parameters = new Dictionary<string, object>(parameters);
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        /// <summary>
        /// An id that StringToHash did not return throws KeyNotFoundException here, as in
        /// SetTrigger(int); Unity only logs a warning.
        /// </summary>
        public void SetBool(int id, bool value) { SetBool(hashes[id], value); }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out object value) && (bool)value;
        }

        // A trigger moves the current state to the state of the trigger's name.
        public void SetTrigger(string name) { state = name; }
        public void SetTrigger(int id) { SetTrigger(hashes[id]); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo(new AnimationClip { name = state }) };
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        /// <summary>
        /// Matches the current state's name in any case; Unity matches the tag set on the state,
        /// exactly.
        /// </summary>
        public bool IsTag(string tag)
        {
            return string.Equals(tag, state, StringComparison.OrdinalIgnoreCase);
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here; in Unity length is the clip's real duration.
        /// </summary>
        public float length { get; } = 1f;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        float playingUntil = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get { return Time.time < playingUntil; } }

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip sound)
        {
            if (sound == null)
                return;
            playingUntil = Math.Max(playingUntil, Time.time + sound.length);
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen is fixed at 1920 by 1080 with a 60-degree view; Unity uses the real screen
        /// size and the camera's own fieldOfView.
        /// </summary>
        const float Width = 1920f, Height = 1080f, fieldOfView = 60f;

        // The active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.LiveComponents<Camera>())
                    if (camera.enabled && camera.tag == "MainCamera")
                        return camera;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float x = local.x / (local.z * tan * Width / Height);
            float y = local.y / (local.z * tan);
            return new Vector3((x + 1f) / 2f, (y + 1f) / 2f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Width, viewport.y * Height, viewport.z);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class Sprite : Object
    {
    }
}
