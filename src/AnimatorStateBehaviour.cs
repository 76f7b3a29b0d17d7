/*
 * Attached to animator states, it records whether its state is playing and the state's latest
 * normalised time for AnimationManager to read.
 */
using UnityEngine;

public class AnimatorStateBehaviour : StateMachineBehaviour
{    
    public int AnimationIndex;

    bool _animationPlaying;
    float _normalisedTime;

    override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _animationPlaying = true;
        // Reset here so a re-entered state does not report the previous run's progress.
        _normalisedTime = 0.0f;
    }

    override public void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _normalisedTime = stateInfo.normalizedTime;
    }

    override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        _animationPlaying = false;
    }

    public bool IsAnimationActive()
    {
        return _animationPlaying;
    }

    public float GetNormalisedTime()
    {
        return _normalisedTime;
    }
}
