// Stand-in for the Unity engine: rendering, audio, physics and animation components that hold their values and do nothing.
using System;

namespace UnityEngine
{
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Texture2D() { }
    }
    public class RenderTexture : Texture { }
    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        public void SetFloat(string name, float value) { }
        public void SetColor(string name, Color value) { }
    }
    public class AudioClip : Object { public float length; }
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder, sortingLayerID;
    }
    public class MeshRenderer : Renderer { }
    [RequireComponent(typeof(MeshRenderer))] public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f, depth, farClipPlane = 1000f;
        public bool orthographic;
        /// <summary>
        /// The screen point is ignored and the ray always runs forward from the camera, unlike
        /// Unity, which casts through the given point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, Vector3.forward); }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;
    }
    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
    }

    public class AudioListener : Behaviour { }
    /// <summary>
    /// This is game time, not the audio system's clock that Unity reports.
    /// </summary>
    public static class AudioSettings { public static double dspTime { get { return Time.time; } } }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, since nothing plays; in Unity it turns false
        /// once a clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        /// <summary>
        /// This starts at once and ignores the scheduled time.
        /// </summary>
        public void PlayScheduled(double time) { Play(); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
        public void Stop() { isPlaying = false; }
    }

    [RequireComponent(typeof(Renderer))]
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f, startSize = 1f, startSpeed = 5f, playbackSpeed = 1f;
        public void Play() { }
        public void Stop() { }
        public void Emit(int count) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public void Play(string stateName) { }
        public void Play(int stateNameHash) { }
        public static int StringToHash(string name) { int h = 0; foreach (char c in name) h = h * 31 + c; return h; }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// This is always white, whatever its keys; Unity blends them.
        /// </summary>
        public Color Evaluate(float time) { return Color.white; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// Unity's bounds enclose the collider's shape; here they have zero size at the transform's
        /// position.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; }
    public class Rigidbody : Component { public Vector3 velocity; }
    public class ConstantForce : Behaviour { public Vector3 force; }
    public class Collision { public Collider collider; public Vector3 relativeVelocity; }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    /// <summary>
    /// Every query here misses.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return false; }
    }
}
