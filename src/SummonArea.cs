/*
 * Lays out one ritual marker per ritual level on an ellipse and holds the player's current demon.
 * SetRitualLevel lights markers from index 0 upward, and SpawnNewDemon replaces the demon with a
 * random prefab.
 */
using UnityEngine;

public class SummonArea : MonoBehaviour
{
    public GameObject[] MarkerPrefabs;
    public float RadiusX;
    public float RadiusY;
    public float MinMarkerScale;
    public float MaxMarkerScale;

    private SummonMarker[] _markers;
    private GameObject[] _demonPrefabs;
    private Demon _currentDemon;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void Init(int maxRitualLevel, int startRitualLevel, GameObject[] demonPrefabs)
    {
        _demonPrefabs = demonPrefabs;
        _markers = new SummonMarker[maxRitualLevel];
        float scaleDiff = MaxMarkerScale - MinMarkerScale;
        for (int markerIndex = 0; markerIndex < maxRitualLevel; markerIndex++)
        {
            int markerIndexPrefab = Random.Range(0, MarkerPrefabs.Length);
            SummonMarker marker = Instantiate(MarkerPrefabs[markerIndexPrefab]).GetComponent<SummonMarker>();
            marker.transform.SetParent(transform, false);

            // Markers are spread evenly around the ellipse starting at the top; with 3 levels the
            // angles are 0, 120 and 240 degrees, giving cosines 1, -0.5 and -0.5.
            float angle = 2 * Mathf.PI * markerIndex / maxRitualLevel;
            float x = Mathf.Sin(angle) * RadiusX;
            float y = Mathf.Cos(angle);
            float z = y * RadiusY;

            // Higher markers are drawn smaller: a cosine of 1 gives MinMarkerScale and -1 gives
            // MaxMarkerScale. With a minimum of 0.5 and a maximum of 1, a cosine of -0.5 gives
            // 0.875.
            float scale = MaxMarkerScale - (y + 1) / 2 * scaleDiff;

            // Higher markers get a slightly larger z, added to an offset of RadiusY plus 0.01
            // toward negative z.
            marker.transform.localPosition = new Vector3(x, z, -RadiusY -0.01f + z * 0.01f);
            marker.transform.localScale = new Vector3(scale, scale, scale);
            _markers[markerIndex] = marker;
        }
        SpawnNewDemon();
    }

    public void SetRitualLevel(int level)
    {
        for (int markerIndex = 0; markerIndex < _markers.Length; ++markerIndex)
            _markers[markerIndex].SetState(markerIndex < level ? SummonMarker.State.Ignighted : SummonMarker.State.Idle);
    }

    public void SpawnNewDemon()
    {
        if (_currentDemon != null)
            Destroy(_currentDemon);
        int demonIndex = Random.Range(0, _demonPrefabs.Length);
        _currentDemon = Instantiate(_demonPrefabs[demonIndex]).GetComponent<Demon>();
        _currentDemon.transform.SetParent(transform, false);
    }

    public Demon GetDemon()
    {
        return _currentDemon;
    }
}
