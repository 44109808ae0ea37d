/*
 * Read-only car settings asset, created from the Data menu, whose name, sprite and acceleration
 * CarPoolManager passes to Car.Init when spawning.
 */
using UnityEngine;

namespace CarPooling.Data
{
    [CreateAssetMenu(fileName = "CarData", menuName = "Data/CarData")]
    public class CarData : ScriptableObject
    {
        [SerializeField] private string displayName;
        [SerializeField] private Sprite carSprite = null;
        [SerializeField] private float acceleration;

        public string DisplayName => displayName;
        public Sprite CarSprite => carSprite;
        public float Acceleration => acceleration;
    }
}
