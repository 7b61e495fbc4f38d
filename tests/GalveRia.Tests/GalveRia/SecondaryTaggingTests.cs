using System;
using System.Collections.Generic;
using Data;
using Data.Interfaces;
using Services.Contracts.Validation;
using TaxonomyData;
using Unity;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// Custom secondary tags (typed dimension members) are checked by TypedDomainItemValidator,
    /// which MainModule registers for the secondary tags pane and the DPM import: a value is
    /// validated against its type in the document's format culture, a structured member through
    /// its parts, and a member already stored with the same dimension and text is a duplicate.
    /// It returns true for a member that passes. Its collaborators are ServicesModule's
    /// validation service and DataModule's repository in the current document.
    /// </summary>
    public class SecondaryTaggingTests
    {
        private readonly IUnityContainer _container = JoinedModules.CreateWithServices();
        private readonly ITypedDomainItemsRepository _documentItems;
        private readonly global::GalveRia.DpmServices.ITypedDomainItemValidator _validator;

        public SecondaryTaggingTests()
        {
            _documentItems = _container.Resolve<ITypedDomainItemsRepository>();
            var document = CurrentDocument.Document((nameof(RatDocument.TypedDomainItems), _documentItems), (nameof(RatDocument.FormatCulture), "en-GB"));
            _validator = (global::GalveRia.DpmServices.ITypedDomainItemValidator)Activator.CreateInstance(
                DialogViewModels.Type("GalveRia.SecondaryTagging.TypedDomainItemValidator"),
                CurrentDocument.Service(document), _container.Resolve<IValidationService>());
        }

        private static TypedDomainItem Member(string value, string element = "typ:LoanId") => new TypedDomainItem(Guid.NewGuid())
        {
            TaxonomyId = "tax",
            DimensionId = "LoanDimension",
            ElementName = element,
            ElementValue = value,
            TypeDefinition = new XbrlCustomType { TypeName = "integerItemType", BaseType = "System.Int32" }
        };

        private (bool passes, string message) Validate(ITypedDomainItemsRepository against, ITypedDomainItem member, params string[] combinations)
        {
            string message = null;
            var passes = _validator.ValidateTypedDomainItem(against, member, combinations, ref message);
            return (passes, message);
        }

        [Fact]
        public void A_value_must_fit_its_type_and_a_stored_member_with_the_same_text_is_a_duplicate()
        {
            var scratch = _container.Resolve<ITypedDomainItemsRepository>();

            Assert.True(Validate(scratch, Member("1200")).passes);
            var (passes, message) = Validate(scratch, Member("twelve"));
            Assert.False(passes);
            Assert.Contains("integerItemType", message);

            var stored = Member("1200");
            _documentItems.Add(stored);
            var duplicate = Validate(scratch, stored, "LoanDimension <typ:LoanId>1200</typ:LoanId>");
            Assert.Equal((false, "Duplicate CST."), duplicate);
            Assert.True(Validate(scratch, stored, "LoanDimension <typ:LoanId>1300</typ:LoanId>").passes);
        }

        [Fact]
        public void A_structured_member_fails_on_a_bad_part_or_when_another_member_holds_the_same_parts()
        {
            var repository = _container.Resolve<ITypedDomainItemsRepository>();
            TypedDomainItem Structured(params string[] values)
            {
                var member = Member(null, "typ:Loan");
                foreach (var value in values)
                {
                    member.Items.Add(Member(value));
                }

                return member;
            }

            var first = Structured("1", "2");
            repository.Add(first);
            Assert.True(Validate(repository, first).passes);
            Assert.False(Validate(repository, Structured("1", "two")).passes);
            Assert.False(Validate(repository, Structured("1", "2")).passes);
        }
    }
}
