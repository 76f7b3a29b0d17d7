/*
 * Drives a wizard's animations by sending State values to its AnimationManager as integers.
 * PlayerController sets a state and polls IsStateActive until it ends.
 */
using UnityEngine;

public class Wizard : MonoBehaviour
{
    public enum State
    {
        Idle,
        Attack,
        Defend,
        Ritual,
        Hurt,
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
        // The wizard starts in Idle on its first frame.
        SetState(State.Idle);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void SetState(State state)
    {
        _animationManager.SetState((int)state);
    }

    public bool IsStateActive(State state)
    {
        return _animationManager.IsStateActive((int)state);
    }

    /// <summary>
    /// Stores the player whose turn animation uses this wizard.
    /// </summary>
    public void SetPlayer(PlayerController player)
    {
        _player = player;
    }
}
