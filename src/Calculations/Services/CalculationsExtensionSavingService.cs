/*
 * Writes the extension calculation hierarchy held in the repository as an XML document and stores
 * it as an entry in the archive file at the given path. SaveCalculationsExtension builds the root
 * and one element per section. AddCalculationElements then writes calculations recursively, so
 * nested children become nested elements. The finished document goes to the zip helper under the
 * same entry name the loading service reads. Only sections and calculations are written; the
 * hierarchy's own label, severity and expanded flag are not.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Calculations.Constants;
using Calculations.Contracts.Models;
using Calculations.Contracts.Services;
using Calculations.Repositories;
using Common.Extensions;
using EnsureThat;
using Services.Helpers;
using Ionic.Zip;

namespace Calculations.Services
{
	internal sealed class CalculationsExtensionSavingService : ICalculationsExtensionSavingService
	{
		private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

		public CalculationsExtensionSavingService(IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
		{
			Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

			_extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
		}

		public void SaveCalculationsExtension(string tempArchiveFilePath)
		{
			var calculationHierarchyDocument = new XDocument();
			var hierarchyElement = new XElement(CalculationExtensionConstants.HierarchyElementName);

			calculationHierarchyDocument.Add(hierarchyElement);

			// Sections are written in the repository's order. The XAttribute constructor throws
			// ArgumentNullException if Id or Label is null.
			foreach (CalculationSection section in _extensionCalculationHierarchyRepository.CalculationHierarchy.CalculationSections)
			{
				var sectionElement = new XElement(CalculationExtensionConstants.SectionElementName,
					new XAttribute("Id", section.Id),
					new XAttribute("Label", section.Label));

				AddCalculationElements(sectionElement, section.Calculations);

				hierarchyElement.Add(sectionElement);
			}

			SaveCalculationHierarchyIntoZip(tempArchiveFilePath, calculationHierarchyDocument);
		}

		/// <summary>
		/// Each node gets weight, value, label and source id attributes, and its children become
		/// child elements of that node's element, matching the recursion in the loader.
		/// </summary>
		private static void AddCalculationElements(XElement parentElement, IEnumerable<CalculationNode> calculations)
		{
			foreach (CalculationNode calculation in calculations)
			{
				var calculationElement = new XElement(CalculationExtensionConstants.CalculationElementName,
					CreateCalculationWeightAttr(calculation),
					new XAttribute(CalculationExtensionConstants.CalculationValueAttrName, calculation.Value),
					new XAttribute(CalculationExtensionConstants.CalculationLabelAttrName, calculation.Label),
					new XAttribute(CalculationExtensionConstants.CalculationSourceIdAttrName, calculation.SourceId));

				// The core section code attribute is added only when the option has a value, so an
				// absent code leaves no attribute at all.
				if (calculation.CoreSectionCode.Match(out string coreSectionCode))
				{
					calculationElement.SetAttributeValue(CalculationExtensionConstants.CalculationCoreSectionCode, coreSectionCode);
				}

				parentElement.Add(calculationElement);

				if (calculation.Children.Any())
				{
					AddCalculationElements(calculationElement, calculation.Children);
				}
			}
		}

		/// <summary>
		/// InvariantCulture fixes the decimal separator to a dot whatever the machine's locale, so
		/// a weight of 2.5 is written as 2.5, never 2,5.
		/// </summary>
		private static XAttribute CreateCalculationWeightAttr(CalculationNode calculation)
		{
			return new XAttribute(
				CalculationExtensionConstants.CalculationWeightAttrName,
				calculation.Weight.ToString(CultureInfo.InvariantCulture));
		}

		private static void SaveCalculationHierarchyIntoZip(string filePath, XDocument calculationHierarchyDocument)
		{
			// The document's Save method is passed as a delegate, and the helper calls it to write
			// the XML into the named entry.
			ZipPasswordFileHelper.SaveEntryToZip(filePath, "calculationNodesExtension", calculationHierarchyDocument.Save);
		}
	}
}
