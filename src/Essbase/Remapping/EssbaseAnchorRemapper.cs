/*
 * Rewrites each tag anchor's configuration so its dimension entries follow a new dimension
 * mapping. For every anchor it takes a clone of the configuration and strips all dimension label
 * and path keys from the live dictionary. It then walks the connector's new dimension keys. Where
 * an old key maps to the new one, label and path are copied across from the clone; where none
 * does, both are set to the dimension's unique name. Keys that are not dimension keys stay
 * untouched.
 */
namespace Essbase.Remapping {
    using System.Collections.Generic;
    using System.Linq;
    using global::Data;
    using EnsureThat;
    using Common.Helpers;

    internal sealed class EssbaseAnchorRemapper : IEssbaseAnchorRemapper {
        public void RemapAnchors(IEnumerable<ITagAnchor> anchors, IEssbaseMappingConnector mappingConnector) {
            Ensure.That(anchors, "anchors").IsNotNull();
            Ensure.That(mappingConnector, "mappingConnector").IsNotNull();

            foreach (ITagAnchor anchor in anchors) {
                RemapAnchor(anchor, mappingConnector);
            }
        }

        private void RemapAnchor(ITagAnchor anchor, IEssbaseMappingConnector mappingConnector) {
            var newConfiguration = anchor.Data.Configuration;
            // The clone is taken before removal so that CopyDimension can still read the old label
            // and path values after they are cleared from the live dictionary.
            var oldConfiguration = ((IDictionary<string, string>)newConfiguration).Clone();

            RemoveDimensionsFromConfiguration(newConfiguration);

            foreach (var newDim in mappingConnector.NewDimensionMappings.UniqueNameByConfigKey) {
                string newDimKey = newDim.Key;
                string oldDimKey = mappingConnector.TryGetOldDimensionKeyByNewDimensionKey(newDimKey);

                // A new dimension with no old counterpart has no prior selection to carry over, so
                // it falls back to its top member's unique name.
                if (string.IsNullOrWhiteSpace(oldDimKey)) {
                    SetDimensionTopMember(newConfiguration, newDimKey, mappingConnector, newDim.Value);
                    continue;
                }

                CopyDimension(oldConfiguration, oldDimKey, newConfiguration, newDimKey);
            }
        }

        /// <summary>
        /// For example, old key Dim1 and new key Dim3 copy Dim1_Label to Dim3_Label and Dim1_Path
        /// to Dim3_Path. The IDictionary indexer throws KeyNotFoundException if either old entry is
        /// absent.
        /// </summary>
        private static void CopyDimension(
            IDictionary<string, string> oldConfiguration,
            string oldDimensionKey,
            IDictionary<string, string> newConfiguration,
            string newDimensionKey) {
            var dimLabelValue = oldConfiguration[Label(oldDimensionKey)];
            newConfiguration[Label(newDimensionKey)] = dimLabelValue;

            var dimPathValue = oldConfiguration[Path(oldDimensionKey)];
            newConfiguration[Path(newDimensionKey)] = dimPathValue;
        }

        private static void SetDimensionTopMember(
            IDictionary<string, string> newConfiguration, 
            string newDimensionKey,
            IEssbaseMappingConnector mappingConnector, 
            string dimensionName) {
            string uniqName = mappingConnector.GetDimensionUniqNameByDimensionName(dimensionName);

            newConfiguration[Label(newDimensionKey)] = uniqName;
            newConfiguration[Path(newDimensionKey)] = uniqName;
        }

        private void RemoveDimensionsFromConfiguration(IDictionary<string, string> configuration) {
            // ToList materialises the matches first, because removing entries while enumerating
            // the dictionary would invalidate the enumerator.
            var dimensionKeys = configuration.Where(conf => IsDimensionKey(conf.Key)).ToList();
            foreach (var dim in dimensionKeys) {
                configuration.Remove(dim.Key);
            }
        }

        private bool IsDimensionKey(string key) {
            // Dim2_Path and Dim2_Label match. Dimension and Dim2 do not, since each needs both the
            // Dim prefix and one of the two suffixes.
            return key.StartsWith("Dim") && (key.EndsWith("_Path") || key.EndsWith("_Label"));
        }

        private static string Path(string dimensionKey) {
            return dimensionKey + "_Path";
        }

        private static string Label(string dimensionKey) {
            return dimensionKey + "_Label";
        }
    }
}
