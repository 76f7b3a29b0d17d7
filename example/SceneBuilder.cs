using UnityEngine;

/// <summary>
/// Builds in code what the engine's scene and prefab files would hold: the camera, the managers,
/// the screens, both players, and the prefabs that a level is made from. Missing art is a blank
/// placeholder: the objects carry no more than the scripts need.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// How long a one-off state plays before it goes on; the other states loop.
    /// </summary>
    private const float OneOffLength = 0.5f;

    public static GameManager Build()
    {
        // Prefabs sit under an inactive root, so they are never woken or updated.
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);

        GameObject wizard = Animated<Wizard>("Wizard", prefabs, "Idle", "Attack>Idle", "Defend>Idle", "Ritual>Idle", "Hurt>Idle", "Dying>Dead", "Dead").gameObject;
        GameObject demon = Animated<Demon>("Demon", prefabs, "Hidden", "Appear>Idle", "Idle", "AttackTower>Idle", "AttackDemon>Idle", "Dying>Dead", "Dead").gameObject;
        GameObject marker = Animated<SummonMarker>("Marker", prefabs, "Idle", "Ignighted").gameObject;

        Tower tower = Prefab<Tower>("Tower", prefabs);
        string[] pieceStates = { "Idle", "Dying>Dead", "Dead", "Falling>Idle" };
        tower.PlayerTowerPiecePrefabs = new[] { Animated<TowerPiece>("Piece", prefabs, pieceStates).gameObject };
        tower.PlayerTowerTopPiecePrefabs = new[] { Animated<TowerPiece>("TopPiece", prefabs, pieceStates).gameObject };

        SummonArea summonArea = Prefab<SummonArea>("SummonArea", prefabs);
        summonArea.MarkerPrefabs = new[] { marker };
        summonArea.RadiusX = 1.0f;
        summonArea.RadiusY = 0.3f;
        summonArea.MinMarkerScale = 0.6f;
        summonArea.MaxMarkerScale = 1.0f;

        GameObject timer = Child("Timer", prefabs).gameObject;
        timer.AddComponent<Animator>().AddState("Count", 1.0f, null);
        timer.AddComponent<CountdownTimer>();

        LevelBase level = Prefab<LevelBase>("Level", prefabs);
        level.PlayerSummonAreaPositions = new[] { Child("SummonArea1", level.transform, -4, -1), Child("SummonArea2", level.transform, 4, -1) };
        level.PlayerTowerPositions = new[] { Child("Tower1", level.transform, -4, 0), Child("Tower2", level.transform, 4, 0) };
        level.TimerPosition = Child("TimerPosition", level.transform, 0, 3);
        level.SummonAreaPrefabs = new[] { summonArea.gameObject };
        level.PlayerTowerPrefabs = new[] { tower.gameObject };
        level.TimerPrefabs = new[] { timer };

        GameObject game = new GameObject("Game");
        GameManager gameManager = game.AddComponent<GameManager>();
        GamePlayManager gamePlayManager = game.AddComponent<GamePlayManager>();
        game.AddComponent<LevelSpawner>().LevelBasePrefabs = new[] { level.gameObject };

        gameManager.mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        gameManager.TitleScreen = Screen("TitleScreen", true);
        gameManager.CreditScreen = Screen("CreditScreen", false);
        gamePlayManager.WinPlayer = new[] { Screen("WinPlayer1", false), Screen("WinPlayer2", false) };
        gamePlayManager.WinDraw = Screen("WinDraw", false);
        gamePlayManager.Players = new[] { Player("Player1", demon, wizard), Player("Player2", demon, wizard) };
        return gameManager;
    }

    private static PlayerController Player(string name, GameObject demon, GameObject wizard)
    {
        PlayerController player = new GameObject(name).AddComponent<PlayerController>();
        player.DemonPrefabs = new[] { demon };
        player.WizardPrefabs = new[] { wizard };
        player.InputDisplay = Animated<PlayerInputDisplay>("Move", player.transform, "NullMove", "AttackPending", "Attack", "DefendPending", "Defend", "RitualPending", "Ritual");
        return player;
    }

    private static GameObject Screen(string name, bool shown)
    {
        GameObject screen = new GameObject(name);
        screen.SetActive(shown);
        return screen;
    }

    private static Transform Child(string name, Transform parent, float x = 0, float y = 0)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent, false);
        child.localPosition = new Vector3(x, y, 0);
        return child;
    }

    private static T Prefab<T>(string name, Transform parent) where T : Component, new()
    {
        return Child(name, parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// An object driven by an AnimationManager: one state a name in the script's enum order, each
    /// with a tracker of its index. "Attack>Idle" is a one-off state that goes on to Idle.
    /// </summary>
    private static T Animated<T>(string name, Transform parent, params string[] states) where T : Component, new()
    {
        GameObject animated = Child(name, parent).gameObject;
        Animator animator = animated.AddComponent<Animator>();
        for (int index = 0; index < states.Length; index++)
        {
            string[] state = states[index].Split('>');
            bool oneOff = state.Length > 1;
            animator.AddState(state[0], oneOff ? OneOffLength : 1.0f, oneOff ? state[1] : null, new AnimatorStateBehaviour { AnimationIndex = index });
        }
        animated.AddComponent<AnimationManager>();
        return animated.AddComponent<T>();
    }
}
