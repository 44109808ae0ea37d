/*
 * Drives a sign's Animator "Visible" bool: it hides when a simulation starts and shows when one
 * stops, and listens to the static Events only while enabled.
 */
using UnityEngine;

public class SignContainer : MonoBehaviour
{
    /// <summary>
    /// Hashed once, so Show and Hide skip a string lookup on each call.
    /// </summary>
    private static readonly int Visible = Animator.StringToHash("Visible");
    private Animator _animator;
    
    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        Events.StartSimulation += Hide;
        Events.StopSimulation += Show;
    }
    
    private void OnDisable()
    {
        // Unsubscribing keeps the static events from calling into a disabled or destroyed sign.
        Events.StartSimulation -= Hide;
        Events.StopSimulation -= Show;
    }
    
    public void Show()
    {
        _animator.SetBool(Visible, true);
    }
    
    public void Hide()
    {
        _animator.SetBool(Visible, false);
    }
}
