/*
 * Scene marker for a directed segment from one NodeComponent to another, which Graph turns into a
 * Segment. IsSpawnPoint marks where cars may appear, and it is drawn as a green gizmo line instead
 * of yellow.
 */
using UnityEngine;

namespace Path.Component
{
    public class SegmentComponent : MonoBehaviour
    {
        public NodeComponent from;
        public NodeComponent to;
        public bool IsSpawnPoint;

        public Vector2 FromPosition => from.Position;
        public Vector2 ToPosition => to.Position;

        private void OnDrawGizmos()
        {
            if (from == null || to == null)
            {
                return;
            }

            Gizmos.color = IsSpawnPoint ? Color.green : Color.yellow;
            Gizmos.DrawLine(from.transform.position, to.transform.position);
        }
    }
}
