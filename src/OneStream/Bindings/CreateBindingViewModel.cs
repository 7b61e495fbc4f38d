/*
 * Backs the dialog that creates a user binding. It holds the entered fields and fills in two of
 * them for the user: the API URL comes from the server URL, and the application URI comes from the
 * application ID, until the user overrides either one. On confirmation it gets an Azure AD token
 * and pings the server before saving. Two flags record whether each derived field was overridden,
 * and the paired setters read and write them. A FluentValidation validator checks every field,
 * including name uniqueness against the bindings read at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common.Extensions;
using Common.Interaction;
using EnsureThat;
using FluentValidation;
using OneStream.Properties;
using OneStream.Services;
using Prism.Logging;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using SuccincT.Options;

namespace OneStream.Bindings
{
    internal sealed class CreateBindingViewModel : ConfirmationDialogViewModelBase
    {
        private readonly IBindingService _bindingService;

        private readonly IBusyService _busyService;

        private readonly IAzureAdService _azureAdService;

        private readonly IMessageService _messageService;

        private readonly IOneStreamApiService _oneStreamApiService;

        private readonly ILoggerFacade _logger;

        /// <summary>
        /// True once ApiUrl holds a non-blank value that differs from the URL derived from
        /// ServerUrl. While false, each ServerUrl change overwrites ApiUrl.
        /// </summary>
        private bool _isCustomApiUrlUsed;

        private bool _isCustomApplicationUriUsed;

        private string _name = string.Empty;

        private string _serverUrl = string.Empty;

        private string _apiUrl = string.Empty;

        private string _apiSecret = string.Empty;

        private string _applicationId = string.Empty;

        private string _applicationUri = string.Empty;

        private string _tenantId = string.Empty;

        public CreateBindingViewModel(IBindingService bindingService, IBusyService busyService,
            IAzureAdService azureAdService, IMessageService messageService, IOneStreamApiService oneStreamApiService,
            ILoggerFacade logger)
        {
            Ensure.That(bindingService, nameof(bindingService)).IsNotNull();
            Ensure.That(busyService, nameof(busyService)).IsNotNull();
            Ensure.That(azureAdService, nameof(azureAdService)).IsNotNull();
            Ensure.That(messageService, nameof(messageService)).IsNotNull();
            Ensure.That(oneStreamApiService, nameof(oneStreamApiService)).IsNotNull();
            Ensure.That(logger, nameof(logger)).IsNotNull();

            _bindingService = bindingService;
            _busyService = busyService;
            _azureAdService = azureAdService;
            _messageService = messageService;
            _oneStreamApiService = oneStreamApiService;
            _logger = logger;

            // Uses the same key, the class name, as GetBusyStateToken, so the tokens taken during
            // confirmation are requested under this state's key.
            BusyState = busyService.GetBusyState(nameof(CreateBindingViewModel));
            // Read once here. The validator's uniqueness rule checks names against this
            // collection.
            Bindings = _bindingService.GetBindings();

            // Starts validation of every property while all values are still empty. The returned
            // task is not awaited.
            ValidateAllAsync();
        }

        public IReadOnlyCollection<OneStreamBinding> Bindings { get; }

        public string Name
        {
            get => _name;

            set => SetAndValidateValue(ref _name, value, nameof(Name));
        }

        public string ServerUrl
        {
            get => _serverUrl;

            set
            {
                // Returns early when SetAndValidateValue reports false, so the API URL logic below
                // runs only after the base accepts the value.
                if (!SetAndValidateValue(ref _serverUrl, value, nameof(ServerUrl)))
                {
                    return;
                }

                // Clearing both URLs drops the override, so the next server URL typed derives the
                // API URL again.
                if (string.IsNullOrWhiteSpace(ServerUrl) && string.IsNullOrWhiteSpace(ApiUrl))
                {
                    _isCustomApiUrlUsed = false;
                }

                // Runs only when the server URL parses. An unparseable server URL leaves ApiUrl as
                // it was.
                if (!_isCustomApiUrlUsed && TryGetAutoApiUrl().Match(out var url))
                {
                    ApiUrl = url;
                    // The ApiUrl setter already computes false for a derived value. This reset
                    // keeps the flag false even if that setter returned early.
                    _isCustomApiUrlUsed = false;
                }
            }
        }

        public string ApiUrl
        {
            get => _apiUrl;

            set
            {
                if (!SetAndValidateValue(ref _apiUrl, value, nameof(ApiUrl)))
                {
                    return;
                }

                // Counts as an override only when the value is non-blank and either differs from
                // the derived URL or no URL can be derived. Typing exactly the derived value keeps
                // automatic updates on.
                _isCustomApiUrlUsed = !string.IsNullOrWhiteSpace(ApiUrl) &&
                                      (!TryGetAutoApiUrl().Match(out var url) || url != ApiUrl);
            }
        }

        public string ApiSecret
        {
            get => _apiSecret;

            set => SetAndValidateValue(ref _apiSecret, value, nameof(ApiSecret));
        }

        public string ApplicationId
        {
            get => _applicationId;

            set
            {
                if (!SetAndValidateValue(ref _applicationId, value, nameof(ApplicationId)))
                {
                    return;
                }

                // Clearing both fields drops the override, so the next ID typed derives the URI
                // again.
                if (string.IsNullOrWhiteSpace(ApplicationId) && string.IsNullOrWhiteSpace(ApplicationUri))
                {
                    _isCustomApplicationUriUsed = false;
                }

                if (!_isCustomApplicationUriUsed)
                {
                    ApplicationUri = GetAutoApplicationUri();
                    _isCustomApplicationUriUsed = false;
                }
            }
        }

        public string ApplicationUri
        {
            get => _applicationUri;

            set
            {
                if (!SetAndValidateValue(ref _applicationUri, value, nameof(ApplicationUri)))
                {
                    return;
                }

                _isCustomApplicationUriUsed = GetAutoApplicationUri() != ApplicationUri;
            }
        }

        public string TenantId
        {
            get => _tenantId;

            set => SetAndValidateValue(ref _tenantId, value, nameof(TenantId));
        }

        public BusyState BusyState { get; }

        protected override async Task DoConfirmAsync()
        {
            // Built before any remote check, so both checks and the saved binding use the same
            // trimmed values.
            var binding = CreateBinding();

            // check the server URL and OneStream application
            Models.Token token = null;

            try
            {
                // The busy message stays up across the await below. The busy token is disposed
                // when the try block ends.
                using var unused = GetBusyStateToken(Properties.Resources.CreateBindingsAzureAdBusy);

                token = await _azureAdService.GetTokenAsync(binding);
            }
            catch (Exception exception)
            {
                _logger.Error(exception.ToString());

                // Any failure asks the user whether to save anyway, with No as the default. Any
                // answer but Yes returns without saving or confirming, and token stays null.
                var result = _messageService.ShowYesNoWarningQuestion(
                    string.Format(Resources.CreateBindingAzureAdErrorMessage, exception.Message), isConfirmationDefault: false);

                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            try
            {
                // The server is pinged only when a token was obtained. If the token step failed
                // and the user chose Yes, the binding is saved without a ping.
                if (token != null)
                {
                    using var unused = GetBusyStateToken(OneStream.Properties.Resources.CreateBindingsOneStreamBusy);
                    {
                        // PingBinding runs synchronously on the current thread while the OneStream
                        // busy message is shown.
                        PingServer(binding);
                    }
                }
            }
            catch (Exception exception)
            {
                // An AuthenticationException is neither logged nor shown, and the binding is still
                // saved. Any other failure gets the same yes-or-no question as the token step.
                if (exception is not System.Security.Authentication.AuthenticationException)
                {
                    _logger.Error(exception.ToString());

                    var result = _messageService.ShowYesNoWarningQuestion(
                        string.Format(Resources.CreateBindingOneStreamErrorMessage, exception.Message), isConfirmationDefault: false);

                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // Reached only when both checks passed or the user chose Yes after a failure. The base
            // confirmation runs after the binding is stored.
            _bindingService.AddBinding(binding);

            await base.DoConfirmAsync();
        }

        private BusyStateToken GetBusyStateToken(string message)
        {
            // Keyed by the class name, like the BusyState from the constructor. Callers hold the
            // token in a using block around each remote call.
            return _busyService.GetBusyStateToken(nameof(CreateBindingViewModel), message);
        }

        protected override IValidator GetValidator()
        {
            // A new validator is made on each call. It reads Bindings from the view model it
            // validates.
            return new CreateBindingViewModelValidator();
        }

        private Option<string> TryGetAutoApiUrl()
        {
            // Both checks must pass, so the string must be well formed as an absolute URI and must
            // parse as one. Otherwise no API URL is derived.
            if (!Uri.IsWellFormedUriString(ServerUrl, UriKind.Absolute) ||
                !Uri.TryCreate(ServerUrl, UriKind.Absolute, out _))
            {
                return Option<string>.None();
            }

            return new Uri(new Uri(ServerUrl), "../OneStreamApi/api/").ToString();
        }

        private void PingServer(OneStreamBinding binding)
        {
            _oneStreamApiService.PingBinding(binding);
        }

        private string GetAutoApplicationUri()
        {
            // Not trimmed here. CreateBinding trims the stored URI and strips trailing slashes.
            return "api://" + ApplicationId;
        }

        private OneStreamBinding CreateBinding()
        {
            return new OneStreamBinding
            {
                Name = Name.Trim(),
                Type = OneStreamBindingType.User,
                AzureAdApiSecret = ApiSecret,
                AzureAdApplicationId = ApplicationId.Trim(),
                AzureAdApplicationUri = ApplicationUri.Trim().TrimEnd('/'),
                AzureAdTenantId = TenantId.Trim(),
                OneStreamApiUrl = ApiUrl.Trim(),
                OneStreamServerUrl = ServerUrl.Trim()
            };
        }
    }

    internal sealed class CreateBindingViewModelValidator : AbstractValidator<CreateBindingViewModel>
    {
        public CreateBindingViewModelValidator()
        {
            RuleFor(x => x.Name).NotEmpty()
                .WithMessage(Resources.CreateBindingEmptyNameError)
                .Must(BeUnique)
                .WithMessage(Resources.CreateBindingNotUniqueNameError);

            RuleFor(x => x.ServerUrl).NotEmpty()
                .WithMessage(Resources.CreateBindingEmptyValueError)
                .Must(BeHttpOrHttps)
                .WithMessage(Resources.CreateBindingInvalidServerUrl);

            // The API URL shares the server URL's format rule and error message.
            RuleFor(x => x.ApiUrl).NotEmpty()
                .WithMessage(Resources.CreateBindingEmptyValueError)
                .Must(BeHttpOrHttps)
                .WithMessage(Resources.CreateBindingInvalidServerUrl);

            RuleFor(x => x.ApiSecret).NotEmpty().WithMessage(Resources.CreateBindingEmptyValueError);

            RuleFor(x => x.ApplicationId).NotEmpty().WithMessage(Resources.CreateBindingEmptyValueError);

            RuleFor(x => x.ApplicationUri).NotEmpty()
                .WithMessage(Resources.CreateBindingEmptyValueError)
                .Must(BeValidUri)
                .WithMessage(Resources.CreateBindingNotValidUri);

            RuleFor(x => x.TenantId).NotEmpty().WithMessage(Resources.CreateBindingEmptyValueError);
        }

        private static bool BeUnique(CreateBindingViewModel vm, string value)
        {
            // Only user bindings are compared. The entered name is trimmed but stored names are
            // not, and case is ignored, so " prod " clashes with an existing "Prod".
            return vm.Bindings.Where(b => b.Type == OneStreamBindingType.User)
                .All(b => !string.Equals(b.Name, value?.Trim(), StringComparison.InvariantCultureIgnoreCase));
        }

        private static bool BeValidUri(string value)
        {
            return Uri.IsWellFormedUriString(value, UriKind.RelativeOrAbsolute) &&
                   Uri.TryCreate(value, UriKind.Absolute, out _);
        }

        private static bool BeHttpOrHttps(string url)
        {
            return Uri.IsWellFormedUriString(url, UriKind.Absolute) &&
                   Uri.TryCreate(url, UriKind.Absolute, out _) &&
                   (url.StartsWith("http:", StringComparison.InvariantCultureIgnoreCase) ||
                    url.StartsWith("https:", StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
