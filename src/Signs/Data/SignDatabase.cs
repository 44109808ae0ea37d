/*
 * Asset listing every sign type offered, plus the single UI prefab that SignUIManager instantiates
 * once for each entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Signs.Data
{
    [CreateAssetMenu(fileName = "SignDatabase", menuName = "Data/SignDatabase", order = 0)]
    public class SignDatabase : ScriptableObject
    {
        [SerializeField] private List<SignData> signs;
        [SerializeField] private GameObject prefab;

        public List<SignData> Signs => signs;
        public GameObject Prefab => prefab;
    }
}
