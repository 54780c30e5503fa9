/*
 * Read walks the array token by token. It expects each element to be an object whose single
 * property name is a registered tag, and it lets the serializer read that property's value as the
 * tag's type. Write looks up each item's exact runtime type, so an item whose type derives from a
 * registered one is not matched and throws. Both lookups use FirstOrDefault, so with a repeated
 * tag or type the first registered pair wins, and a miss shows as the default tuple's null Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Sheet.Core.Data
{
    /// <summary>
    /// Writes a list of elements of several derived types as an array of one-property objects,
    /// {"tag": element}, the tag being the name its type was registered under, and reads each
    /// element back as that type.
    /// </summary>
    public class HeterogenousListConverter<TItem, TList> : JsonConverter<TList>
        where TList : IList<TItem>, new()
    {
        private readonly (string Tag, Type Type)[] types;

        public HeterogenousListConverter(params (string Tag, Type Type)[] types)
        {
            this.types = types;
        }

        public override TList Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType != JsonTokenType.StartArray)
                throw new JsonException("Ожидается массив элементов");

            var list = new TList();
            while (reader.Read() && reader.TokenType != JsonTokenType.EndArray)
            {
                if (reader.TokenType != JsonTokenType.StartObject || !reader.Read() || reader.TokenType != JsonTokenType.PropertyName)
                    throw new JsonException("Ожидается элемент с типом");

                string tag = reader.GetString();
                var entry = types.FirstOrDefault(t => t.Tag == tag);
                if (entry.Type == null)
                    throw new JsonException("Неизвестный тип элемента: " + tag);

                // This Read steps onto the value's first token for Deserialize, which leaves the
                // reader on the value's last token. The Read after it moves onto the object's
                // closing brace, so the loop's next Read reaches the following element or the
                // array end.
                reader.Read();
                list.Add((TItem)JsonSerializer.Deserialize(ref reader, entry.Type, options));
                reader.Read();
            }
            return list;
        }

        public override void Write(Utf8JsonWriter writer, TList value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (var item in value)
            {
                var entry = types.FirstOrDefault(t => t.Type == item.GetType());
                if (entry.Type == null)
                    throw new JsonException("Тип элемента не зарегистрирован: " + item.GetType().Name);

                writer.WriteStartObject();
                writer.WritePropertyName(entry.Tag);
                JsonSerializer.Serialize(writer, item, entry.Type, options);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
    }
}
