// A plain stand-in for the Unity engine's effects and renderers (and the Visual Effect Graph
// package), not the engine or that package. Written from the game's callers and Unity's public
// documentation. They keep what the code sets and reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play()
        {
        }

        public void SetFloat(string name, float f)
        {
            floats[name] = f;
        }

        /// <summary>0 when never set.</summary>
        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float f) ? f : 0;
        }
    }
}

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        /// <summary>0 when never set.</summary>
        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0;
        }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A new line has two points, (0, 0, 0) and (0, 0, 1), as in Unity.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}
