/*
 * Drives the Animator through an integer "State" parameter plus a "ChangeState" trigger, and
 * remembers the state behaviour whose AnimationIndex matches the requested index. The query
 * methods read only that remembered behaviour, so they report nothing useful until SetState has
 * been called.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationManager : MonoBehaviour
{
    Animator _animator;

    AnimatorStateBehaviour[] _behaviours;    
    AnimatorStateBehaviour _currentBehaviour;

    void Awake()
    {
        _animator = GetComponent<Animator>();                
    }

    void Start()
    {
    }

    public void SetState( int stateIndex )
    {
        _animator.SetInteger( "State", stateIndex );
        _animator.SetTrigger( "ChangeState" );

        _currentBehaviour = null;
        if( _behaviours == null )
        {
            // Fetched lazily on the first SetState and cached, so later calls search the same
            // array.
            _behaviours = _animator.GetBehaviours<AnimatorStateBehaviour>();
        }
        
        // The first match wins; with no match, _currentBehaviour stays null and GetState returns
        // null.
        foreach( AnimatorStateBehaviour behaviour in _behaviours )
        {
            if( behaviour.AnimationIndex == stateIndex )
            {
                _currentBehaviour = behaviour;
                break;
            }
        }
    }

    public int? GetState()
    {
        if( _currentBehaviour == null )
        {
            return null;
        }

        return _currentBehaviour.AnimationIndex;
    }

    public bool IsStateActive( int stateIndex )
    {
        return _currentBehaviour != null && _currentBehaviour.AnimationIndex == stateIndex && _currentBehaviour.IsAnimationActive();
    }

    public float GetNormalisedTime()
    {
        return _currentBehaviour.GetNormalisedTime();
    }
}
