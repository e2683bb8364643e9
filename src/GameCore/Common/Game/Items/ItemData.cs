/*
 * Serializable item description. name selects the class ItemFactory creates, resource is the
 * starting amount, and parameters is passed to that class's constructor.
 */
using System;

namespace GameCore.Common.Game.Items {
    [Serializable]
    public class ItemData {
        public string id;

        public string name;
        public int level;

        public string title;
        public string description;

        public float resource;

        public string parameters;
    }
}
