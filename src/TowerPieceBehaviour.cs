/*
 * Animator state callback that records which state is playing and how far through it is. Code can
 * then ask whether a named animation is running and how far it has progressed.
 */
using UnityEngine;

public class TowerPieceBehaviour : StateMachineBehaviour
{
    private int _currentStateHash;
    private bool _animationPlaying;
    private float _normalisedTime;
    
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _currentStateHash = stateInfo.shortNameHash;
        _animationPlaying = true;
        _normalisedTime = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _normalisedTime = stateInfo.normalizedTime;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _currentStateHash = 0;
        _animationPlaying = false;
    }

    public bool IsAnimationActive(string AnimationName)
    {
        // Compares Animator.StringToHash of the name with the short name hash recorded when the
        // state was entered.
        return _animationPlaying && Animator.StringToHash(AnimationName) == _currentStateHash;
    }

    public float GetNormalisedTime()
    {
        return _normalisedTime;
    }
}
