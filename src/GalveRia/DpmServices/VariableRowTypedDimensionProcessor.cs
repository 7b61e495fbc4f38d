/*
 * Reads the typed dimension cells of one imported row and links the row to typed domain items. For
 * each typed dimension of the table it reads a name and a value: two cells when dimension names
 * are used, one otherwise. It then looks for an existing item with that display name or element
 * value, first among items created during this import and then in the current document. With no
 * match it validates and registers a new item; with a match it checks that the row's cells leave
 * the stored item unchanged. Results flow back through the ref flags, the row-to-items map, the
 * shared cache and the validation list, and columnIndex advances past every cell consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Data;
using Data.Interfaces;
using GalveRia.DpmServices.Models;
using GalveRia.Properties;
using Services.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Taxonomy;
using TaxonomyData;

namespace GalveRia.DpmServices
{
	internal sealed class VariableRowTypedDimensionProcessor : IVariableRowTypedDimensionProcessor
	{
		private readonly ICurrentDocumentService _currentDocumentService;
		private readonly ITypedDomainItemFactory _typedDomainItemFactory;
		private readonly ITaxonomyService _taxonomyService;
		private readonly ITypedDomainItemValidator _typedDomainItemValidator;
		private readonly IDocumentTaxonomyFinder _documentTaxonomyFinder;

		public VariableRowTypedDimensionProcessor(ICurrentDocumentService currentDocumentService, ITypedDomainItemFactory typedDomainItemFactory, ITaxonomyService taxonomyService, ITypedDomainItemValidator typedDomainItemValidator, IDocumentTaxonomyFinder documentTaxonomyFinder)
		{
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(typedDomainItemFactory, "typedDomainItemFactory").IsNotNull();
			Ensure.That(taxonomyService, "taxonomyService").IsNotNull();
			Ensure.That(typedDomainItemValidator, "typedDomainItemValidator").IsNotNull();
			Ensure.That(documentTaxonomyFinder, "documentTaxonomyFinder").IsNotNull();
			_currentDocumentService = currentDocumentService;
			_typedDomainItemFactory = typedDomainItemFactory;
			_taxonomyService = taxonomyService;
			_typedDomainItemValidator = typedDomainItemValidator;
			_documentTaxonomyFinder = documentTaxonomyFinder;
		}

		public void ProcessTypedDimensions(IVariableRowContext context, ref int columnIndex, ITableEditor targetTable, ITableEditor table, int headerCount, List<bool> cellNotNullFound, InMemoryTypedDomainItemsRepository newTypedDomainItems, Models.TypedDomainItemCache domainMemberByDimensionNames, Dictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems, string rowUniqueId, List<TablesImportRowValidationData> validationData, ref bool processValuesBeyondCst, ref bool cancelImport, ref bool areDimensionsValid, ref string domainCombination)
		{
			// With dimension names on, a header count of 0 or 1 skips the row's dimensions and
			// leaves columnIndex untouched.
			if (context.ShouldUseDimensionNames && headerCount <= 1)
				return;
			var taxonomy = GetTaxonomy();
			foreach (var dimensionMemberId in table.TypedDimensionHeaderIds)
			{
				string dimensionHeaderName;
				string dimensionHeaderValue;

				// With names, the name cell is at columnIndex and the value is one column right.
				// columnIndex moves to the value cell, which SetImportValues later reads. Without
				// names, one cell serves as both.
				if (context.ShouldUseDimensionNames)
				{
					dimensionHeaderName = context.TryGetCellValue(columnIndex);
					dimensionHeaderValue = context.TryGetCellValue(++columnIndex);
				}
				else
				{
					dimensionHeaderName = dimensionHeaderValue = context.TryGetCellValue(columnIndex);
				}

				// process only values or values with value listed names beyond first Cst column
				processValuesBeyondCst = !string.IsNullOrEmpty(dimensionHeaderName);
				// A missing name or value cancels the import, marks the dimensions invalid and
				// records false. Later empty dimensions also record false, while the next
				// non-empty one records true and then stops at the cancelImport check.
				if (!processValuesBeyondCst || string.IsNullOrEmpty(dimensionHeaderValue))
				{
					cancelImport = true;
					areDimensionsValid = false;
					cellNotNullFound.Add(false);
					continue;
				}

				cellNotNullFound.Add(true);
				// unspecified Cst
				if (cancelImport)
					return;
				var dimension = taxonomy.TypedDimensions.FirstOrDefault(dim => dim.Name == dimensionMemberId);
				// Items are looked up within the dimension's first domain only.
				var dimensionFirstDomainName = dimension.Domains[0].Name;
				var existingItemWithSameDisplayName = GetExistingTdiByDisplayName(newTypedDomainItems, taxonomy.UniqueId, dimension.Name, dimensionFirstDomainName, dimensionHeaderName);

				var existingItemWithSameValue = GetExistingTdiByElementValue(newTypedDomainItems, taxonomy.UniqueId, dimension.Name, dimensionFirstDomainName, dimensionHeaderValue);

				var domainItemString = string.Empty;
				// A new item is created only when neither the name nor the value matches an
				// existing item.
				if (existingItemWithSameValue == null && existingItemWithSameDisplayName == null)
				{
					domainItemString = TryAddDimension(context, ref columnIndex, targetTable, dimensionMemberId, dimensionHeaderName, domainMemberByDimensionNames, dimension, newTypedDomainItems, dimensionFirstDomainName, rowToTypedDomainItems, rowUniqueId, validationData, taxonomy, ref areDimensionsValid);
				}
				else
				{
					domainItemString = ProcessExistingItem(context, ref columnIndex, targetTable, rowToTypedDomainItems, rowUniqueId, validationData, ref areDimensionsValid, existingItemWithSameValue, existingItemWithSameDisplayName, dimensionMemberId, domainItemString);
				}
				// Pairs accumulate comma-separated, so "A-x" followed by "B-y" gives "A-x,B-y".
				// Once areDimensionsValid turns false, nothing more is appended.
				if (areDimensionsValid && !string.IsNullOrEmpty(domainItemString))
					domainCombination = !string.IsNullOrEmpty(domainCombination) ? domainCombination + "," + domainItemString : domainItemString;
			}
		}

		private ApplicationTaxonomy GetTaxonomy()
		{
			return _documentTaxonomyFinder.GetTaxonomy(_currentDocumentService.CurrentDocument);
		}

		private ITypedDomainItem GetExistingTdiByDisplayName(ITypedDomainItemsRepository newTypedDomainItems, string taxonomyId, string dimensionName, string dimensionFirstDomainName, string displayName)
		{
			// Items created earlier in this import are checked before the document's saved items.
			return newTypedDomainItems.TryGetItemByDisplayName(taxonomyId, dimensionName, dimensionFirstDomainName, displayName) ??
				   _currentDocumentService.CurrentDocument.TypedDomainItems.TryGetItemByDisplayName(taxonomyId, dimensionName, dimensionFirstDomainName, displayName);
		}

		private ITypedDomainItem GetExistingTdiByElementValue(ITypedDomainItemsRepository newTypedDomainItems, string taxonomyId, string dimensionName, string dimensionFirstDomainName, string elementValue)
		{
			return newTypedDomainItems.TryGetItemByElementValue(taxonomyId, dimensionName, dimensionFirstDomainName, elementValue) ??
				   _currentDocumentService.CurrentDocument.TypedDomainItems.TryGetItemByElementValue(taxonomyId, dimensionName, dimensionFirstDomainName, elementValue);
		}

		private string TryAddDimension(IVariableRowContext context, ref int columnIndex, ITableEditor targetTable, string dimensionMemberId, string dimensionName, Models.TypedDomainItemCache domainMemberByDimensionNames, TypedDimensionNode dimension, InMemoryTypedDomainItemsRepository newTypedDomainItems, string dimensionFirstDomainName, IDictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems, string rowUniqueId, List<TablesImportRowValidationData> validationData, ApplicationTaxonomy taxonomy, ref bool areDimensionsValid)
		{
			// The clone gets a new Guid, so each created item has its own id.
			var template = _typedDomainItemFactory.Clone(GetTypedDimensionItemTemplate(dimensionMemberId, taxonomy), Guid.NewGuid());
			template.DisplayName = dimensionName;
			// The starting column is kept so a validation error names the cell where this
			// dimension began.
			int oldColumnIndex = columnIndex;
			SetImportValues(ref columnIndex, template, context);

			var validationMessage = string.Empty;
			var newItem = string.Empty;
			var additionallyExistingSimilarItems = new HashSet<string>();
			// Members already cached for this dimension are passed as "dimension name + member"
			// strings for the validator to compare against.
			if (domainMemberByDimensionNames.TryGetValue(dimension.Name, out var dimension_members))
			{
				additionallyExistingSimilarItems = new HashSet<string>(dimension_members.Values.Select(mem => dimension.Name + " " + mem.ToString()));
			}

			if (_typedDomainItemValidator.ValidateTypedDomainItem(newTypedDomainItems, template, additionallyExistingSimilarItems, ref validationMessage))
			{
				// The item is registered in the cache, the row map and the import repository only
				// after validation passes.
				domainMemberByDimensionNames.AddItem(dimensionName, dimensionFirstDomainName, template);
				if (!rowToTypedDomainItems.TryGetValue(rowUniqueId, out var typedItems))
				{
					rowToTypedDomainItems.Add(rowUniqueId, typedItems = new List<Tuple<string, Guid>>());
				}
				typedItems.Add(Tuple.Create(dimensionMemberId, template.Id));
				newItem = template.DisplayName + "-" + template.ElementName;
				// The row index is the number of rows in the map after this row's entry exists.
				SetRowColumnCode(template, targetTable, rowToTypedDomainItems.Count);
				newTypedDomainItems.Add(template);
			}
			else
			{
				// A null validation message is replaced with an empty string.
				validationData.Add(context.CreateDimensionValidationData(context.GetCellName(oldColumnIndex), validationMessage != null ? validationMessage : string.Empty));
				areDimensionsValid = false;
			}
			return newItem;
		}

		private ITypedDomainItem GetTypedDimensionItemTemplate(string typedDimensionHeaderId, ApplicationTaxonomy taxonomy)
		{
			var typedDimension = taxonomy.TypedDimensions.FirstOrDefault(dimension => dimension.Name == typedDimensionHeaderId);
			return _taxonomyService.GetTypedDomainDefinition(taxonomy.UniqueId, typedDimension);
		}

		/// <summary>
		/// Walks the item tree depth-first, and each leaf consumes one cell. For example, with
		/// names on and columnIndex 5 on the value cell, a leaf takes its name from cell 4 and its
		/// value from cell 5, and the index becomes 6. Nodes with children consume no cell
		/// themselves.
		/// </summary>
		private void SetImportValues(ref int columnIndex, ITypedDomainItem addItemViewModel, IVariableRowContext context)
		{
			if (addItemViewModel.Items.Count == 0)
			{
				string modelText = context.TryGetCellValue(context.ShouldUseDimensionNames ? columnIndex - 1 : columnIndex);
				// Existing DisplayName and ElementValue are kept when the cell yields null.
				if (modelText != null)
				{
					addItemViewModel.DisplayName = modelText;
				}
				string value = context.TryGetCellValue(columnIndex);
				if (value != null)
				{
					addItemViewModel.ElementValue = value;
				}
				columnIndex++;
			}

			foreach (var item in addItemViewModel.Items)
			{
				SetImportValues(ref columnIndex, item, context);
			}
		}

		private void SetRowColumnCode(ITypedDomainItem typedDomainItem, ITableEditor table, int rowIndex)
		{
			string columnCode = CellCodeStringHelper.GetColumnCodeForTypedDomainItem(typedDomainItem, table.Definition);
			// Without a column code, no row reference is added.
			if (string.IsNullOrEmpty(columnCode))
				return;
			typedDomainItem.AddTableRowReference(new TableCellCode(table.Reference.ReferenceId, CellCodeStringHelper.GetCodesString(string.Empty, CellCodeStringHelper.GetRowCode(rowIndex), columnCode, true)));
		}

		private string ProcessExistingItem(IVariableRowContext context, ref int columnIndex, ITableEditor targetTable, Dictionary<string, List<Tuple<string, Guid>>> rowToTypedDomainItems, string rowUniqueId, List<TablesImportRowValidationData> validationData, ref bool areDimensionsValid, ITypedDomainItem existingItemWithSameValue, ITypedDomainItem existingItemWithSameDisplayName, string dimensionMemberId, string domainItemString)
		{
			// A match by value takes precedence over a match by display name.
			var existingItem = existingItemWithSameValue ?? existingItemWithSameDisplayName;
			// Import values are written onto a clone so that comparing it with the stored item
			// shows whether the row's cells differ.
			var clonedExistingItem = _typedDomainItemFactory.Clone(existingItem);
			clonedExistingItem.DimensionId = dimensionMemberId;
			int oldColumnIndex = columnIndex;
			SetImportValues(ref columnIndex, clonedExistingItem, context);
			// The row is accepted only when applying its cells leaves the item equal, including
			// its display name.
			if (AreEqual(existingItem, clonedExistingItem))
			{
				domainItemString = existingItemWithSameValue.DisplayName + "-" + existingItemWithSameValue.ElementName;
				if (!rowToTypedDomainItems.TryGetValue(rowUniqueId, out var typedItems))
				{
					rowToTypedDomainItems.Add(rowUniqueId, typedItems = new List<Tuple<string, Guid>>());
				}
				typedItems.Add(Tuple.Create(dimensionMemberId, existingItemWithSameValue.Id));
				// When the item belongs to the document, it is taken out while the row reference
				// is added and then put back.
				bool shouldRefresh = _currentDocumentService.CurrentDocument.TypedDomainItems.Contains(existingItem.Id);
				if (shouldRefresh)
					_currentDocumentService.CurrentDocument.TypedDomainItems.Remove(existingItem);

				SetRowColumnCode(existingItem, targetTable, rowToTypedDomainItems.Count);

				if (shouldRefresh)
					_currentDocumentService.CurrentDocument.TypedDomainItems.Add(existingItem);
			}
			else
			{
				// A mismatch is reported against the first cell of this dimension.
				string message = Resources.TablesDocumentEditorViewModelImportFromTemplateInconsistentDefinitionMessage;
				validationData.Add(new TablesImportRowValidationData(context.GetCellName(oldColumnIndex), message));
				areDimensionsValid = false;
			}

			return domainItemString;
		}

		private static bool AreEqual(ITypedDomainItem domItem, ITypedDomainItem clonedExistingItem)
		{
			// Besides Equals, the display names must match, so a changed name also counts as a
			// difference.
			return domItem.Equals(clonedExistingItem) && domItem.DisplayName == clonedExistingItem.DisplayName;
		}
	}
}
