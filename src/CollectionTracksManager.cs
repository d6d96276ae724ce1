/*
 * Holds the horizontal strip of card rows for the collection screen. The strip is a fixed main row
 * plus extra rows spawned on demand, each made of container children whose click and hover
 * triggers call back into CollectionSceneManager. LastTrack marks where the next spawned row goes
 * and is pushed one row width right after each spawn. MoveTrack slides the whole strip one step at
 * a time and won't start a step while another is running. ClearScreen undoes all of it: spawned
 * rows, main-row cards, marker, slide offset and step count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionTracksManager : MonoBehaviour {

    public CollectionSceneManager CollectionManager;
    [HideInInspector]
    public List<GameObject> Tracks = new List<GameObject>();

    public GameObject MainTrack, LastTrack;
    public GameObject TrackPrefab;
    public float movementAmount;
    public float movingAnimTime;
    /// <summary>
    /// Number of left steps currently taken. MoveTrack raises it on a left step and lowers it on a
    /// right step, and ClearScreen resets it to 0.
    /// </summary>
    [HideInInspector]
    public int moves = 0;

    public enum TrackState {
        STANDBY, MOVING
    }

    /// <summary>
    /// Strip position saved in Awake; ClearScreen returns the strip here.
    /// </summary>
    Vector3 InitialPosition;
    /// <summary>
    /// Width of the main row's widget, used as the spacing between rows and as the scroll range per
    /// spawned row.
    /// </summary>
    int TrackWidth;
    /// <summary>
    /// MOVING only while a slide coroutine is waiting out its animation.
    /// </summary>
    TrackState trackState = TrackState.STANDBY;

    public void Awake() {
        InitialPosition = transform.localPosition;

        TrackWidth = MainTrack.GetComponent<UIWidget>().width;
        foreach (Transform container in MainTrack.transform) {
            // Only the main row's containers are wired here; spawned rows are wired as they are
            // created.
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onClick, CollectionManager.OnCardContainerClick);
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onHoverOver, CollectionManager.OnCardContainerHoverOver);
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onHoverOut, CollectionManager.OnCardContainerHoverOut);
        }
    }

    /// <summary>
    /// Returns the main row's containers in child order, matching the card order used by
    /// FillScreenCards.
    /// </summary>
    public List<GameObject> MainTrackContainers() {
        List<GameObject> containers = new List<GameObject>();
        foreach (Transform container in MainTrack.transform) {
            containers.Add(container.gameObject);
        }
        return containers;
    }

    public List<GameObject> InstantiateNewTrack() {
        GameObject newTrack = Instantiate(TrackPrefab);
        newTrack.transform.parent = transform;
        // The new row takes the marker's slot, then the marker moves one width right for the next
        // row.
        newTrack.transform.localPosition = LastTrack.transform.localPosition;
        newTrack.transform.localScale = LastTrack.transform.localScale;
        newTrack.name = "Track";
        foreach (Transform container in newTrack.transform) {
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onClick, CollectionManager.OnCardContainerClick);
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onHoverOver, CollectionManager.OnCardContainerHoverOver);
            EventDelegate.Add(container.GetComponent<UIEventTrigger>().onHoverOut, CollectionManager.OnCardContainerHoverOut);
        }
        Tracks.Add(newTrack);
        LastTrack.transform.localPosition += new Vector3(TrackWidth, 0);

        List<GameObject> containers = new List<GameObject>();
        foreach (Transform container in newTrack.transform) {
            containers.Add(container.gameObject);
        }
        return containers;
    }
    
    /// <summary>
    /// Destroyed rows are dropped from Tracks so later scroll limits count only live rows.
    /// </summary>
    public void ClearScreen() {
        foreach (var track in Tracks) {
            Destroy(track);
        }
        Tracks.Clear();
        foreach (Transform container in MainTrack.transform) {
            if (container.childCount > 0)
                Destroy(container.GetChild(0).gameObject);
        }

        // Puts the marker back at the first free slot to the right of the main row.
        LastTrack.transform.localPosition = MainTrack.transform.localPosition + new Vector3(TrackWidth, 0);

        // A slide still running would carry the row on to its old target.
        TweenPosition slide = GetComponent<TweenPosition>();
        if (slide != null)
            slide.enabled = false;
        // Returning to the start position with zero steps keeps the left limit in MoveTrack
        // consistent with an empty row list.
        transform.localPosition = InitialPosition;
        moves = 0;
    }

    /// <summary>
    /// Lists the main row's containers first, then each spawned row's containers in creation order.
    /// </summary>
    public List<GameObject> CardContainers() {
        List<GameObject> containers = new List<GameObject>();
        foreach (Transform container in MainTrack.transform) {
            containers.Add(container.gameObject);
        }

        foreach (var track in Tracks) {
            foreach (Transform container in track.transform) {
                containers.Add(container.gameObject);
            }
        }

        return containers;
    }

    public IEnumerator MoveTrack(bool toLeft) {
        // A request that arrives mid-slide or past either limit ends at once without moving.
        if (trackState == TrackState.STANDBY) {
            float time = 0f;
            if (toLeft) {
                // Left steps are allowed while spawned rows remain beyond the steps already taken.
                // For example, with a width of 800, a step of 800 and one spawned row, the first
                // step passes (800 - 0 > 0) and the second is refused (800 - 800 = 0).
                if ((Tracks.Count * TrackWidth) - (moves * movementAmount) > 0) {
                    trackState = TrackState.MOVING;
                    Vector3 position = transform.localPosition - new Vector3(movementAmount, 0);
                    TweenPosition.Begin(this.gameObject, movingAnimTime, position).method = UITweener.Method.EaseInOut;
                    moves++;
                    time = movingAnimTime;

                    // The state only returns to STANDBY after the tween's full duration, which
                    // blocks overlapping slides.
                    yield return new WaitForSeconds(time);
                    trackState = TrackState.STANDBY;
                }
            } else {
                // Right steps never go past the starting position.
                if (moves > 0) {
                    trackState = TrackState.MOVING;
                    Vector3 position = transform.localPosition + new Vector3(movementAmount, 0);
                    TweenPosition.Begin(this.gameObject, movingAnimTime, position).method = UITweener.Method.EaseInOut;
                    moves--;
                    time = movingAnimTime;

                    yield return new WaitForSeconds(time);
                    trackState = TrackState.STANDBY;
                }
            }
        }
    }
}
