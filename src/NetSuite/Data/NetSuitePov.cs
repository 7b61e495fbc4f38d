/*
 * Fixed set of point-of-view definitions, one per dimension type, exposed as static instances. The
 * constructor is protected, so plain instances come only from this class or its subclasses. Find
 * looks an entry up in All by its dimension type.
 */
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using static NetSuite.Helpers.Enums;

namespace NetSuite.Data
{
    public class NetSuitePov
    {
        protected NetSuitePov(string dataObjectPrefix, NetSuiteDimensionType dimensionType)
        {
            Ensure.That(dataObjectPrefix, nameof(dataObjectPrefix)).IsNotNull();
            // Derives both data object names from the prefix. For example, the prefix "Account"
            // gives "AccountLabel" and "AccountPath".
            DataObjectLabel = dataObjectPrefix + "Label";
            DataObjectPath = dataObjectPrefix + "Path";
            DimensionType = dimensionType;
        }

        public string DataObjectLabel { get; }
        public string DataObjectPath { get; }
        public NetSuiteDimensionType DimensionType { get; }

        public static NetSuitePov Find(NetSuiteDimensionType dimensionType)
        {
            // Uses First, so a type with no entry in All, such as CustomSegment, throws
            // InvalidOperationException.
            return All.First(d => d.DimensionType == dimensionType);
        }

        public static readonly NetSuitePov Account = new NetSuitePov("Account", NetSuiteDimensionType.Account);
        public static readonly NetSuitePov Entity = new NetSuitePov("Entity", NetSuiteDimensionType.Entity);

        /// <summary>
        /// nameof yields the prefix "Classification", so DataObjectLabel is "ClassificationLabel"
        /// while Label holds "POV_Classification".
        /// </summary>
        public static readonly NetSuiteConnectionDefaultPov Classification =
            new NetSuiteConnectionDefaultPov("POV_Classification", "POV_Classification_Path",
                nameof(Classification), NetSuiteDimensionType.Classification);

        public static readonly NetSuiteConnectionDefaultPov Department =
            new NetSuiteConnectionDefaultPov("POV_Department", "POV_Department_Path", nameof(Department),
                NetSuiteDimensionType.Department);

        public static readonly NetSuiteConnectionDefaultPov Location =
            new NetSuiteConnectionDefaultPov("POV_Location", "POV_Location_Path", nameof(Location),
                NetSuiteDimensionType.Location);

        public static readonly IReadOnlyCollection<NetSuiteConnectionDefaultPov> AllConnectionDefaults =
            new[]
            {
                Classification,
                Department,
                Location
            };

        /// <summary>
        /// Static initializers run in declaration order, so this list and AllConnectionDefaults
        /// must stay below the five instances. If they were moved above them, they would hold
        /// nulls.
        /// </summary>
        public static readonly IReadOnlyCollection<NetSuitePov> All = new[]
        {
            Account, Entity, Classification, Department, Location
        };
    }
}
