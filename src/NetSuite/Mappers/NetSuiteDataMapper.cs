/*
 * Maps dimension types and dimension names to three things: the metadata lists held in a shared
 * NetSuiteMetadataCache, localized display labels, and image resource URIs. Lookups by name accept
 * only the exact, case-sensitive strings Account, Entity, Department, Classification and Location,
 * and throw ArgumentOutOfRangeException for anything else. Lookups by type also handle
 * CustomSegment wherever a case for it exists. Several members are explicit interface
 * implementations, reachable only through INetSuiteDataMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using NetSuite.com.netsuite.webservices;
using NetSuite.Data;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Mappers
{
    public class NetSuiteDataMapper : INetSuiteDataMapper
    {
        /// <summary>
        /// Shared cache read on every lookup; lists are fetched at call time, so a caller gets
        /// whatever list the cache holds at that moment.
        /// </summary>
        private readonly NetSuiteMetadataCache _metaData;

        public NetSuiteDataMapper(NetSuiteMetadataCache metaData)
        {
            _metaData = metaData;
        }

        public NetSuiteDimensionType MappingDimensionType2DimensionType(NetSuiteMappingDimensionType mappingDimensionType)
        {
            return NetSuiteDimensionType.Entity;
        }

        public IReadOnlyCollection<object> GetCacheItems(NetSuiteDimensionType type, string customDimensionUniqueName = null)
        {
            // Returns the cache's list instance itself, not a snapshot. Later edits to that list
            // show through, but a later setter call that replaces the list does not, and a list
            // never assigned comes back as null.
            switch (type)
            {
                case NetSuiteDimensionType.Account: return _metaData.Accounts;
                case NetSuiteDimensionType.CustomSegment:
                    // Matches the segment by ScriptId. When no segment matches, or the match has
                    // no Values, the null-conditional yields null and an empty collection is
                    // returned instead; for example, an unknown script id gives zero items rather
                    // than an error.
                    var value = _metaData.CustomSegments.FirstOrDefault(x => x.ScriptId == customDimensionUniqueName)?.Values;
                    return value ?? CollectionEx.Empty<object>();
                case NetSuiteDimensionType.Entity: return _metaData.Entities;
                case NetSuiteDimensionType.Classification: return _metaData.Classifications;
                case NetSuiteDimensionType.Department: return _metaData.Departments;
                case NetSuiteDimensionType.Location: return _metaData.Locations;
                // Other enum values fail fast instead of returning null.
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        public IReadOnlyCollection<object> GetCustomDimensionMembers(string customDimensionUniqueName)
        {
            throw new NotSupportedException();
        }

        string INetSuiteDataMapper.GetCustomDimensionUniqueName(string dimensionsName)
        {
            return string.Empty;
        }

        IReadOnlyCollection<object> INetSuiteDataMapper.GetCustomDimensionMembers(string customDimensionUniqueName)
        {
            throw new NotSupportedException();
        }

        RecordRef INetSuiteDataMapper.GetCustomDimensionItemType(string dimensionUniqueName)
        {
            throw new NotSupportedException();
        }

        public string GetDisplayLabel(string dimensionsName)
        {
            // The string switch compares ordinally and case-sensitively, so "account" throws
            // rather than matching "Account".
            switch (dimensionsName)
            {
                case "Account": return Properties.Resources.NetSuiteDataConnectionAccountText;
                case "Entity": return Properties.Resources.NetSuiteDataConnectionEntityText;
                case "Department": return Properties.Resources.NetSuiteDataConnectionDepartmentText;
                case "Classification": return Properties.Resources.NetSuiteDataConnectionClassText;
                case "Location": return Properties.Resources.NetSuiteDataConnectionLocationText;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
            }
        }

        NetSuiteDimensionType INetSuiteDataMapper.GetNetSuiteType(string dimensionsName)
        {
            // Accepts the same five names as GetDisplayLabel; no name maps to CustomSegment.
            switch (dimensionsName)
            {
                case "Account": return NetSuiteDimensionType.Account;
                case "Entity": return NetSuiteDimensionType.Entity;
                case "Department": return NetSuiteDimensionType.Department;
                case "Classification": return NetSuiteDimensionType.Classification;
                case "Location": return NetSuiteDimensionType.Location;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dimensionsName), dimensionsName, null);
            }
        }

        string INetSuiteDataMapper.GetImageSource(NetSuiteDimensionType type)
        {
            string fileName = null;
            switch (type)
            {
                case NetSuiteDimensionType.Account: fileName = "Invoice.png"; break;
                case NetSuiteDimensionType.CustomSegment: fileName = "Hammer.png"; break;
                case NetSuiteDimensionType.Entity: fileName = "netsuiteentity.png"; break;
                case NetSuiteDimensionType.Classification: fileName = "netsuiteclassification.png"; break;
                case NetSuiteDimensionType.Department: fileName = "netsuitedepartment.png"; break;
                case NetSuiteDimensionType.Location: fileName = "netsuitelocation.png"; break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            // Builds a WPF pack URI to an image resource in the component assembly's Images
            // folder; for example, Department gives .../Images/netsuitedepartment.png. Unknown
            // types throw before reaching this line.
            return $@"pack://application:,,,/GalveRia.NetSuite;component/Images/{fileName}";
        }

        IReadOnlyCollection<object> INetSuiteDataMapper.GetCacheItemsByConfigrationPath(string path)
        {
            // Takes the same five names as GetNetSuiteType and resolves them straight to the
            // cached lists; custom segment members cannot be reached by path.
            switch (path)
            {
                case "Account": return _metaData.Accounts;
                case "Entity": return _metaData.Entities;
                case "Department": return _metaData.Departments;
                case "Location": return _metaData.Locations;
                case "Classification": return _metaData.Classifications;
                default:
                    throw new ArgumentOutOfRangeException(nameof(path), path, null);
            }
        }
    }
}
