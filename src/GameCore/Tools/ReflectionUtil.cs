/*
 * Creates an object from a type name, passing data to its constructor. It then sets public fields
 * from a comma-separated list of name=value pairs parsed as floats, so "speed=1.5,range=3" sets
 * speed to 1.5. An unknown type name yields default.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Linq;

namespace GameCore.Tools
{
    public static class ReflectionUtil
    {
        public static T Instantiate<T>(string typeName, object data, string parameters)
        {
            Type type = Type.GetType(typeName);
            if (type == null)
            {
                return default(T);
            }
            T action = (T)Activator.CreateInstance(type, data);
            parameters.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .ToList()
                .ForEach(parameter =>
                {
                    var paramValue = parameter.Split('=');
                    // Pairs naming no public field are skipped, and values parse with the
                    // invariant culture, so the decimal separator is a dot.
                    var field = type.GetField(paramValue[0]);
                    if (field == null)
                    {
                        return;
                    }
                    field.SetValue(action, float.Parse(paramValue[1], CultureInfo.InvariantCulture));
                });
            return action;
        }
    }
}
