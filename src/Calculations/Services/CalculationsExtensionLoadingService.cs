/*
 * Reads the extension calculation hierarchy from an XML entry in an already opened zip archive and
 * installs it in the extension repository. LoadCalculationsExtension opens the entry and checks
 * the root element name. It then passes the root through a chain of parsers: sections first, then
 * calculations, then nested calculations recursively. Severity and label are read from the core
 * hierarchy repository rather than from the XML, so the core repository has to hold its hierarchy
 * before this runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Calculations.Constants;
using Calculations.Contracts;
using Calculations.Contracts.Models;
using Calculations.Contracts.Services;
using Common.Extensions;
using EnsureThat;
using Services.Helpers;
using Ionic.Zip;

namespace Calculations.Services
{
	internal sealed class CalculationsExtensionLoadingService : ICalculationsExtensionLoadingService
	{
		private readonly ICoreCalculationsHierarchyRepository _coreCalculationsHierarchyRepository;
		private readonly IExtensionCalculationHierarchyRepository _extensionCalculationHierarchyRepository;

		public CalculationsExtensionLoadingService(ICoreCalculationsHierarchyRepository coreCalculationsHierarchyRepository,
			IExtensionCalculationHierarchyRepository extensionCalculationHierarchyRepository)
		{
			Ensure.That(coreCalculationsHierarchyRepository, nameof(coreCalculationsHierarchyRepository)).IsNotNull();
			Ensure.That(extensionCalculationHierarchyRepository, nameof(extensionCalculationHierarchyRepository)).IsNotNull();

			_coreCalculationsHierarchyRepository = coreCalculationsHierarchyRepository;
			_extensionCalculationHierarchyRepository = extensionCalculationHierarchyRepository;
		}

		public void LoadCalculationsExtension(ZipFile zipFile)
		{
			using (Stream calculationSeveritiesStream = ZipPasswordFileHelper.OpenEntryFromZip(zipFile, "calculationNodesExtension"))
			{
				// DtdProcessing.Prohibit makes the reader throw an XmlException when the entry
				// contains a DTD, instead of processing it.
				using (var reader = new XmlTextReader(calculationSeveritiesStream) { DtdProcessing = DtdProcessing.Prohibit })
				{
					XElement calculationHierarchyElement = XDocument.Load(reader).GetRoot();

					// An unexpected root name ends the load without an exception, so the extension
					// repository keeps whatever state it had before.
					if (calculationHierarchyElement.Name.LocalName != CalculationExtensionConstants.HierarchyElementName)
					{
						return;
					}

					IEnumerable<CalculationSection> sections = ParseSections(calculationHierarchyElement);
					// The hierarchy is always created expanded, and its severity and label mirror
					// the core hierarchy, because the XML written by the saving service carries
					// neither.
					var calculationHierarchy = new CalculationHierarchy(_coreCalculationsHierarchyRepository.CalculationHierarchy.Severity, sections)
					{
						Label = _coreCalculationsHierarchyRepository.CalculationHierarchy.Label,
						IsExpanded = true
					};

					_extensionCalculationHierarchyRepository.Initialize(calculationHierarchy);
				}
			}
		}

		/// <summary>
		/// Select is deferred, so sections are parsed when the returned sequence is enumerated, not
		/// when this method returns.
		/// </summary>
		private IEnumerable<CalculationSection> ParseSections(XElement calculationHierarchyElement)
		{
			return calculationHierarchyElement.Elements(CalculationExtensionConstants.SectionElementName)
				.Select(ParseSection);
		}

		private CalculationSection ParseSection(XElement sectionElement)
		{
			// The section Id is handed down to every calculation, nested ones included, so each
			// node records the section it belongs to.
			string sectionId = sectionElement.ParseStringType("Id");

			return new CalculationSection(sectionId, ParseCalculations(sectionElement, sectionId))
			{
				Label = sectionElement.ParseStringType("Label")
			};
		}

		/// <summary>
		/// Only direct child elements with the calculation name are taken here; deeper levels come
		/// from ParseCalculation calling back into this method.
		/// </summary>
		private IEnumerable<CalculationNode> ParseCalculations(XElement calculationsContainerElement, string sectionId)
		{
			return calculationsContainerElement.Elements(CalculationExtensionConstants.CalculationElementName)
				.Select(ce => ParseCalculation(ce, sectionId));
		}

		/// <summary>
		/// The recursion mirrors the XML nesting, so a calculation element inside another becomes
		/// that node's child. The core section code is read with the OrDefault parser and wrapped
		/// as an option, so a node's CoreSectionCode may be empty.
		/// </summary>
		private CalculationNode ParseCalculation(XElement calculationElement, string sectionId)
		{
			return new CalculationNode(
						sectionId,
						calculationElement.ParseDecimalType(CalculationExtensionConstants.CalculationWeightAttrName),
						calculationElement.ParseStringType(CalculationExtensionConstants.CalculationValueAttrName),
						calculationElement.ParseStringType(CalculationExtensionConstants.CalculationLabelAttrName),
						calculationElement.ParseStringType(CalculationExtensionConstants.CalculationSourceIdAttrName),
						ParseCalculations(calculationElement, sectionId))
			{
				CoreSectionCode = calculationElement.ParseStringTypeOrDefault(CalculationExtensionConstants.CalculationCoreSectionCode).AsStringOption()
			};
		}
	}
}
