// Stand-in for the Unity engine, which does not run here: a position in a hierarchy, with no Quaternion.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        //================
        // FIELDS
        //================
        Transform parent;
        readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// The offset from the parent, so that a child moves with its parent.
        /// </summary>
        Vector3 localPosition;

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 eulerAngles { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        //================
        // METHODS
        //================
        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            position = worldPosition;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles += new Vector3(axis.x * angle, axis.y * angle, axis.z * angle);
        }
    }
}
