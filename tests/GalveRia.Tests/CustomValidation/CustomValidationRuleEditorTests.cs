using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using Validation.Contracts.ExpressionCalculator;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;
using RuleEditorViewModel = global::GalveRia.CustomValidation.CustomValidationRuleEditorViewModel;

namespace GalveRia.Tests.CustomValidation
{
    /// <summary>
    /// The rule editor's dialog binds its name box before the pane hands it the rule to edit, so
    /// the rule's arrival must announce its name. The editor and the rule are the program's
    /// classes less ViewModel's constructor (it reads Application.Current); the expression data
    /// service answers nothing.
    /// </summary>
    public class CustomValidationRuleEditorTests
    {
        [Fact]
        public void A_rule_handed_to_the_editor_shows_its_name()
        {
            var rule = FormatterServices.GetUninitializedObject(Type("Validation.Custom.CustomValidationRuleViewModel"));
            rule.GetType().GetField("_name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rule, "Revenue adds up");
            var editor = (RuleEditorViewModel)FormatterServices.GetUninitializedObject(typeof(RuleEditorViewModel));
            typeof(RuleEditorViewModel).GetField("_expressionDataService", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(editor, new NoAnswers<IExpressionDataService>().GetTransparentProxy());
            typeof(RuleEditorViewModel).GetField("_currentDocumentService", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(editor, global::GalveRia.Tests.GalveRia.CurrentDocument.Service(global::GalveRia.Tests.GalveRia.CurrentDocument.Document()));
            var raised = new List<string>();
            ((INotifyPropertyChanged)editor).PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            editor.Rule = (global::Data.Interfaces.ICustomValidationRuleViewModel)rule;

            Assert.Contains(nameof(RuleEditorViewModel.ExpressionName), raised);
            Assert.Equal("Revenue adds up", editor.ExpressionName);
        }

        private sealed class NoAnswers<T> : RealProxy
        {
            public NoAnswers() : base(typeof(T)) { }

            public override IMessage Invoke(IMessage msg) =>
                new ReturnMessage(null, null, 0, null, (IMethodCallMessage)msg);
        }
    }
}
