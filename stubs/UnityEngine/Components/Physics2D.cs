// Plain stand-in for UnityEngine.Physics2D (not the real engine): only trigger contacts. Once a
// frame (SimulateTriggers, called by the frame loop) enabled BoxCollider2Ds on active objects are
// tested pairwise as axis-aligned boxes (size times lossyScale, around the position);
// a pair where one side is a trigger and one side has a Rigidbody2D sends OnTriggerEnter2D(other)
// to both objects once, when they start to touch.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        private static HashSet<long> s_touching = new HashSet<long>();

        private struct Box
        {
            public BoxCollider2D collider;
            public Rigidbody2D body;
            public Vector3 center;
            public Vector2 extents;
        }

        internal static void SimulateTriggers()
        {
            List<Box> boxes = new List<Box>();
            foreach (BoxCollider2D col in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (col == null || !col.isActiveAndEnabled)
                    continue;
                Transform t = col.transform;
                Vector3 scale = t.lossyScale;
                boxes.Add(new Box
                {
                    collider = col,
                    body = col.attachedRigidbody,
                    center = t.position,
                    extents = new Vector2(System.Math.Abs(col.size.x * scale.x) * 0.5f, System.Math.Abs(col.size.y * scale.y) * 0.5f),
                });
            }

            HashSet<long> touching = new HashSet<long>();
            List<KeyValuePair<BoxCollider2D, BoxCollider2D>> entered = new List<KeyValuePair<BoxCollider2D, BoxCollider2D>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Box b = boxes[j];
                    if (!a.collider.isTrigger && !b.collider.isTrigger)
                        continue;
                    if (a.body == null && b.body == null)
                        continue;
                    if (a.collider.gameObject == b.collider.gameObject || (a.body != null && a.body == b.body))
                        continue;
                    if (System.Math.Abs(a.center.x - b.center.x) > a.extents.x + b.extents.x
                        || System.Math.Abs(a.center.y - b.center.y) > a.extents.y + b.extents.y)
                        continue;
                    long key = PairKey(a.collider, b.collider);
                    touching.Add(key);
                    if (!s_touching.Contains(key))
                        entered.Add(new KeyValuePair<BoxCollider2D, BoxCollider2D>(a.collider, b.collider));
                }
            }
            s_touching = touching;

            foreach (KeyValuePair<BoxCollider2D, BoxCollider2D> pair in entered)
            {
                SendEnter(pair.Key, pair.Value);
                SendEnter(pair.Value, pair.Key);
            }
        }

        private static void SendEnter(Collider2D receiver, Collider2D other)
        {
            // A handler earlier in this pass may have switched either side off.
            if (receiver == null || other == null || !receiver.gameObject.activeInHierarchy)
                return;
            receiver.gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
        }

        private static long PairKey(Object a, Object b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y)
            {
                int swap = x; x = y; y = swap;
            }
            return ((long)x << 32) | (uint)y;
        }
    }
}
