/* Stand-in for the engine's drawing, sound, animation and randomness: colours, Random, and state-only
   placeholders (Animator, AudioSource, ParticleSystem, renderers, materials, sprites, Camera, Handheld)
   that remember what they are told and draw or sound nothing. */
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    // One generator for the whole game; InitState makes runs repeatable.
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            // Reseeds System.Random, so a seed repeats its own sequence but not the numbers
            // Unity's generator gives for that seed.
            rng = new System.Random(seed);
        }

        // max excluded; an empty range gives min
        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // max is never returned because NextDouble stays below 1, whereas Unity's float Range
            // includes max.
            return min + (float)rng.NextDouble() * (max - min);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.x * v.x + v.y * v.y + v.z * v.z <= 1f)
                        return v;
                }
            }
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object { }
    public class RuntimeAnimatorController : Object { }

    // Plays nothing.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play() { }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;

        public void Play() { }
        public void Stop() { }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
    }

    public class Renderer : Component
    {
        public Material material;
        Dictionary<string, object> block = new Dictionary<string, object>();

        public void GetPropertyBlock(MaterialPropertyBlock b) { b.values = new Dictionary<string, object>(block); }
        public void SetPropertyBlock(MaterialPropertyBlock b) { block = new Dictionary<string, object>(b.values); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Vibrate");
        }
    }
}
