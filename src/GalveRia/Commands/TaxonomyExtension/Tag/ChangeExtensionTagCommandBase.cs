/*
 * Shared base for commands that change extension tags. It is an async relay command over a
 * TaxonomyNode whose execute and can-execute delegates are the overridable DoChangeExtensionTag
 * and CanChangeExtensionTag. By default a node qualifies only when taxonomy extension is supported
 * and the node is a concrete item whose type is monetary-based. Derived commands widen or replace
 * that test. FillAnchoringProperties lets derived commands copy the wider and narrower anchor
 * selections onto a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Commands;
using Services.Application.Contracts;
using Services.Contracts.CurrentDocument;
using Services.Contracts.Events;
using Services.Presentation.Contracts.Events;
using GalveRia.Interfaces;
using GalveRia.TaxonomyExtension;
using GalveRia.TaxonomyExtension.ChangeTagProperties;
using SuccincT.Options;
using TaxonomyData;
using TaxonomyData.Enums;
using static Common.Constants.XbrliItemTypeNames;

namespace GalveRia.Commands.TaxonomyExtension.Tag
{
	using Common.Events;
	using GalveRia.TaxonomyExtension.Models;
	using EnsureThat;

	internal abstract class ChangeExtensionTagCommandBase : AsyncRelayCommand<TaxonomyNode>
	{
		protected readonly ITaxonomyViewModel TaxonomyViewModel;
		protected readonly ICurrentDocumentService CurrentDocumentService;

		protected abstract void DoChangeExtensionTag(TaxonomyNode taxonomyNode);

		protected ChangeExtensionTagCommandBase(ITaxonomyViewModel taxonomyViewModel, ICurrentDocumentService currentDocumentService)
		{
			taxonomyViewModel.EnsureThat(nameof(taxonomyViewModel)).IsNotNull();
			currentDocumentService.EnsureThat(nameof(currentDocumentService)).IsNotNull();

			this.TaxonomyViewModel = taxonomyViewModel;
			CurrentDocumentService = currentDocumentService;

			// Both methods are virtual, so the delegates bind to the derived class's overrides.
			InitializeDelegates(DoChangeExtensionTag, CanChangeExtensionTag);
		}

		protected virtual bool CanChangeExtensionTag(TaxonomyNode taxonomyNode)
		{
			return TaxonomyViewModel.IsTaxonomyExtensionSupported && IsFactMonetaryNode(taxonomyNode);
		}

		/// <summary>
		/// Both anchoring properties are reset to None first, so values left on a cloned node do
		/// not survive when nothing is selected.
		/// </summary>
		protected static void FillAnchoringProperties(ChangeTagPropertiesViewModel viewModel, TaxonomyNode extensionTaxonomyNode)
		{
			extensionTaxonomyNode.WiderAnchoringTagName = Option<string>.None();
			extensionTaxonomyNode.NarrowerAnchoringTagNames = Option<List<string>>.None();

			// Only the first wider-selected anchor is kept if several are flagged.
			AnchoringNodeViewModel widerSelectedNode = viewModel.NonFilteredAnchoringNodes.FirstOrDefault(n => n.IsWiderSelected);
			if (widerSelectedNode != null)
			{
				extensionTaxonomyNode.WiderAnchoringTagName = widerSelectedNode.Name;
			}

			List<string> narrowerSelectedNodes = viewModel.NonFilteredAnchoringNodes.Where(n => n.IsNarrowerSelected).Select(t => t.Name).ToList();
			// An empty narrower selection stays None rather than becoming an empty list.
			if (narrowerSelectedNodes.Any())
			{
				extensionTaxonomyNode.NarrowerAnchoringTagNames = narrowerSelectedNodes;
			}
		}

		/// <summary>
		/// A null node makes the comparison null == false, which is false, so the later member
		/// reads are never reached.
		/// </summary>
		private static bool IsFactMonetaryNode(TaxonomyNodeBase taxonomyNode)
		{
			return taxonomyNode?.IsAbstract == false && taxonomyNode.SubstitutionGroup == SubstitutionGroupType.Item &&
			       IsMonetaryBased(taxonomyNode.Type);
		}
	}
}
