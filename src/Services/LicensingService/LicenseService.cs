/*
 * Loads one encrypted licence and its licence code, from the per-user store or from application
 * configuration, decrypts the licence and parses it into a License, then answers every later
 * question from those two loaded objects. Initialize or LoadLicense must run first; until both a
 * licence and a code are loaded, every check reports NotLicensed and every query returns false or
 * null. Each public check calls ValidateLicense again, directly or through
 * ValidateLicenseInternal, so the result always reflects the current time and the current loaded
 * state. VerifyLicense turns that result into an information message, a warning, the licence
 * dialog or an application shutdown.
 */
using Data;
using Unity;
using EnsureThat;
using Services.Application.Contracts.MessageService;
using Services.Contracts.License;
using Services.Interfaces;
using System;
using System.Text;
using System.Windows;
using Common.Helpers;

namespace Services.LicensingService
{
    /// <summary>
    /// Holds at most one licence and one code at a time. A LoadLicense call with non-empty input
    /// replaces the matching field, and nothing here resets either field to null.
    /// </summary>
    internal sealed class LicenseService : ILicensingService
    {
        #region Fields

        private readonly IMessageService _messageService;
        private readonly IUnityContainer _unityContainer;
        private readonly EncryptionReader _encryptionReader;
        private readonly ILicenseDataStore _licenseDataStore;
        /// <summary>
        /// Set only after a successful decrypt and parse in LoadLicense. While null,
        /// ValidateLicense returns NotLicensed and the access checks return false.
        /// </summary>
        private License _loadedLicense;
        /// <summary>
        /// Holds the plain code, decrypted if it was locally generated, that ValidateLicense
        /// compares with _loadedLicense.Code.
        /// </summary>
        private LicenseCode _loadedLicenseCode;

        #endregion

        #region Constructor

        public LicenseService(IMessageService messageService,
                              IUnityContainer unityContainer,
                              EncryptionReader encryptionReader,
                              ILicenseDataStore licenseDataStore)
        {
            // Each dependency is checked before any field is assigned, so a null argument stops
            // construction with an exception.
            Ensure.That(messageService, "messageService").IsNotNull();
            Ensure.That(unityContainer, "unityContainer").IsNotNull();
            Ensure.That(encryptionReader, "encryptionReader").IsNotNull();
            Ensure.That(licenseDataStore, "licenseDataStore").IsNotNull();
            
            _messageService = messageService;
            _unityContainer = unityContainer;
            _encryptionReader = encryptionReader;
            _licenseDataStore = licenseDataStore;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Called once the licence is loaded; decides whether to warn, shut down or ask for a
        /// licence.
        /// </summary>
        public void VerifyLicense()
        {
            // Calls ValidateLicense rather than ValidateLicenseInternal, so an expired
            // application-wide licence arrives as LicensePeriodExpired and gets its warning, not
            // as Licensed.
            var validationResult = ValidateLicense();

            switch (validationResult)
            {
                case LicenseValidationResult.Licensed:
                    // Non-empty only for Evaluation licences, so for any other type control
                    // reaches the days-left branch below.
                    var licenseMessage = GetLicensingMessage();

                    // The evaluation message takes precedence, so the days-left warning only
                    // appears for other licence types.
                    if (!string.IsNullOrWhiteSpace(licenseMessage))
                    {
                        _messageService.ShowInformation(licenseMessage, Services.Properties.Resources.LicenseViewModelExecuteRequestCommandMessageBoxCaption);
                    }
                    else
                    {
                        if (!IsAPerpertualLicense())
                        {
                            // Not null here: the same validation just returned Licensed, and that
                            // result always passes ValidateLicenseInternal.
                            var endDate = GetDisplayDetails().LicensePeriodEndDate;

                            if (!string.IsNullOrWhiteSpace(endDate))
                            {
                                // Round-trips the short date string through the current culture,
                                // so the time of day is lost and endingDate is midnight at the
                                // start of the end date.
                                DateTime endingDate = DateTime.Parse(endDate);

                                // Only an end date still in the future gets the countdown, and
                                // ShowLeftDaysMessage shows it only when 30 days or fewer remain.
                                // For example, an end date 45 days away produces no message.
                                if (DateTime.Now < endingDate)
                                {
                                    ShowLeftDaysMessage(endingDate);
                                }
                            }
                        }
                    }
                    break;
                case LicenseValidationResult.LicenseFileExpired:
                case LicenseValidationResult.NotLicensed:
                case LicenseValidationResult.LicenseCodeMismatch:
                    // With an application-wide licence the user cannot supply one, so the
                    // application closes; with per-user licences the dialog lets them enter one.
                    if (!Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense)
                    {
                        _messageService.ShowWarning(Properties.Resources.ApplicationMenuViewModelApplicationLicenseNotLicensedMessage, Services.Properties.Resources.LicenseViewModelExecuteRequestCommandMessageBoxCaption);
                        // Shutdown asks WPF to end the application, but the call returns and the
                        // switch still breaks normally.
                        System.Windows.Application.Current.Shutdown();
                    }
                    else
                        ShowLicenseDialog();

                    break;
                // An expired application licence only warns and keeps running;
                // ValidateLicenseInternal still grants access for it.
                case LicenseValidationResult.LicensePeriodExpired:
                    _messageService.ShowWarning(Properties.Resources.ApplicationMenuViewModelLicenseExpiredMessage, Services.Properties.Resources.LicenseViewModelExecuteRequestCommandMessageBoxCaption);

                    if (Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense)
                        ShowLicenseDialog();

                    break;
                // ValidateLicense only ever returns Licensed, NotLicensed, LicenseCodeMismatch or
                // LicensePeriodExpired, so VerifyLicense never receives this value or
                // LicenseFileExpired.
                case LicenseValidationResult.NotSet:
                    break;
                default:
                    // Reached only if LicenseValidationResult gains a value not handled above.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void ShowLicenseDialog()
        {
            // The dialog is resolved through the container so its constructor dependencies are
            // supplied.
            var licenseDialog = _unityContainer.Resolve<LicenseDialog>();

            // Owned by the main window so the modal dialog stays above it.
            licenseDialog.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so VerifyLicense returns only after the
            // user has dealt with it.
            licenseDialog.ShowDialog();
        }

        public void Initialize()
        {         
            // Per-user licences come from the user settings store; otherwise the licence comes
            // from application configuration.
            if (Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense)
            {
                // With no stored data nothing is loaded, and the fields keep whatever they held
                // before, which is null on a new service.
                if (_licenseDataStore.HasLicenseData())
                {
                    // In the per-user path, whether the code is locally generated comes from
                    // application settings rather than from the data store.
                    LoadLicense(_licenseDataStore.LicenseData, _licenseDataStore.LicenseCode, Common.Properties.Settings.Default.CodeIsLocallyGenerated, Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense);
                }
            }
            else
            {
                // Whitespace-only configuration data counts as absent here, while LoadLicense
                // itself skips only null or empty data.
                if (!string.IsNullOrWhiteSpace(Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.ApplicationLicenseData))
                {
                    LoadLicense(Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.ApplicationLicenseData, Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.ApplicationLicenseCode, Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.ApplicationCodeIsLocallyGenerated, Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense);
                }
            }
        }

        /// <summary>
        /// Licence data and code load independently; either can be absent, in which case validation
        /// reports NotLicensed.
        /// </summary>
        public void LoadLicense(string licenseData, string licenseCode, bool isLocallyGenerated, bool isUserLicense)
        {
            // Only null or empty data is skipped. Whitespace reaches decryption, fails, and is
            // swallowed below.
            if (!string.IsNullOrEmpty(licenseData))
            {
                try
                {
                    // Any decryption or XML failure is swallowed; a previously loaded licence is
                    // then kept, or there is none, giving NotLicensed.
                    var decryptedLicenseData = _encryptionReader.GetSymmetricStreamFromValue(licenseData, EncryptionOperation.Decrypt).ReadToEnd();
                    // FromXml throws on a missing required element or a bad bool, enum or date
                    // value, and the catch below absorbs that too.
                    _loadedLicense = License.FromXml(decryptedLicenseData);

                    if (_loadedLicense != null)
                    {
                        // Taken from the caller, not from the XML. ValidateLicenseInternal uses it
                        // to decide whether an expired licence still grants access.
                        _loadedLicense.IsAUserLicense = isUserLicense;
                    }
                }
                catch (Exception)
                {
                }
            }

            // The code loads independently of the licence data, so it is stored even when
            // decryption of the data failed just above.
            if (!string.IsNullOrEmpty(licenseCode))
            {
                // A locally generated code is stored encrypted, as returned by
                // GenerateLicenseCode, and is decrypted here before comparison.
                _loadedLicenseCode = new LicenseCode
                                     {
                                         Code = isLocallyGenerated
                                                    ? _encryptionReader.GetSymmetricStreamFromValue(licenseCode, EncryptionOperation.Decrypt, true).ReadToEnd() : licenseCode,
                                         IsLocallyGenerated = isLocallyGenerated
                                     };
            }
        }

        /// <summary>
        /// Later checks overwrite earlier ones, so an expired licence reports LicensePeriodExpired
        /// even when its code does not match.
        /// </summary>
        public LicenseValidationResult ValidateLicense()
        {
            // Starts as Licensed and changes only when a check below fails.
            var validationResult = LicenseValidationResult.Licensed;

            // No code is loaded
            if (_loadedLicenseCode == null || _loadedLicense == null)
            {
                validationResult = LicenseValidationResult.NotLicensed;
            }
            else
            {                
                // Dashes and case are ignored, so "AB-CD" matches "abcd".
                if (!_loadedLicense.Code.Replace("-", "").Equals(_loadedLicenseCode.Code.Replace("-",""), StringComparison.InvariantCultureIgnoreCase))
                {
                    validationResult = LicenseValidationResult.LicenseCodeMismatch;
                }

                if (!_loadedLicense.IsAPerpertualLicence)
                {
                    // A null end date makes this comparison false, so a non-perpetual licence
                    // without LicensePeriodEndDate never expires.
                    if (DateTime.Now > _loadedLicense.LicensePeriodEndDate)
                    {
                        // An end date without a time part parses to midnight, so the licence
                        // counts as expired from the first moment of that day.
                        validationResult = LicenseValidationResult.LicensePeriodExpired;
                    }
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Returns null when the licence does not validate; VerifyLicense only calls it after
        /// Licensed.
        /// </summary>
        public LicenseDisplayDetails GetDisplayDetails()
        {
            // Expired application-wide licences pass this check, so they still show their details.
            if (!ValidateLicenseInternal())
            {
                return null;
            }

            // An empty text field shows the not-applicable label, an empty seat count shows "1",
            // and an empty support field becomes null.
            var details = new LicenseDisplayDetails()
                                  {
                                      Username = !string.IsNullOrEmpty(_loadedLicense.Username)
                                                     ? _loadedLicense.Username
                                                     : Services.Properties.Resources.LicenseServiceNotApplicable,
                                      ClientContactEmail = !string.IsNullOrEmpty(_loadedLicense.ClientContactEmail)
                                                               ? _loadedLicense.ClientContactEmail
                                                               : Services.Properties.Resources.LicenseServiceNotApplicable,
                                      ClientContactName = !string.IsNullOrEmpty(_loadedLicense.ClientContactName)
                                                              ? _loadedLicense.ClientContactName
                                                              : Services.Properties.Resources.LicenseServiceNotApplicable,
                                      ClientName = !string.IsNullOrEmpty(_loadedLicense.ClientName)
                                                       ? _loadedLicense.ClientName
                                                       : Services.Properties.Resources.LicenseServiceNotApplicable,
                                      LicensePeriodEndDate = _loadedLicense.IsAPerpertualLicence
                                                                 ? Services.Properties.Resources.LicenseServiceNoneDisplayLabel
                                                                 : _loadedLicense.LicensePeriodEndDate.HasValue
                                                                       ? _loadedLicense.LicensePeriodEndDate.
                                                                             Value.ToShortDateString()
                                                                       : Services.Properties.Resources.LicenseServiceNoneDisplayLabel,
                                      LicenseType = EnumHelper.GetDescription(_loadedLicense.LicenseType),
                                      NumberOfSeats =
                                          !string.IsNullOrEmpty(_loadedLicense.NumberOfSeats)
                                              ? _loadedLicense.NumberOfSeats
                                              : "1",
                                      PrimarySupportName =
                                          !string.IsNullOrEmpty(_loadedLicense.PrimarySupportName)
                                              ? _loadedLicense.PrimarySupportName
                                              : null,

                                      PrimarySupportTelNo =
                                          !string.IsNullOrEmpty(_loadedLicense.PrimarySupportTelNo)
                                              ? _loadedLicense.PrimarySupportTelNo
                                              : null,

                                      PrimarySupportEmail =
                                          !string.IsNullOrEmpty(_loadedLicense.PrimarySupportEmail)
                                              ? _loadedLicense.PrimarySupportEmail
                                              : null,

                                      PrimarySupportPortal =
                                          !string.IsNullOrEmpty(_loadedLicense.PrimarySupportPortal)
                                              ? _loadedLicense.PrimarySupportPortal
                                              : null,

                                      SecondarySupportName =
                                          !string.IsNullOrEmpty(_loadedLicense.SecondarySupportName)
                                              ? _loadedLicense.SecondarySupportName
                                              : null,

                                      SecondarySupportTelNo =
                                          !string.IsNullOrEmpty(_loadedLicense.SecondarySupportTelNo)
                                              ? _loadedLicense.SecondarySupportTelNo
                                              : null,

                                      SecondarySupportEmail =
                                          !string.IsNullOrEmpty(_loadedLicense.SecondarySupportEmail)
                                              ? _loadedLicense.SecondarySupportEmail
                                              : null,

                                      SecondarySupportPortal =
                                          !string.IsNullOrEmpty(_loadedLicense.SecondarySupportPortal)
                                              ? _loadedLicense.SecondarySupportPortal
                                              : null,
                                  };

            return details;
        }
        
        /// <summary>
        /// Unlike CheckAccessAndNotifyOnFailure, this check shows no message on failure.
        /// </summary>
        public bool CheckAccess(LicenseType requiredLevel)
        {
            return ValidateLicenseLevel(requiredLevel);
        }

        public bool CheckAccessAndNotifyOnFailure(LicenseType requiredLevel)
        {
            var result = ValidateLicenseLevel(requiredLevel);

            if (!result)
            {
                // The warning appears only when the check fails, and the caller still receives the
                // false result.
                ShowLicenseServiceCheckAccessMessage();
            }

            return result;
        }

        /// <summary>
        /// A NotSet licence type grants every authority; otherwise the id must be listed, compared
        /// case-sensitively.
        /// </summary>
        public bool CheckAccess(string authorityId)
        {
            // Also returns false for an expired user licence, because ValidateLicenseInternal
            // rejects it.
            if (!ValidateLicenseInternal())
            {
                return false;
            }

            return _loadedLicense.LicenseType == LicenseType.NotSet || _loadedLicense.Authorities.Contains(authorityId);
        }

        /// <summary>
        /// Matches the type's FullName against the provider names after UpdateNamespaces.
        /// </summary>
        public bool CheckAccess(Type dataProviderType)
        {
            if (!ValidateLicenseInternal())
            {
                return false;
            }

            // FullName writes a nested type with '+', as in Outer+Inner, so a stored provider name
            // must use the same form after UpdateNamespaces to match.
            return _loadedLicense.LicenseType == LicenseType.NotSet || _loadedLicense.DataProviders.Contains(dataProviderType.FullName);
        }


        /// <summary>
        /// The returned text is encrypted; LoadLicense decrypts it when isLocallyGenerated is true.
        /// </summary>
        public string GenerateLicenseCode()
        {
            // The default Guid format is 36 lowercase characters with four dashes. Because
            // ValidateLicense strips dashes and ignores case, the same code written in uppercase
            // or without dashes still matches.
            string codeValue = Guid.NewGuid().ToString();
            codeValue = _encryptionReader.GetSymmetricStreamFromValue(codeValue, EncryptionOperation.Encrypt, true).ReadToEnd();
            return codeValue;
        }


        /// <summary>
        /// Returns null for an invalid licence and an empty string for a non-evaluation one;
        /// VerifyLicense treats both as no message.
        /// </summary>
        public string GetLicensingMessage()
        {
            if (!ValidateLicenseInternal())
            {
                return null;
            }

            string message = string.Empty;

            // Only Evaluation licences produce text; every other valid type returns the empty
            // string.
            if (_loadedLicense.LicenseType == LicenseType.Evaluation)
            {
                var builder = new StringBuilder();

                // With an end date, the date line ends in a line break and the AppendLine below
                // adds a blank line. The perpetual text uses Append, so only one line break
                // separates it from the contact line.
                if (_loadedLicense.LicensePeriodEndDate.HasValue)
                {
                    builder.AppendLine(string.Format(Services.Properties.Resources.LicenseServiceGetLicensingMessage1,
                                                                   _loadedLicense.LicensePeriodEndDate.Value.ToShortDateString()));
                }
                else
                {
                    builder.Append(Services.Properties.Resources.LicenseServiceGetLicensingPerpetualLicenseMessage);
                }

                builder.AppendLine();
                builder.Append(string.Format(Services.Properties.Resources.LicenseServiceGetLicensingMessage2, "+44 (0) 20 0000 0000"));

                message = builder.ToString();
            }

            return message;
        }

        /// <summary>
        /// Returns null for an invalid licence, text for Evaluation and Full, and an empty string
        /// for any other type.
        /// </summary>
        public string GetLicensingLoadMessage()
        {
            if (!ValidateLicenseInternal())
            {
                return null;
            }

            string message = string.Empty;

            switch (_loadedLicense.LicenseType)
            {
                case LicenseType.Evaluation:
                    var builder = new StringBuilder();
                    builder.AppendLine(Services.Properties.Resources.LicenseServiceGetLicensingLoadMessageEvaluationMessage1);
                    builder.AppendLine();
                    // A missing end date fills this placeholder with an empty string rather than
                    // failing.
                    builder.AppendLine(string.Format(Services.Properties.Resources.LicenseServiceGetLicensingLoadMessageEvaluationMessage2, _loadedLicense.LicensePeriodEndDate?.ToShortDateString() ?? string.Empty));
                    builder.AppendLine();
                    builder.Append(string.Format(Services.Properties.Resources.LicenseServiceGetLicensingLoadMessageEvaluationMessage3, "+44 (0) 20 0000 0000"));
                    message = builder.ToString();
                    break;
                case LicenseType.Full:
                    // The two leading line breaks mean the end-date part begins after a blank line
                    // wherever FullMessage1 places it.
                    builder = new StringBuilder();
                    builder.AppendLine();
                    builder.AppendLine();
                    builder.Append(string.Format(Services.Properties.Resources.LicenseServiceGetLicensingLoadMessageFullMessage2, _loadedLicense.LicensePeriodEndDate?.ToShortDateString() ?? string.Empty));
                    // The end-date part is placed into the Full message only when an end date
                    // exists; otherwise an empty string is passed.
                    message = string.Format(Services.Properties.Resources.LicenseServiceGetLicensingLoadMessageFullMessage1, _loadedLicense.LicensePeriodEndDate.HasValue ? builder.ToString() : string.Empty);
                    break;
            }

            return message;
        }

        /// <summary>
        /// Reads the loaded licence without validating it, so it can be true for a licence whose
        /// code does not match. It returns false when nothing is loaded.
        /// </summary>
        public bool IsAPerpertualLicense()
        {
            return _loadedLicense != null && _loadedLicense.IsAPerpertualLicence;
        }

        private void ShowLeftDaysMessage(DateTime endDate)
        {
            // Fractional days: with endDate at midnight 10 days and 6 hours ahead, days is 10.25,
            // within the 30-day window.
            double days = (endDate - DateTime.Now).TotalDays;
            int leftDays = 30;

            // Per-user and application-wide licences get different expiry texts, chosen by the
            // same UseUserLicense setting that VerifyLicense uses.
            if (days <= leftDays)
            { string licenseExpiryMessage = Common.CustomConfiguration.CustomApplicationSettings.ApplicationLicense.UseUserLicense ? Services.Properties.Resources.ApplicationMenuViewModelLicensingExpirySoonMessage :
                                                    Services.Properties.Resources.ApplicationMenuViewModelApplicationLicenseLicensingExpirySoonMessage;

                // The end date fills the first placeholder in the current culture's short date
                // format, and the support contact fills the second.
                _messageService.ShowInformation(string.Format(licenseExpiryMessage, endDate.ToShortDateString(), "support@vendor.example"),
                                                             Services.Properties.Resources.LicenseViewModelExecuteRequestCommandMessageBoxCaption);
            }
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Valid licences pass, and so do expired application-wide (non-user) licences, keeping
        /// features available after expiry; an expired user licence fails.
        /// </summary>
        private bool ValidateLicenseInternal()
        {
            bool status = true;

            var validationResult = ValidateLicense();

            // Traced by result: Licensed passes, LicensePeriodExpired passes only for a loaded
            // non-user licence, and NotLicensed or LicenseCodeMismatch fail. The null check
            // matters because NotLicensed can occur while _loadedLicense is null.
            if ((!(validationResult == LicenseValidationResult.LicensePeriodExpired && (_loadedLicense != null && !_loadedLicense.IsAUserLicense))) && validationResult != LicenseValidationResult.Licensed)
            {
                status = false;
            }

            return status;
        }

        private bool ValidateLicenseLevel(LicenseType requiredLevel)
        {
            // Relies on LicenseType's numeric order: access is granted when the loaded type is at
            // or above requiredLevel.
            return ValidateLicenseInternal() && !(_loadedLicense.LicenseType < requiredLevel);
        }

        private void ShowLicenseServiceCheckAccessMessage()
        {
            // Shown with the message service's default caption, since no caption is passed, unlike
            // the other warnings here.
            _messageService.ShowWarning(Properties.Resources.LicenseServiceCheckAccessMessage);

        }

        #endregion
    }
}
