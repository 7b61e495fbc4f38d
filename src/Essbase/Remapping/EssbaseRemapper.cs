/*
 * Runs the two remapping steps for one change from an old connection to a new one. It builds a
 * single mapping connector from the parameters at construction time and hands that same connector
 * to both the anchor remapper and the POV-defaults remapper. Any setup the connector does
 * therefore happens once per remapper, not once per call.
 */
using EnsureThat;
using System;
using System.Collections.Generic;
using Data;

namespace Essbase.Remapping
{
    internal sealed class EssbaseRemapper : IEssbaseRemapper
    {
        private readonly IEssbaseAnchorRemapper _anchorRemapper;
        private readonly IEssbasePovsRemapper _povsRemapper;
        private readonly EssbaseRemappingParameters _remappingParameters;
        private readonly IEssbaseMappingConnector _mappingConnector;

        public EssbaseRemapper(
            IEssbaseAnchorRemapper anchorRemapper,
            IEssbasePovsRemapper povsRemapper,
            EssbaseRemappingParameters remappingParameters,
            Func<EssbaseRemappingParameters, IEssbaseMappingConnector> mappingConnectorFactory)
        {
            Ensure.That(anchorRemapper, nameof(anchorRemapper)).IsNotNull();
            Ensure.That(povsRemapper, nameof(povsRemapper)).IsNotNull();
            Ensure.That(remappingParameters, nameof(remappingParameters)).IsNotNull();
            Ensure.That(mappingConnectorFactory, nameof(mappingConnectorFactory)).IsNotNull();

            _anchorRemapper = anchorRemapper;
            _povsRemapper = povsRemapper;
            _remappingParameters = remappingParameters;
            // The factory is called here, once, so a failure in building the mappings surfaces
            // from this constructor.
            _mappingConnector = mappingConnectorFactory(remappingParameters);
        }

        public void RemapAnchors(IEnumerable<ITagAnchor> anchors)
        {
            Ensure.That(anchors, nameof(anchors)).IsNotNull();

            _anchorRemapper.RemapAnchors(anchors, _mappingConnector);
        }

        public void RemapPovDefaults()
        {
            // The new connection is the target whose POV defaults are rewritten.
            _povsRemapper.RemapPovDefaults(_remappingParameters.NewConnection, _mappingConnector);
        }
    }
}
