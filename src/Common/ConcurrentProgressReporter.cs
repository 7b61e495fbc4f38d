/*
 * Counts completed work items from any number of threads. Each step is forwarded to an IProgress
 * as a ProgressReportData carrying the fixed message, the running count and the total.
 */
using System;
using System.Threading;

using EnsureThat;

namespace Common
{
    public class ConcurrentProgressReporter
    {
        private readonly IProgress<ProgressReportData> _progressReport;
        private readonly string _message;
        private readonly int _total;
        private int _index;

        public ConcurrentProgressReporter(IProgress<ProgressReportData> progressReport, string message, int total)
        {
            Ensure.That(progressReport, nameof(progressReport)).IsNotNull();

            _progressReport = progressReport;

            _total = total;
            _message = message;
        }

        public void Report()
        {
            Interlocked.Increment(ref _index);

            _progressReport.Report(new ProgressReportData(_message, _index, _total));
        }

        public void Report(int delta)
        {
            // Delta may be any int, including a negative one. The count is not checked against the
            // total, so it can go past it.
            Interlocked.Add(ref _index, delta);

            _progressReport.Report(new ProgressReportData(_message, _index, _total));
        }
    }
}
