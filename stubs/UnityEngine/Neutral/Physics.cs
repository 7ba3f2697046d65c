// Stand-in for Unity's physics (Physics, Collider family, Rigidbody): nothing is simulated and rays hit nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }
}
