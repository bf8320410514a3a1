// A small stand-in for the SimpleJson2 library, which is not served: it hands on to Newtonsoft.Json.
using System;
using Newtonsoft.Json;

namespace SimpleJson2
{
    public static class SimpleJson2
    {
        public static string SerializeObject(object json) => JsonConvert.SerializeObject(json, Formatting.Indented);

        public static object DeserializeObject(string json, Type type) => JsonConvert.DeserializeObject(json, type);
    }
}
