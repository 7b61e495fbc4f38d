/*
 * Holds the metadata lists for each dimension kind, with custom segments kept as their own objects
 * carrying per-segment values. Each setter goes through the base class's SetValue. Only replacing
 * a whole list passes through a setter, so adding or removing items in a list already stored does
 * not.
 */
using System.Collections.Generic;
using Common.ViewModelInfrastructure;
using NetSuite.Data;
using NetSuite.Helpers;

namespace NetSuite.Mappers
{
    public class NetSuiteMetadataCache : NotifyPropertyChanged
{
    /// <summary>
    /// Every list starts null until assigned, and readers such as NetSuiteDataMapper return it as
    /// it is.
    /// </summary>
    private List<NetSuiteMetadataCacheItem> _accounts;
    private List<CustomSegment> _customSegments;
        private List<NetSuiteMetadataCacheItem> _classifications;
    private List<NetSuiteMetadataCacheItem> _departments;
        private List<NetSuiteMetadataCacheItem> _entities;
        private List<NetSuiteMetadataCacheItem> _locations;

        public List<NetSuiteMetadataCacheItem> Accounts
        {
            get => _accounts;
            set => SetValue(ref _accounts, value);
        }

        public List<NetSuiteMetadataCacheItem> Entities
        {
            get => _entities;
            set => SetValue(ref _entities, value);
        }

        public List<NetSuiteMetadataCacheItem> Locations
        {
            get => _locations;
            set => SetValue(ref _locations, value);
        }
        public List<NetSuiteMetadataCacheItem> Departments
        {
            get => _departments;
            set => SetValue(ref _departments, value);
        }

        public List<NetSuiteMetadataCacheItem> Classifications
        {
            get => _classifications;
            set => SetValue(ref _classifications, value);
        }

        public List<CustomSegment> CustomSegments
        {
            get => _customSegments;
            set => SetValue(ref _customSegments, value);
        }
    }
}
