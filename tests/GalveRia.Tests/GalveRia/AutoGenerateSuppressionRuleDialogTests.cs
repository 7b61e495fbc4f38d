using System;
using System.Collections.Generic;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Auto-generating a suppression rule: the command proposes a name (the text of the selected
    /// row) and the dialog asks for one no rule of the document has yet. The dialog holds the
    /// names of the custom validation pane's rules, as its constructor takes them.
    /// </summary>
    public class AutoGenerateSuppressionRuleDialogTests
    {
        [Fact]
        public void The_rule_name_must_be_given_and_not_taken_by_another_rule()
        {
            var dialog = Create("GalveRia.AutoGenerateSuppressionRuleDialog.AutoGenerateSuppressionRuleDialogViewModel",
                ("_existingRuleNames", new HashSet<string> { "Revenue is zero" }));
            var proposal = Activator.CreateInstance(Type("GalveRia.AutoGenerateSuppressionRuleDialog.AutoGenerateSuppressionRuleDialogInteractionParams"));
            Set(proposal, "RuleName", "Revenue is zero");

            Invoke(dialog, "OnInteractionRequested", proposal);

            Assert.Equal("Revenue is zero", Get(dialog, "Name"));
            var taken = Assert.Single(Errors(dialog, "Name"));

            Set(dialog, "Name", "");
            var empty = Assert.Single(Errors(dialog, "Name"));
            Assert.NotEqual(taken, empty);

            Set(dialog, "Name", "Costs are zero");
            Assert.Empty(Errors(dialog, "Name"));
        }
    }
}
