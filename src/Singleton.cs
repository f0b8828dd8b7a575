using UnityEngine;

namespace ProceduralLandGeneration.Util
{
    /// <summary>
    /// A MonoBehaviour whose one instance is reached through the static ins.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T ins { get; private set; }

        // Set when the engine wakes the component.
        void Awake()
        {
            ins = (T)this;
        }
    }
}
