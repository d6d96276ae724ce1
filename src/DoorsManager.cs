/*
 * Moves four door objects between their closed spots and open target markers, with sounds and a
 * particle effect. Start records each door's scene position as its closed position, so the doors
 * must begin closed. Opening moves the left and right pair first and the up and down pair one
 * stage later. Closing runs the stages in reverse order. Both public triggers start a coroutine by
 * name and return at once with twice the stage time, so callers can wait for both stages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoorsManager : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of each of the two door stages; each tween lasts this long, and so does
    /// the wait between stages.
    /// </summary>
    public float doorsAnimTime;

    public GameObject LeftDoor;
    public GameObject RightDoor;
    public GameObject UpDoor;
    public GameObject DownDoor;

    /// <summary>
    /// Only the world positions of these markers are read, as the open targets for the matching
    /// doors.
    /// </summary>
    public GameObject LeftDoorOpen;
    public GameObject RightDoorOpen;
    public GameObject UpDoorOpen;
    public GameObject DownDoorOpen;

    public ParticleSystem Particles;

    public AudioClip doorOpen;
    public AudioClip doorClose;
    public AudioClip electricity;

    //Current positions
    private Vector3 leftDoorClosePosition;
    /// <summary>
    /// Filled once in Start from transform.position, the same world space as the open markers;
    /// CloseDoorsCoroutine tweens the doors back here.
    /// </summary>
    private Vector3 rightDoorClosePosition;
    private Vector3 upDoorClosePosition;
    private Vector3 downDoorClosePosition;

    void Start()
    {
        leftDoorClosePosition = LeftDoor.transform.position;
        rightDoorClosePosition = RightDoor.transform.position;
        upDoorClosePosition = UpDoor.transform.position;
        downDoorClosePosition = DownDoor.transform.position;
    }

    public float OpenDoors()
    {
        // The returned value covers both stages; for example, a doorsAnimTime of 0.5 gives 1
        // second.
        StartCoroutine("OpenDoorsCoroutine");

        return doorsAnimTime * 2;
    }

    public float CloseDoors(bool playParticles)
    {
        // The string overload passes playParticles as the coroutine's single argument. With
        // doorsAnimTime 0.5 the caller waits 1 second, and the particles start at 0.5 + 0.4 = 0.9
        // seconds.
        StartCoroutine("CloseDoorsCoroutine", playParticles);

        return doorsAnimTime * 2;
    }

    public void PlayParticles()
    {
		Particles.Play();
    }

    private IEnumerator OpenDoorsCoroutine()
    {
        //Stop particles
        if (Particles.isPlaying)
            Particles.Stop();

        AudioSource.PlayClipAtPoint(doorOpen, Vector3.zero);
        TweenPosition.Begin(LeftDoor, doorsAnimTime, LeftDoorOpen.transform.position, true).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(RightDoor, doorsAnimTime, RightDoorOpen.transform.position, true).method = UITweener.Method.EaseInOut;

        // The wait equals the tween length, so the second pair starts just as the first pair
        // arrives.
        yield return new WaitForSeconds(doorsAnimTime);

        TweenPosition.Begin(UpDoor, doorsAnimTime, UpDoorOpen.transform.position, true).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(DownDoor, doorsAnimTime, DownDoorOpen.transform.position, true).method = UITweener.Method.EaseInOut;
    }

    private IEnumerator CloseDoorsCoroutine(bool playParticles)
    {
        // Opening order reversed: the up and down doors return before the left and right ones.
        TweenPosition.Begin(UpDoor, doorsAnimTime, upDoorClosePosition, true).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(DownDoor, doorsAnimTime, downDoorClosePosition, true).method = UITweener.Method.EaseInOut;
        AudioSource.PlayClipAtPoint(doorClose, Vector3.zero);

        yield return new WaitForSeconds(doorsAnimTime);

        TweenPosition.Begin(LeftDoor, doorsAnimTime, leftDoorClosePosition, true).method = UITweener.Method.EaseInOut;
        TweenPosition.Begin(RightDoor, doorsAnimTime, rightDoorClosePosition, true).method = UITweener.Method.EaseInOut;

        // The sound and particles start 0.8 of the way through the second stage.
        if (playParticles)
        {
            yield return new WaitForSeconds(doorsAnimTime * 0.8f);
            AudioSource.PlayClipAtPoint(electricity, Vector3.zero);
            Particles.Play();
        }
    }

}
