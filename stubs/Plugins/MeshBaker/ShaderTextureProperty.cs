// Stand-in for DigitalOpus MeshBaker: ShaderTextureProperty, named by TextureBlender in src/DigitalOpus.
namespace DigitalOpus.MB.Core
{
	/// <summary>A texture property of a shader; nothing in the game bakes meshes, so it holds nothing.</summary>
	public class ShaderTextureProperty
	{
	}
}
