/*
 * Loads data-adaptor bindings from two XML files of the same name: an application file under the
 * configuration folder and a user file under the app-data Adapters folder. Callers can also add or
 * delete user bindings. Each list is read once through GetBindings and the abstract LoadFromXml,
 * tagged with its binding type and kept in a lazily filled cache. AddBinding and DeleteBinding
 * change the user cache, then rewrite the whole user file through the abstract SaveToXml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using Prism.Logging;
using Services.Serialization.Contracts;
using IConfigurationFolderLocator = Services.Serialization.Contracts.IConfigurationFolderLocator;

namespace DataAdaptors.Common.Bindings
{
    public abstract class BindingServiceBase<T> : IBindingService<T>
        where T : class, IDataAdaptorBinding
    {
        private readonly IConfigurationFolderLocator _configurationFolderLocator;
        /// <summary>
        /// User bindings are both read from and written to this folder; application bindings are
        /// only read, from the locator's path.
        /// </summary>
        private static readonly string AdaptersPath = Path.Combine(Services.Contracts.Constants.AppDataApplicationFolder, "Adapters");
        /// <summary>
        /// Null until first read. Once filled, an empty list from a missing folder or file stays
        /// cached, and the disk is not read again for the life of the service.
        /// </summary>
        private List<T> _applicationBindingCache;
        private List<T> _userBindingCache;

        protected abstract string BindingsFileName { get; }

        protected BindingServiceBase(IConfigurationFolderLocator configurationFolderLocator, ILoggerFacade logger)
        {
            Ensure.That(configurationFolderLocator, nameof(configurationFolderLocator)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _configurationFolderLocator = configurationFolderLocator;
            Logger = logger;
        }

        protected ILoggerFacade Logger { get; }

        public IReadOnlyCollection<T> GetBindings()
        {
            // Application bindings come first, then user bindings.
            return GetApplicationBindings().Concat(GetUserBindings()).ToReadOnly();
        }

        public void AddBinding(T binding)
        {
            try
            {
                // The binding is added to the cache directly, so the cache is loaded first.
                GetUserBindings();
                _userBindingCache.Add(binding);

                // Saves a snapshot of the cache after the add. If saving throws, the error is only
                // logged and the cache keeps the new binding.
                List<T> bindings = GetUserBindings().ToList();
                Directory.CreateDirectory(AdaptersPath);
                string filePath = Path.Combine(AdaptersPath, BindingsFileName);

                SaveToXml(bindings, filePath);
            }
            catch (Exception exception)
            {
                Logger.Error($"[{GetType().Name}] {exception}");
            }
        }

        public void DeleteBinding(string name)
        {
            try
            {
                // Removes every binding with that name, not just the first; the cache is loaded
                // first.
                GetUserBindings();
                // Names are matched by ordinal string equality. A name with no match leaves the
                // cache unchanged, but the file is still rewritten.
                _userBindingCache.RemoveAll(b => b.Name == name);

                List<T> bindings = GetUserBindings().ToList();
                string filePath = Path.Combine(AdaptersPath, BindingsFileName);

                SaveToXml(bindings, filePath);
            }
            catch (Exception exception)
            {
                Logger.Error($"[{GetType().Name}] {exception}");
            }
        }

        protected abstract void SaveToXml(IReadOnlyList<T> userBindings, string filePath);
        protected abstract IReadOnlyList<T> LoadFromXml(string filePath);

        private IEnumerable<T> GetApplicationBindings()
        {
            // Yields a Clone of each cached binding rather than the cached instance, so every call
            // produces new objects.
            return (_applicationBindingCache ??
                   (_applicationBindingCache = GetBindings(_configurationFolderLocator.ConfigurationFolderPath, DataAdaptorBindingType.Application).ToList())
                   ).Select(x => (T)x.Clone());
        }

        private IEnumerable<T> GetUserBindings()
        {
            return (_userBindingCache ??
                   (_userBindingCache = GetBindings(AdaptersPath, DataAdaptorBindingType.User).ToList())
                   ).Select(x => (T)x.Clone());
        }


        private IEnumerable<T> GetBindings(string folderPath, DataAdaptorBindingType type)
        {
            if (!Directory.Exists(folderPath))
            {
                Logger.Info($"[{GetType().Name}] Can't find folder {folderPath}.");
                return Enumerable.Empty<T>();
            }

            string filePath = Path.Combine(folderPath, BindingsFileName);
            if (!File.Exists(filePath))
            {
                Logger.Info($"[{GetType().Name}] Can't find file {filePath}.");
                return Enumerable.Empty<T>();
            }

            Logger.Info($"[{GetType().Name}] Reading file {filePath}...");

            try
            {
                IReadOnlyList<T> bindings = LoadFromXml(filePath);

                foreach (T binding in bindings)
                {
                    // Stamps each loaded binding with the source it came from, overwriting
                    // whatever LoadFromXml set.
                    binding.Type = type;
                }

                return bindings;
            }
            catch (Exception exception)
            {
                Logger.Error($"[{GetType().Name}] {exception}");
                // A read or parse failure is logged and treated like a missing file.
                return Enumerable.Empty<T>();
            }
        }
    }
}
