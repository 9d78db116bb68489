/*
 * Plays the Animator's "Enter" trigger when the pointer moves onto this UI object and "Exit" when
 * it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class HLButtonAnimation : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private Animator Animator
    {
        get
        {
            // Fetched anew on each access rather than cached; RequireComponent keeps an Animator
            // on the object.
            return GetComponent<Animator>();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        Animator.SetTrigger("Enter");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Animator.SetTrigger("Exit");
    }
}
