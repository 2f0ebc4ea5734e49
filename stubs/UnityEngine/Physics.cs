// Stand-in for Unity's UnityEngine.Physics and Rigidbody (outside engine code): raycasts against enabled colliders; rigidbodies move by their velocity;
// trigger messages when colliders start to overlap; mouse messages to the collider under the pointer.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);   // every layer but "Ignore Raycast"

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool any = false;
            foreach (var col in Colliders(layerMask))
            {
                if (col.Raycast(ray, maxDistance, out RaycastHit h) && (!any || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    any = true;
                }
            }
            return any;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (var col in Object.FindObjectsOfType<Collider>())
            {
                if (!col.enabled || !col.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                yield return col;
            }
        }

        // Called by the player loop after each FixedUpdate.
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic || !body.gameObject.activeInHierarchy) continue;
                body.transform.position += body.velocity * dt;
            }
            SendTriggers();
        }

        // Pairs of colliders that overlapped at the last step.
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // OnTriggerEnter to both objects when two enabled colliders start to overlap, one of them a trigger and
        // one of them with a rigidbody, as Unity sends it; the argument is the other collider.
        private static void SendTriggers()
        {
            var live = Colliders(~0).Select(c => (collider: c, body: c.GetComponentInParent<Rigidbody>() != null, bounds: c.bounds)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i].collider, b = live[j].collider;
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!live[i].body && !live[j].body) continue;
                    if (!live[i].bounds.Intersects(live[j].bounds)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a && a.gameObject.activeInHierarchy && b) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                if (b && b.gameObject.activeInHierarchy && a) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static Collider mouseOver, mouseDownOn;

        // Called by the player loop before Update: a ray from the main camera through the pointer; Enter and Exit
        // when the collider under it changes (also while the button is held), Down on press, Up on release to the
        // collider that got the Down.
        internal static void SendMouseEvents()
        {
            Camera camera = Camera.main;
            Collider hit = null;
            if (camera != null && Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit info, camera.farClipPlane - camera.nearClipPlane))
                hit = info.collider;
            if (hit != mouseOver)
            {
                if (mouseOver) mouseOver.gameObject.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                mouseOver = hit;
                if (hit) hit.gameObject.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonDown(0) && hit)
            {
                mouseDownOn = hit;
                hit.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            if (Input.GetMouseButtonUp(0) && mouseDownOn)
            {
                mouseDownOn.gameObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                mouseDownOn = null;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }
}
