/*
 * Holds a fixed table of CSS property defaults for each HTML element and answers one question:
 * does a given element's property already hold its default value? The table maps an element name
 * to a map of property name to boxed value. IsDefaultValue looks up both keys and compares the
 * stored value with the caller's value using object.Equals. The table is built once during static
 * initialization and nothing here changes it afterwards, so every call reads the same data.
 */
using System.Collections.Generic;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Helpers
{
    /// <summary>
    /// Every lookup is exact. Element and property names are matched case-sensitively by the
    /// dictionaries' default string comparer, so "P" or "Margin-Left" find nothing and yield false.
    /// Shorthand and per-side properties are separate keys, so listing "margin" says nothing about
    /// "margin-left".
    /// </summary>
    internal static class HtmlDefaultValues
    {
        /// <summary>
        /// This constant is boxed as a float wherever it is used, so a zero entry only equals a
        /// float zero passed by the caller. For example, IsDefaultValue("p", "padding", 0f) is
        /// true, but the same call with 0.0 (a double) or 0 (an int) is false, because Equals on a
        /// boxed float rejects any other boxed type. Entries written as literals keep their own
        /// types: "font-size", "line-height" and several heading margins are doubles, and the td
        /// paddings are ints.
        /// </summary>
        private const float ZeroValue = 0.0f;

        /// <summary>
        /// The table maps element name to property name to default value. Values are stored as
        /// object, so each entry's exact runtime type (float, double, int, string, enum or Color)
        /// is part of the default, and the caller's value must have the same type to match. The
        /// collection initializer calls Add for every pair, so a duplicate element or a duplicate
        /// property within one element throws during type initialization and makes the whole class
        /// unusable. A property missing from an element's map is never treated as default; for
        /// example, ul and ol have no margin-left or padding-left entries, so those always give
        /// false for lists.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, object>> DefaultValuesByPropertyByElementName = new Dictionary<string, Dictionary<string, object>>()
        {
            // Global tags ----------------------------------------------------
            {
                "body",
                new Dictionary<string, object>()
                    {
                        {"margin", ZeroValue},
                        {"padding",ZeroValue},
                        {"direction","ltr"},
                        {"font-family","Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },

            // Block tags -----------------------------------------------------
            {
                "p",
                new Dictionary<string, object>()
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"font-family", "Times New Roman"},
                        {"text-align",DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },
            {
                "span",
                new Dictionary<string, object>()
                    {
                        {"font-style", "normal"},
                        {"font-size", 16D},
                        {"margin", ZeroValue},
                        {"margin-top", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-bottom", ZeroValue},
                        {"margin-left", ZeroValue},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"direction", "ltr"},
                        {"color", System.Drawing.Color.Black},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },

            // Table element ---------------------------------------------------
            {
                "table",
                new Dictionary<string, object>
                    {
                        {"table-layout", "auto"},
                        {"border-collapse", "separate"},
                        {"border-style", "none"},
                        {"margin", ZeroValue},
                        {"margin-top", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-bottom", ZeroValue},
                        {"margin-left", ZeroValue},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"direction", "ltr"},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },
            {
                "td",
                new Dictionary<string, object>()
                    {
                        {"margin", ZeroValue},
                        {"margin-top", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-bottom", ZeroValue},
                        {"margin-left", ZeroValue},
                        {"padding", 1},
                        {"padding-top", 1},
                        {"padding-right", 1},
                        {"padding-bottom", 1},
                        {"padding-left", 1},
                        {"direction", "ltr"},
                        {"vertical-align", DevExpress.XtraRichEdit.Model.VerticalAlignment.Center},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },

            // Lists elements --------------------------------------------------
            {
                "ul",
                new Dictionary<string, object>
                    {
                        {"margin-right", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"direction", "ltr"},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },
            {
                "ol",
                new Dictionary<string, object>
                    {
                        {"margin-top", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-bottom", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"direction", "ltr"},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },
            {
                "li",
                new Dictionary<string, object>
                    {
                        {"margin", ZeroValue},
                        {"margin-top", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-bottom", ZeroValue},
                        {"margin-left", ZeroValue},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"direction", "ltr"},
                        {"font-family", "Times New Roman"},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left}
                    }
            },

            // Header elements -------------------------------------------------
            {
                "h1",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", ZeroValue},
                        {"margin-bottom", 21D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 32D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            },
            {
                "h2",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", 19D},
                        {"margin-bottom", 19D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 24D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            },
            {
                "h3",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", 18D},
                        {"margin-bottom", 18D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 19D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            },
            {
                "h4",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", 21D},
                        {"margin-bottom", 21D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 16D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            },
            {
                "h5",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", 22D},
                        {"margin-bottom", 22D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 13D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            },
            {
                "h6",
                new Dictionary<string, object>
                    {
                        {"margin-left", ZeroValue},
                        {"margin-right", ZeroValue},
                        {"margin-top", 24D},
                        {"margin-bottom", 24D},
                        {"padding", ZeroValue},
                        {"padding-top", ZeroValue},
                        {"padding-right", ZeroValue},
                        {"padding-bottom", ZeroValue},
                        {"padding-left", ZeroValue},
                        {"text-indent", ZeroValue},
                        {"direction", "ltr"},
                        {"line-height", 1.18D},
                        {"text-align", DevExpress.XtraRichEdit.Model.ParagraphAlignment.Left},
                        {"font-size", 11D},
                        {"font-family", "Times New Roman"},
                        {"font-weight", "bold"},
                        {"color", System.Drawing.Color.Black}
                    }
            }
        };

        /// <summary>
        /// Returns true only when the element is in the table, the property is listed for it, and
        /// the stored default equals the given value. For example, ("td", "padding", 1) finds the
        /// td map and the padding entry boxed as int 1, and 1.Equals(1) is true. ("td", "padding",
        /// 0f) finds the same entry, but a float never equals an int, so it returns false. ("div",
        /// "margin", 0f) fails at the first lookup because div has no map.
        /// </summary>
        public static bool IsDefaultValue(string elementName, string propertyKey, object propertyValue)
        {
            // A null name would make TryGetValue throw, an empty name is not a key in the table,
            // and a null value has nothing to match. All three cases return false before any
            // lookup.
            if (string.IsNullOrEmpty(elementName) || string.IsNullOrEmpty(propertyKey) || propertyValue == null)
                return false;

            // Receives the element's property map; it is read only after the first TryGetValue has
            // succeeded.
            Dictionary<string, object> defaultValuesByProperty;
            // Receives the stored default. Every table entry is non-null, so calling Equals on it
            // below cannot hit a null reference.
            object defaultValue;

            // The && chain runs left to right and stops at the first false, so each lookup runs
            // only if the previous one succeeded. The final step compares with object.Equals.
            // Strings compare ordinally and case-sensitively, so "LTR" does not match "ltr". An
            // enum must be the same enum type and member; an int with the same number does not
            // match. System.Drawing.Color equality also checks whether the color is a named one,
            // so a color built from black's ARGB components does not equal Color.Black.
            return DefaultValuesByPropertyByElementName.TryGetValue(elementName, out defaultValuesByProperty) &&
                   defaultValuesByProperty.TryGetValue(propertyKey, out defaultValue) &&
                   defaultValue.Equals(propertyValue);
        }
    }
}
