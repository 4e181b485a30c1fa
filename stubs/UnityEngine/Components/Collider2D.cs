// Plain stand-ins for UnityEngine.Collider2D, BoxCollider2D and Rigidbody2D (not the real engine):
// boxes only used for trigger contacts (see Physics2D); no forces, no movement.

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The Rigidbody2D on this object or a parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public float mass = 1f;
    }
}
