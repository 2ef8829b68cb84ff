/*
 * Plays a one-shot pulse on the x and y scale. Activate restarts it, and Update grows from 1 to
 * maxScale over half of effectTime, shrinks back, then snaps to 1.
 */
using UnityEngine;

namespace Assets.Scripts {
  class ScaleBaseEffect : MonoBehaviour {
    [SerializeField] private float maxScale;
    [SerializeField] private float effectTime;

    private float currentEffectTime;
    private bool isActive;

    public void Activate() {
      currentEffectTime = 0f;
      isActive = true;
    }

    void Update() {
      if(!isActive) {
        return;
      }
      currentEffectTime += Time.deltaTime;

      if(currentEffectTime < effectTime / 2f) {
        float val = currentEffectTime / (effectTime / 2f);
        float scale = Mathf.Lerp(1f, maxScale, val);
        transform.localScale = new Vector3(scale, scale, 1f);
      } else if(currentEffectTime < effectTime) {
        // Example: effectTime 1 at 0.75 seconds gives val 2 − 1.5 = 0.5, halfway back down.
        float val = 2f - currentEffectTime / (effectTime / 2f);
        float scale = Mathf.Lerp(1f, maxScale, val);
        transform.localScale = new Vector3(scale, scale, 1f);
      } else {
        transform.localScale = new Vector3(1f, 1f, 1f);
        isActive = false;
      }
    }
  }
}
