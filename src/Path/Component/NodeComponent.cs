/*
 * Scene marker for a graph node; Graph reads its x and y position, and a red gizmo sphere shows it
 * in the editor.
 */
using UnityEngine;

namespace Path.Component
{
    public class NodeComponent : MonoBehaviour
    {
        public Vector2 Position => transform.position;

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position, 0.06f);
        }
    }
}
