/*
 * Four bake output targets, one of which bakes texture atlases only.
 */
namespace DigitalOpus.MB.Core
{
	public enum MB_OutputOptions
	{
		bakeIntoPrefab,
		bakeMeshsInPlace,
		bakeTextureAtlasesOnly,	
		bakeIntoSceneObject		
	}
}
