/*
 * Reads the shared application bindings and the per-user bindings from two XML files with the same
 * file name, one in the configuration folder given by the locator and one under the roaming
 * application-data folder. Each list is read once per service instance and cached, and callers
 * always receive Clone results of the cached items. While reading, each binding's Type is set from
 * the file it came from and its secret is unwrapped. AddBinding and DeleteBinding change only the
 * user cache, then write the whole user list back with every secret wrapped again. Failures are
 * logged through the logger and never thrown to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using OneStream.Services;
using Prism.Logging;
using Services.Serialization.Contracts;

namespace OneStream.Bindings
{
    internal sealed class BindingService : IBindingService
    {
        private const string Base64Prefix = "^a87405603d9e458fb5ffc0468f4b7828";
        private const string Base64Suffix = "1348972F-6020-4500-BD88-834FC956B48A$";
        private const string SecretPrefix = @"518020A6-6B9B-49F8-947E-DBB047D206076";
        private const string SecretSuffix = @"4e493c278779b61954be6fb154d86d198";

        /// <summary>
        /// Folder of the user bindings file, under the per-user roaming application-data folder.
        /// </summary>
        private static readonly string AdaptersPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GalvoLin\GalveRia\Adapters");

        /// <summary>
        /// nameof yields only the simple names, so both folders use the same file name.
        /// </summary>
        private const string BindingsFileName = nameof(OneStream) + "." + nameof(Bindings) + ".xml";

        private readonly IConfigurationFolderLocator _configurationFolderLocator;
        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Null means the file has not been read yet; after the first read it holds the list, even
        /// when that list is empty.
        /// </summary>
        private List<OneStreamBinding> _applicationBindingCache;
        private List<OneStreamBinding> _userBindingCache;

        public BindingService(IConfigurationFolderLocator configurationFolderLocator, ILoggerFacade logger)
        {
            Ensure.That(configurationFolderLocator, "configurationFolderLocator").IsNotNull();
            Ensure.That(logger, "logger").IsNotNull();

            _configurationFolderLocator = configurationFolderLocator;
            _logger = logger;
        }

        public IReadOnlyCollection<OneStreamBinding> GetBindings()
        {
            // Application bindings come first, then user bindings; entries with equal names are
            // both returned.
            return GetApplicationBindings().Concat(GetUserBindings()).ToReadOnly();
        }

        public void AddBinding(OneStreamBinding binding)
        {
            // Any failure, including a missing folder or a write error, is logged and leaves the
            // file unchanged, but the cache may already hold the new entry.
            try
            {
                // This relies on _userBindingCache already being filled, for example by an earlier
                // GetBindings call; if it is still null, the exception is caught and logged below.
                _userBindingCache.Add(binding);

                // EncodeSecret then runs on the list from GetUserBindings, whose items come from
                // Clone, not on the list held in the cache.
                var bindings = GetUserBindings().ToList();

                EncodeSecret(bindings);

                // Has no effect when the folder already exists, and lets the first save succeed on
                // a fresh profile.
                Directory.CreateDirectory(AdaptersPath);

                var bindingsConfiguration = new BindingConfiguration { Bindings = bindings };

                var filePath = Path.Combine(AdaptersPath, BindingsFileName);

                // The whole user list is written every time, so the file always mirrors the cache
                // after a successful save.
                XmlDocument.Save(bindingsConfiguration, filePath);
            }
            catch (Exception ex)
            {
                _logger.Error($"[{nameof(BindingService)}] {ex}");
            }
        }

        public void DeleteBinding(string name)
        {
            try
            {
                // Removes every user binding whose Name equals the argument; if none match, the
                // file is still rewritten with the same content. Application bindings are never
                // removed.
                _userBindingCache.RemoveAll(b => b.Name == name);

                var bindings = GetUserBindings().ToList();

                EncodeSecret(bindings);

                var bindingsConfiguration = new BindingConfiguration { Bindings = bindings };

                var filePath = Path.Combine(AdaptersPath, BindingsFileName);

                XmlDocument.Save(bindingsConfiguration, filePath);
            }
            catch (Exception ex)
            {
                _logger.Error($"[{nameof(BindingService)}] {ex}");
            }
        }

        private IEnumerable<OneStreamBinding> GetApplicationBindings()
        {
            // Lazy load: the file is read on the first call only, so later changes to the file are
            // not seen by this instance.
            return (_applicationBindingCache ?? (_applicationBindingCache = GetBindings(_configurationFolderLocator.ConfigurationFolderPath, OneStreamBindingType.Application).ToList())).Select(x => x.Clone());
        }

        private IEnumerable<OneStreamBinding> GetUserBindings()
        {
            return (_userBindingCache ?? (_userBindingCache = GetBindings(AdaptersPath, OneStreamBindingType.User).ToList())).Select(x => x.Clone());
        }

        /// <summary>
        /// Returns an empty sequence, after logging, when the folder or the file is missing or the
        /// file cannot be loaded.
        /// </summary>
        private IEnumerable<OneStreamBinding> GetBindings(string folderPath, OneStreamBindingType type)
        {
            if (!Directory.Exists(folderPath))
            {
                _logger.Info("[BindingService] Can't find folder " + folderPath + ".");

                return Enumerable.Empty<OneStreamBinding>();
            }

            var filePath = Path.Combine(folderPath, BindingsFileName);

            if (!File.Exists(filePath))
            {
                _logger.Info("[BindingService] Can't find file " + filePath + ".");

                return Enumerable.Empty<OneStreamBinding>();
            }

            _logger.Info("[BindingService] Reading file " + filePath + "...");

            try
            {
                var bindings = XmlDocument.Load<BindingConfiguration>(filePath).Bindings;

                foreach (var binding in bindings)
                {
                    // The type comes from the folder being read, so any type value stored in the
                    // file is overwritten.
                    binding.Type = type;
                }

                // Secrets are unwrapped here, before the list is cached, so the cache holds
                // secrets in unwrapped form.
                DecodeSecret(bindings);

                return bindings;
            }
            catch (Exception ex)
            {
                _logger.Error($"[{nameof(BindingService)}] {ex}");

                return Enumerable.Empty<OneStreamBinding>();
            }
        }

        /// <summary>
        /// The plain secret is framed by SecretPrefix and SecretSuffix, the result is UTF-8
        /// Base64-encoded, and that text is framed by Base64Prefix and Base64Suffix. A null secret
        /// concatenates as an empty string, so only the markers around an empty value are stored.
        /// </summary>
        private static void EncodeSecret(IEnumerable<OneStreamBinding> bindings)
        {
            foreach (var binding in bindings)
            {
                binding.AzureAdApiSecret = Base64Prefix + ConvertHelper.Utf8ToBase64String(SecretPrefix + binding.AzureAdApiSecret + SecretSuffix) + Base64Suffix;
            }
        }

        /// <summary>
        /// A value is changed only when both frame pairs are found; any other value, such as a
        /// plain secret, is left as it is. A null secret throws on StartsWith, is logged, and stays
        /// null. Each binding is handled in its own try, so one failure does not stop the others.
        /// </summary>
        private void DecodeSecret(IEnumerable<OneStreamBinding> bindings)
        {
            foreach (var binding in bindings)
            {
                try
                {
                    if (binding.AzureAdApiSecret.StartsWith(Base64Prefix) && binding.AzureAdApiSecret.EndsWith(Base64Suffix))
                    {
                        // Takes the text between the outer markers: the length is the total length
                        // minus both marker lengths.
                        var decodedSecret = ConvertHelper.FromBase64StringToUtf8(binding.AzureAdApiSecret.Substring(Base64Prefix.Length, binding.AzureAdApiSecret.Length - Base64Prefix.Length - Base64Suffix.Length));

                        if (decodedSecret.StartsWith(SecretPrefix) && decodedSecret.EndsWith(SecretSuffix))
                        {
                            // Strips the inner markers the same way, leaving the original secret.
                            binding.AzureAdApiSecret = decodedSecret.Substring(SecretPrefix.Length, decodedSecret.Length - SecretPrefix.Length - SecretSuffix.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error($"[{nameof(BindingService)}] Can't decode Secret! {ex}");
                }
            }
        }
    }
}
