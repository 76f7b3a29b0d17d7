/*
 * Runs one match as a chain of coroutines. InitGame resets both players, builds the level and
 * enters Intro, which waits a frame and moves to WaitForInput, then to TurnResult. TurnResult
 * loops back to WaitForInput until a player dies, then goes to GameFinished. SetState is the one
 * switch point: it stops the stored coroutine before starting the next. The code indexes exactly
 * two players, each targeting the other, and gets its timer from LevelSpawner, which reaches back
 * through GameManager.instance.
 */
using UnityEngine;
using System.Collections;

public class GamePlayManager : MonoBehaviour
{
    private enum State
    {
        Inactive,
        Intro,
        WaitForInput,
        TurnResult,
        GameFinished
    }

    public PlayerController[] Players;
    public GameObject[] WinPlayer;
    public GameObject WinDraw;

    /// <summary>
    /// Holds the current phase coroutine so SetState can stop it.
    /// </summary>
    private IEnumerator _currentState;
    private int _roundCount;
    private float _inputTime;
    private LevelSpawner _levelSpawner;
    private CountdownTimer _timer;

    private int _winningPlayer;

    // Use this for initialization
    void Start()
    {
        _levelSpawner = GetComponent<LevelSpawner>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitGame()
    {
        foreach (PlayerController player in Players)
        {
            // Players are initialised before InitLevel because SetPlayerObjects, called from
            // there, builds the towers and markers from these values: six pieces and three markers
            // each.
            player.Initialise(6, 3, 0);
        }
        _levelSpawner.InitLevel();
        Players[0].CurrentTarget = Players[1];
        Players[1].CurrentTarget = Players[0];
        _roundCount = 0;
        // This is the number of seconds each player has to pick a move in each round.
        _inputTime = 2.0f;
        _winningPlayer = -1;

        // Array positions follow MoveType order, so A, S and D pick Attack, Defend and Ritual, and
        // the pad uses buttons 1, 2 and 0 for the same moves.
        Players[0].KeyInputs = new KeyCode[] { KeyCode.A, KeyCode.S, KeyCode.D };
        Players[0].PadInputs = new KeyCode[] { GetPadCode(1, 1), GetPadCode(1, 2), GetPadCode(1, 0) };

        Players[1].KeyInputs = new KeyCode[] { KeyCode.J, KeyCode.K, KeyCode.L };
        Players[1].PadInputs = new KeyCode[] { GetPadCode(2, 1), GetPadCode(2, 2), GetPadCode(2, 0) };

        foreach (GameObject go in WinPlayer)
            go.SetActive(false);
        WinDraw.SetActive(false);
        SetState(State.Intro);
    }

    public void SetTimerObject(CountdownTimer timer)
    {
        _timer = timer;
    }

    private void SetState(State newState)
    {
        if (_currentState != null)
            StopCoroutine(_currentState);

        switch (newState)
        {
            case State.Intro:
                _currentState = Intro();
                break;
            case State.WaitForInput:
                _currentState = WaitForInput();
                break;
            case State.TurnResult:
                _currentState = TurnResult();
                break;
            case State.GameFinished:
                _currentState = GameFinished();
                break;
            // Any state without a coroutine, Inactive here, tears down the level and hides the
            // result displays.
            default:
                _levelSpawner.ClearLevel();
                foreach (GameObject go in WinPlayer)
                    go.SetActive(false);
                WinDraw.SetActive(false);
                _currentState = null;
                break;
        }

        if (_currentState != null)
            StartCoroutine(_currentState);
    }

    private IEnumerator Intro()
    {
        yield return null;
        SetState(State.WaitForInput);
    }

    private IEnumerator WaitForInput()
    {
        // The timer gets elapsed time divided by the limit, rising from 0 toward 1; with a
        // 2-second limit, half a second in it shows 0.25.
        float currentTime = 0;
        while (_inputTime > currentTime)
        {
            _timer.SetCurrentTimeDelta(currentTime / _inputTime);
            foreach (PlayerController player in Players)
                player.UpdateInput();
            yield return null;
            currentTime += Time.deltaTime;
        }
        SetState(State.TurnResult);
    }

    /// <summary>
    /// Moves resolve in a fixed order. Attacks land before rituals, so a player hit this round
    /// loses ritual progress. Summons are checked after rituals, so a ritual that reaches its
    /// maximum this round summons at once.
    /// </summary>
    private IEnumerator TurnResult()
    {
        yield return null;

        //Set INput Display
        foreach (PlayerController player in Players)
            player.InputDisplay.SetActiveMove(player.GetNextMove());

        // Resolve Attacks
        //***************
        foreach (PlayerController player in Players)
        {
            if (player.GetNextMove() == PlayerController.MoveType.Attack)
                player.CurrentTarget.TakeDamage(1);
        }

        //Resolve Rituals
        //***************
        foreach (PlayerController player in Players)
        {
            if (player.GetNextMove() == PlayerController.MoveType.Ritual)
                player.IncreaseRitualLevel(1);
        }
        //Resolve Summons 
        //***************
        foreach (PlayerController player in Players)
        {
            if (player.IsSummoning())
                player.CurrentTarget.TakeSummonDamage();
        }

        //Check End Game
        //**************
        bool gameFinsihed = false;
        // A value of -1 means no winner; if both players are dead it stays -1 and the game ends as
        // a draw.
        _winningPlayer = -1;
        if (Players[0].IsDead())
        {
            if (Players[1].IsDead())
            {
                gameFinsihed = true;
            }
            else
            {
                _winningPlayer = 1;
                gameFinsihed = true;
            }
        }
        else if (Players[1].IsDead())
        {
            _winningPlayer = 0;
            gameFinsihed = true;
        }


        // Finish Turn
        foreach (PlayerController player in Players)
        {
            // Each player starts its animation coroutine, and the loop below waits until no player
            // reports an active turn.
            player.EndTurn();
        }

        bool turnActive = true;
        while (turnActive)
        {
            yield return null;
            turnActive = false;
            foreach (PlayerController player in Players)
            {
                if (player.IsTurnActive())
                    turnActive = true;
            }
        }

        if (gameFinsihed)
        {
            Debug.Log("------GAME OVER-------");
            if (_winningPlayer == -1)
                Debug.Log("------DRAW!-------");
            else
                Debug.Log("-----PLAYER " + (_winningPlayer + 1) + " WINS!!!!-----");
            SetState(State.GameFinished);
        }
        else
        {
            // This is a one-second pause between rounds before input opens again.
            float delay = 1.0f;
            while (delay > 0)
            {
                yield return null;
                delay -= Time.deltaTime;
            }
            _roundCount++;
            SetState(State.WaitForInput);
        }
    }

    private IEnumerator GameFinished()
    {
        if (_winningPlayer == -1)
        {
            WinDraw.SetActive(true);
        }
        else
        {
            WinPlayer[_winningPlayer].SetActive(true);
        }
        // Once the winner or draw display is shown, this waits for any key, then clears the level
        // and returns to the title screen.
        while (!Input.anyKeyDown)
            yield return null;

        SetState(State.Inactive);
        GameManager.instance.SetState(GameManager.State.TitleScreen);
    }

    private static KeyCode GetPadCode(int joystickIndex, int buttonIndex)
    {
        // Builds a KeyCode name from the joystick and button numbers, for example 1 and 2 give
        // "Joystick1Button2". Enum.Parse throws if no KeyCode has that name.
        string code = "Joystick" + joystickIndex + "Button" + buttonIndex;
        return (KeyCode)System.Enum.Parse(typeof(KeyCode), code);
    }
}
