/*
 * Choices for how combined meshes handle lightmapping and their UV2 channel.
 */
namespace DigitalOpus.MB.Core
    {
        public enum MB2_LightmapOptions
        {
            preserve_current_lightmapping,
            ignore_UV2,
            copy_UV2_unchanged,
            generate_new_UV2_layout,
            copy_UV2_unchanged_to_separate_rects
        }
    }
