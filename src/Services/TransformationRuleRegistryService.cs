/*
 * Keeps transformation rule registries keyed by version number. They are loaded asynchronously
 * from four XML files in the "Configuration" folder under the application's base directory. The
 * constructor starts one delegate BeginInvoke per file. Each load runs on a pool thread, and
 * EndLoadRegistry adds any non-null result to the shared dictionary under a lock. A lookup returns
 * null until the matching load has finished, so a caller right after construction may see null.
 * Entries are keyed by the Version inside the loaded registry, not by file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using Common;
using Common.Interfaces;
using Data;
using Services.Interfaces;

namespace Services
{
    internal sealed class TransformationRuleRegistryService : ITransformationRuleRegistryService
    {
        /// <summary>
        /// The delegate type exists so BeginInvoke and EndInvoke can run the loader asynchronously
        /// and recover its result in the callback.
        /// </summary>
        private delegate XbrlTransformationRuleRegistry RuleLoader(string path);

        private readonly GenericILog<TransformationRuleRegistryService> _log;
        private readonly Dictionary<int, XbrlTransformationRuleRegistry> _ruleRegistries;
        private readonly IXmlSerializationService _xmlService;
        /// <summary>
        /// Guards _ruleRegistries, which the loader callbacks on pool threads and lookups on other
        /// threads touch concurrently.
        /// </summary>
        private readonly object _syncRoot = new object();
        private readonly string _configurationBaseDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configuration\\");

        public TransformationRuleRegistryService(GenericILog<TransformationRuleRegistryService> log, IXmlSerializationService xmlService)
        {
            _xmlService = xmlService;
            _log = log;
            _log.Debug("Entering TransformationRuleRegistryService() .ctor");

            // The dictionary must exist before the loads start, because a callback may run before
            // the constructor returns.
            _ruleRegistries = new Dictionary<int, XbrlTransformationRuleRegistry>();
            
            // Begin loading of the Transformation Rules Registry Versions on background threads.
            new RuleLoader(BeginLoadRegistry).BeginInvoke("TRRv1.xml", EndLoadRegistry, null);
            new RuleLoader(BeginLoadRegistry).BeginInvoke("TRRv2.xml", EndLoadRegistry, null);
            new RuleLoader(BeginLoadRegistry).BeginInvoke("TRRv3.xml", EndLoadRegistry, null);
            new RuleLoader(BeginLoadRegistry).BeginInvoke("TRRv4.xml", EndLoadRegistry, null);
        }

        #region ITransformationRuleRegistryService members

        public XbrlTransformationRuleRegistry GetTransformationRuleRegistry(int version)
        {
            XbrlTransformationRuleRegistry registry = null;

            lock (_syncRoot)
            {
                // A version that never loaded, or whose load has not finished yet, gives null
                // rather than throwing.
                if (_ruleRegistries.ContainsKey(version))
                {
                    registry = _ruleRegistries[version];
                }
            }

            return registry;
        }

        #endregion
        #region Private members

        /// <summary>
        /// Runs on a pool thread and does the whole synchronous load; the name does not mean the
        /// work is split.
        /// </summary>
        private XbrlTransformationRuleRegistry BeginLoadRegistry(string path)
        {
            _log.Debug("Entering BeginLoadRegistry()");

            var registry = _xmlService.LoadTransformationRuleRegistry(Path.Combine(_configurationBaseDirectory, path));

            _log.Debug("Exiting BeginLoadRegistry()");

            return registry;
        }

        private void EndLoadRegistry(IAsyncResult result)
        {
            _log.Debug("Entering EndLoadRegistry()");

            // The loader gives null for a missing or unreadable file, so a failed file never adds
            // its version.
            var registry = ((RuleLoader) ((AsyncResult) result).AsyncDelegate).EndInvoke(result);
            if (registry == null)
            {
                return;
            }

            lock (_syncRoot)
            {
                // If two files report the same Version, the first to finish is kept and the later
                // one is discarded.
                if (!_ruleRegistries.ContainsKey(registry.Version))
                {
                    _ruleRegistries.Add(registry.Version, registry);
                }
            }

            _log.Debug("Exiting EndLoadRegistry()");
        }

        #endregion
    }
}
