/*
 * Renames the root of a document's segment hierarchy: Execute fetches the root for the command's
 * document, assigns the new name, then publishes SegmentHierarchyRootNameChangedEvent with that
 * name through the Prism event aggregator.
 */
using Common.ServiceInfrastructure;
using DocumentSegments.Contracts.Events;
using DocumentSegments.Services.Hierarchy.CommandsAndQueries;
using EnsureThat;
using Prism.Events;

namespace DocumentSegments.Services.Hierarchy.Handlers
{
	internal sealed class ChangeRootNameCommandHandler : IChangeRootNameCommandHandler
	{
		private readonly IGetRootQueryHandler _getRootQueryHandler;
		private readonly IEventAggregator _eventAggregator;

		public ChangeRootNameCommandHandler(IGetRootQueryHandler getRootQueryHandler, IEventAggregator eventAggregator)
		{
			Ensure.That(getRootQueryHandler, nameof(getRootQueryHandler)).IsNotNull();
			Ensure.That(eventAggregator, nameof(eventAggregator)).IsNotNull();

			_getRootQueryHandler = getRootQueryHandler;
			_eventAggregator = eventAggregator;
		}

		public void Execute(ChangeRootNameCommand command)
		{
			Ensure.That(command, nameof(command)).IsNotNull();

			// The rename is done before publishing, so subscribers that read the root while
			// handling the event already see the new name.
			ChangeRootName(command);
			RaiseRootNameChanged(command);
		}

		private void ChangeRootName(ChangeRootNameCommand command)
		{
			var root = _getRootQueryHandler.Execute(new GetRootQuery(command.DocumentId));

			root.Name = command.NewName;
		}

		private void RaiseRootNameChanged(ChangeRootNameCommand command)
		{
			_eventAggregator.GetEvent<SegmentHierarchyRootNameChangedEvent>().Publish(command.NewName);
		}
	}
}
