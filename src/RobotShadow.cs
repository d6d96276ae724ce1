/*
 * Controls one robot's shadow sprite: its scale, transparency and animator state, and a dust burst
 * with a floor-impact camera effect.
 */
using UnityEngine;

public class RobotShadow : MonoBehaviour {
    public enum ShadowState
    {
        IDLE,
        SMALL,
        BIG
    }
    public Transform shadowScaler;
    public Animator shadowAnimator;
    public SpriteRenderer shadowSprite;

    public ParticleSystem dustParticleSystem;

    public void SetShadowScale(Vector2 size)
    {
        shadowScaler.localScale = size;
    }

    public void SetShadowAlpha(float alpha)
    {
        var color = shadowSprite.color;
        color.a = alpha;
        shadowSprite.color = color;
    }

    public void SetShadowAnimation(ShadowState state)
    {
        // Turns the enum name into title case for the trigger and tag, so BIG becomes "Big". The
        // trigger fires only if the current base-layer state lacks that tag.
        var stateName = state.ToString()[0] + state.ToString().Substring(1).ToLower();

        var currentState = shadowAnimator.GetCurrentAnimatorStateInfo(0);

        if (!currentState.IsTag(stateName))
        {
            shadowAnimator.SetTrigger(stateName);
        }
    }

    /// <summary>
    /// ContextMenu lets this run from the editor. Every particle system found, the root's own
    /// included, gets a 0.5 second start lifetime before playing.
    /// </summary>
    [ContextMenu("Test Floor Impact")]
    public void SetFloorImpact()
    {
        foreach (ParticleSystem particle in dustParticleSystem.GetComponentsInChildren<ParticleSystem>())
        {
            particle.startLifetime = 0.5f;
        }

        dustParticleSystem.Play();

        CameraEffects.Instance.DoFloorImpactEffect();
    }
}
