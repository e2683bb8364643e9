/*
 * Lazily creates one HighEnergyEffect prefab under each CharController and caches its particle
 * system in a static dictionary keyed by controller. Later calls reuse the cached instance,
 * activating its root object and turning particle emission on or off.
 */
using GameCore.Common.Game;
using GameCore.Tools;
using GameCore.UI.Prefab;
using System.Collections.Generic;
using UnityEngine;

public class HighEnergyEffect : MonoBehaviour
{
  public static Dictionary<CharController, ParticleSystem> dictOfEffects = new Dictionary<CharController, ParticleSystem>();

  public static void SetEffectState (CharController chControl, bool isActive)
  {
    // A null controller only logs an error; nothing is created.
    if (chControl == null)
    {
      Debug.LogError ("chControl == null");
    }
    else
    {
      if (!HighEnergyEffect.dictOfEffects.ContainsKey (chControl))
      {
        GameObject effectObject = PrefabObject.InstantiatePrefab ("HighEnergyEffect", chControl.transform);
        effectObject.transform.localPosition = Vector3.zero;
        effectObject.transform.localEulerAngles = Vector3.zero;
        effectObject.transform.localScale = Vector3.one;
        // The prefab must have the ParticleSystem on its first child, since that component is what
        // gets cached.
        HighEnergyEffect.dictOfEffects.Add (chControl, effectObject.transform.GetChild (0).GetComponent<ParticleSystem> ());
      }
      // The effect root is activated on every call, also when switching off, so only emission
      // stops.
      GameTools.SetObjActive (HighEnergyEffect.dictOfEffects[chControl].transform.parent.gameObject);
      HighEnergyEffect.dictOfEffects[chControl].enableEmission = isActive;
    }
  }
}
