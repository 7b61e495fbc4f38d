using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FluentValidation;
using Xunit;
using static GalveRia.Tests.GalveRia.DialogViewModels;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Extending a taxonomy: the labels a user gives new elements. A secondary item (domain
    /// member) needs a label with a letter in it whose element name no member of its section
    /// has, in any case; a label in English, asked for when the taxonomy's language is another,
    /// takes English letters only and must give a free name.
    /// </summary>
    public class TaxonomyExtensionLabelsTests
    {
        [Fact]
        public void A_secondary_item_label_needs_a_letter_and_a_name_no_member_of_its_section_has()
        {
            var validator = (IValidator)Activator.CreateInstance(
                Type("GalveRia.TaxonomyExtension.SecondaryItem.EditOrCreateExtensionSecondaryItemViewModelValidator"),
                new HashSet<string> { "Loans and advances" }, "ext", "en");

            string[] Errors(string label, string name)
            {
                var item = Create("GalveRia.TaxonomyExtension.SecondaryItem.EditOrCreateExtensionSecondaryItemViewModel",
                    ("_label", label), ("_name", name));
                var result = validator.Validate(new ValidationContext<object>(item));
                return Array.ConvertAll(result.Errors.ToArray(), e => e.ErrorMessage);
            }

            // An empty label fails every rule of the chain at once.
            Assert.Equal(3, new HashSet<string>(Errors("", "")).Count);
            var uninformative = Assert.Single(Errors("2020 - 1", "ext:20201"));
            var taken = Assert.Single(Errors("Loans And Advances", global::Common.Helpers.TaxonomyElementNameHelper.CreateNameFromLabel("LOANS and advances", "ext", "en")));
            Assert.NotEqual(uninformative, taken);
            Assert.Empty(Errors("Deposits", global::Common.Helpers.TaxonomyElementNameHelper.CreateNameFromLabel("Deposits", "ext", "en")));
        }

        [Fact]
        public void A_label_in_english_takes_english_letters_only_and_a_free_name()
        {
            var viewModelType = Type("GalveRia.TaxonomyExtension.LabelInEnglishControlViewModel");
            var taken = new HashSet<string> { global::Common.Helpers.TaxonomyElementNameHelper.CreateNameFromLabel("Net sales", "ext", "en") };
            var viewModel = Expression.Parameter(viewModelType);
            var isFree = Expression.Lambda(typeof(Func<,,>).MakeGenericType(viewModelType, typeof(string), typeof(bool)),
                Expression.Not(Expression.Call(Expression.Constant(taken), nameof(HashSet<string>.Contains), null, Expression.Property(viewModel, "Name"))),
                viewModel, Expression.Parameter(typeof(string))).Compile();
            var label = Create(viewModelType.FullName,
                ("_extensionPrefix", "ext"),
                ("_shouldValidate", true),
                ("_labelInEnglishControlValidator", Activator.CreateInstance(Type("GalveRia.TaxonomyExtension.LabelInEnglishControlValidator"), isFree)));

            Set(label, "LabelInEnglish", "Net sales 2");
            Assert.Empty(Errors(label, "LabelInEnglish"));

            Set(label, "LabelInEnglish", "Umsätze");
            var notEnglish = Assert.Single(Errors(label, "LabelInEnglish"));

            Set(label, "LabelInEnglish", "Net sales");
            Assert.NotEqual(notEnglish, Assert.Single(Errors(label, "LabelInEnglish")));

            Set(label, "ShouldValidate", false);
            Set(label, "LabelInEnglish", "Umsätze!");
            Assert.Empty(Errors(label, "LabelInEnglish"));
        }
    }
}
