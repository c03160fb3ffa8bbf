/*
 * Scrolls a scrollbar from 1 to 0 and back endlessly while enabled, each leg lasting 1.2 / size
 * seconds: a handle size of 0.4 gives 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour {
    [SerializeField]
    private Scrollbar scrollbar;

    private void OnEnable() {
        LeanTween.cancel(gameObject);
        scrollbar.value = 1;
        LeanTween.value(gameObject, OnUpdateTween, 1f, 0f, 1.2f / scrollbar.size).setLoopPingPong(-1);
    }

    private void OnDisable() {
        LeanTween.cancel(gameObject);
        scrollbar.value = 1;
    }

    private void OnUpdateTween(float val) {
        scrollbar.value = val;
    }

    private void OnDestroy() {
        LeanTween.cancel(gameObject);
    }

}
