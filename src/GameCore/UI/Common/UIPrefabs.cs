/*
 * Holds inspector-assigned references for status bars, pointer, popup and character state objects.
 */
using UnityEngine;

namespace GameCore.UI.Common
{
    public class UIPrefabs : MonoBehaviour, UIRootNode
    {
        public GameObject playerStatusbar;
        public GameObject generatorStatusbar;
        public GameObject pointer;
        public GameObject popup;
        public GameObject charState;
    }
}
