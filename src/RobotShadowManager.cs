/*
 * Spawns one shadow on the floor line under a robot and moves it with the robot's bottom transform
 * every frame. Init must run before SetMyShadowScale or SetMyShadowAlpha, because those two don't
 * check for a missing shadow. The other methods do check.
 */
using UnityEngine;

public class RobotShadowManager : MonoBehaviour {
    public GameObject shadowPrefab;
    public Transform bottonTransform;

    [HideInInspector]
    public RobotShadow myShadow;

    public Vector2 myShadowScale = Vector2.one;
    public void Init()
    {
        var spawnPos = new Vector3(bottonTransform.position.x, FloorManager.YPosition, 0);
        var spawnRot = transform.rotation;
        myShadow = Instantiate(shadowPrefab, spawnPos, spawnRot).GetComponent<RobotShadow>();

        // All shadows share one "ShadowsParent" object, which is created the first time none is
        // found.
        var parent = GameObject.Find("ShadowsParent");
        if(parent == null) parent = new GameObject("ShadowsParent");
        myShadow.transform.SetParent(parent.transform);
        SetMyShadowScale(myShadowScale);
    }

    void Update()
    {
        if (myShadow != null)
        {
            SetMyShadowPosition();
            SetMyShadowXDirection();
        }
    }

    void SetMyShadowPosition()
    {
        // X follows the bottom transform, and Y stays at the floor height.
        myShadow.transform.position = new Vector3(bottonTransform.position.x, FloorManager.YPosition, 0);
    }

    void SetMyShadowXDirection()
    {
        // The cast truncates, so an x scale of -1 flips the shadow, and 0.5 would become 0.
        var sideX = (int)transform.localScale.x;
        myShadow.transform.localScale = new Vector3(sideX, 1, 1);
    }

    public void SetMyShadowActive(bool value)
    {
        if (myShadow != null)
        {
            SetMyShadowPosition();
            SetMyShadowXDirection();
            myShadow.gameObject.SetActive(value);
        }
    }

    public void SetMyShadowScale(Vector2 scale)
    {
        myShadow.SetShadowScale(scale);
    }

    public void SetMyShadowAlpha(float alpha)
    {
        myShadow.SetShadowAlpha(alpha);
    }

    public void SetMyShadowAnimation(RobotShadow.ShadowState state)
    {
        if (myShadow != null)
        {
            myShadow.SetShadowAnimation(state);
        }
    }
}
