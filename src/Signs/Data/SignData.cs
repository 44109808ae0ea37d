/*
 * Editor-made asset describing one sign type, with read-only access to its texts, sprite, world
 * prefab and amount.
 */
using UnityEngine;

namespace Signs.Data
{
    [CreateAssetMenu(fileName = "SignData", menuName = "Data/SignData")]
    public class SignData : ScriptableObject
    {
        [SerializeField] private string displayName;
        [TextArea] [SerializeField] private string description;
        [SerializeField] private Sprite sprite;
        [SerializeField] private GameObject worldPrefab;
        /// <summary>
        /// SignUIManager passes this to SignUI.Init as the sign's available count.
        /// </summary>
        [SerializeField] private int amount;

        public string DisplayName => displayName;
        public string Description => description;
        public Sprite Sprite => sprite;
        public GameObject WorldPrefab => worldPrefab;
        public int Amount => amount;
    }
}
