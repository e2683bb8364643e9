/*
 * Selects which of three texture packing algorithms to use.
 */
namespace DigitalOpus.MB.Core
{
    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures,
        MeshBakerTexturePacker,
        MeshBakerTexturePacker_Fast
    }
}
