/*
 * Json.NET converter used only for writing. It emits int and decimal values as JSON strings
 * formatted with the invariant culture, e.g. 12.5m becomes "12.5" rather than the number 12.5.
 * CanRead is false, so the serializer never uses it for reading, and ReadJson throws if it is
 * called directly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;

namespace ObroTra.Services
{
    internal sealed class FormatNumbersAsTextConverter : JsonConverter
    {
        public override bool CanRead => false;

        public override bool CanWrite => true;

        public override bool CanConvert(Type type)
        {
            return type == typeof(int) || type == typeof(decimal);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Write the value as a string representation
            if (value.GetType() == typeof(int))
            {
                var val = (int)value;
                writer.WriteValue(val.ToString(CultureInfo.InvariantCulture));
            }
            // The checks compare exact runtime types, so a value matches at most one of them.
            if (value.GetType() == typeof(decimal))
            {
                var val = (decimal)value;
                writer.WriteValue(val.ToString(CultureInfo.InvariantCulture));
            }
        }

        public override object ReadJson(JsonReader reader, Type type, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
