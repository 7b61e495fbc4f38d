using Common.Interaction;
using GalveRia.Properties;

namespace GalveRia.AddTagAnchorNameDialog
{
    using System;
    using FluentValidation;
    using EnsureThat;

    /// <seealso cref="GalveRia.Common.Interaction.ConfirmationDialogViewModelBase" />
    internal sealed class AddTagAnchorNameViewModel : ConfirmationDialogViewModelBase
    {
        /// <summary>
        /// The add tag anchor name view model validator
        /// </summary>
        private readonly AddTagAnchorNameViewModelValidator _addTagAnchorNameViewModelValidator;

        /// <summary>
        /// The tag anchor name
        /// </summary>
        private string _tagAnchorName;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddTagAnchorNameViewModel"/> class.
        /// </summary>
        /// <param name="addTagAnchorNameViewModelValidator">The add tag anchor name view model validator.</param>
        /// <param name="defaultTagAnchorName">Default name of the tag anchor.</param>
        /// <exception cref="System.ArgumentNullException">If addTagAnchorNameViewModelValidator is null.</exception>
        public AddTagAnchorNameViewModel(AddTagAnchorNameViewModelValidator addTagAnchorNameViewModelValidator, string defaultTagAnchorName)
        {
            // The validator is required because GetValidator returns it; a null here would leave
            // the view model with nothing to validate against.
            Ensure.That(addTagAnchorNameViewModelValidator, nameof(addTagAnchorNameViewModelValidator)).IsNotNull();
            _addTagAnchorNameViewModelValidator = addTagAnchorNameViewModelValidator;
            // Assigned through the property, not the field, so the default name is validated at
            // once; a null or empty default starts the dialog with the empty-name error showing.
            TagAnchorName = defaultTagAnchorName;
        }

        /// <summary>
        /// Gets or sets the name of the tag anchor.
        /// </summary>
        /// <value>
        /// The name of the tag anchor.
        /// </value>
        public string TagAnchorName
        {
            get { return _tagAnchorName; }
            // Every edit is checked against the validator, so clearing the text raises the
            // empty-name error as soon as the value changes.
            set { SetAndValidateValue(ref _tagAnchorName, value, nameof(TagAnchorName)); }
        }

        /// <summary>
        /// Returns validator for this type.
        /// </summary>
        protected override IValidator GetValidator()
        {
            // The same validator instance passed to the constructor is returned on every call.
            return _addTagAnchorNameViewModelValidator;
        }
    }

    /// <seealso cref="FluentValidation.AbstractValidator{GalveRia.AddTagAnchorNameDialog.AddTagAnchorNameViewModel}" />
    internal sealed class AddTagAnchorNameViewModelValidator : AbstractValidator<AddTagAnchorNameViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddTagAnchorNameViewModelValidator"/> class.
        /// </summary>
        public AddTagAnchorNameViewModelValidator()
        {
            // NotEmpty rejects null, an empty string and whitespace-only names, so a name of only
            // spaces is refused too.
            RuleFor(vm => vm.TagAnchorName)
                .NotEmpty()
                .WithMessage(Resources.AddTagAnchorNameDialogViewTagAnchorNameErrorMessage);
        }
    }
}
