/*
 * Each time the object is enabled it grows from zero to its authored scale, hides Center for a
 * second, shows it again and shrinks away, then slides to local x 15. Each iTween tween's
 * oncomplete names the next step, so the three methods always run in that order.
 */
using UnityEngine;
using System.Collections;

namespace Assets.scripts.BattleScene
{
    public class DeathBubble : MonoBehaviour
    {
        public GameObject Sphere;
        public GameObject Center;
        private Vector3 finalScale;
        private Vector3 originalPosition;

        public void Awake()
        {
            // Captured once, so each re-enable can restore the size and position that the tweens
            // left at zero scale and x 15.
            finalScale = transform.localScale;
            originalPosition = transform.localPosition;
        }

        public void OnEnable()
        {
            transform.localPosition = originalPosition;

            transform.localScale = Vector3.zero;

            iTween.ScaleTo(gameObject, iTween.Hash("scale", finalScale, "time", 0.8f, "oncomplete", "OnShowsUp"));
        }

        private IEnumerator OnShowsUp()
        {
            Center.SetActive(false);

            yield return new WaitForSeconds(1f);

            Center.SetActive(true);

            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.8f, "oncomplete", "OnShowsEnd"));
        }

        private void OnShowsEnd()
        {
            iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(15, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));

            Center.SetActive(false);
        }
    }
}
