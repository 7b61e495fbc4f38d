using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using EnsureThat;

namespace Data
{
	/// <summary>
	/// Tracks one refresh-links operation's progress. Counters use Interlocked so worker threads
	/// can report at the same time, while status message notices are throttled by a dispatcher
	/// timer.
	/// </summary>
	public class RefreshLinksStatusItem : Common.ViewModelInfrastructure.NotifyPropertyChanged, ICloneable
	{
		#region Constants
		/// <summary>
		/// Milliseconds; at most one StatusMessage notice is raised per 300 ms window.
		/// </summary>
		const int StatusMessageUpdateInterval = 300; 
		#endregion

		#region Fields
		private int _errorsFound = 0;
		private readonly DispatcherTimer _statusMessageUpdateTimer;

		#endregion

		/// <Summary>
		/// Gets the unique name identifying this status item.
		/// </Summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name
		{
			get;
			private set;
		}

		private RefreshLinksStatus _status;
		/// <Summary>
		/// Gets or sets the status indicating what's happening during the refreshing links action.
		/// </Summary>
		/// <value>
		/// The status.
		/// </value>
		public RefreshLinksStatus Status
		{
			get
			{
				return this._status;
			}
			set
			{
				// IsIndeterminate and PercentageComplete depend on Status, so they are
				// re-announced only when the value really changes.
				if (this.SetValue(ref _status, value, "Status"))
				{
					this.OnPropertyChanged("IsIndeterminate");
					this.OnPropertyChanged("PercentageComplete");
				}
			}
		}


		private bool _isStatusMessageUpdateAllowed = true;
		private string _statusMessage = string.Empty;

		public string StatusMessage
		{
			get
			{
				return this._statusMessage;
			}
			set
			{
				// The value is always stored at once, but the notice waits for the timer tick.
				// Rapid updates collapse into one notice that shows the latest message.
				_statusMessage = value;

				if (_isStatusMessageUpdateAllowed)
				{
					_isStatusMessageUpdateAllowed = false;
					// The DispatcherTimer belongs to the dispatcher of the thread that built this
					// object, so the Tick, and with it the notice, runs on that thread.
					_statusMessageUpdateTimer.Start();
				}
			}
		}
		
	

		public RefreshLinksOperation Operation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the name of the generic adaptor type.
		/// </summary>
		/// <value>The name of the type.</value>
		public string AdaptorTypeName
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the number of changes that were found after comparing the enabled tags.
		/// </summary>
		/// <value>The changes found.</value>
		public int ChangesFound
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the number of errors found while checking for changes.
		/// </summary>
		/// <value>The errors found.</value>
		public int ErrorsFound
		{
			get
			{
				return _errorsFound;
			}
			set
			{
				// A plain write, unlike the Interlocked updates in RegisterError and
				// RegisterErrors, and it raises no change notice.
				_errorsFound = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current status is indeterminate.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is indeterminate; otherwise, <c>false</c>.
		/// </value>
		public bool IsIndeterminate
		{
			get
			{
				return this.Status == RefreshLinksStatus.Waiting;
			}
		}
		private int _percentageComplete;

		/// <summary>
		/// Gets the percentage complete of the current operation.
		/// </summary>
		/// <value>The percentage complete.</value>
		public int PercentageComplete
		{
			get
			{
				return _percentageComplete;
			}
			set
			{
				// This setter replaces the value; ReportProgress adds to it. Nothing limits the
				// value to the range 0 to 100.
				this.SetValue(ref _percentageComplete, value, "PercentageComplete");
			}
		}

		#region Constructors


		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshLinksStatusItem"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <exception cref="ArgumentNullException">The parameter name is null or empty</exception>
		public RefreshLinksStatusItem(string name, RefreshLinksOperation operation, string adaptorTypeName)
			: this(name, operation)
		{
			// Whitespace-only names are rejected too, not just null and empty ones.
			Ensure.That(adaptorTypeName, "adaptorTypeName").IsNotNullOrWhiteSpace();

			this.AdaptorTypeName = adaptorTypeName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshLinksStatusItem"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <exception cref="ArgumentNullException">The parameter name is null or empty</exception>
		public RefreshLinksStatusItem(string name, RefreshLinksOperation operation) : this()
		{
			Ensure.That(name, "name").IsNotNullOrWhiteSpace();

			this.Name = name;
			this.Operation = operation;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RefreshLinksStatusItem"/> class.
		/// </summary>
		public RefreshLinksStatusItem()
		{
			// Built on every path, since both other constructors chain here, so StatusMessage can
			// always start the timer.
			_statusMessageUpdateTimer = new DispatcherTimer()
			{
				Interval = TimeSpan.FromMilliseconds(RefreshLinksStatusItem.StatusMessageUpdateInterval)
			};

			_statusMessageUpdateTimer.Tick += this.NotifyStatusMessageUpdate;
		}


		#endregion

		/// <summary>
		/// Registers a new error.
		/// </summary>
		public void RegisterError()
		{
			Interlocked.Increment(ref _errorsFound);
			// Any single error moves the status to AbortedOrDoneSomeErrors, replacing whatever
			// status was set before.
			this.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
		}

		/// <summary>
		/// Registers errors
		/// </summary>
		public void RegisterErrors(int errorsCount)
		{
			// No check on the sign of the count. A count of zero still sets the error status.
			Interlocked.Add(ref _errorsFound, errorsCount);
			this.Status = RefreshLinksStatus.AbortedOrDoneSomeErrors;
		}

		/// <summary>
		/// Reports the progress by incrementing a unit and notifying a property change event.
		/// </summary>
		public void ReportProgress()
		{
			// The raw field is changed atomically and the notice is raised straight away; it goes
			// through the caller's thread, not the timer's.
			Interlocked.Increment(ref _percentageComplete);
			this.OnPropertyChanged("PercentageComplete");
		}

		/// <summary>
		/// Reports the progress using the specified increment value.
		/// </summary>
		/// <param name="incrementValue">The increment value.</param>
		public void ReportProgress(int incrementValue)
		{
			// For example, 10 chunks each adding 10 take the value from 0 to 100.
			Interlocked.Add(ref _percentageComplete, incrementValue);
			this.OnPropertyChanged("PercentageComplete");
		}

		private void NotifyStatusMessageUpdate(object sender, EventArgs e)
		{
			// Stopping here and clearing the flag lets the next StatusMessage set start a new
			// window.
			this._statusMessageUpdateTimer.Stop();
			this._isStatusMessageUpdateAllowed = true;
			this.OnPropertyChanged("StatusMessage");
		}
	
		#region ICloneable Members

		public object Clone()
		{
			// ErrorsFound is not copied, so the clone starts with no errors. AdaptorTypeName is
			// copied as it is, so items built with or without an adaptor type can be cloned.
			return new RefreshLinksStatusItem(this.Name, this.Operation)
			{
				AdaptorTypeName = this.AdaptorTypeName,
				ChangesFound = this.ChangesFound,
				PercentageComplete = this.PercentageComplete,
				Status = this.Status,
				StatusMessage = this.StatusMessage
			};
		}

		#endregion
	}
}
