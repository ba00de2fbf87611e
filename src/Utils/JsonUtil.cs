/*
 * Thin wrappers over Newtonsoft.Json's JsonConvert: toObject reads JSON into a runtime type, and
 * toJson writes any value.
 */
using System;
using Newtonsoft.Json;

namespace VellaLix.Utils.Common
{
    public static class JsonUtil
    {
        public static Object toObject(String json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type);
        }

        public static String toJson(Object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
