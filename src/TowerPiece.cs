/*
 * A tower block whose animation states are sent as integers. When told to fall, it moves from its
 * current local position to a target while the Falling state plays.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationManager))]
public class TowerPiece : MonoBehaviour
{
    public enum State
    {
        Idle,
        Dying,
        Dead,
        Falling
    }

    public float height = 1.1f;

    private AnimationManager _animationManager;

    private bool _isFalling;
    Vector3 _fallingInitialPosition;
    Vector3 _fallingTargetPosition;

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
	    if(_isFalling)
        {
            if (_animationManager.IsStateActive((int)State.Falling))
            {
                float normTime = _animationManager.GetNormalisedTime();
                // Cubing the normalised time makes the fall start slow and speed up; halfway
                // through the animation the piece has covered 0.125 of the distance.
                normTime *= normTime * normTime;
                transform.localPosition = Vector3.Lerp(_fallingInitialPosition, _fallingTargetPosition, normTime);
            }
            else
            {
                // Once Falling ends, the piece snaps to the target.
                transform.localPosition = _fallingTargetPosition;
                _isFalling = false;
            }
        }
    }

    public void SetState(State state)
    {
        _animationManager.SetState((int)state);
    }

    public void StartFalling(Vector3 targetPosition)
    {
        SetState(State.Falling);
        _isFalling = true;
        _fallingInitialPosition = transform.localPosition;
        _fallingTargetPosition = targetPosition;
    }
}
