/*
 * Builds the document's author settings from one author settings element. It reads the element
 * into a tree, creates a new AuthorSettings holding the destination scale, then applies each
 * optional child element in turn. The source scale always gets a value and falls back to the
 * application's configured default when its element is missing. Every other child changes the
 * AuthorSettings default only when it is present. Boolean children go through Convert.ToBoolean,
 * so text that is not true or false in some letter case, including an empty element, throws
 * FormatException.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Common;
using Common.Extensions;
using Data;

namespace Services.Serialization.Readers
{
	internal sealed class AuthorSettingsReader
		: RatDocumentReaderBase
	{
		protected override void ReadImpl(XmlTextReader xmlReader, IRatDocument document)
		{
			var authorSettingsElement = ReadElement(xmlReader);

			// This replaces any earlier author settings object on the document, so every
			// assignment below lands on this new instance.
			document.AuthorSettings = new AuthorSettings
			{
				DefaultDestinationScale = GetDefaultDestinationScale(authorSettingsElement),
			};

			var defaultSourceScaleElement = authorSettingsElement.Element("DefaultSourceScale");
			// Example: with no DefaultSourceScale element,
			// CommonAppSettings.Current.DefaultSourceScale goes to Scale.GetScale in place of the
			// element text.
			document.AuthorSettings.DefaultSourceDataScale = defaultSourceScaleElement == null
					? Scale.GetScale(CommonAppSettings.Current.DefaultSourceScale)
					: Scale.GetScale(defaultSourceScaleElement.Value);

			var dateCustomFormatElement = authorSettingsElement.Element("DateCustomFormat");
			if (dateCustomFormatElement != null)
			{
				document.AuthorSettings.DateCustomFormat = dateCustomFormatElement.Value.AsStringOption();
			}

			var defaultCurrencyUnitElement = authorSettingsElement.Element("DefaultCurrencyUnit");
			if (defaultCurrencyUnitElement != null)
			{
				document.AuthorSettings.DefaultCurrencyUnit = defaultCurrencyUnitElement.Value;
			}

			var isXbrlOutputRequiredElement = authorSettingsElement.Element("IsXbrlOutputRequired");
			if (isXbrlOutputRequiredElement != null)
			{
				// Convert.ToBoolean accepts "true" or "False" but throws on "1" or "yes".
				document.AuthorSettings.IsXbrlOutputRequired = Convert.ToBoolean(isXbrlOutputRequiredElement.Value);
			}

			var defaultJurisciction = authorSettingsElement.Element("DefaultJurisdiction");
			if (defaultJurisciction != null)
			{
				document.AuthorSettings.DefaultJurisdiction = defaultJurisciction.Value.AsStringOption();
			}

			var defaultAuthority = authorSettingsElement.Element("DefaultAuthority");
			if (defaultAuthority != null)
			{
				document.AuthorSettings.DefaultAuthority = defaultAuthority.Value.AsStringOption();
			}

			var taxonomyExtension = authorSettingsElement.Element("TaxonomyExtensionUri");
			if (taxonomyExtension != null)
			{
				document.AuthorSettings.TaxonomyExtensionUri = taxonomyExtension.Value.AsStringOption();
			}

			var isStatementOfProfitAndLossDisclosedSeparatelyElement = authorSettingsElement.Element("IsStatementOfProfitAndLossDisclosedSeparately");
			if (isStatementOfProfitAndLossDisclosedSeparatelyElement != null)
			{
				document.AuthorSettings.IsStatementOfProfitAndLossDisclosedSeparately = Convert.ToBoolean(isStatementOfProfitAndLossDisclosedSeparatelyElement.Value);
			}

			var isOtherComprehensiveIncomeNetOfTaxElement = authorSettingsElement.Element("IsOtherComprehensiveIncomeNetOfTax");
			if (isOtherComprehensiveIncomeNetOfTaxElement != null)
			{
				document.AuthorSettings.IsOtherComprehensiveIncomeNetOfTax = Convert.ToBoolean(isOtherComprehensiveIncomeNetOfTaxElement.Value);
			}

			var isProfitOrLossFunctionElement = authorSettingsElement.Element("IsProfitOrLossFunction");
			if (isProfitOrLossFunctionElement != null)
			{
				document.AuthorSettings.IsProfitOrLossFunction = Convert.ToBoolean(isProfitOrLossFunctionElement.Value);
			}

			var isStatementOfCashFlowsDirectElement = authorSettingsElement.Element("IsStatementOfCashFlowsDirect");
			if (isStatementOfCashFlowsDirectElement != null)
			{
				document.AuthorSettings.IsStatementOfCashFlowsDirect = Convert.ToBoolean(isStatementOfCashFlowsDirectElement.Value);
			}

			var isStatementOfFinancialPositionCurrentNonCurrentElement = authorSettingsElement.Element("IsStatementOfFinancialPositionCurrentNonCurrent");
			if (isStatementOfFinancialPositionCurrentNonCurrentElement != null)
			{
				document.AuthorSettings.IsStatementOfFinancialPositionCurrentNonCurrent = Convert.ToBoolean(isStatementOfFinancialPositionCurrentNonCurrentElement.Value);
			}

			var shouldAutomateTemplateTotalsAndSubtotalsElement = authorSettingsElement.Element("ShouldAutomateTemplateTotalsAndSubtotals");
			if (shouldAutomateTemplateTotalsAndSubtotalsElement != null)
			{
				document.AuthorSettings.ShouldAutomateTemplateTotalsAndSubtotals = Convert.ToBoolean(shouldAutomateTemplateTotalsAndSubtotalsElement.Value);
			}
		}

		/// <summary>
		/// Returns null when DefaultScale is absent, which leaves DefaultDestinationScale unset. If
		/// a DefaultDestinationScaleId attribute is present, its text becomes the Guid of a
		/// VariableScaleReference and the element text becomes the second argument; new Guid throws
		/// FormatException on text that is not a GUID. Without the attribute, the element text goes
		/// to Scale.GetScale.
		/// </summary>
		private static IScale GetDefaultDestinationScale(XContainer authorSettingsElement)
		{
			var defaultScaleElement = authorSettingsElement.Element("DefaultScale");
			if (defaultScaleElement == null)
			{
				return null;
			}

			var defaultScaleReferenceAttribute = defaultScaleElement.Attribute("DefaultDestinationScaleId");
			if (defaultScaleReferenceAttribute != null)
			{
				return new VariableScaleReference(new Guid(defaultScaleReferenceAttribute.Value), defaultScaleElement.Value);
			}

			return Scale.GetScale(defaultScaleElement.Value);
		}
	}
}
