/*
 * Holds the page-numbering choices for one section: whether numbering continues from the previous
 * section, and the number to start at. StartAt is kept at 1 or above, and it is put back to 1
 * whenever continuation is switched on.
 */
using System;
using Common;
using Common.Extensions;
using Common.ViewModelInfrastructure;


namespace DocumentSegments.ViewModels
{
    internal sealed class PageNumberSettingsViewModel : HotChangeTrackingViewModel, IPageNumberSettingsViewModel
    {
        public PageNumberSettingsViewModel(IPropertyChangeTracker<PageNumberSettingsViewModel> propertyChangeTracker) 
            : base(propertyChangeTracker, true)
        {
        }

        private bool _continueFromPreviousSection = true;
        public bool ContinueFromPreviousSection
        {
            get { return _continueFromPreviousSection; } 
            // Changes to this flag run in a fixed order: store the value, raise its notification,
            // then let UpdateStartAt reset StartAt. The early return means setting the current
            // value again does nothing, and StartAt is left alone.
            set
            {
                if (_continueFromPreviousSection.Equals(value))
                {
                    return;
                }
                
                _continueFromPreviousSection = value;
                OnPropertyChanged(nameof(ContinueFromPreviousSection));
                UpdateStartAt();
            }
        }

        private int _startAt = 1;
        public int StartAt
        {
            get { return _startAt; }
            set
            {
                if (_startAt.Equals(value))
                {
                    return;
                }
                
                // Values below 1 are raised to 1. For example, 0 or -5 both store 1, while 7 is
                // stored as 7.
                _startAt = value < 1 ? 1 : value;
                OnPropertyChanged(nameof(StartAt));
            }
        }

        /// <summary>
        /// If the flag was false, setting it to true already resets StartAt through UpdateStartAt,
        /// so the next line does nothing. If the flag was already true, the next line does the
        /// reset.
        /// </summary>
        public void Reset()
        {
            ContinueFromPreviousSection = true;
            StartAt = 1;
        }

        private void UpdateStartAt()
        {
            if (ContinueFromPreviousSection)
            {
                StartAt = 1;
            }
        }
    }
}
