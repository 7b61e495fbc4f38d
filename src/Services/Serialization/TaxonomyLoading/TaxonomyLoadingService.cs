/*
 * Loads the taxonomy tree at startup. It reads a configuration from each package path the provider
 * returns, merges them into the first readable one, sorts jurisdictions by name, and converts each
 * jurisdiction into a child of a new root node. Merging matches jurisdictions and submitting
 * authorities by unique id. Each taxonomy group's AssemblyRef is set to the path of the package it
 * came from, which the converters later copy onto the selector nodes. Any exception during loading
 * or conversion is logged, shown to the user, and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Common.Extensions;
using Services.Serialization.Contracts.TaxonomyLoading;
using Prism.Logging;
using Services.Serialization.Properties;
using Services.Serialization.TaxonomyLoading.Tax;
using Data;
using SuccincT.Options;

namespace Services.Serialization.TaxonomyLoading
{
    internal sealed class TaxonomyLoadingService : ITaxonomyLoadingService
    {
        private readonly ILoggerFacade _logger;
        private readonly ILatestVersionTaxonomyProvider _latestVersionTaxonomyProvider;
        private readonly IJurisdictionConverter _jurisdictionConverter;
        private readonly ITaxonomyConfigurationReader _taxonomyConfigurationReader;

        public TaxonomyLoadingService(
            ILoggerFacade logger,
            ILatestVersionTaxonomyProvider latestVersionTaxonomyProvider,
            IJurisdictionConverter jurisdictionConverter,
            ITaxonomyConfigurationReader taxonomyConfigurationReader)
        {
            _logger = logger;
            _latestVersionTaxonomyProvider = latestVersionTaxonomyProvider;
            _jurisdictionConverter = jurisdictionConverter;
            _taxonomyConfigurationReader = taxonomyConfigurationReader;
        }

        public TaxonomySelectorItem Load()
        {
            try
            {
                var taxonomySelectorItem = new TaxonomySelectorItem();
                
                foreach (Jurisdiction jurisdiction in LoadTaxonomyConfigurationFromIncludedTaxonomyAssemblies().Jurisdictions)
                {
                    taxonomySelectorItem.Children.Add(_jurisdictionConverter.Convert(jurisdiction, taxonomySelectorItem));
                }

                return taxonomySelectorItem;
            }
            catch (Exception ex)
            {
                // The full exception is logged before the dialog is shown. Environment.Exit then
                // ends the process with code 0, so the rethrow below only lets the catch block end
                // without a return value.
                _logger.Error($"Failed to load taxonomy: {ex}");
                MessageBox.Show(Resources.FailedToLoadTaxonomies, "Unexpected error", MessageBoxButton.OK, MessageBoxImage.Stop);
                System.Environment.Exit(0);
                throw;
            }
        }

        private TaxonomyConfiguration LoadTaxonomyConfigurationFromIncludedTaxonomyAssemblies()
        {
            // This stays null until a package yields a configuration. If none does,
            // OrderJurisdictionsByName fails on null and the failure is handled by the catch in
            // Load.
            TaxonomyConfiguration taxonomyConfiguration = null;

            foreach (var taxonomyAssemblyLocation in GetFileNames())
            {
                var taxonomyAssemblyConfiguration = _taxonomyConfigurationReader.TryRead(taxonomyAssemblyLocation);

                // A null from TryRead means the package is skipped without any message here.
                if (taxonomyAssemblyConfiguration == null)
                    continue;

                // The first readable configuration becomes the base, and all of its groups are
                // tagged with its own package path.
                if (taxonomyConfiguration == null)
                {
                    taxonomyConfiguration = taxonomyAssemblyConfiguration;

                    foreach (var taxonomyGroup in GetAllTaxonomyGroups(taxonomyAssemblyConfiguration))
                    {
                        taxonomyGroup.AssemblyRef = taxonomyAssemblyLocation;
                    }
                }
                else
                {
                    // The lookup is rebuilt for each package from the base's jurisdictions.
                    // ToDictionary throws if the base holds two jurisdictions with the same
                    // UniqueId.
                    var jurisdictionsById = taxonomyConfiguration.Jurisdictions.ToDictionary(j => j.UniqueId);

                    foreach (var jurisdictionElement in taxonomyAssemblyConfiguration.Jurisdictions)
                    {
                        if (jurisdictionsById.TryGetValue(jurisdictionElement.UniqueId, out var existingJurisdictionElement))
                        {
                            MergeJurisdictionElements(jurisdictionElement, existingJurisdictionElement, taxonomyAssemblyLocation);
                        }
                        else
                        {
                            taxonomyConfiguration.Jurisdictions.Add(jurisdictionElement);
                            
                            // This tags every group in the whole configuration whose AssemblyRef
                            // is still null, so groups tagged by earlier packages keep their
                            // location.
                            foreach (var taxonomyGroup in GetAllTaxonomyGroups(taxonomyConfiguration)
                                .Where(tg => tg.AssemblyRef == null))
                            {
                                taxonomyGroup.AssemblyRef = taxonomyAssemblyLocation;
                            }
                        }
                    }
                }
            }

            OrderJurisdictionsByName(taxonomyConfiguration);
            return taxonomyConfiguration;
        }

        private IReadOnlyCollection<string> GetFileNames()
        {
            var fileNames = _latestVersionTaxonomyProvider.GetPaths();

            foreach (var fileName in fileNames)
            {
                _logger.Info("Found file: " + fileName);
            }

            return fileNames;
        }

        private IEnumerable<TaxonomyGroup> GetAllTaxonomyGroups(TaxonomyConfiguration taxonomyConfiguration)
        {
            return taxonomyConfiguration.Jurisdictions
                .SelectMany(j => j.SubmittingAuthorities)
                .SelectMany(sa => sa.TaxonomyGroups);
        }

        private static void MergeJurisdictionElements(
            Jurisdiction jurisdictionElement,
            Jurisdiction existingJurisdictionElement,
            string taxonomyAssemblyLocation)
        {
            // Naming schemes are merged by Uri, and only Uris not already present are appended.
            var existingNameSchemes = existingJurisdictionElement.NamingSchema.Select(element => element.Uri).ToReadOnly();

            var newNamingSchemaElements = jurisdictionElement.NamingSchema.Where(namingScheme => !existingNameSchemes.Contains(namingScheme.Uri));
            existingJurisdictionElement.NamingSchema.AddRange(newNamingSchemaElements);
            
            // The id list is taken before the loop, so authorities appended during the loop are
            // not matched by later ones with the same id.
            var existingSubmittingAuthorityIdIndices = existingJurisdictionElement.SubmittingAuthorities.Select(sa => sa.UniqueId).ToReadOnly();

            foreach (var submittingAuthorityElement in jurisdictionElement.SubmittingAuthorities)
            {
                var submittingAuthorityId = submittingAuthorityElement.UniqueId;

                if (existingSubmittingAuthorityIdIndices.Contains(submittingAuthorityId))
                {
                    // Single throws if the existing jurisdiction holds more than one authority
                    // with this id.
                    var existingSubmittingAuthorityElement = existingJurisdictionElement
                        .SubmittingAuthorities
                        .Single(submitAuthority => submitAuthority.UniqueId == submittingAuthorityId);

                    MergeSubmittingAuthorityElements(
                        submittingAuthorityElement,
                        existingSubmittingAuthorityElement,
                        taxonomyAssemblyLocation);
                }
                else
                {
                    // An authority new to the jurisdiction brings all its groups, each tagged with
                    // the current package path.
                    foreach (var taxonomyGroup in submittingAuthorityElement.TaxonomyGroups)
                    {
                        taxonomyGroup.AssemblyRef = taxonomyAssemblyLocation;
                    }

                    existingJurisdictionElement.SubmittingAuthorities.Add(submittingAuthorityElement);                    
                }
            }
        }

        private static void MergeSubmittingAuthorityElements(
            SubmittingAuthority submittingAuthorityElement,
            SubmittingAuthority existingSubmittingAuthorityElement,
            string taxonomyAssemblyLocation)
        {
            // Incoming groups are tagged and appended without any check against existing groups,
            // so the same group from two packages appears twice.
            foreach (var taxonomyGroup in submittingAuthorityElement.TaxonomyGroups)
            {
                taxonomyGroup.AssemblyRef = taxonomyAssemblyLocation;
            }

            existingSubmittingAuthorityElement.TaxonomyGroups.AddRange(submittingAuthorityElement.TaxonomyGroups);
        }

        private static void OrderJurisdictionsByName(TaxonomyConfiguration taxonomyConfiguration)
        {
            // OrderBy sorts by Name with the default string comparer and keeps the read order for
            // equal names. The list is cleared and refilled in that order.
            var sorted = taxonomyConfiguration.Jurisdictions.OrderBy(j => j.Name).ToReadOnly();
            taxonomyConfiguration.Jurisdictions.Clear();
            taxonomyConfiguration.Jurisdictions.AddRange(sorted);
        }
    }
}
