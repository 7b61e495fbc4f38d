using Common.ViewModelInfrastructure;

namespace Calculations.Contracts.Models
{
    public abstract class TreeNodeViewModel : ViewModel
    {
        private bool _isExpanded;

        /// <summary>
        /// Gets or sets is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetValue(ref _isExpanded, value);
        }

        /// <summary>
        /// Expands all.
        /// </summary>
        public virtual void ExpandAll()
        {
            // Overrides may set their own state before calling this, as CalculationHierarchy does.
            ChangeExpansionState(true);
        }

        /// <summary>
        /// Collapses all.
        /// </summary>
        public void CollapseAll()
        {
            ChangeExpansionState(false);
        }

        /// <summary>
        /// Changes expansion state of this instance and its children.
        /// </summary>
        /// <param name="isExpanded">If set to <c>true</c> then expands this instance and its children else collapses this instance and its children.</param>
        protected abstract void ChangeExpansionState(bool isExpanded);
    }
}
