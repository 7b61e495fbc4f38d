/*
 * Maps one automatic include element for the .NET XML serializer. The attributes carry its id,
 * type, target element name, tuple reference and order, condition, table codes and raw flag, and
 * the element text becomes Value.
 */
using System.Xml.Serialization;
using Data;
using TaxonomyParser.TaxonomyConfiguration.Enums;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// A value the document includes automatically; the value is the element's text.
	/// </summary>
	public sealed class AutomaticInclude
	{
		[XmlAttribute]
		public string UniqueID { get; set; }

		[XmlAttribute]
		public AutomaticIncludeType Type { get; set; }

		[XmlAttribute]
		public string ElementName { get; set; }

		[XmlText]
		public string Value { get; set; }

		[XmlAttribute]
		public string TupleRef { get; set; }

		[XmlAttribute]
		public double TupleOrder { get; set; }

		[XmlAttribute]
		public AutomaticIncludeConditionType ConditionType { get; set; }

		[XmlAttribute]
		public string ConditionValue { get; set; }

		[XmlAttribute]
		public string TableCodes { get; set; }

		[XmlAttribute]
		public bool RawValue { get; set; }

		/// <summary>
		/// Turns a null Value into an empty string, so callers never receive null from this method.
		/// </summary>
		public string GetValue()
		{
			return Value ?? string.Empty;
		}
	}
}
