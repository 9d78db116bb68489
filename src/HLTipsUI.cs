/*
 * Shows short colored messages by cloning a hidden text template under this object, moving each
 * clone and destroying it when its tween ends.
 */
using DG.Tweening;
using UnityEngine;

public class HLTipsUI : MonoBehaviour
{
    [HideInInspector]
    public enum TipsType
    { 
        normal,
        error,
        warring
    
    }

    public GameObject tips;

    /// <summary>
    /// The template stays hidden so only its clones appear.
    /// </summary>
    private void Awake()
    {
        tips.gameObject.SetActive(false);
    }



    void Update()
    {

    }

    public void ShowTips(string str, TipsType t = TipsType.normal)
    {
        Color c;
        // Error gives red, warring yellow, and normal or any other value green.
        switch (t)
        {
            case TipsType.error:
                c = Color.red;
                break;
            case TipsType.warring:
                c = Color.yellow;
                break;
            default:
                c = Color.green;
                break;
        }
        GameObject o = Instantiate(tips.gameObject, transform);
        o.SetActive(true);
        o.GetComponent<UnityEngine.UI.Text>().color = c;
        o.GetComponent<UnityEngine.UI.Text>().text = str;
        // Moves the clone to local Y 10 over one second, not by 10; completion destroys it.
        o.transform.DOLocalMoveY(10, 1).onComplete = () =>
        {
            Destroy(o);
        };
    }
}
