/*
 * On start, fills the container with one instance of the database's UI prefab per sign entry, each
 * initialised from that entry's name, description, sprite, amount and world prefab.
 */
using Signs.Data;
using UnityEngine;

namespace Signs
{
    public class SignUIManager : MonoBehaviour
    {
        [SerializeField] private SignDatabase signDatabase;
        [SerializeField] private Transform container;

        void Start()
        {
            foreach (var signData in signDatabase.Signs)
            {
                var signUI = Instantiate(signDatabase.Prefab, container).GetComponent<SignUI>();
                signUI.Init(signData.DisplayName, signData.Description, signData.Sprite, signData.Amount, signData.WorldPrefab);
            }
        }
    }
}
