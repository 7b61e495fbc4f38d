/*
 * Contract that decides whether a document's numeric values should be cleared, and clears them.
 */
using Data;

namespace DocumentManagement.SaveFile.Services
{

	internal interface INumericValuesService
	{

		bool ShouldClearNumericValues(IRatDocument document);
		void ClearNumericValues(IRatDocument document);

	}

}
