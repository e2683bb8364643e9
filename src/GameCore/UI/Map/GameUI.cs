/*
 * Holds a single global static flag, isInteracting, which starts false.
 */
using UnityEngine;
using Galvaro.Tools;

namespace GameCore.UI.Map
{
    public class GameUI
    {
        public static bool isInteracting = false;
    }
}
