/*
 * Turns the table row under the caret into new rows, in one of two modes. With no parameter it
 * expands the row into one row per member of a typed dimension (custom secondary tag) shared by
 * the row's tags, then removes the source row. With a numeric parameter it inserts that many
 * copies under the row and keeps the source. Execute reads the row's data tag starts and resolves
 * them to XBRL tags, then asks for confirmation. It inserts empty rows and fills them cell by cell
 * with the editor's copy and paste commands. Last, it clones the custom validation rules bound to
 * the row and rewires their anchors, Excel cell addresses and typed members for each new row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;

using EnsureThat;
using Prism.Logging;
using Common;
using Common.Extensions;
using GalveRia.CustomSecondaryTags;
using GalveRia.CustomValidation;
using Services.Application.Contracts.MessageService;
using Services.Presentation.Contracts;
using Telerik.Windows.Documents;
using Telerik.Windows.Documents.Model;
using UiValidation = Validation;

namespace GalveRia.Commands
{
	/// <summary>
	/// Expands a row using custom secondary tags.
	/// </summary>
	public class ExpandRowUsingCSTCommand : Common.ViewModelInfrastructure.Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExpandRowUsingCSTCommand"/> class.
		/// </summary>
		public ExpandRowUsingCSTCommand(
			ApplicationMenuViewModel applicationMenuViewModel,
			CustomSecondaryTagsViewModel customSecondaryTagsViewModel,
			CustomValidationViewModel customValidationViewModel,
			IMessageService messageService,
			UiValidation.Contracts.ExpressionCalculator.IExpressionDataService expressionDataService,
			Data.Interfaces.ICustomValidationRuleFactory customValidationRuleFactory,
			Services.Contracts.CurrentDocument.ICurrentDocumentService currentDocumentService,
			ITableSelectionStatusService tableSelectionStatusService,
			Data.Interfaces.IXbrlTagFactory xbrlTagFactory,
			ILoggerFacade logger)
		{
			// Each dependency must be non-null, otherwise Ensure throws before any field is
			// assigned.
			Ensure.That(applicationMenuViewModel, "applicationMenuViewModel").IsNotNull();
			Ensure.That(customSecondaryTagsViewModel, "customSecondaryTagsViewModel").IsNotNull();
			Ensure.That(customValidationViewModel, "customValidationViewModel").IsNotNull();
			Ensure.That(messageService, "messageService").IsNotNull();
			Ensure.That(expressionDataService, "expressionDataService").IsNotNull();
			Ensure.That(customValidationRuleFactory, "customValidationRuleFactory").IsNotNull();
			Ensure.That(currentDocumentService, "currentDocumentService").IsNotNull();
			Ensure.That(tableSelectionStatusService, "tableSelectionStatusService").IsNotNull();
			Ensure.That(xbrlTagFactory, "xbrlTagFactory").IsNotNull();
			Ensure.That(logger, "logger").IsNotNull();

			_applicationMenuViewModel = applicationMenuViewModel;
			_customSecondaryTagsViewModel = customSecondaryTagsViewModel;
			_customValidationViewModel = customValidationViewModel;
			_messageService = messageService;
			_expressionDataService = expressionDataService;
			_customValidationRuleFactory = customValidationRuleFactory;
			_currentDocumentService = currentDocumentService;
			_tableSelectionStatusService = tableSelectionStatusService;
			_xbrlTagFactory = xbrlTagFactory;
			_logger = logger;
		}

		/// <summary>Determines whether this instance can execute.</summary>
		/// <returns>
		/// 	<c>true</c> if this command can be executed; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExecute(object parameter)
		{
			// Execute dereferences the caret's table cell box without checks, so it depends on
			// both conditions holding when it is invoked.
			return (_currentDocumentService.CurrentDocument != null && _tableSelectionStatusService.IsCaretPositionInsideTable);
		}

		/// <summary>Executes the specified parameter.</summary>
		/// <param name="parameter">The parameter.</param>
		public override void Execute(object parameter)
		{
			_logger.Info("Expand row using custom secondary tag.");
			Stopwatch imWatch = new Stopwatch();
			// The flag is cleared again both on the early return for a row without data tags and
			// at the end of Execute.
			_applicationMenuViewModel.IsExpandingRows = true;
			bool isDuplicateRow = false;
			int expandCount = 0;
			// A non-null parameter selects duplicate mode and gives the number of copies, and
			// Convert.ToInt32 throws if it is not convertible. With null, expandCount stays 0 and
			// the member count decides the row count later.
			if (parameter != null)
			{
				isDuplicateRow = true;
				expandCount = Convert.ToInt32(parameter);
			}

			// dataStartObjects gets exactly one entry per cell, in cell order, so its index
			// matches the cell's position in the row. mAnchorInfo instead records every tag start
			// in the row together with its grid row and column.
			List<Data.DataTagAnnotationRangeStart> dataStartObjects = new List<Data.DataTagAnnotationRangeStart>();
			List<AnchorInfoInTable> mAnchorInfo = new List<AnchorInfoInTable>();

			// The caret cell is used only to reach its row. The row's first cell supplies the grid
			// row index used for inserting, and the column offset used as the bound of the later
			// column loops.
			TableCell startTableCell = _currentDocumentService.CurrentDocument.CurrentSegment.Content.CaretPosition.GetCurrentTableCellBox().AssociatedTableCell.Row.Cells.First;
			int startTableCellRowIndex = startTableCell.GridRowIndex;
			int startTableCellColIndex = startTableCell.GridColumnIndex;
			TableRow startTableRow = startTableCell.Row; 

			// Get the data objects in the row where the selection is made.
			foreach (TableCell cell in startTableRow.Cells)
			{
				//Get the data tags.
				List<Data.DataTagAnnotationRangeStart> dataStartTags =
					cell.EnumerateChildrenOfType<Data.DataTagAnnotationRangeStart>().ToList();
				if (dataStartTags != null && dataStartTags.Count > 0)
				{
					// Only the cell's first tag start represents the column, while every start in
					// the cell is recorded as an anchor position.
					dataStartObjects.Add(dataStartTags.First());
					foreach (Data.DataTagAnnotationRangeStart dob in dataStartTags)
					{
						mAnchorInfo.Add(new AnchorInfoInTable(dob.AnchorRef, cell.GridRowIndex, cell.GridColumnIndex));
					}
				}
				else
				{
					dataStartObjects.Add(null);
				}
			}

			// In expand mode a row without any data tag stops here with a message. Duplicate mode
			// carries on, so a plain row can still be copied.
			if (dataStartObjects.Count == 0 || dataStartObjects.All(dob => dob == null))
			{
				if (!isDuplicateRow)
				{
					_messageService.ShowInformation(
						GalveRia.Properties.Resources.ExpandRowUsingCSTNoDataObjectsMessage);
					_applicationMenuViewModel.EndUILevelBusyIndicator();
					_applicationMenuViewModel.IsExpandingRows = false;
					return;
				}
			}

			// Invoke with Send priority runs synchronously at the highest dispatcher priority, so
			// the busy message is shown before the long work below begins.
			base.Dispatcher.Invoke(new Action(() =>
			{
				_applicationMenuViewModel.StartUILevelBusyIndicator(
					isDuplicateRow ? GalveRia.Properties.Resources.ExpandRowUsingCSTCommandDuplicatingRowsBusyMessage : GalveRia.Properties.Resources.ExpandRowUsingCSTCommandBusyMessage, 100);
			}), DispatcherPriority.Send);

			// Get the tags belonging to the data objects.
			List<Data.IXbrlTag> xbrlTags = new List<Data.IXbrlTag>();
			// xbrlTags stays parallel to the cells. Each entry is the anchor's first tag, a fresh
			// tag with a new Guid id when the anchor has no tags, or null when the cell has no
			// start or the anchor is not found.
			foreach (Data.DataTagAnnotationRangeStart td in dataStartObjects)
			{
				if (td != null)
				{
					Data.ITagAnchor tagAnchor = _currentDocumentService.CurrentDocument.TagAnchors.TryFind(td.AnchorRef);
					if (tagAnchor != null)
					{
						if (tagAnchor.Tags.Any())
						{
							// FirstOrDefault yields null when GetTags returns nothing for the
							// anchor's tag ids.
							xbrlTags.Add(_currentDocumentService.CurrentDocument.XbrlTags.GetTags(tagAnchor.Tags).FirstOrDefault());
						}
						else
						{
							//create a tag.
							var xb = _xbrlTagFactory.Create(Guid.NewGuid().ToString(), _currentDocumentService.CurrentDocument.IsDPMDocument);
							xb.AnchorRef = tagAnchor.Id;
							xbrlTags.Add(xb);
						}
					}
					else
					{
						xbrlTags.Add(null);
					}
				}
				else
				{
					xbrlTags.Add(null);
				}
			}

			//Common shared custom secondary tag(s).
			//These tags will be used in deciding if the row can be expanded.
			List<Data.BaseDomainMemberReference> csts = new List<Data.BaseDomainMemberReference>();

			//Checking if the CSTs are shared.
			int first = 1;
			// onlyInDuplicate is never cleared, so taxonomyId and dimensionId end up holding the
			// last typed dimension met in the loop below. The member count and the taxonomy lookup
			// use those values.
			bool isCommonCst = false;
			bool onlyInDuplicate = true;
			string taxonomyId = string.Empty;
			string dimensionId = string.Empty;
			if (!isDuplicateRow)
			{
				// A segment or scenario member counts as a custom secondary tag when some typed
				// domain item of the document has the same dimension id.
				IReadOnlyCollection<Data.ITypedDomainItem> typedDomainMembers = _currentDocumentService.CurrentDocument.TypedDomainMembers;
				// Every tag of every anchor in the row is checked, not only the first tag of each cell
				// that xbrlTags keeps per column.
				foreach (Data.XbrlTagData xt in mAnchorInfo.Select(a => _currentDocumentService.CurrentDocument.TagAnchors.TryFind(a.AnchorRef)).Where(a => a != null).SelectMany(a => _currentDocumentService.CurrentDocument.XbrlTags.GetTags(a.Tags)))
				{
					if (xt != null)
					{
						IEnumerable<Data.BaseDomainMemberReference> allCsts =
							xt.SegmentContent.Union(xt.ScenarioContent);
						List<Data.BaseDomainMemberReference> cstsInCustomTags =
							new List<Data.BaseDomainMemberReference>();
						foreach (Data.BaseDomainMemberReference baseRef in allCsts)
						{
							if (typedDomainMembers.Any(t => t.DimensionId == baseRef.Dimension))
							{
								cstsInCustomTags.Add(baseRef);
								if (onlyInDuplicate)
								{
									taxonomyId = xt.TaxonomyId;
									dimensionId = baseRef.Dimension;
								}
							}
						}

						//NOTE: Only one CST will be considered here for expanding in the row.
						if (allCsts.Count() > 0 && cstsInCustomTags.Count == 1)
						{
							// Only tags with exactly one typed member take part; tags with none or
							// with several are skipped. The first qualifying tag seeds csts with
							// all of its members. Each later one clears isCommonCst if it lacks
							// any of them. For example, a seed {D1:x, D2:y} followed by {D1:x}
							// clears the flag. Once cleared, the flag is never set again, and with
							// no qualifying tag it stays false.
							if (first == 1)
							{
								csts.AddRange(allCsts);
								isCommonCst = true;
							}
							else
							{
								foreach (Data.BaseDomainMemberReference csm in csts)
								{
									if (!allCsts.Contains(csm))
									{
										isCommonCst = false;
										break;
									}
								}
							}
							first++;
						}
					}
				}
			}
			else
			{
				// Duplicate mode skips the shared-member check entirely.
				isCommonCst = true;
			}

			if (isCommonCst)
			{
				// Any answer other than OK skips all changes. Control still falls through to the
				// busy-indicator cleanup at the end.
				bool conformation = false;
				if (!isDuplicateRow)
				{
					if (_messageService.ShowWarningQuestion(GalveRia.Properties.Resources.ExpandRowUsingCSTAreYouSureMessage,
						GalveRia.Properties.Resources.ExpandRowUsingCSTCaption) == MessageBoxResult.OK)
					{
						conformation = true;
					}
				}
				else
				{
					if (_messageService.ShowWarningQuestion(String.Format(GalveRia.Properties.Resources.ExpandRowUsingCSTDuplicaterowsAreYouSureMessage, expandCount),
						GalveRia.Properties.Resources.ExpandRowUsingCSTDuplicateRowsCaption) == MessageBoxResult.OK)
					{
						conformation = true;
					}

				}

				if (conformation)
				{
					imWatch.Start();
					//1. Collect all the validation rules now.
					List<CustomValidationRuleDataTableInfo> allValidationRules = new List<CustomValidationRuleDataTableInfo>();
					List<string> allAnchorsInRules = new List<string>();
					// A rule is kept only if every anchor id it uses lies in this row, and
					// anchorsInRule then holds all row positions of those ids. A rule on anchors A
					// and B, both in the row, is kept; a rule on A and an anchor elsewhere is left
					// untouched.
					foreach (Data.Interfaces.ICustomValidationRuleViewModel rule in _currentDocumentService.CurrentDocument.CustomValidationRules.Items)
					{
						bool ignoreRule = false;
						List<AnchorInfoInTable> anchorsInRule = new List<AnchorInfoInTable>();
						foreach (string anId in rule.AnchorIds)
						{
							List<AnchorInfoInTable> aOfRow = mAnchorInfo.Where(a => a.AnchorRef == anId).ToList();
							if (aOfRow.Count == 0)
							{
								ignoreRule = true;
								break;
							}

							anchorsInRule.AddRange(aOfRow);
						}

						if (!ignoreRule)
						{
							allValidationRules.Add(new CustomValidationRuleDataTableInfo(rule, anchorsInRule));
							allAnchorsInRules.AddRange(rule.AnchorIds);
						}
					}

					allAnchorsInRules = allAnchorsInRules.Distinct().ToList();

					int rowsToCreate = 0;
					//Fix count for duplicate row.
					if (!isDuplicateRow)
					{
						// Single throws unless exactly one taxonomy has this id.
						TypedTaxonomyViewModel tVm =
							_customSecondaryTagsViewModel.Taxonomies.Where(tax => tax.UniqueId == taxonomyId)
								.Single();
						if (tVm != null)
						{
							List<TypedDimensionViewModel> sameTaxonomyAndDimension =
								tVm.TypedDimensions.Where(dim => dim.DimensionId == dimensionId).ToList();
							if (sameTaxonomyAndDimension != null && sameTaxonomyAndDimension.Count > 0)
							{
								// Expanding gives one row per dimension member. The source row
								// is removed afterwards, so one new row is created per member.
								// With no matching dimension the count stays 0 and the row is
								// left as it is.
								rowsToCreate = sameTaxonomyAndDimension.First().Members.Count;
							}

						}
					}
					else
					{
						rowsToCreate = expandCount;
					}

					// Rows are inserted directly under the source in order. With the source at row
					// 4 and three rows to create, they land at rows 5, 6 and 7, and the following
					// loops address them by these same positions.
					for (int i = 1; i <= rowsToCreate; i++)
					{
						TableRow newRow = new TableRow();
						foreach (TableCell tableCell in startTableRow.Cells)
						{
							TableCell newCell = new TableCell();
							// Set the Value of the new Cell
							newCell = tableCell.CreateShallowCopy() as TableCell;
							newRow.Cells.Add(newCell);
						}

						startTableRow.Table.AddRowAtIndex(startTableCellRowIndex + i, newRow);
					}

					// Update Table
					_applicationMenuViewModel.Editor.UpdateEditorLayout();
					// Copy/Paste Targeted Tabled Cells
					if (rowsToCreate > 0)
					{
						// Copy all related cells in first row
						for (int a = 0; a <= startTableRow.Cells.Count - startTableCellColIndex - 1; a++)
						{
							Stopwatch copySw = new Stopwatch();
							copySw.Start();
							// Each source cell is copied once through the editor's copy command
							// and pasted into the same column of every new row. Tags in the cell
							// therefore go through the editor's own paste handling.
							TableCell toCopy = startTableRow.Cells.ElementAt(a);
							_applicationMenuViewModel.Editor.Document.Selection.Clear();
							_applicationMenuViewModel.Editor.Document.Selection.AddTableCellToSelection(toCopy);
							_applicationMenuViewModel.Editor.Commands.CopyCommand.Execute();
							copySw.Stop();
							var l1 = copySw.ElapsedMilliseconds;

							// Paste into All Required Rows
							for (int row = startTableCellRowIndex + 1; row <= startTableCellRowIndex + rowsToCreate; row++)
							{
								Stopwatch pSw = new Stopwatch();
								pSw.Start();
								TableCell tableCellTarget = startTableRow.Table.Rows.ElementAt(row).Cells.ElementAt(a);
								//Do it with implicit table editor.
								_applicationMenuViewModel.Editor.Document.Selection.Clear();
								_applicationMenuViewModel.Editor.Document.Selection.AddTableCellToSelection(tableCellTarget);
								// The caret is moved to the start of the selected target cell so
								// the paste lands inside that cell.
								_applicationMenuViewModel.Editor.Document.CaretPosition.MoveToPosition(_applicationMenuViewModel.Editor.Document.Selection.Start());
								_applicationMenuViewModel.Editor.Commands.PasteCommand.Execute();
								pSw.Stop();
								var l2 = pSw.ElapsedMilliseconds;
							}
						}

						// This list collects the cloned rules for all new rows. Its contents also
						// feed GetNewRuleName, so clones of one rule get distinct names.
						List<CustomValidationRuleDataTableInfo> newRulesCreated = new List<CustomValidationRuleDataTableInfo>();

						// Copy the custom validation rule as well.
						List<Data.DataTagAnnotationRangeStart> allStarts =
							_currentDocumentService.CurrentDocument.CurrentSegment.Content.EnumerateChildrenOfType<Data.DataTagAnnotationRangeStart>().ToList();
						bool ruleCreated = false;
						for (int c = 0; c <= startTableRow.Cells.Count - startTableCellColIndex - 1; c++)
						{
							// firstTag is the tag found for this column in the source row, or null
							// when the column has no entry.
							Data.IXbrlTag firstTag = (xbrlTags.Count - 1) >= c ? xbrlTags.ElementAt(c) : null;
							int k = 0;
							// anchorNum counts the new rows in this column that have anchors. It
							// drives both the member step and, through addressOffset, the Excel
							// row shift.
							int anchorNum = 0;
							bool thisIsNewRule = false;
							int addressOffset = 1;
							// In expand mode the first anchored new row keeps its Excel address,
							// because the source row is removed later, and rows after it shift by
							// 1, 2 and so on. So B5 gives B5, B6, B7. In duplicate mode every new
							// row shifts, giving B6, B7 and so on.
							bool skipRuleCreationForDuplicateRow = isDuplicateRow ? false : true;

							for (int rowIn = startTableCellRowIndex + 1; rowIn <= startTableCellRowIndex + rowsToCreate; rowIn++)
							{
								//For the newly created row - find anchors etc and chage it as needed.
								TableCell tc = startTableRow.Table.Rows.ElementAt(rowIn).Cells.ElementAt(c);
								_applicationMenuViewModel.Editor.Document.Selection.Clear();
								_applicationMenuViewModel.Editor.Document.Selection.AddTableCellToSelection(tc);
								DocumentPosition startPos = _applicationMenuViewModel.Editor.Document.Selection.Start();
								DocumentPosition endPos = _applicationMenuViewModel.Editor.Document.Selection.End();

								List<string> anchorsInTableCell =
									allStarts.Where(startTag => startTag.StartPos() >= startPos && startTag.EndPos() <= endPos).Select(startTag => startTag.AnchorRef)
										.ToList();

								if (anchorsInTableCell != null && anchorsInTableCell.Count > 0)
								{
									// ruleCreated is only set after a whole column finishes. Every
									// anchored new row in the first column that has anchors
									// therefore gets its own clone of each collected rule, and
									// later columns only rewire anchors.
									if (!ruleCreated)
									{
										foreach (CustomValidationRuleDataTableInfo newRuleInfo in allValidationRules)
										{
											Data.Interfaces.ICustomValidationRuleViewModel ruleVm = _customValidationRuleFactory.Create();
											ruleVm.IsActive = true;
											ruleVm.InvariantExpression = newRuleInfo.RuleData.InvariantExpression;
											ruleVm.Name = newRuleInfo.RuleData.Name;
											ruleVm.RuleExpression = newRuleInfo.RuleData.RuleExpression;
											ruleVm.AnchorIds.AddRange(newRuleInfo.RuleData.AnchorIds);
											ruleVm.StartChangeTracking();
											List<AnchorInfoInTable> nf = new List<AnchorInfoInTable>();
											// The positions are copied so that setting RowIndex on
											// the clone does not alter the original rule's
											// positions, which later rows clone from again.
											newRuleInfo.AnchorInfo.ForEach(a => nf.Add(new AnchorInfoInTable(a.AnchorRef, a.RowIndex, a.ColumnIndex)));
											CustomValidationRuleDataTableInfo newRuleCreated = new CustomValidationRuleDataTableInfo(ruleVm, nf);
											//Add here.
											Data.Interfaces.ICustomValidationRuleViewModel otherRule = _customValidationRuleFactory.Create();
											otherRule.IsActive = true;
											otherRule.InvariantExpression = newRuleCreated.RuleData.InvariantExpression;
											otherRule.Name = GetNewRuleName(newRuleCreated.RuleData.Name, newRulesCreated);
											otherRule.StartChangeTracking();
											// Setting every position to the current new row ties
											// this clone to that row when anchors are matched by
											// column and row below.
											newRuleCreated.AnchorInfo.ForEach(val => val.RowIndex = rowIn);
											newRulesCreated.Add(new CustomValidationRuleDataTableInfo(otherRule, newRuleCreated.AnchorInfo));
											thisIsNewRule = true;
										}
									}
									//Find the anchor in the custom validation rules and change it.
									foreach (CustomValidationRuleDataTableInfo rInfo in newRulesCreated)
									{
										foreach (AnchorInfoInTable ad in rInfo.AnchorInfo)
										{
											// When a clone has a position at this column and row,
											// every occurrence of the old anchor id in its
											// invariant expression becomes the cell's first
											// anchor. That anchor is added once to its ids. For a
											// rule "A1 + A2" cloned for row 5, the anchors pasted
											// into row 5 replace A1 and A2.
											if (c == ad.ColumnIndex && rowIn == ad.RowIndex && !rInfo.RuleData.AnchorIds.Contains(anchorsInTableCell.First()))
											{
												rInfo.RuleData.InvariantExpression = rInfo.RuleData.InvariantExpression.Replace(ad.AnchorRef,
													anchorsInTableCell.First());
												rInfo.RuleData.AnchorIds.Add(anchorsInTableCell.First());
											}
										}
									}

									//Find the anchor in the properties tab and change it.
									if (!skipRuleCreationForDuplicateRow)
									{
										IReadOnlyCollection<Data.ITagAnchor> anchor2 = _currentDocumentService.CurrentDocument.TagAnchors.GetAnchors(anchorsInTableCell);
										if (anchor2 != null && anchor2.Count > 0 && anchor2.First().Data != null)
										{
											// Only anchors fed by the Excel address adaptor have a
											// cell address whose row number is shifted.
											if (anchor2.First().Data.AdaptorType == "Excel.ExcelAddressDataAdaptor")
											{
												string address = anchor2.First().Data.Configuration["CellAddress"];
												if (address != null)
												{
													// The split breaks at each letter–digit boundary, so
													// "AB12" becomes "AB" and "12". Only addresses that
													// split into exactly two parts are rewritten.
													string[] combined = Regex.Split(address, @"(?<=\D)(?=\d)|(?<=\d)(?=\D)");
													if (combined != null && combined.Count() == 2)
													{
														string newAddress = String.Format("{0}{1}", combined[0], Convert.ToInt32(combined[1]) + addressOffset);
														anchor2.First().Data.Configuration["CellAddress"] = newAddress;
														addressOffset++;
													}
												}
											}
										}
									}

									skipRuleCreationForDuplicateRow = false;

									// Typed members are reassigned only in expand mode, and
									// duplicated rows keep the member of the source row.
									if (!isDuplicateRow)
									{
										foreach (string anId in anchorsInTableCell)
										{
											IReadOnlyCollection<Data.IXbrlTag> actualData =
												_currentDocumentService.CurrentDocument.XbrlTags.GetTagsByAnchorRef(anId);
											if (actualData.Any())
											{
												TypedTaxonomyViewModel tVm =
													_customSecondaryTagsViewModel.Taxonomies.Where(tax => tax.UniqueId == actualData.First().TaxonomyId)
														.Single();
												if (tVm != null && firstTag != null && firstTag.SegmentContent.Union(firstTag.ScenarioContent).Any())
												{
													List<TypedDimensionViewModel> sameTaxonomyAndDimension =
														tVm.TypedDimensions.Where(
															dim => dim.DimensionId == firstTag.SegmentContent.Union(firstTag.ScenarioContent).First().Dimension)
															.ToList();
													if (sameTaxonomyAndDimension != null && sameTaxonomyAndDimension.Count > 0)
													{
														TypedDomainItemViewModel currentMember = sameTaxonomyAndDimension.First().GetMember(
															(firstTag.SegmentContent.Union(firstTag.ScenarioContent).First() as Data.TypedDomainMemberReference).TypedReferenceObjectId);
														// For members [m0, m1, m2] with the source on m1
														// (index 1), anchorNum 0, 1 and 2 give k = 2, 3 and
														// 4. After wrapping these become m2, m0 and m1.
														k = anchorNum + sameTaxonomyAndDimension.First().GetIndexOfMember(currentMember) + 1;
														int count = sameTaxonomyAndDimension.First().Members.Count;
														if (k > (count - 1))
														{
															// The wrap subtracts count only once, so it holds
															// only while k stays below twice the member count.
															// Since rowsToCreate is the member count, the new
															// rows together get every member, the source row's
															// member included.
															k = k == count ? 0 : k - count;
														}

														TypedDomainItemViewModel member = sameTaxonomyAndDimension.First().Members.ElementAt(k);
														(actualData.First().SegmentContent.Union(actualData.First().ScenarioContent).First() as Data.TypedDomainMemberReference).TypedReferenceObjectId = member.TypedDomainItem.Id;
													}
												}
											}
										}
									}

									// Only anchored rows advance anchorNum, so a new row without
									// anchors does not use up a member.
									anchorNum++;
								}
							}

							if (thisIsNewRule)
							{
								ruleCreated = true;
							}
						}

						// Each finished clone gets its display expression built from its invariant
						// expression and the data of its current anchor ids before it is added to
						// the document.
						foreach (CustomValidationRuleDataTableInfo newRuleInfo in newRulesCreated)
						{
							// setup calculation data
							UiValidation.Contracts.CustomValidation.IExpressionDataBag expressionData =
								_expressionDataService.GetExpressionData(newRuleInfo.RuleData.AnchorIds, _currentDocumentService.CurrentDocument);
							newRuleInfo.RuleData.RuleExpression = _expressionDataService.ConvertToExpressionWithAnchorNames(newRuleInfo.RuleData.InvariantExpression, expressionData);

							_currentDocumentService.CurrentDocument.CustomValidationRules.Add(newRuleInfo.RuleData);
						}

						//Remove the original rules.
						if (!isDuplicateRow)
						{
							// In expand mode the originals go away together with the source row.
							// In duplicate mode both the original rules and the source row stay.
							foreach (CustomValidationRuleDataTableInfo rData in allValidationRules)
							{
								_currentDocumentService.CurrentDocument.CustomValidationRules.Remove(rData.RuleData.Id);
							}
						}

						//Remove the original row.
						if (!isDuplicateRow)
						{
							startTableRow.Table.Rows.Remove(startTableRow);
						}

						_applicationMenuViewModel.Editor.Document.Selection.Clear();
						// Reset Validation Rules ViewModel so that it picks up the new rules...
						if (newRulesCreated.Count > 0)
						{
							// The validation view model is reinitialized only when clones were
							// added, so its list shows them.
							_customValidationViewModel.Initialize();
						}
					}
				}
			}
			else
			{
				_messageService.ShowInformation(
					GalveRia.Properties.Resources.ExpandRowUsingCSTCommandRowCannotBeexpandedMessage, GalveRia.Properties.Resources.ExpandRowUsingCSTCommandRowCannotBeExpandedCaption);
			}

			// This cleanup runs for every path that did not return early, including a declined
			// confirmation and a row that cannot be expanded.
			_applicationMenuViewModel.EndUILevelBusyIndicator();
			_applicationMenuViewModel.IsExpandingRows = false;
		}

		/// <summary>
		/// Appends the smallest number from 1 that gives a name unused by the document's rules and
		/// by the clones made so far in this run. With "Total1" already taken, "Total" becomes
		/// "Total2".
		/// </summary>
		private string GetNewRuleName(string ruleName, List<CustomValidationRuleDataTableInfo> myNewRules)
		{
			int n = 1;
			while (true)
			{
				string newRuleName = string.Format("{0}{1}", ruleName, n);
				if (
					!_currentDocumentService.CurrentDocument.CustomValidationRules.GetValidationRules()
						.Any(rule => rule.Name == newRuleName) &&
					!myNewRules.Any(mRule => mRule.RuleData.Name == newRuleName))
				{
					return newRuleName;
				}

				n++;
			}
		}

		/// <summary>
		/// Pairs a rule with the table positions of its anchors. Clones change RowIndex in their
		/// own copies of these positions to match them to a new row.
		/// </summary>
		private class CustomValidationRuleDataTableInfo
		{
			public Data.Interfaces.ICustomValidationRuleViewModel RuleData { get; set; }
			public List<AnchorInfoInTable> AnchorInfo { get; set; }

			public CustomValidationRuleDataTableInfo(Data.Interfaces.ICustomValidationRuleViewModel ruleData, List<AnchorInfoInTable> aInfo)
			{
				this.RuleData = ruleData;
				this.AnchorInfo = aInfo;
			}
		}

		/// <summary>
		/// Records one anchor and the grid row and column of its cell. The row is mutable so a
		/// cloned rule can be retargeted at a new row.
		/// </summary>
		private class AnchorInfoInTable
		{
			public string AnchorRef { get; set; }
			public int RowIndex { get; set; }
			public int ColumnIndex { get; set; }

			public AnchorInfoInTable(string ancRef, int rowIndex, int columnIndex)
			{
				AnchorRef = ancRef;
				RowIndex = rowIndex;
				ColumnIndex = columnIndex;
			}
		}

		private readonly ApplicationMenuViewModel _applicationMenuViewModel;
		private readonly CustomSecondaryTagsViewModel _customSecondaryTagsViewModel;
		private readonly CustomValidationViewModel _customValidationViewModel;
		private readonly IMessageService _messageService;
		private readonly UiValidation.Contracts.ExpressionCalculator.IExpressionDataService _expressionDataService;
		private readonly Data.Interfaces.ICustomValidationRuleFactory _customValidationRuleFactory;
		private readonly Services.Contracts.CurrentDocument.ICurrentDocumentService _currentDocumentService;
		private readonly ITableSelectionStatusService _tableSelectionStatusService;
		private readonly Data.Interfaces.IXbrlTagFactory _xbrlTagFactory;
		private readonly ILoggerFacade _logger;
	}
}
