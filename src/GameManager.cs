/*
 * Persistent singleton that switches between the title screen, the credits screen and gameplay.
 * Update reads menu input each frame while the title or credits are showing, and SetState turns
 * the two screen objects on or off. Entering GamePlay hands control to the GamePlayManager on the
 * same object, which later calls SetState(TitleScreen) to come back here.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    //Debug
    public bool StartGame = false;
    public enum State
    {
        TitleScreen,
        Credits,
        GamePlay
    }

    public static GameManager instance = null;
    public Camera mainCamera;
    public GameObject TitleScreen;
    public GameObject CreditScreen;

    [HideInInspector]
    public GamePlayManager GamePlayManager;

    private State _state;

    void Awake()
    {
        // The first instance becomes the shared one, and any later copy destroys its own object.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start ()
    {
        // This must be set before SetState(GamePlay) runs, because that case calls InitGame on it.
        GamePlayManager = GetComponent<GamePlayManager>();
        mainCamera.transparencySortMode = TransparencySortMode.Orthographic;
        _state = State.TitleScreen;
    }
	
	// Update is called once per frame
    void Update ()
    {
        //Debug
        if(StartGame)
        {
            StartGame = false;
            SetState(State.GamePlay);
        }
        if (_state == State.TitleScreen)
        {
            // The C check comes before anyKeyDown because pressing C also makes anyKeyDown true,
            // and reversing the order would start a game instead.
            if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.JoystickButton6))
                SetState(State.Credits);
            else if (Input.anyKeyDown)
                SetState(State.GamePlay);

        }
        else if (_state == State.Credits)
        {

            // This is the same toggle in reverse: C or joystick button 6 returns to the title, and
            // any other key starts a game.
            if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.JoystickButton6))
                SetState(State.TitleScreen);
            else if (Input.anyKeyDown)
                SetState(State.GamePlay);
        }
	}

    public void SetState(State state)
    {
        _state = state;
        switch (state)
        {
            case State.TitleScreen:
                CreditScreen.SetActive(false);
                TitleScreen.SetActive(true);
                break;
            case State.Credits:
                CreditScreen.SetActive(true);
                TitleScreen.SetActive(false);
                break;
            case State.GamePlay:
                CreditScreen.SetActive(false);
                TitleScreen.SetActive(false);
                GamePlayManager.InitGame();
                break;
        }
    }
}
