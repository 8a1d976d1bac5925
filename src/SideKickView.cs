/*
 * Caches the first Animator under this object, inactive ones included, on Awake and fires named
 * triggers on it, such as Idle, Dance or Clap.
 */
using UnityEngine;

public class SideKickView : MonoBehaviour
{
    public Animator _animator;

    public const string Trigger_Idle = "Idle";
    public const string Trigger_Dance = "Dance";
    public const string Trigger_Clap = "Clap";

    void Awake()
    {
        _animator = GetComponentInChildren<Animator>(true);
    }

    public void PlayAnimation(string triggerName)
    {
        _animator.SetTrigger(triggerName);
    }
}
