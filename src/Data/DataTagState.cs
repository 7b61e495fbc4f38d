/*
 * Stores the text, the id reference and the font appearance of a data tag, and round-trips them
 * through XML. GetXml writes each property as a child element of a DataTagState root, with the WPF
 * brush, weight, style and family serialized to XAML strings by XamlWriter. LoadXml reads back the
 * same element names, so the two methods must keep matching names. Before any XAML is turned into
 * an object, ParseXaml checks the object types the markup declares. Clone copies the state into a
 * new instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;
using Common.Interfaces;

namespace Data
{
    [Serializable()]
    public class DataTagState : IRatXmlSerializable, ICloneable
    {
        public string TagText { get; set; }

        public string TagIdRef { get; set; }

        public Brush Foreground { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public object Clone()
        {
            // Clone calls Clone on TagText, TagIdRef and Foreground, so all three must be
            // non-null. FontFamily is shared by reference.
            return new DataTagState
            {
                TagText = (string)TagText.Clone(),
                TagIdRef = (string)TagIdRef.Clone(),
                Foreground = Foreground.Clone(),
                FontWeight = FontWeight,
                FontStyle = FontStyle,
                FontFamily = FontFamily,
                FontSize = FontSize
            };
        }

        public string GetXml()
        {
            var root = new XElement("DataTagState");
            var tagText = new XElement("TagText", TagText);
            var tagIdRef = new XElement("TagIdRef", TagIdRef);
            var foreground = new XElement("Foreground", XamlWriter.Save(Foreground));
            var fontWeight = new XElement("FontWeight", XamlWriter.Save(FontWeight));
            var fontStyle = new XElement("FontStyle", XamlWriter.Save(FontStyle));
            var fontFamily = new XElement("FontFamily", XamlWriter.Save(FontFamily));
            // FontSize is written with the invariant culture. LoadXml also accepts the current
            // culture's format.
            var fontSize = new XElement("FontSize", FontSize.ToString(CultureInfo.InvariantCulture));

            root.Add(tagText);
            root.Add(tagIdRef);
            root.Add(foreground);
            root.Add(fontWeight);
            root.Add(fontStyle);
            root.Add(fontFamily);
            root.Add(fontSize);

            return root.ToString();
        }

        public void LoadXml(string xml)
        {
            // Every element is read with Element(...).Value, so a missing element throws instead
            // of leaving a default value.
            var root = XElement.Parse(xml);

            TagText = root.Element("TagText").Value;
            TagIdRef = root.Element("TagIdRef").Value;
            Foreground = ParseXaml<Brush>(root.Element("Foreground").Value);
            FontWeight = ParseXaml<FontWeight>(root.Element("FontWeight").Value);
            FontStyle = ParseXaml<FontStyle>(root.Element("FontStyle").Value);
            FontFamily = ParseXaml<FontFamily>(root.Element("FontFamily").Value);
            var fontSizeText = root.Element("FontSize").Value;
            double fontSizeValue;
            // Invariant parsing is tried first and current-culture parsing second. For example,
            // "12.5" parses to 12.5 at once. "12,5" fails the invariant parse, because
            // NumberStyles.Float allows no group separators, and under a comma-decimal culture it
            // then parses to 12.5.
            FontSize = double.TryParse(fontSizeText, NumberStyles.Float, CultureInfo.InvariantCulture, out fontSizeValue)
                ? fontSizeValue
                : double.Parse(fontSizeText);
        }

        /// <summary>
        /// First walks every StartObject node in the markup and throws XamlParseException when a
        /// type cannot be resolved or is neither assignable to T, a Freezable nor a value type.
        /// Only after the whole scan does XamlReader.Parse build the object, and the cast to T
        /// throws if the root is of another type.
        /// </summary>
        private static T ParseXaml<T>(string xaml)
        {
            // The WPF schema context lets the reader resolve WPF types such as SolidColorBrush and
            // FontFamily.
            using (var reader = new System.Xaml.XamlXmlReader(new StringReader(xaml), XamlReader.GetWpfSchemaContext()))
            {
                while (reader.Read())
                {
                    if (reader.NodeType != System.Xaml.XamlNodeType.StartObject)
                    {
                        continue;
                    }

                    var type = reader.Type?.UnderlyingType;
                    if (type == null
                        || !(typeof(T).IsAssignableFrom(type) || typeof(Freezable).IsAssignableFrom(type) || type.IsValueType))
                    {
                        throw new XamlParseException("Unexpected type in " + typeof(T).Name + " markup: " + (type?.FullName ?? reader.Type?.Name));
                    }
                }
            }

            return (T)XamlReader.Parse(xaml);
        }
    }
}
