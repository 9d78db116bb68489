/*
 * Shows exactly one image from a list, chosen by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class HLVoiceHeader : MonoBehaviour
{
    public List<GameObject> images;



    /// <summary>
    /// An index outside the list, such as -1, hides every image.
    /// </summary>
    public void SetActiveHeader(int index)
    {
        for (int i = 0; i < images.Count; i++)
        {
            if (i == index)
            {
                images[i].SetActive(true);
            }
            else 
            {
                images[i].SetActive(false);
            }
        }

    }

   
}
