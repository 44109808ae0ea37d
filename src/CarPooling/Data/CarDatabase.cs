/*
 * Asset holding the list of available cars and the single prefab the pool instantiates for every
 * car. Lookups search that list by display name and return results in list order. Each lookup
 * returns null or an empty list for null or blank input, instead of matching everything.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

namespace CarPooling.Data
{
    [CreateAssetMenu(fileName = "CarDatabase", menuName = "Data/CarDatabase")]
    public class CarDatabase : ScriptableObject
    {
        [SerializeField] private List<CarData> cars = new List<CarData>();
        [SerializeField] private GameObject carPrefab = null;

        public IReadOnlyList<CarData> Cars => cars;
        public GameObject CarPrefab => carPrefab;

        // find exact name
        public CarData GetByName(string displayName)
        {
            if (string.IsNullOrWhiteSpace(displayName))
            {
                return null;
            }

            // String == is an exact, case-sensitive comparison, and Find returns only the first
            // match when names repeat.
            return cars.Find(c => c.DisplayName == displayName);
        }

        // finds all with name
        public List<CarData> GetByNames(IEnumerable<string> displayNames)
        {
            if (displayNames == null)
            {
                return new List<CarData>();
            }

            // Blank names are dropped and duplicate names collapse in the set. Every database
            // entry whose name is in the set is returned.
            HashSet<string> set = new HashSet<string>(displayNames.Where(n => !string.IsNullOrWhiteSpace(n)));
            return cars.Where(c => set.Contains(c.DisplayName)).ToList();
        }

        // finds all that contain substring
        public List<CarData> SearchBySubstring(string substring)
        {
            if (string.IsNullOrWhiteSpace(substring))
            {
                return new List<CarData>();
            }

            return cars.Where(c => c.DisplayName.Contains(substring)).ToList();
        }

        // finds all that have prefix
        public List<CarData> SearchByPrefix(string prefix)
        {
            if (string.IsNullOrWhiteSpace(prefix))
            {
                return new List<CarData>();
            }

            return cars.Where(c => c.DisplayName.StartsWith(prefix)).ToList();
        }
    }
}
