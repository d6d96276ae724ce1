// Stand-in for the Credits roll asset: the roll runs for a fixed time of game time and then calls
// endListeners once.
using UnityEngine;

public class Credits : MonoBehaviour
{
    public delegate void CreditsListener(Credits c);

    const float RollSeconds = 20f;
    static Credits instance;

    public CreditsListener endListeners;
    float elapsed;
    bool ended;

    /// <summary>The roll in the scene; one is made if the scene has none.</summary>
    public static Credits getInstance()
    {
        if (instance == null) instance = new GameObject("Credits").AddComponent<Credits>();
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (ended || (elapsed += Time.deltaTime) < RollSeconds) return;
        ended = true;
        if (endListeners != null) endListeners(this);
    }
}
