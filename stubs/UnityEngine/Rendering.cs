// Stand-in for the Unity engine (not Unity's code): cameras, sprites, animators and particles.
// Nothing is drawn; each keeps the state that the scripts set, so that it can be read back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>
    /// An orthographic camera.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The camera whose object is tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                at.y + (position.y / Screen.height * 2 - 1) * orthographicSize, at.z + position.z);
        }
    }

    /// <summary>
    /// A blank placeholder with a size in world units.
    /// </summary>
    public class Sprite : Object
    {
        public Vector2 size;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool enabled = true;

        /// <summary>
        /// The sprite's size around the transform's position.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : (Vector3)sprite.size);
    }

    /// <summary>
    /// Keeps its bool and trigger parameters by name.
    /// </summary>
    public class Animator : Component
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name);
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    /// <summary>
    /// Remembers that it was played.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float startSpeed;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}
