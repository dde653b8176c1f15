/*
 * Pulls a JSON object out of a response body and deserializes it through JsonConvertHelper, giving
 * default(T) when no object is found or Json.NET rejects it.
 */
using System;
using System.Text.RegularExpressions;
using DRARINIX.ImapProvisioning.Models;
using Newtonsoft.Json;

namespace DRARINIX.ImapProvisioning
{
    public static class WebResponseParser
    {
        /// <summary>
        /// Greedy and without Singleline, so it spans from the first brace to the last brace on a
        /// single line only.
        /// </summary>
        static readonly Regex JsonRegex = new Regex(@"{.*}");

        public static T Parse<T>(string data)
        {
            var json = ExtractJson(data);
            if (json != null)
            {
                try
                {
                    return JsonConvertHelper.Deserialize<T>(json);
                }
                catch (JsonException)
                {
                }
            }

            return default(T);
        }

        static string ExtractJson(string data)
        {
            var match = JsonRegex.Match(data);
            if (match.Success)
            {
                // Drops every backslash, e.g. {\"tel_no\":\"1\"} becomes {"tel_no":"1"}.
                return match.Value.Replace("\\", "");
            }

            return null;
        }
    }
}
