/*
 * Shows a yes/no dialog whose buttons each run their optional action and then hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HLWaring : MonoBehaviour
{
    public Button yes;
    public Button no;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Listeners are added on every open and removed only by OnClose, so each open needs a close
    /// before the next, or one click runs earlier actions too.
    /// </summary>
    public void OnOpen(System.Action yesAct, System.Action noAct)
    {
        gameObject.SetActive(true);
        yes.onClick.AddListener(() =>
        {
            if (yesAct != null)
            {
                yesAct();
            }
            OnClose();
        });
        no.onClick.AddListener(() =>
        {
            if (noAct != null)
            {
                noAct();
            }
            OnClose();
        });
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
        yes.onClick.RemoveAllListeners();
        no.onClick.RemoveAllListeners();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
