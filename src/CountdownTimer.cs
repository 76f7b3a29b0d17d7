/*
 * Shows the input countdown by jumping the "Count" animation to a given fraction and freezing it
 * there, instead of letting it play.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class CountdownTimer : MonoBehaviour
{
    private Animator _animator;

    void Awake ()
    {
        _animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void SetCurrentTimeDelta(float delta)
    {
        _animator.Play("Count", -1, delta);
        _animator.speed = 0.0f;
    }
}
