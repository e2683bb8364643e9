/*
 * Builds an item by reflection from the class named by data.name in the Items namespace, passing
 * data and data.parameters.
 */
using GameCore.Tools;

namespace GameCore.Common.Game.Items {
    public static class ItemFactory {
        public static BaseItem CreateItem(ItemData data) {
            return ReflectionUtil.Instantiate<BaseItem>("GameCore.Common.Game.Items." + data.name, data, data.parameters);
        }
    }
}
