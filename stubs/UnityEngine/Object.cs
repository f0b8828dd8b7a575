// Stand-in for the Unity engine, which does not run here: the base of everything in a scene.
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        //================
        // FIELDS
        //================
        public virtual string name { get; set; }

        //================
        // METHODS
        //================

        /// <summary>
        /// Clones the original's GameObject with each of its components, fields copied, at the
        /// original's position and scale, and returns the clone's GameObject or matching component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject originalObject = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = new GameObject(originalObject.name + "(Clone)");
            clone.transform.position = originalObject.transform.position;
            clone.transform.localScale = originalObject.transform.localScale;

            Object result = clone;
            foreach (Component component in originalObject.components)
            {
                if (component is Transform)
                    continue;

                Component copy = clone.Add((Component)component.MemberwiseClone());
                if (component == (Object)original)
                    result = copy;
            }
            return (T)result;
        }

        /// <summary>
        /// Takes a GameObject and its children out of the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = (GameObject)obj;
            GameObject.scene.Remove(gameObject);
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Destroy(gameObject.transform.GetChild(i).gameObject);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.scene.Cast<Object>()
                .Concat(GameObject.scene.SelectMany(gameObject => gameObject.components))
                .OfType<T>().ToArray();
        }
    }
}
