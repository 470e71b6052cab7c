// Stand-in for Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate.IntermediateSerializer (XNA/MonoGame content pipeline): the same XML for plain classes of public fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate
{
    /// <summary>
    /// &lt;XnaContent&gt;&lt;Asset Type="Namespace:Class"&gt; holds one element per public field in
    /// declaration order ([ContentSerializerIgnore] fields skipped). Strings, numbers, bools and enum
    /// names are text, a Vector3 is "x y z"; lists and arrays of numbers or bools are their values
    /// separated by spaces, other lists one &lt;Item&gt; per entry. A null is Null="true", or no
    /// element at all for a [ContentSerializer(Optional = true)] field, which may then be absent.
    /// </summary>
    public static class IntermediateSerializer
    {
        /// <summary>
        /// referenceRelocationPath is ignored here; XNA's serializer uses it to write external
        /// references as paths relative to the output.
        /// </summary>
        public static void Serialize(XmlWriter output, object value, string referenceRelocationPath)
        {
            Type type = value.GetType();
            output.WriteStartElement("XnaContent");
            output.WriteAttributeString("xmlns", type.Namespace, null, type.Namespace);
            output.WriteStartElement("Asset");
            output.WriteAttributeString("Type", type.Namespace + ":" + type.Name);
            WriteContent(output, value, type);
            output.WriteEndElement();
            output.WriteEndElement();
        }

        public static T Deserialize<T>(XmlReader input, string referenceRelocationPath)
        {
            input.MoveToContent();
            input.ReadStartElement("XnaContent");
            input.MoveToContent();
            return (T)ReadElement(input, typeof(T));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Only public instance fields are taken here; XNA's serializer also writes public
            // read/write properties and non-public members marked [ContentSerializer].
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsDefined(typeof(ContentSerializerIgnoreAttribute), false))
                {
                    yield return field;
                }
            }
        }

        static bool Optional(FieldInfo field)
        {
            ContentSerializerAttribute attribute = (ContentSerializerAttribute)Attribute.GetCustomAttribute(field, typeof(ContentSerializerAttribute));
            return attribute != null && attribute.Optional;
        }

        static bool IsText(Type type)
        {
            // Here Vector3 is the only struct given a text form; XNA also writes other math types,
            // such as Vector2, Matrix and Color, as text, which this stub would instead walk by
            // their public fields.
            return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(Vector3);
        }

        static Type ItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static void WriteContent(XmlWriter output, object value, Type type)
        {
            Type itemType = ItemType(type);
            if (IsText(type))
            {
                output.WriteString(ToText(value));
            }
            else if (itemType != null && itemType.IsPrimitive)
            {
                List<string> words = new List<string>();
                foreach (object item in (IEnumerable)value)
                {
                    words.Add(ToText(item));
                }
                if (words.Count > 0)
                {
                    output.WriteString(string.Join(" ", words.ToArray()));
                }
            }
            else if (itemType != null)
            {
                foreach (object item in (IEnumerable)value)
                {
                    WriteElement(output, "Item", item, itemType);
                }
            }
            else
            {
                foreach (FieldInfo field in Fields(type))
                {
                    object fieldValue = field.GetValue(value);
                    if (fieldValue != null || !Optional(field))
                    {
                        WriteElement(output, field.Name, fieldValue, field.FieldType);
                    }
                }
            }
        }

        static void WriteElement(XmlWriter output, string name, object value, Type type)
        {
            output.WriteStartElement(name);
            if (value == null)
            {
                output.WriteAttributeString("Null", "true");
            }
            else
            {
                WriteContent(output, value, type);
            }
            output.WriteEndElement();
        }

        static string ToText(object value)
        {
            if (value is float)
            {
                return FloatText((float)value);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is Vector3)
            {
                Vector3 v = (Vector3)value;
                return FloatText(v.X) + " " + FloatText(v.Y) + " " + FloatText(v.Z);
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// The fewest digits that read back as the same float, laid out as "G9" does (1E+09 from
        /// a billion on, 1E-05 below 0.0001).
        /// </summary>
        static string FloatText(float value)
        {
            string text = ((double)value).ToString("G9", CultureInfo.InvariantCulture);
            for (int digits = 1; digits < 9; digits++)
            {
                string shorter = ((double)value).ToString("G" + digits, CultureInfo.InvariantCulture);
                if (float.Parse(shorter, CultureInfo.InvariantCulture) == value)
                {
                    text = shorter;
                    break;
                }
            }
            return double.Parse(text, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture);
        }

        static object FromText(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(bool))
            {
                return XmlConvert.ToBoolean(text);
            }
            if (type == typeof(Vector3))
            {
                string[] xyz = text.Split(' ');
                return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the element the reader stands on as a value of the given type, and moves past it.
        /// </summary>
        static object ReadElement(XmlReader input, Type type)
        {
            if (input.GetAttribute("Null") == "true")
            {
                input.Skip();
                return null;
            }
            Type itemType = ItemType(type);
            if (IsText(type))
            {
                return FromText(input.ReadElementContentAsString(), type);
            }
            IList list = itemType != null ? (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType)) : null;
            object value = list ?? Activator.CreateInstance(type);
            if (itemType != null && itemType.IsPrimitive)
            {
                foreach (string word in input.ReadElementContentAsString().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    list.Add(FromText(word, itemType));
                }
            }
            else if (input.IsEmptyElement)
            {
                input.Read();
            }
            else
            {
                input.ReadStartElement();
                if (itemType != null)
                {
                    while (input.MoveToContent() == XmlNodeType.Element)
                    {
                        list.Add(ReadElement(input, itemType));
                    }
                }
                else
                {
                    foreach (FieldInfo field in Fields(type))
                    {
                        if (input.MoveToContent() == XmlNodeType.Element && input.LocalName == field.Name)
                        {
                            field.SetValue(value, ReadElement(input, field.FieldType));
                        }
                        else if (!Optional(field))
                        {
                            throw new XmlException("Element " + field.Name + " expected in " + type.Name + ".");
                        }
                    }
                    input.MoveToContent();
                }
                input.ReadEndElement();
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(itemType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return value;
        }
    }
}
