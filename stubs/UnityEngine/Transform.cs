// Stand-in for Unity's Transform/RectTransform: the hierarchy, local position, scale and rotation.
// Every transform is a RectTransform, as on a uGUI canvas.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent => parentTransform;
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var scene = root.gameObject.sceneData;
            bool was = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (newParent is null) gameObject.sceneData = scene;
            if (was != gameObject.activeInHierarchy) World.ActiveChanged(gameObject, !was);
        }

        /// <summary>Finds a child by name or "a/b" path, inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t is null) return null;
            }
            return t;
        }

        /// <summary>Moves in world units: the local move is the world move over the parent's scale.</summary>
        public void Translate(float x, float y, float z)
        {
            Vector3 s = parentTransform is null ? Vector3.one : parentTransform.lossyScale;
            localPosition = new Vector3(localPosition.x + x / s.x, localPosition.y + y / s.y, localPosition.z + z / s.z);
        }
        public void Rotate(Vector3 eulers) => localEulerAngles = localEulerAngles + eulers;

        // A copy, so children may be reparented or destroyed while the caller walks them.
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants() =>
            new[] { this }.Concat(children.ToList().SelectMany(c => c.SelfAndDescendants()));
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }
}
