/*
 * Extends the shared extension file writer with one call that writes a calculation section,
 * identified by its URI, from calculation nodes.
 */
#region Usings

using Calculations.Contracts.Models;
using System.Collections.Generic;

#endregion

namespace Services.Export.TaxonomyExtensionPackage
{
	internal interface ICalculationLinkbaseWriter : ITaxonomyExtensionFileWriterBase
	{
		void WriteCalculationSection(IReadOnlyCollection<CalculationNode> calculations, string sectionUri);
	}
}
