/*
 * Passes Unity's rect-size-change callback on to an inspector-assigned event, but only while the
 * object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.Events;

public class ContentSizeFitterEvent : MonoBehaviour
{
    public UnityEvent OnSizeChanged;

    private void OnRectTransformDimensionsChange() {
        if (!gameObject.activeInHierarchy) {
            return;
        }

        if(OnSizeChanged != null) {
            OnSizeChanged.Invoke();
        }
    }
}
