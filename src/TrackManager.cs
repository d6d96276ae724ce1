using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pack track of the pack opening screen: a row of pack objects under this object, one prefab per
/// pack type. The first is the main pack, which a click sends to be opened while it is active.
/// </summary>
public class TrackManager : MonoBehaviour
{
    public GameObject skillPackPrefab;
    public GameObject robotPackPrefab;
    public GameObject odinPackPrefab;
    public GameObject weaponPackPrefab;

    /// <summary>
    /// Local offset from one pack on the track to the next.
    /// </summary>
    public Vector3 packSpacing = new Vector3(300f, 0f, 0f);
    public float moveTime = 0.5f;

    private readonly List<Pack> packs = new List<Pack>();
    private readonly List<GameObject> packObjects = new List<GameObject>();
    private bool mainPackActive;

    /// <summary>
    /// Replaces the track with these packs; an empty list leaves it empty.
    /// </summary>
    public void InstantiateInitialPacks(List<Pack> initialPacks, PackTypes type)
    {
        foreach (GameObject packObject in packObjects)
            Destroy(packObject);
        packs.Clear();
        packObjects.Clear();

        foreach (Pack pack in initialPacks)
            InstantiatePack(pack, type);
        ActivateMainPack();
    }

    /// <summary>
    /// Adds a pack at the end of the track.
    /// </summary>
    public void InstantiatePack(Pack pack, PackTypes type)
    {
        GameObject prefab = type == PackTypes.Robot ? robotPackPrefab
            : type == PackTypes.Odin ? odinPackPrefab
            : type == PackTypes.Weapon ? weaponPackPrefab : skillPackPrefab;
        GameObject packObject = Instantiate(prefab);
        packObject.transform.SetParent(transform);
        packObject.transform.localScale = Vector3.one;
        packObject.transform.localPosition = packSpacing * packObjects.Count;
        packs.Add(pack);
        packObjects.Add(packObject);
    }

    /// <summary>
    /// Moves every pack to its place on the track, the first to the main place.
    /// </summary>
    public void MoveTrack(bool animate)
    {
        for (int i = 0; i < packObjects.Count; i++)
        {
            if (animate)
                TweenPosition.Begin(packObjects[i], moveTime, packSpacing * i);
            else
                packObjects[i].transform.localPosition = packSpacing * i;
        }
    }

    /// <summary>
    /// Lets the main pack be clicked again, once the cards of the last pack were seen.
    /// </summary>
    public void ActivateMainPack()
    {
        mainPackActive = packs.Count > 0;
    }

    /// <summary>
    /// Click on the main pack: takes it off the track and has the screen open it. Ignored while a
    /// pack is being opened or the track is empty.
    /// </summary>
    public void OnMainPackClick()
    {
        if (!mainPackActive)
            return;

        mainPackActive = false;
        Pack pack = packs[0];
        Destroy(packObjects[0]);
        packs.RemoveAt(0);
        packObjects.RemoveAt(0);
        OpenPackSceneManager.Instance.OpenPack(pack);
    }
}
