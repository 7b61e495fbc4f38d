/*
 * Rebuilds the document's custom validation rules from a saved element. Each
 * CustomValidationRuleData child is handed as XML text to the injected rule factory, and results
 * the factory returns as null are dropped. Each remaining rule starts change tracking and is then
 * appended to the document's rule collection in source order.
 */
using System.Linq;

using EnsureThat;

using Data;
using Services.Serialization.Contracts;

namespace Services.Serialization.Readers
{
    internal sealed class CustomValidationsReader : RatDocumentReaderBase
    {
        private readonly Data.Interfaces.ICustomValidationRuleFactory _customValidationRuleFactory;

        public CustomValidationsReader(Data.Interfaces.ICustomValidationRuleFactory customValidationRuleFactory)
        {
            Ensure.That(customValidationRuleFactory, nameof(customValidationRuleFactory)).IsNotNull();

            _customValidationRuleFactory = customValidationRuleFactory;
        }

        protected override void ReadImpl(System.Xml.XmlTextReader xmlReader, Data.IRatDocument document)
        {
            // The query is lazy, so the factory runs for each child while the loop below
            // enumerates it.
            var rules = from cvr in ReadElement(xmlReader).Elements("CustomValidationRuleData")
                        let rule = _customValidationRuleFactory.FromXml(cvr.ToString())
                        where rule != null
                        select rule;

            foreach (var validationRuleViewModel in rules)
            {
                validationRuleViewModel.StartChangeTracking();
                document.CustomValidationRules.Add(validationRuleViewModel);
            }
        }
    }
}
