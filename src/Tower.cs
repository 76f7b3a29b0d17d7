/*
 * Builds a stack of tower pieces, one per health point, with a wizard standing on top, and knocks
 * pieces out as damage lands. Each piece is parented to the one below it. When DestroyPiece
 * removes a piece, the piece above is reparented one level down and falls into its place, carrying
 * everything above it.
 */
using UnityEngine;
using System.Collections;

public class Tower : MonoBehaviour
{
    public GameObject[] PlayerTowerPiecePrefabs;
    public GameObject[] PlayerTowerTopPiecePrefabs;
    public float TowerPieceXVariance = 0.1f;

    /// <summary>
    /// Holds the pieces from bottom to top, with index 0 as the base.
    /// </summary>
    private ArrayList _towerPieces;
    private Wizard _wizard;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Init(int startingHealth, GameObject[] wizardPrefabs)
    {
        Transform pTransform = transform;
        float y = 0;
        float zValue = 0;

        _towerPieces = new ArrayList(startingHealth);

        // Building startingHealth minus 1 normal pieces plus one top piece gives one piece per
        // health point, so health 6 builds 5 pieces plus the top.
        for (int healthIndex = 0; healthIndex < startingHealth - 1; healthIndex++)
        {
            int towerPieceIndex = Random.Range(0, PlayerTowerPiecePrefabs.Length);
            TowerPiece towerPiece = Instantiate(PlayerTowerPiecePrefabs[towerPieceIndex]).GetComponent<TowerPiece>();
            towerPiece.transform.SetParent(pTransform, false);
            // Local y is the height of the piece below, since each piece is that piece's child; x
            // is shifted randomly by up to TowerPieceXVariance either way.
            towerPiece.transform.localPosition = new Vector3(Random.Range(-TowerPieceXVariance, TowerPieceXVariance), y, zValue);
            _towerPieces.Add(towerPiece);
            pTransform = towerPiece.transform;
            y = towerPiece.height;
            // Like y, z is relative to the lower piece: each level sits 0.01 deeper in z so the
            // pieces sort consistently.
            zValue = 0.01f;
        }

        int towerTopPieceIndex = Random.Range(0, PlayerTowerTopPiecePrefabs.Length);
        TowerPiece towerTopPiece = Instantiate(PlayerTowerTopPiecePrefabs[towerTopPieceIndex]).GetComponent<TowerPiece>();
        towerTopPiece.transform.SetParent(pTransform, false);
        towerTopPiece.transform.localPosition = new Vector3(Random.Range(-TowerPieceXVariance, TowerPieceXVariance), y, zValue);
        pTransform = towerTopPiece.transform;
        y = towerTopPiece.height;
        zValue = 0.01f;
        _towerPieces.Add(towerTopPiece);

        int wizardPrefabIndex = Random.Range(0, wizardPrefabs.Length);
        _wizard = Instantiate(wizardPrefabs[wizardPrefabIndex]).GetComponent<Wizard>();
        _wizard.transform.SetParent(pTransform, false);
        // The wizard stands on the top piece the same way.
        _wizard.transform.localPosition = new Vector3(Random.Range(-TowerPieceXVariance, TowerPieceXVariance), y, zValue);
    }

    public void DestroyPiece(int pieceIndex)
    {
        TowerPiece pieceToDestroy = (TowerPiece)_towerPieces[pieceIndex];

        if (pieceIndex < _towerPieces.Count - 1)
        {
            TowerPiece pieceAbove = (TowerPiece)_towerPieces[pieceIndex + 1];
            pieceAbove.transform.SetParent(pieceToDestroy.transform.parent);
            // The piece above takes the destroyed piece's place, falling to its local position
            // under the same parent.
            pieceAbove.StartFalling(pieceToDestroy.transform.localPosition);
        }

        pieceToDestroy.SetState(TowerPiece.State.Dying);
        _towerPieces.Remove(pieceToDestroy);
        // The wizard is hurt while pieces remain and dies with the last one.
        _wizard.SetState(_towerPieces.Count > 0 ? Wizard.State.Hurt : Wizard.State.Dying);
    }

    public void DestroyTower()
    {
        // Removing index 0 each time drops the rest of the stack down until none is left.
        while(_towerPieces.Count > 0)
        {
            DestroyPiece(0);
        }
    }

    public Wizard GetWizard()
    {
        return _wizard;
    }
}
