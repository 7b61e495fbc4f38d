namespace GalveRia.ContentSuppression
{
    using Common.Enums;
    using JetBrains.Annotations;
    using SuccincT.Options;

    using EnsureThat;

    /// <summary>
    /// Parameters used to instantiate the SelectSuppressionRuleDialog.
    /// </summary>
    internal sealed class SelectSuppressionRuleDialogParams
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSuppressionRuleDialogParams"/> class.
        /// </summary>
        /// <param name="suppressionRuleMode">Add or Edit mode of SuppressionRule to be set.</param>
        /// <param name="contentSuppressionType">Type of content (row/column) to which the selected suppression rule will be assigned.</param>
        /// <param name="selectedRuleId">Id of already selected rule. Useful for Edit mode or when suppression rule is changed during Add mode.</param>
        /// <param name="suppressionConditionType">Type of suppress contidion (as well as expression selected for display).</param>
        [UsedImplicitly]
        public SelectSuppressionRuleDialogParams([NotNull] SelectSuppressionRuleMode suppressionRuleMode,
            ContentSuppressionType contentSuppressionType, Option<System.Guid> selectedRuleId,
            SuppressionConditionType suppressionConditionType)
        {
            // Option is a reference type here, so a missing Option is rejected. An empty Option,
            // meaning no rule chosen yet, is still allowed.
            EnsureArg.IsNotNull(selectedRuleId, nameof(selectedRuleId));

            Title = CreateTitle(suppressionRuleMode, contentSuppressionType);
            SelectedRuleId = selectedRuleId;
            SuppressionConditionType = suppressionConditionType;
        }

        /// <summary>
        /// Gets title of the SelectSuppressionRuleDialog window.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        [NotNull] public string Title { get; }

        /// <summary>
        /// Guid of rule selected (SuppressionRule.Id).
        /// </summary>
        [PublicAPI]
        [NotNull]
        public Option<System.Guid> SelectedRuleId { get; }

        /// <summary>
        /// Type of condition for which the suppression rule will be selected.
        /// </summary>
        [NotNull]
        public SuppressionConditionType SuppressionConditionType { get; }

        [NotNull]
        private static string CreateTitle(SelectSuppressionRuleMode suppressionRuleMode, ContentSuppressionType contentSuppressionType)
        {
            // The resource format string takes the mode text as {0} and the row/column text as
            // {1}.
            return
                string.Format(Properties.Resources.SelectSuppressionRuleViewModelDialogTitleString,
                    GetSuppressionRuleModeTitlePart(suppressionRuleMode), GetContentSuppressionTypeTitlePart(contentSuppressionType));
        }

        // Don't convert this code to switch expressions as it is a parameter valid only on C# 8 (VS2019)
        // ReSharper disable once PatternIsRedundant
        [NotNull]
        private static string GetSuppressionRuleModeTitlePart(SelectSuppressionRuleMode suppressionRuleMode)
        {
            // Any mode other than Add is shown as Edit.
            return suppressionRuleMode == SelectSuppressionRuleMode.Add 
                ? Properties.Resources.SelectSuppressionRuleViewModelAddMode 
                : Properties.Resources.SelectSuppressionRuleViewModelEditMode;
        }

        [NotNull]
        private static string GetContentSuppressionTypeTitlePart(ContentSuppressionType contentSuppressionType)
        {
            // Any type other than Rows is shown as Columns.
            return contentSuppressionType == ContentSuppressionType.RowSuppression ? Properties.Resources.SelectSuppressionRuleViewModelRowSuppressionType : Properties.Resources.SelectSuppressionRuleViewModelColumnSuppressionType;
        }
    }
}
