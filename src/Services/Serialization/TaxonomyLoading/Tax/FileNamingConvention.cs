using System.Collections.Generic;
using System.Xml.Serialization;

namespace Services.Serialization.TaxonomyLoading.Tax
{
	/// <summary>
	/// File names of the exported files and the parameters their patterns use.
	/// </summary>
	public sealed class FileNamingConvention
	{
		[XmlElement("FileName")]
		public List<FileName> FileNames { get; set; } = new List<FileName>();

		[XmlElement("AutomaticParameter", typeof(AutomaticParameter))]
		[XmlElement("ManualParameter", typeof(ManualParameter))]
		public List<ParameterBase> Parameters { get; set; } = new List<ParameterBase>();
	}

	public sealed class FileName
	{
		[XmlAttribute]
		public string Type { get; set; }

		[XmlAttribute]
		public string Pattern { get; set; }
	}

	public abstract class ParameterBase
	{
		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string OutputType { get; set; }

		[XmlAttribute]
		public string Format { get; set; }
	}

	/// <summary>
	/// A parameter whose value the program fills in itself.
	/// </summary>
	public sealed class AutomaticParameter : ParameterBase
	{
	}

	/// <summary>
	/// A parameter the user enters, checked against Pattern.
	/// </summary>
	public sealed class ManualParameter : ParameterBase
	{
		[XmlAttribute]
		public string Label { get; set; }

		[XmlAttribute]
		public string Pattern { get; set; }

		[XmlAttribute]
		public string ErrorMessage { get; set; }
	}
}
