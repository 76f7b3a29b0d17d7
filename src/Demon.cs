/*
 * Drives a summoned demon's animations by passing each State to its AnimationManager as an
 * integer. PlayerController's end-of-turn coroutine sets a state here, then polls IsStateActive
 * until that state ends.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
public class Demon : MonoBehaviour
{
    /// <summary>
    /// Each value is sent as its position, from Hidden as 0 through Dead as 6, so reordering
    /// changes which state is requested.
    /// </summary>
    public enum State
    {
        Hidden,
        Appear,
        Idle,
        AttackTower,
        AttackDemon,
        Dying,
        Dead
    }

    private AnimationManager _animationManager;
    private PlayerController _player;

    void Awake ()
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

    public void SetState(State state)
    {
        Debug.Log(name + ".SetState(" + state + ")");
        _animationManager.SetState((int)state);
    }

    public bool IsStateActive(State state)
    {
        Debug.Log(name + ".IsStateActive(" + state + ")");
        return _animationManager.IsStateActive((int)state);
    }

    public void SetPlayer(PlayerController player)
    {
        _player = player;
    }
}
