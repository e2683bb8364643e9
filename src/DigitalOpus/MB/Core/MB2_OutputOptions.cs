/*
 * Three choices of where baked output goes: scene object, in place, or prefab.
 */
namespace DigitalOpus.MB.Core
{
    public enum MB2_OutputOptions
    {
        bakeIntoSceneObject,
        bakeMeshAssetsInPlace,
        bakeIntoPrefab
	}
}
