/*
 * Holds one custom validation rule for editing. Name, Type, RuleExpression, IsActive and
 * UpdateFromTemplate go through SetValue, while InvariantExpression, AnchorIds, Order and
 * TimeStamp are plain properties. Equality and hashing both come from the ToString text.
 */
namespace Validation.Custom
{
    using System;
    using System.Collections.Generic;
    using Common;
    using Common.ViewModelInfrastructure;
    using Data;
    using Data.Interfaces;
    using Services.Contracts.CurrentDocument;
    using Services.Contracts.Versioning;
    using Services.Versioning;

    internal sealed class CustomValidationRuleViewModel : VersionableChangeTrackingViewModel, ICustomValidationRuleViewModel
    {
        private CustomValidationRuleType _type;
        private string _name = string.Empty;
        private string _ruleExpression = string.Empty;
        private bool _isActive = true;
        private bool _updateFromTemplate = true;

        public CustomValidationRuleViewModel(
            Guid id,
            ITimeStampGenerator timeStampGenerator,
            ICurrentDocumentService currentDocumentService,
            IPropertyChangeTracker<CustomValidationRuleViewModel> propertyChangeTracker)
            : base(currentDocumentService, timeStampGenerator, propertyChangeTracker)
        {
            // An empty Guid is replaced with a new one, so Id is never Guid.Empty.
            if (id == Guid.Empty)
            {
                id = Guid.NewGuid();
            }

            Id = id;
        }

        public Guid Id { get; }

        public DateTime? TimeStamp { get; set; }

        public string Name
        {
            get => _name;
            set => SetValue(ref _name, value);
        }

        public CustomValidationRuleType Type
        {
            get => _type;
            set => SetValue(ref _type, value);
        }

        public string RuleExpression
        {
            get => _ruleExpression;
            set => SetValue(ref _ruleExpression, value);
        }

        /// <summary>
        /// Unlike the properties above, this one is not routed through SetValue.
        /// </summary>
        public string InvariantExpression { get; set; } = string.Empty;

        public bool IsActive
        {
            get => _isActive;
            set => SetValue(ref _isActive, value);
        }

        public bool UpdateFromTemplate
        {
            get => _updateFromTemplate;
            set => SetValue(ref _updateFromTemplate, value);
        }

        public List<string> AnchorIds { get; private set; } = new List<string>();

        public int Order { get; set; }

        /// <summary>
        /// Only name, type, both expressions and anchor ids are copied; Id, IsActive,
        /// UpdateFromTemplate, Order and TimeStamp are left as they are.
        /// </summary>
        public void CopyValuesFromTarget(ICustomValidationRuleViewModel customValidationRuleData)
        {
            Name = customValidationRuleData.Name;
            Type = customValidationRuleData.Type;
            RuleExpression = customValidationRuleData.RuleExpression;
            InvariantExpression = customValidationRuleData.InvariantExpression;
            // A new list is made so the two rules do not share one AnchorIds instance.
            AnchorIds = new List<string>(customValidationRuleData.AnchorIds);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ICustomValidationRuleViewModel);
        }

        public bool Equals(ICustomValidationRuleViewModel other)
        {
            // Two rules are equal when Id, InvariantExpression, Name and Type match, even if
            // RuleExpression or IsActive differ; a null or non-rule argument gives null, which
            // never equals the non-null ToString text.
            return (other?.ToString() ?? null) == ToString();
        }

        public override int GetHashCode()
        {
            // Because the hash comes from ToString, it changes whenever Name, Type or
            // InvariantExpression changes, so a rule's hash shifts while it sits in a hashed
            // collection.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return $"{Id} {InvariantExpression} {Name} {Type}";
        }

        protected override IVersionable GetVersionable()
        {
            return this;
        }
    }
}
