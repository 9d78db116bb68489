/*
 * A component that carries one inspector-set name tag string on its object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage {
    public class AdvStandModeTaggedCharacterName : MonoBehaviour
    {
        public string nameTag;
    }
}
