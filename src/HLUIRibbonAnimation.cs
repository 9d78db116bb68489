/*
 * Keeps the Animator disabled from Start until Play enables it and starts its backlog state.
 */
using UnityEngine;

public class HLUIRibbonAnimation : MonoBehaviour
{
    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        _animator.enabled = false;
    }

    public void Play()
    {
        _animator.enabled = true;
        _animator.Play("backlog");
    }
}
