using System.Collections.Generic;
using Path;
using UnityEngine;

namespace Signs
{
    /// <summary>
    /// Holds the signs placed on the lanes, in the order they were placed.
    /// </summary>
    public class SignPlacedManager : MonoBehaviour
    {
        public static SignPlacedManager Instance;

        private readonly List<SignPlaced> _signs = new List<SignPlaced>();

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void Add(SignPlaced signPlaced)
        {
            _signs.Add(signPlaced);
        }

        /// <summary>
        /// Destroys the sign; its OnDestroy gives it back to the menu.
        /// </summary>
        public void Remove(SignPlaced signPlaced)
        {
            _signs.Remove(signPlaced);
            Destroy(signPlaced.gameObject);
        }

        public List<SignPlaced> GetSignPlacedForSegment(Segment segment)
        {
            return _signs.FindAll(s => s.Segment == segment);
        }
    }
}
