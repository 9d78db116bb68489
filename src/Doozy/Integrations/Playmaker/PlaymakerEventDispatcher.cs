/*
 * Declares an empty component that adds no fields or behaviour of its own.
 */
using Doozy.Runtime.Common.Utils;
using UnityEngine;

namespace Doozy.Integrations.Playmaker
{
    public class PlaymakerEventDispatcher : MonoBehaviour
    {
    }
}
