/*
 * Contract that turns one XML element into a DPM validation rule.
 */
using Data;

using System.Xml.Linq;

namespace Validation.Contracts.DpmValidation
{
    public interface IDpmValidationRuleFactory
    {
        IDpmValidationRule FromXml(XElement xElement);
    }
}
