/*
 * Graph vertex holding a fixed position. It keeps reference equality, which graph connectivity
 * relies on.
 */
using UnityEngine;

namespace Path
{
    public class Node
    {
        private Vector2 _position;

        public Node(Vector2 position)
        {
            _position = position;
        }

        public Vector2 Position => _position;
    }
}
