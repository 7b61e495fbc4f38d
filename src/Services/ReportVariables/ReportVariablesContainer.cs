/*
 * Keeps the in-memory list of report variables and ties each one to a change tracker while it is
 * held. Adding attaches the tracker before storing the variable, and removing detaches it before
 * dropping it. Every public mutation, batch ones included, then raises a single
 * ReportVariablesChangedEvent carrying the current variables.
 */
using System.Collections.Generic;
using Common.Events;
using Common.Extensions;
using Services.Contracts.Events;
using Data;
using EnsureThat;

using Services.ReportVariables.ChangeTrackers;

namespace Services.ReportVariables
{
	internal sealed class ReportVariablesContainer : IReportVariablesContainer
	{
		public ReportVariablesContainer(IReportVariableChangeTracker reportVariableChangeTracker)
		{
			Ensure.That(reportVariableChangeTracker, "reportVariableChangeTracker").IsNotNull();

			_reportVariableChangeTracker = reportVariableChangeTracker;
		}

		public IEnumerable<IReportVariable> ReportVariables
		{
			get { return _reportVariables.ToReadOnly(); }
		}

		public void Add(IReportVariable reportVariable)
		{
			Ensure.That(reportVariable, "reportVariable").IsNotNull();

			AddInternal(reportVariable);

			RaiseReportVariablesChangedEvent();
		}

		/// <summary>
		/// Raises one event for the whole batch, even when the sequence is empty.
		/// </summary>
		public void AddRange(IEnumerable<IReportVariable> reportVariables)
		{
			foreach (var reportVariable in reportVariables)
			{
				AddInternal(reportVariable);
			}

			RaiseReportVariablesChangedEvent();
		}

		public void Remove(IReportVariable reportVariable)
		{
			Ensure.That(reportVariable, "reportVariable").IsNotNull();

			RemoveInternal(reportVariable);

			RaiseReportVariablesChangedEvent();
		}

		public void RemoveRange(IEnumerable<IReportVariable> reportVariables)
		{
			foreach (var reportVariable in reportVariables)
			{
				RemoveInternal(reportVariable);
			}

			RaiseReportVariablesChangedEvent();
		}

		public void Clear()
		{
			RemoveRange(ReportVariables);
		}

		/// <summary>
		/// Duplicates are not rejected, so adding the same variable twice stores it twice and
		/// attaches the tracker twice.
		/// </summary>
		private void AddInternal(IReportVariable reportVariable)
		{
			_reportVariableChangeTracker.AttachTo(reportVariable);
			_reportVariables.Add(reportVariable);
		}

		private void RemoveInternal(IReportVariable reportVariable)
		{
			// DetachFrom runs even if the variable is not in the list, in which case List.Remove
			// removes nothing. If the variable is held twice, only its first entry is removed.
			_reportVariableChangeTracker.DetachFrom(reportVariable);
			_reportVariables.Remove(reportVariable);
		}

		private void RaiseReportVariablesChangedEvent()
		{
			DomainEvents.Raise(new ReportVariablesChangedEvent(ReportVariables));
		}

		#region Fields

		private readonly ICollection<IReportVariable> _reportVariables = new List<IReportVariable>();
		private readonly IReportVariableChangeTracker _reportVariableChangeTracker;

		#endregion
	}
}
