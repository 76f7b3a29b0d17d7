using UnityEngine;

/// <summary>
/// Layout data for one level. Position arrays are indexed by player (0 and 1); one prefab is picked
/// at random from each prefab array.
/// </summary>
public class LevelBase : MonoBehaviour
{
    public Transform[] PlayerSummonAreaPositions;
    public Transform[] PlayerTowerPositions;
    public Transform TimerPosition;

    public GameObject[] SummonAreaPrefabs;
    public GameObject[] PlayerTowerPrefabs;
    public GameObject[] TimerPrefabs;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
