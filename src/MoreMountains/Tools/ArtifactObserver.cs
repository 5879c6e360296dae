// The game's relic catalogue: every ArtifactData under Resources/Data, indexed by id - 1, and the reward pools of relics not yet held.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public static class ArtifactObserver
    {
        // Built from Resources on each read (Resources keeps the loaded assets), so it always holds the live assets.
        public static List<ArtifactEntry> ArtifactsList
        {
            get
            {
                List<ArtifactEntry> artifactsList = new List<ArtifactEntry>();
                foreach (ArtifactData data in Resources.LoadAll<ArtifactData>("Data"))
                {
                    int id = int.Parse(data.ItemID);
                    while (artifactsList.Count < id)
                    {
                        artifactsList.Add(new ArtifactEntry());
                    }
                    artifactsList[id - 1].data = data;
                }
                return artifactsList;
            }
        }

        public static List<ArtifactData> GetClass1ArtifactDatas()
        {
            return GetAvailable(1);
        }

        public static List<ArtifactData> GetClass2ArtifactDatas()
        {
            return GetAvailable(2);
        }

        public static int GetArtifactCount()
        {
            return GetAvailable(1).Count + GetAvailable(2).Count;
        }

        // The pickup prefab of a random relic still available, or null when none is left.
        public static GameObject GetArtifactPrefab()
        {
            List<ArtifactData> available = GetAvailable(1);
            available.AddRange(GetAvailable(2));
            if (available.Count == 0)
            {
                return null;
            }
            return available[Random.Range(0, available.Count)].Prefab;
        }

        public static ArtifactData GetArtifactData(int id)
        {
            return ArtifactsList[id - 1].data;
        }

        private static List<ArtifactData> GetAvailable(int artifactClass)
        {
            List<ArtifactData> held = ArtifactManager.Get().Content;
            List<ArtifactData> result = new List<ArtifactData>();
            foreach (ArtifactEntry entry in ArtifactsList)
            {
                if (entry.data != null && entry.data.Class == artifactClass && !held.Contains(entry.data))
                {
                    result.Add(entry.data);
                }
            }
            return result;
        }
    }
}
