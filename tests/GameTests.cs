/*
 * Plays whole matches through the scene that SceneBuilder makes, driving it only by queuing keys
 * and running frames, and reading the outcome back from which screens are active, the child
 * hierarchy and the state index that each AnimationManager reports. Objects are found by their
 * place in the hierarchy: the level is the Game object's first child, and each tower, summon area
 * and timer is the first child of its anchor in the level. The timed waits read the countdown's
 * normalised time and treat the part below 0.5 as the input window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene and plays it as players would: frames of a fixed length, with keys
/// pressed through the engine's stand-in.
/// </summary>
public class GameTests
{
    /// <summary>
    /// This is the example's frame length, so each second of waiting below is about 60 frames.
    /// </summary>
    private const float FrameTime = 1.0f / 60;

    private readonly GameManager _game;
    private readonly GamePlayManager _gamePlay;
    private readonly PlayerController[] _players;

    public GameTests()
    {
        // The engine's lists are static, so without this reset the previous test's objects would
        // go on running alongside the new scene.
        Engine.Reset();
        _game = SceneBuilder.Build();
        _gamePlay = _game.GetComponent<GamePlayManager>();
        _players = _gamePlay.Players;
        // This first frame runs every script's Start, leaving the title shown and no level
        // spawned.
        Engine.RunFrame(FrameTime);
    }

    [Fact]
    public void TitleAndCreditsSwitchOnCAndTheStartGameFlagStartsAMatch()
    {
        // C opens the credits and JoystickButton6 goes back; neither one spawns a level, so Game
        // still has no child.
        Press(KeyCode.C);
        Assert.True(_game.CreditScreen.activeSelf);
        Assert.False(_game.TitleScreen.activeSelf);
        Press(KeyCode.JoystickButton6);
        Assert.True(_game.TitleScreen.activeSelf);
        Assert.False(_game.CreditScreen.activeSelf);
        Assert.Null(Child(_game.transform));

        // The flag alone, with no key pressed, is enough for the next frame to hide the title and
        // spawn a level.
        _game.StartGame = true;
        Press();
        Assert.False(_game.TitleScreen.activeSelf);
        Assert.NotNull(Level);
    }

    [Fact]
    public void AMatchSetsUpATowerMarkersADemonAndTheTimerForEachPlayer()
    {
        StartMatch();
        for (int player = 0; player < 2; player++)
        {
            // Each piece is a child of the piece below it, so following first children climbs the
            // six pieces; only the bottom piece sits at local z 0.
            Transform node = Tower(player).transform;
            for (int piece = 0; piece < 6; piece++)
            {
                node = Child(node);
                Assert.NotNull(node.GetComponent<TowerPiece>());
                Assert.Equal(piece == 0 ? 0 : 0.01f, node.localPosition.z, 4);
            }
            // The wizard stands on the tower as the top piece's child.
            Assert.Same(Tower(player).GetWizard(), Child(node).GetComponent<Wizard>());
            Assert.Equal(3, Below<SummonMarker>(Area(player).transform).Count);
            Assert.Equal(Animator.StringToHash("Hidden"), Area(player).GetDemon().GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
            // The expression 1 - player maps 0 to 1 and 1 to 0, so each player targets the other.
            Assert.Same(_players[1 - player], _players[player].CurrentTarget);
        }
        Assert.NotNull(Child(Level.TimerPosition).GetComponent<CountdownTimer>());
        Assert.False(ResultShown);
    }

    /// <summary>
    /// As pressed here, A is player 0's attack and D its ritual, and the second pad's button 2 is
    /// player 1's defend. StartMatch leaves the first window open, so these keys count at once.
    /// </summary>
    [Fact]
    public void MovesAreChosenByKeyOrPadInTheWindowAndTheLastKeyCounts()
    {
        StartMatch();
        Press(KeyCode.A, KeyCode.Joystick2Button2);
        Assert.Equal((int)PlayerInputDisplay.State.AttackPending, StateOf(_players[0].InputDisplay));
        Assert.Equal((int)PlayerInputDisplay.State.DefendPending, StateOf(_players[1].InputDisplay));
        // Over the next second the timer advances by about half of its count, and D then replaces
        // the pending A as player 0's move.
        float start = TimerTime();
        Run(1.0f);
        Press(KeyCode.D);
        Assert.Equal(PlayerController.MoveType.Ritual, _players[0].GetNextMove());
        Assert.InRange(TimerTime() - start, 0.45f, 0.55f);
    }

    [Fact]
    public void ATurnRevealsBothMovesAndAnAttackTakesOneHealth()
    {
        StartMatch();
        // Pieces treats a Dying piece as lost, so the hit shows up at once even while its piece is
        // still animating.
        Round(KeyCode.A);
        Assert.Equal((int)PlayerInputDisplay.State.Attack, StateOf(_players[0].InputDisplay));
        Assert.Equal((int)PlayerInputDisplay.State.NullMove, StateOf(_players[1].InputDisplay));
        Assert.Equal(6, Pieces(0));
        Assert.Equal(5, Pieces(1));
        Assert.False(_players[1].IsDead());
    }

    [Fact]
    public void TheShowPlaysTheMoveThenTheHurtAndTheNextRoundStartsASecondAfter()
    {
        StartMatch();
        // Both players attack in the first window, so player 0's wizard plays its own Attack and
        // then Hurt from player 1's hit.
        Press(KeyCode.A, KeyCode.J);
        Wizard wizard = Tower(0).GetWizard();
        RunUntil(() => wizard.IsStateActive(Wizard.State.Attack));
        RunUntil(() => wizard.IsStateActive(Wizard.State.Hurt));
        RunUntil(() => !_players[0].IsTurnActive() && !_players[1].IsTurnActive());
        Assert.False(wizard.IsStateActive(Wizard.State.Hurt));
        float paused = 0;
        // paused grows by one frame on every check of the condition, the last check included, so
        // it measures the gap from the end of both turns to the next window; the > 0 is only there
        // to let the addition sit inside the condition.
        RunUntil(() => (paused += FrameTime) > 0 && TimerTime() < 0.5f);
        Assert.InRange(paused, 1.0f, 1.1f);
    }

    [Fact]
    public void ASummonWinsAndAKeyReturnsToTheTitleForAFreshMatch()
    {
        StartMatch();
        // Three rituals from player 0 alone end the match: player 1 dies with none of its pieces
        // left standing.
        Round(KeyCode.D);
        Round(KeyCode.D);
        Round(KeyCode.D);
        Assert.True(_players[1].IsDead());
        Assert.True(_gamePlay.WinPlayer[0].activeSelf);
        Assert.Equal(0, Pieces(1));

        // A key with no code of its own is enough to leave the result. The match that follows
        // starts with full towers and no lit markers, so nothing carries over from the last one.
        Press(KeyCode.None);
        Assert.True(_game.TitleScreen.activeSelf);
        Assert.False(_gamePlay.WinPlayer[0].activeSelf);
        Assert.Null(Child(_game.transform));
        StartMatch();
        Assert.False(_players[1].IsDead());
        Assert.Equal(6, Pieces(1));
        Assert.Equal(0, Lit(0));
    }

    [Fact]
    public void TowerPieceBehaviourTellsTheNamedStateAndItsTime()
    {
        // The Host object is active, so its animator steps every frame; the first frame enters
        // Idle, the first state added.
        Animator animator = new GameObject("Host").AddComponent<Animator>();
        TowerPieceBehaviour idle = new TowerPieceBehaviour();
        TowerPieceBehaviour falling = new TowerPieceBehaviour();
        animator.AddState("Idle", 1.0f, null, idle);
        animator.AddState("Falling", 0.5f, "Idle", falling);
        Press();
        Assert.True(idle.IsAnimationActive("Idle"));
        // The integer picks index 1, and the trigger moves there at the next step.
        animator.SetInteger("State", 1);
        animator.SetTrigger("ChangeState");
        // 0.25 s in a 0.5 s state is about 15 frames, each adding (1/60) / 0.5, which gives a
        // normalised time of about 0.5.
        Run(0.25f);
        Assert.False(idle.IsAnimationActive("Idle"));
        Assert.True(falling.IsAnimationActive("Falling"));
        Assert.False(falling.IsAnimationActive("Idle"));
        Assert.InRange(falling.GetNormalisedTime(), 0.45f, 0.55f);
        // 0.3 s more takes it to about 1.1, past the end, so Falling goes on to Idle.
        Run(0.3f);
        Assert.False(falling.IsAnimationActive("Falling"));
        Assert.True(idle.IsAnimationActive("Idle"));
    }

    [Fact]
    public void ADefenceSendsTheAttackBack()
    {
        StartMatch();
        // K is player 1's defence, and it sends player 0's attack back onto player 0's own tower.
        Round(KeyCode.A, KeyCode.K);
        Assert.Equal(5, Pieces(0));
        Assert.Equal(6, Pieces(1));
    }

    [Fact]
    public void ARitualAddsALevelAndAHitInTheSameRoundResetsIt()
    {
        StartMatch();
        // L is player 1's ritual and J its attack. After round one each player has one lit marker;
        // in round two J's hit clears player 0's level down to 0, while player 1 keeps its 1.
        Round(KeyCode.D, KeyCode.L);
        Assert.Equal(1, Lit(0));
        Assert.Equal(1, Lit(1));
        Round(KeyCode.D, KeyCode.J);
        Assert.Equal(0, Lit(0));
        Assert.Equal(1, Lit(1));
    }

    [Fact]
    public void TwoSummonsCancelOut()
    {
        StartMatch();
        for (int round = 0; round < 3; round++)
            Round(KeyCode.D, KeyCode.L);
        for (int player = 0; player < 2; player++)
        {
            Assert.False(_players[player].IsDead());
            Assert.Equal((int)Demon.State.Dying, StateOf(Area(player).GetDemon()));
            Assert.Equal(6, Pieces(player));
            Assert.Equal(0, Lit(player));
        }
        Assert.False(ResultShown);
    }

    [Fact]
    public void BothDeadIsADraw()
    {
        StartMatch();
        for (int round = 0; round < 6; round++)
            Round(KeyCode.A, KeyCode.J);
        Assert.True(_gamePlay.WinDraw.activeSelf);
        Assert.False(_gamePlay.WinPlayer[0].activeSelf || _gamePlay.WinPlayer[1].activeSelf);
    }

    [Fact]
    public void AKnockedOffPieceLetsTheStackFallIntoItsPlaceAndTheLastPieceKillsTheWizard()
    {
        // The tower is copied from the level prefab and set up directly with three pieces, outside
        // any level.
        GameObject prefab = LevelPrefab().PlayerTowerPrefabs[0];
        Tower tower = UnityEngine.Object.Instantiate(prefab).GetComponent<Tower>();
        tower.Init(3, _players[0].WizardPrefabs);
        Press();
        Transform bottom = Child(tower.transform);
        Transform middle = Child(bottom);
        Transform top = Child(middle);
        // This is where the middle piece stood relative to the bottom piece.
        Vector3 slot = middle.localPosition;

        // With index 1, the middle piece, knocked out, the top piece must end up as the bottom
        // piece's child, in the middle piece's old slot, once its fall is over within the second.
        tower.DestroyPiece(1);
        Run(1.0f);
        Assert.Same(bottom, top.parent);
        Assert.Equal(slot, top.localPosition);

        // Pieces count from the bottom: losing the bottom piece leaves one and hurts the wizard,
        // and losing that last piece makes the wizard die.
        tower.DestroyPiece(0);
        Press();
        Assert.True(tower.GetWizard().IsStateActive(Wizard.State.Hurt));
        tower.DestroyPiece(0);
        Press();
        Assert.True(tower.GetWizard().IsStateActive(Wizard.State.Dying));
    }

    [Fact]
    public void MarkersStandOnAnEllipseAndLightUpToTheRitualLevel()
    {
        StartMatch();
        SummonArea area = Area(0);
        List<SummonMarker> markers = Below<SummonMarker>(area.transform);
        // With the scene's RadiusX 1 and RadiusY 0.3, the markers stand 120 degrees apart starting
        // from the top: marker 0 at (0, 0.3) and marker 1 at (0.866, -0.15).
        float side = MathF.Sin(2 * MathF.PI / 3) * area.RadiusX;
        // Scale goes from MinMarkerScale at the back towards the maximum in front: 1.0 - 0.25 ×
        // 0.4 = 0.9 for the front pair, against 0.6 for marker 0.
        float frontScale = area.MaxMarkerScale - 0.25f * (area.MaxMarkerScale - area.MinMarkerScale);
        // z falls as a marker sits lower, so the front markers are nearer: -0.307 for marker 0 and
        // -0.3115 for marker 1.
        AssertNear(new Vector3(0, area.RadiusY, -0.99f * area.RadiusY - 0.01f), markers[0].transform.localPosition);
        AssertNear(new Vector3(side, -0.5f * area.RadiusY, -1.005f * area.RadiusY - 0.01f), markers[1].transform.localPosition);
        Assert.Equal(-markers[1].transform.localPosition.x, markers[2].transform.localPosition.x, 4);
        Assert.Equal(area.MinMarkerScale, markers[0].transform.localScale.x, 4);
        Assert.Equal(frontScale, markers[1].transform.localScale.x, 4);

        // Level 2 lights up to the second marker and leaves the third one idle.
        area.SetRitualLevel(2);
        Assert.Equal((int)SummonMarker.State.Ignighted, StateOf(markers[1]));
        Assert.Equal((int)SummonMarker.State.Idle, StateOf(markers[2]));
    }

    [Fact]
    public void AnimationManagerWithNoTrackerForAStateKnowsNoState()
    {
        // The second state has no AnimatorStateBehaviour, so no index is tracked while it plays.
        GameObject host = new GameObject("Host");
        Animator animator = host.AddComponent<Animator>();
        animator.AddState("Tracked", 1.0f, null, new AnimatorStateBehaviour { AnimationIndex = 0 });
        animator.AddState("Untracked", 1.0f, null);
        AnimationManager manager = host.AddComponent<AnimationManager>();
        manager.SetState(0);
        // The animator changes state only when a frame steps it, so each SetState needs a frame
        // before the state is read.
        Press();
        Assert.Equal(0, manager.GetState());
        Assert.True(manager.IsStateActive(0));
        manager.SetState(1);
        Press();
        // In the untracked state GetState gives null, and even the index that was just set is not
        // reported as active.
        Assert.Null(manager.GetState());
        Assert.False(manager.IsStateActive(1));
    }

    private bool ResultShown => _gamePlay.WinPlayer[0].activeSelf || _gamePlay.WinPlayer[1].activeSelf || _gamePlay.WinDraw.activeSelf;

    /// <summary>
    /// The spawned level is Game's first child, and this is null while no match runs.
    /// </summary>
    private LevelBase Level => Child(_game.transform)?.GetComponent<LevelBase>();

    private LevelBase LevelPrefab()
    {
        // This reads the prefab held by the spawner, not the level that is running.
        return _game.GetComponent<LevelSpawner>().LevelBasePrefabs[0].GetComponent<LevelBase>();
    }

    private Tower Tower(int player)
    {
        // Each anchor in the level holds its spawned tower as its first child.
        return Child(Level.PlayerTowerPositions[player]).GetComponent<Tower>();
    }

    private SummonArea Area(int player)
    {
        return Child(Level.PlayerSummonAreaPositions[player]).GetComponent<SummonArea>();
    }

    private float TimerTime()
    {
        return Child(Level.TimerPosition).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
    }

    /// <summary>
    /// The pieces of the player's tower that are neither dying nor dead.
    /// </summary>
    private int Pieces(int player)
    {
        return Below<TowerPiece>(Tower(player).transform).FindAll(piece => StateOf(piece) != (int)TowerPiece.State.Dying && StateOf(piece) != (int)TowerPiece.State.Dead).Count;
    }

    private int Lit(int player)
    {
        return Below<SummonMarker>(Area(player).transform).FindAll(marker => StateOf(marker) == (int)SummonMarker.State.Ignighted).Count;
    }

    private static int? StateOf(Component component)
    {
        // This gives null when the animator's current state has no tracked index.
        return component.GetComponent<AnimationManager>().GetState();
    }

    private static Transform Child(Transform parent)
    {
        // Transform enumerates a copy of its children, and this returns the first one or null when
        // there are none.
        foreach (Transform child in parent)
            return child;
        return null;
    }

    /// <summary>
    /// Searches depth first, each object before its descendants, so nested tower pieces are found
    /// at any depth and come out from bottom to top.
    /// </summary>
    private static List<T> Below<T>(Transform root)
    {
        List<T> found = new List<T>();
        foreach (Transform child in root)
        {
            if (child.GetComponent<T>() != null)
                found.Add(child.GetComponent<T>());
            found.AddRange(Below<T>(child));
        }
        return found;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        // Each axis is compared to four decimal places to absorb float rounding in the sine and
        // scale arithmetic.
        Assert.Equal(expected.x, actual.x, 4);
        Assert.Equal(expected.y, actual.y, 4);
        Assert.Equal(expected.z, actual.z, 4);
    }

    private void StartMatch()
    {
        // A key with no code starts a match from the title. The extra frame runs Start on the
        // level's scripts, which are added during Update and so start only in the following frame.
        Press(KeyCode.None);
        Press();
    }

    /// <summary>
    /// Presses the keys in the next input window, then plays until the next window opens or the
    /// match ends.
    /// </summary>
    private void Round(params KeyCode[] keys)
    {
        // The first wait opens a window and the keys go in; the second lets it close so the turn
        // plays; the last waits for the next window, or for a result, after which the timer may
        // never come back.
        RunUntil(() => TimerTime() < 0.5f);
        Press(keys);
        RunUntil(() => TimerTime() > 0.5f);
        RunUntil(() => TimerTime() < 0.5f || ResultShown);
    }

    /// <summary>
    /// Presses the keys, which are down in the frame that this runs.
    /// </summary>
    private static void Press(params KeyCode[] keys)
    {
        // Engine.Press only queues the key; RunFrame moves the queue into KeysDown, so each key is
        // down for this one frame and cleared in the next.
        foreach (KeyCode key in keys)
            Engine.Press(key);
        Engine.RunFrame(FrameTime);
    }

    private static void Run(float seconds)
    {
        // Adding float steps makes the count approximate, so 1.0 s gives about 60 frames.
        for (float time = 0; time < seconds; time += FrameTime)
            Engine.RunFrame(FrameTime);
    }

    private static void RunUntil(Func<bool> condition)
    {
        // The condition is checked before each frame, so no frame runs when it already holds; 3600
        // frames is one minute at 60 frames a second.
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 3600, "nothing happened in a minute of play");
            Engine.RunFrame(FrameTime);
        }
    }
}
