// Stand-in for Unity's 2D physics components. Nothing is simulated: a body keeps its velocity while
// its object is active (AddForce adds force / mass times the fixed step) and colliders keep enabled
// and isTrigger; the host says when two objects touch (Engine.Contact), and the contact messages
// carry these.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;

        public void AddForce(Vector2 force) { velocity = velocity + force * (Time.fixedDeltaTime / mass); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    /// <summary>What a collision message tells about the other object.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
