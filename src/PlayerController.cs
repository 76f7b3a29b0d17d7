/*
 * Holds one player's game state (health, ritual level and chosen move) and applies the rules that
 * GamePlayManager calls during TurnResult. EndTurnCoroutine then plays that turn's animations.
 * Taking damage records a tower piece index; that index cancels a ritual this round and selects
 * which piece falls during the animation. EndTurnCoroutine clears the index and the move
 * afterwards, and _turnActive tells GamePlayManager when the animation has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    public enum MoveType
    {
        Attack,
        Defend,
        Ritual
    }

    public PlayerController CurrentTarget;
    public KeyCode[] PadInputs;
    public KeyCode[] KeyInputs;

    public GameObject[] DemonPrefabs;
    public GameObject[] WizardPrefabs;
    public PlayerInputDisplay InputDisplay;

    private int _currentHealth;
    private int _maxRitual;
    private int _currentRitualLevel;
    /// <summary>
    /// A null value means no move has been chosen this round.
    /// </summary>
    private MoveType? _nextMove;
    /// <summary>
    /// This is -1 when the player was not hit this round, and otherwise the index of the tower
    /// piece to knock out.
    /// </summary>
    private int _currentDamagedPieceIndex;

    private Tower _tower;
    private SummonArea _summonArea;

    /// <summary>
    /// Holds the number of moves, 3; UpdateInput uses it to walk the input arrays.
    /// </summary>
    private static int MoveTypeCount = System.Enum.GetValues(typeof(MoveType)).Length; 

    #region Turn Coroutine
    bool _turnActive;
    #endregion

    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Initialise(int health, int maxRitualLevel, int startingRitualLevel)
    {
        _currentHealth = health;
        _maxRitual = maxRitualLevel;
        _currentRitualLevel = startingRitualLevel;
        _nextMove = null;
        _currentDamagedPieceIndex = -1;
    }

    public void SetPlayerObjects(SummonArea summonArea, Tower tower)
    {
        _tower = tower;
        _summonArea = summonArea;
        _tower.Init(_currentHealth, WizardPrefabs);
        _summonArea.Init(_maxRitual,_currentRitualLevel, DemonPrefabs);
    }

    public void SetNextMove(MoveType move)
    {
        _nextMove = move;
    }

    public MoveType? GetNextMove()
    {
        return _nextMove;
    }

    public bool IsDead()
    {
        // The exact comparison works because TakeDamage clamps health at 0 and TakeSummonDamage
        // sets it to 0.
        return _currentHealth == 0;
    }

    public bool IsSummoning()
    {
        // With InitGame's values this means a ritual level of 3 out of 3.
        return _currentRitualLevel == _maxRitual;
    }

    public bool IsTurnActive()
    {
        return _turnActive;
    }

    public void UpdateInput()
    {
        // Later presses overwrite earlier ones, and within one frame the highest-index key pressed
        // wins. Both input arrays need at least MoveTypeCount entries.
        for(int index = 0; index < MoveTypeCount; ++index)
        {
            if(Input.GetKeyDown(KeyInputs[index]) || Input.GetKeyDown(PadInputs[index]))
            {
                _nextMove = (MoveType)index;
                InputDisplay.SetPendingMove((MoveType)index);
            }
        }
    }

    public void TakeDamage(int damage)
    {
        // A defending player passes the damage on to its own target instead of taking it.
        if (_nextMove == MoveType.Defend)
        {
            CurrentTarget.TakeDamage(damage);
        }
        else
        {
            _currentHealth = Mathf.Max(_currentHealth - damage, 0);
            // Random.Range with ints excludes the upper bound, so health 6 hit once drops to 5 and
            // picks a piece from 0 to 4.
            _currentDamagedPieceIndex = Random.Range(0, _currentHealth);
        }
    }

    public void TakeSummonDamage()
    {
        // A player who is summoning survives the other player's demon; anyone else is killed
        // outright.
        if(!IsSummoning())
            _currentHealth = 0;
    }

    public void IncreaseRitualLevel(int amount)
    {
        // Being hit this round wipes ritual progress; otherwise the level climbs and stops at the
        // maximum, so 2 plus 1 with a maximum of 3 gives 3.
        if (_currentDamagedPieceIndex >= 0)
            _currentRitualLevel = 0;
        else
            _currentRitualLevel = Mathf.Min(_currentRitualLevel + amount, _maxRitual);
    }

    #region Animations

    public void EndTurn()
    {
        _turnActive = true;
        // This is set before the coroutine starts so that GamePlayManager's wait loop sees the
        // turn as running.
        StartCoroutine(EndTurnCoroutine());
    }

    public IEnumerator EndTurnCoroutine()
    {
        //Setup
        // Grab Wizard
        Wizard wizard = _tower.GetWizard();
        Demon demon = _summonArea.GetDemon();
        wizard.SetPlayer(this);
        demon.SetPlayer(this);

        //Attack Animation
        if (_nextMove != null)
        {
            // Each animation step sets a state, waits one frame, then polls until that state is no
            // longer active.
            switch (_nextMove)
            {
                case MoveType.Attack:
                    wizard.SetState(Wizard.State.Attack);
                    yield return null;
                    while (wizard.IsStateActive(Wizard.State.Attack))
                        yield return null;
                    Debug.Log(name + " Attack Done");
                    break;
                case MoveType.Defend:
                    wizard.SetState(Wizard.State.Defend);
                    yield return null;
                    while (wizard.IsStateActive(Wizard.State.Defend))
                        yield return null;
                    Debug.Log(name + " Defend Done");
                    break;
                case MoveType.Ritual:
                    wizard.SetState(Wizard.State.Ritual);
                    yield return null;
                    while (wizard.IsStateActive(Wizard.State.Ritual))
                        yield return null;
                    Debug.Log(name + " Ritual Done");
                    break;
            }
        }

        //Hurt Animation
        if (_currentDamagedPieceIndex >= 0)
            _tower.DestroyPiece(_currentDamagedPieceIndex);

        // DestroyPiece sets the wizard to Hurt or Dying, and this waits for whichever of them
        // plays.
        yield return null;
        while (wizard.IsStateActive(Wizard.State.Hurt) || wizard.IsStateActive(Wizard.State.Dying))
            yield return null;

        // Summon Animation
        if (IsSummoning())
        {
            demon.SetState(Demon.State.Appear);
            yield return null;
            while (demon.IsStateActive(Demon.State.Appear))
                yield return null;

            // If both players summon, the demons fight and this one dies; otherwise it strikes the
            // opposing tower and all of that tower's pieces are knocked down.
            if (CurrentTarget.IsSummoning())
            {
                demon.SetState(Demon.State.AttackDemon);
                yield return null;
                while (demon.IsStateActive(Demon.State.AttackDemon))
                    yield return null;

                demon.SetState(Demon.State.Dying);
                yield return null;
                while (demon.IsStateActive(Demon.State.Dying))
                    yield return null;
            }
            else
            {
                //Attack animation
                demon.SetState(Demon.State.AttackTower);
                yield return null;
                while (demon.IsStateActive(Demon.State.AttackTower))
                    yield return null;

                CurrentTarget.DestroyTower();

                demon.SetState(Demon.State.Idle);
            }

            // A summon spends the whole ritual.
            _currentRitualLevel = 0;
        }
        _nextMove = null;
        _currentDamagedPieceIndex = -1;
        // Updates the lit markers to the final ritual level for this turn.
        _summonArea.SetRitualLevel(_currentRitualLevel);
        _turnActive = false;
    }

    public void DestroyTower()
    {
        _tower.DestroyTower();
    }
    #endregion
}
