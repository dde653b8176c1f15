/*
 * Wraps Json.NET so that every serialize and deserialize call here uses one shared settings object
 * with snake_case property names.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DRARINIX.ImapProvisioning.Models
{
    public static class JsonConvertHelper
    {
        /// <summary>
        /// Maps PascalCase members to snake_case keys in both directions, e.g. ImapPassword to
        /// imap_password and CombiTelNo to combi_tel_no.
        /// </summary>
        static JsonSerializerSettings SerializerSettings { get; } = new JsonSerializerSettings()
        {
            ContractResolver = new DefaultContractResolver()
            {
                NamingStrategy = new SnakeCaseNamingStrategy()
            }
        };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, SerializerSettings);
        }

        public static object Deserialize(string data, Type type)
        {
            return JsonConvert.DeserializeObject(data, type, SerializerSettings);
        }

        public static T Deserialize<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data, SerializerSettings);
        }
    }
}
