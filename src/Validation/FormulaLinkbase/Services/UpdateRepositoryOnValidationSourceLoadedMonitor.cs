/*
 * Reloads the validation rules repository whenever formula linkbase validations are loaded. It
 * passes the event's source XML, entry point id and language code to a newly built loader.
 */
using System;
using Common.Events;
using Services.Contracts.Events;
using Validation.FormulaLinkbase.Repositories;

namespace Validation.FormulaLinkbase.Services
{
    internal sealed class UpdateRepositoryOnValidationSourceLoadedMonitor : IHandles<FormulaLinkbaseValidationsLoadedEvent>
    {
        private readonly IValidationRulesParser _validationRulesParser;
        private readonly IValidationRulesRepository _validationRulesRepository;


        public UpdateRepositoryOnValidationSourceLoadedMonitor(IValidationRulesParser validationRulesParser,
                                                               IValidationRulesRepository validationRulesRepository)
        {
            _validationRulesParser = validationRulesParser;
            _validationRulesRepository = validationRulesRepository;
        }


        /// <summary>
        /// A new loader is built for every event, sharing only the parser. It clears the same
        /// repository instance and refills it from the event's data.
        /// </summary>
        public void Handle(FormulaLinkbaseValidationsLoadedEvent @event)
        {
            if (@event == null) throw new ArgumentNullException(nameof(@event));

            new ValidationRulesLoader(_validationRulesParser)
                .LoadRepository(@event.SourceXml, @event.EntryPointId, @event.LanguageCode, _validationRulesRepository);
        }
    }
}
