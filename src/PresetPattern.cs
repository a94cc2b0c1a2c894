using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One preset barrier pattern, a prefab that LevelManager instantiates for a sub level. RingList
/// holds the rings inner first: ring i spans radius 3.9 + 0.6 i, and its partArray has 36 cells of
/// 10 degrees, 1 for a barrier part and 0 for an opening.
/// </summary>
public class PresetPattern : MonoBehaviour
{
    [System.Serializable]
    public class Ring
    {
        public int[] partArray = new int[36];

        // 0 for the fixed first patterns, then 1 easy to 4 expert.
        public int rotationType;

        // Seconds for one full turn; a negative value turns the other way, 0 stands still.
        public int rotationDuration = 10;
    }

    public List<Ring> RingList = new List<Ring>();

    // Tower pieces to knock down in this sub level; LevelManager sets it.
    public int HitCounter;
}
