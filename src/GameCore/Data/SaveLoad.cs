/*
 * Reads and writes binary-serialized save files under Application.persistentDataPath, and reads
 * JSON config from Unity Resources. LoadData installs SaveDataBinder, which resolves each type
 * name found in the file. The binder admits only types from this assembly or a few core
 * namespaces, and anything else fails the whole load.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace GameCore.Data
{
    public static class SaveLoad
    {
        public static void SaveData(object data, string path)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create replaces any existing file of the same name.
            using (FileStream file = File.Create(Application.persistentDataPath + "/" + path))
            {
                bf.Serialize(file, data);
            }
        }

        public static object LoadData(string path)
        {
            // A missing file yields null, which CharactersStorage.Load turns into a new storage.
            if (File.Exists(Application.persistentDataPath + "/" + path) == false)
                return null;

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            using (FileStream file = File.Open(Application.persistentDataPath + "/" + path, FileMode.Open))
            {
                return bf.Deserialize(file);
            }
        }

        public static JSONNode LoadJSON(string path)
        {
            // The path is relative to a Resources folder and has no extension. A missing asset
            // logs an error and returns null.
            TextAsset configTextAsset = Resources.Load<TextAsset>(path);
            if (configTextAsset != null)
            {
                return JSON.Parse(configTextAsset.ToString());
            }
            Debug.LogError("Cannot load game data!");
            return null;
        }

        private sealed class SaveDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Builds an assembly-qualified name. When Type.GetType cannot find the type it
                // returns null, and that fails the same way as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in save data: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Checks run in order: arrays by element type, then delegates, then generic
                // arguments, all before the assembly test. So a delegate declared in this assembly
                // is still refused, and a generic type is refused when any argument is.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.IsGenericType && type.GetGenericArguments().Any(argument => !IsAllowed(argument))) return false;
                if (type.Assembly == typeof(SaveLoad).Assembly) return true;
                // Core-library types pass only from the System or System.Collections.Generic
                // namespace, such as Int32, String or Dictionary`2, and
                // DelegateSerializationHolder is excluded by name.
                return type.Assembly == typeof(object).Assembly
                       && (type.Namespace == "System" || type.Namespace == "System.Collections.Generic")
                       && type.Name != "DelegateSerializationHolder";
            }
        }
    }
}
