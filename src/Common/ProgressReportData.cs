/*
 * Describes one progress update, either as a plain message or as a message format filled with the
 * completed count, the total and a percentage. HasProgressPercentage records which constructor
 * built the object and switches Message and PercentageCompleted between the two forms. The generic
 * subclass adds a snapshot of caller-supplied detail items.
 */
using EnsureThat;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class ProgressReportData
    {
        private readonly string _message;
        private readonly int _completedItems;
        private readonly int _totalItems;
        
        public ProgressReportData(string message)
        {
            Ensure.That(message, nameof(message)).IsNotNullOrEmpty();

            _message = message;
        }

        public ProgressReportData(string message, int completedItems, int totalItems)
        {
            Ensure.That(message, nameof(message)).IsNotNullOrEmpty();

            this.HasProgressPercentage = true;
            _message = message;
            _completedItems = completedItems;
            _totalItems = totalItems;
        }

        public bool HasProgressPercentage { get; }

        public string Message
        {
            get
            {
                if (!this.HasProgressPercentage)
                {
                    return _message;
                }

                return this.GetProgressDetailedMessage();
            }
        }

        public int PercentageCompleted
        {
            get
            {
                if (!this.HasProgressPercentage)
                {
                    // -1 marks a message-only report that has no percentage.
                    return -1;
                }

                // Rounds to nearest, even on ties. Example: 1 of 3 gives 33. With a total of 0,
                // the job is empty and counts as complete.
                if (_totalItems == 0)
                {
                    return 100;
                }

                // Example: 1 of 8 gives 12.5, which rounds to 12.
                return Convert.ToInt32(100d * _completedItems / _totalItems);
            }
        }

        private string GetProgressDetailedMessage()
        {
            // Placeholders {0}, {1} and {2} take the completed count, the total and the
            // percentage, so "{0} of {1} ({2}%)" with 2 and 4 gives "2 of 4 (50%)". Literal braces
            // in the message must be doubled, or Format throws.
            return string.Format(_message, _completedItems, _totalItems, this.PercentageCompleted);
        }
    }

    public class ProgressReportData<T> : ProgressReportData
    {
        public ProgressReportData(string message, IEnumerable<T> progressInfo)
            : base(message)
        {
            this.InitializeProgressInfo(progressInfo);
        }

        public ProgressReportData(string message, int completedItems, int totalItems, IEnumerable<T> progressInfo)
            : base(message, completedItems, totalItems)
        {
            this.InitializeProgressInfo(progressInfo);
        }

        public IEnumerable<T> ProgressInfo { get; private set; }

        private void InitializeProgressInfo(IEnumerable<T> progressInfo)
        {
            Ensure.That(progressInfo, nameof(progressInfo)).IsNotNull();

            // ToList copies the sequence, so later changes to the source are not seen and a lazy
            // query runs only once.
            this.ProgressInfo = progressInfo.ToList();
        }
    }
}
