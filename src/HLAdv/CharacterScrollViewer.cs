using System.Collections.Generic;
using UnityEngine;

namespace HLAdv
{
    /// <summary>
    /// Shows one of its contents by object name.
    /// </summary>
    public class CharacterScrollViewer : MonoBehaviour
    {
        public List<GameObject> contents;

        public void SetContent(string id)
        {
            foreach (GameObject content in contents)
            {
                content.SetActive(content.name == id);
            }
        }
    }
}
