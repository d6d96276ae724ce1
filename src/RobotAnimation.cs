/*
 * Wraps the Animator found on this robot or its children, giving Robot three ways to start an
 * animation: a trigger parameter, an immediate jump to a state, or a timed cross-fade.
 */
using UnityEngine;

public class RobotAnimation : MonoBehaviour
{
    [HideInInspector]
    public Robot robot;
    [HideInInspector]
    public Animator animator;

    void Awake()
    {
        robot = GetComponent<Robot>();
        // Takes the first Animator found; SetRobotAsStatic changes its speed.
        animator = GetComponentInChildren<Animator>();
    }

    public void PlayTransitionAnimation(string paramName)
    {
        animator.SetTrigger(paramName);
    }

    public void PlayForcedAnimation(string stateName)
    {
        animator.Play(stateName);
    }

    public void PlayCrossFadeAnimation(string stateName, float fadeTime)
    {
        animator.CrossFade(stateName, fadeTime);
    }

}
