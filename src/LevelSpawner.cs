/*
 * Builds a random level under this object. It picks a random base, then for each of the two
 * players a random summon area and tower at that player's anchor points, then a timer. It hands
 * the players their parts and gives the timer to the GamePlayManager.
 */
using UnityEngine;

public class LevelSpawner : MonoBehaviour
{
    public GameObject[] LevelBasePrefabs;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void InitLevel()
    {
        // Removes the previous level first; Unity's Destroy takes effect at the end of the frame.
        ClearLevel();

        GamePlayManager gpm = GameManager.instance.GamePlayManager;
        int levelIndex = Random.Range(0, LevelBasePrefabs.Length);
        LevelBase level = Instantiate(LevelBasePrefabs[levelIndex]).GetComponent<LevelBase>();
        // Passing false keeps the prefab's local position, rotation and scale relative to the new
        // parent.
        level.transform.SetParent(transform, false);

        for (int playerIndex = 0; playerIndex < 2; playerIndex++)
        {
            PlayerController player = gpm.Players[playerIndex];
            
            int summonAreaIndex = Random.Range(0, level.SummonAreaPrefabs.Length);
            SummonArea summonArea = Instantiate(level.SummonAreaPrefabs[summonAreaIndex]).GetComponent<SummonArea>();
            summonArea.transform.SetParent(level.PlayerSummonAreaPositions[playerIndex], false);

            int towerIndex = Random.Range(0, level.PlayerTowerPrefabs.Length);
            Tower tower = Instantiate(level.PlayerTowerPrefabs[towerIndex]).GetComponent<Tower>();
            tower.transform.SetParent(level.PlayerTowerPositions[playerIndex], false);

            // Builds the tower pieces and ritual markers from the player's current health and
            // ritual values.
            player.SetPlayerObjects(summonArea, tower);
        }

        int timerindex = Random.Range(0, level.TimerPrefabs.Length);
        CountdownTimer timer = Instantiate(level.TimerPrefabs[timerindex]).GetComponent<CountdownTimer>();
        timer.transform.SetParent(level.TimerPosition, false);
        gpm.SetTimerObject(timer);
    } 

    public void ClearLevel()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
