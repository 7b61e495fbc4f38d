/*
 * Carries the rule name that the suppression-rule dialog view model copies into Name when it
 * opens.
 */
using Common.Interaction;

namespace GalveRia.AutoGenerateSuppressionRuleDialog;

internal class AutoGenerateSuppressionRuleDialogInteractionParams : IInteractionParams
{
    public string RuleName { get; set; }
}
