using UnityEngine;

/// <summary>
/// Ignighted marks one completed ritual step. The values are passed as ints to AnimationManager, so
/// the order must match its states.
/// </summary>
[RequireComponent(typeof(AnimationManager))]
public class SummonMarker : MonoBehaviour
{
    public enum State
    {
        Idle,
        Ignighted
    }

    private AnimationManager _animationManager;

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
        _animationManager.SetState((int)state);
    }
}
