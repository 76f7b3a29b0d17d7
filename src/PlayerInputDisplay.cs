/*
 * Shows a player's move through an AnimationManager state. UpdateInput calls SetPendingMove when a
 * key is pressed during the countdown, and TurnResult calls SetActiveMove to reveal the chosen
 * move. A null move shows NullMove in both cases.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
public class PlayerInputDisplay : MonoBehaviour
{
    /// <summary>
    /// Each value is sent as its position, from NullMove as 0 through Ritual as 6, so reordering
    /// changes which state is requested.
    /// </summary>
    public enum State
    {
        NullMove,
        AttackPending,
        Attack,
        DefendPending,
        Defend,
        RitualPending,
        Ritual
    }

    private AnimationManager _animationManager;

    void Awake()
    {
        _animationManager = GetComponent<AnimationManager>();
    }

    // Use this for initialization
    void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void SetPendingMove(PlayerController.MoveType? move)
    {
        if(move == null)
            SetState(State.NullMove);
        else
        {
            // Each move maps to its pending state here and to its active state in SetActiveMove.
            switch(move)
            {
                case PlayerController.MoveType.Attack:
                    SetState(State.AttackPending);
                    break;
                case PlayerController.MoveType.Defend:
                    SetState(State.DefendPending);
                    break;
                case PlayerController.MoveType.Ritual:
                    SetState(State.RitualPending);
                    break;
            }
        }
    }

    public void SetActiveMove(PlayerController.MoveType? move)
    {
        if (move == null)
            SetState(State.NullMove);
        else
        {
            switch (move)
            {
                case PlayerController.MoveType.Attack:
                    SetState(State.Attack);
                    break;
                case PlayerController.MoveType.Defend:
                    SetState(State.Defend);
                    break;
                case PlayerController.MoveType.Ritual:
                    SetState(State.Ritual);
                    break;
            }
        }
    }

    public void SetState(State state)
    {
        _animationManager.SetState((int)state);
    }
}
