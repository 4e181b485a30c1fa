using UnityEngine;

namespace CommonFramework
{
    public static class FrameworkDefinition
    {
        /// <summary>
        /// Far outside any view: new objects appear here until they are placed.
        /// </summary>
        public static readonly Vector3 INSTANTIATE_POS = new Vector3(-10000f, -10000f, 0f);

        public static GameObject Instantiate(GameObject prefab)
        {
            return Object.Instantiate(prefab, INSTANTIATE_POS, Quaternion.identity);
        }

        /// <summary>
        /// Puts child under parent with a zero local position, no rotation and a unit scale.
        /// </summary>
        public static void ResetTransform(this Transform child, Transform parent)
        {
            child.SetParent(parent, false);
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
    }
}
