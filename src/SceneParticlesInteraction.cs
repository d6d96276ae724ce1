/*
 * Activates myParticles when this collider receives a mouse press.
 */
using UnityEngine;

public class SceneParticlesInteraction : MonoBehaviour
{
    public GameObject myParticles;

	void OnMouseDown ()
    {
        if (!myParticles.activeSelf)
            myParticles.SetActive(true);
	}
}
