/*
 * Represents one filing indicator row with three possible states: positive, negative or neither.
 * The two check flags exclude each other through their setters. The starting state comes from the
 * filing state passed at construction.
 */
using System;
using Common.ViewModelInfrastructure;
using FixedFormatTables.Contracts;

namespace FixedFormatTables.ViewModels
{
    internal sealed class FilingIndicatorViewModel : ViewModel
    {
        private bool _isPositiveChecked;
        private bool _isNegativeChecked;

        public FilingIndicatorViewModel(Guid id, string name, FilingState filingState, bool isReported)
        {
            Id = id;
            Name = name;
            IsEditable = !isReported;
            InitializeFilingState(filingState);
        }

        public Guid Id { get; }

        public string Name { get; }

        /// <summary>
        /// This flag is only exposed to callers and the view. The check setters do not read it.
        /// </summary>
        public bool IsEditable { get; }

        public bool IsPositiveChecked
        {
            get { return _isPositiveChecked; }
            set
            {
                // Stops when the value is unchanged, which also ends the exchange with the other
                // setter. Setting this true while negative is checked clears negative; that setter
                // then sees false and leaves this flag alone.
                if (!SetValue(ref _isPositiveChecked, value)) return;
                if (value) IsNegativeChecked = false;
            }
        }

        public bool IsNegativeChecked
        {
            get { return _isNegativeChecked; }
            set
            {
                if (!SetValue(ref _isNegativeChecked, value)) return;
                if (value) IsPositiveChecked = false;
            }
        }

        /// <summary>
        /// Writes the backing fields directly so no change notification fires during construction.
        /// Any state other than Filed or FiledNegatively leaves both unchecked.
        /// </summary>
        private void InitializeFilingState(FilingState filingState)
        {
            switch (filingState)
            {
                case FilingState.Filed:
                    _isPositiveChecked = true;
                    break;
                case FilingState.FiledNegatively:
                    _isNegativeChecked = true;
                    break;
            }
        }
    }
}
