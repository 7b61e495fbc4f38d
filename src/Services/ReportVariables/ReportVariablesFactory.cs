/*
 * Serialises report variables to one XML element and back, and creates new ones through injected
 * per-type factories. ToXml writes variableType, rootItemID, icon, value and displayName
 * attributes, storing null as an empty string, and FromXml reads the same attribute names.
 * Creation picks the first factory in the array whose ReportVariableType matches the request, with
 * or without a data argument.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Common.Helpers;
using Data;
using Data.Enums;
using EnsureThat;
using Services.Contracts.ReportVariables;
using Services.ReportVariables.Factories;

namespace Services.ReportVariables
{
	internal sealed class ReportVariablesFactory : IReportVariablesFactory
	{
		private readonly IReportVariableFactory[] _factories;
		private readonly IReportVariableFactoryWithParams[] _factoriesWithParams;

		public ReportVariablesFactory(IReportVariableFactory[] factories, IReportVariableFactoryWithParams[] factoriesWithParams)
		{
			Ensure.That(factories, nameof(factories)).IsNotNull();
			Ensure.That(factoriesWithParams, nameof(factoriesWithParams)).IsNotNull();

			_factories = factories;
			_factoriesWithParams = factoriesWithParams;
		}

		/// <summary>
		/// The report name and default variables come back as the matching shared default instance,
		/// and UserEntered or DataAdaptorConfigValue variables are rebuilt from their stored
		/// attributes. Any other type is looked up by type and rootItemID, so it gives null when
		/// missing.
		/// </summary>
		public IReportVariable FromXml(string xml, IEnumerable<IReportVariable> defaultReportVariables)
		{
			Ensure.That(defaultReportVariables, nameof(defaultReportVariables)).IsNotNull();

			if (string.IsNullOrWhiteSpace(xml))
			{
				// Blank XML yields a fresh user-entered variable rather than null.
				return CreateManualReportVariable();
			}

			using var reader = XmlReader.Create(new StringReader(xml));
			// Positions the reader on the root element, so GetAttribute reads that element's
			// attributes.
			reader.MoveToContent();

			var type = EnumHelper.ToEnum<ReportVariableType>(reader.GetAttribute("variableType"));
			var rootItemID = reader.GetAttribute("rootItemID");

			switch (type)
			{
				case ReportVariableType.ReportName:
				case ReportVariableType.DefaultReportEntityName:
				case ReportVariableType.DefaultReportEntityIdentifier:
				case ReportVariableType.DefaultReportCurrency:
				case ReportVariableType.DefaultReportScale:
					return defaultReportVariables.FirstOrDefault(rv => rv.VariableType == type);
				case ReportVariableType.UserEntered:
				case ReportVariableType.DataAdaptorConfigValue:
					// Because ToXml writes null strings as empty, a variable saved with a null
					// value comes back with an empty one.
					return new ReportVariable
					{
						RootItemID = rootItemID,
						Icon = reader.GetAttribute("icon"),
						Value = reader.GetAttribute("value"),
						DisplayName = reader.GetAttribute("displayName"),
						VariableType = type,
					};
				default:
					return defaultReportVariables.FirstOrDefault(rv => rv.VariableType == type && rv.RootItemID == rootItemID);
			}
		}

		public string ToXml(IReportVariable reportVariable)
		{
			Ensure.That(reportVariable, nameof(reportVariable)).IsNotNull();

			var nodeElement = new XElement("ReportVariable");
			nodeElement.Add(new XAttribute("variableType", reportVariable.VariableType.ToString()));
			// Both null and empty IDs are written as an empty attribute.
			nodeElement.Add(new XAttribute("rootItemID", !string.IsNullOrEmpty(reportVariable.RootItemID) ? reportVariable.RootItemID : string.Empty));
			nodeElement.Add(new XAttribute("icon", reportVariable.Icon ?? string.Empty));
			nodeElement.Add(new XAttribute("value", reportVariable.Value ?? string.Empty));
			nodeElement.Add(new XAttribute("displayName", reportVariable.DisplayName ?? string.Empty));

			return nodeElement.ToString();
		}

		public IReportVariable CreateManualReportVariable()
		{
			// First throws when no factory is registered for UserEntered; when several match, the
			// earliest in the array is used.
			return _factories.First(sf => sf.ReportVariableType == ReportVariableType.UserEntered).Create();
		}

		public IReportVariable CreateReportVariable(ReportVariableType type)
		{
			return _factories.First(sf => sf.ReportVariableType == type).Create();
		}

		public IReportVariable CreateReportVariable(object data, ReportVariableType type)
		{
			Ensure.That(data, nameof(data)).IsNotNull();

			// The same first-match rule applies to the factories that take data, and a missing
			// type throws.
			return _factoriesWithParams.First(sf => sf.ReportVariableType == type).Create(data);
		}
	}
}
