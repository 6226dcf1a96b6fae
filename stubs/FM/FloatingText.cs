// Stand-in for the FM floating-text package: logs the text it would float over the arena.
using UnityEngine;

namespace FM.FloatingText
{
    public class FloatingTextInfo
    {
        public Color Color = Color.white;
        public float Lifetime = 1f;
        public float Speed = 1f;
        public float Size = 1f;
        public string Text = "";
        public Vector3 Position;
    }

    public class FMFloatingTextSpawner : MonoBehaviour
    {
        public static FMFloatingTextSpawner Instance;

        private void Awake()
        {
            Instance = this;
        }

        public void Spawn(FloatingTextInfo info) => Debug.Log($"Floating text at {info.Position}: {info.Text}");
    }
}
