using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Navigation;
using Data;
using GalveRia.Commands;
using GalveRia.Commands.Contracts;
using Prism.Events;
using Services.Contracts.CurrentDocument;
using Unity;
using Xunit;

namespace GalveRia.Tests.Commands
{
    /// <summary>
    /// The editor's commands as CommandsModule registers them.
    /// </summary>
    public sealed class CommandsModuleTests
    {
        private readonly IUnityContainer _container = new UnityContainer();

        public CommandsModuleTests()
        {
            // What the Bootstrapper, ServicesModule and MainModule register; ServicesModule and
            // MainModule don't build yet, so the current document and the panel manager stand in.
            _container.RegisterInstance<IEventAggregator>(new EventAggregator());
            _container.RegisterInstance<ICurrentDocumentService>(new CurrentDocumentService());
            _container.RegisterInstance<IPanelManager>(new PanelManager());

            new CommandsModule(_container).Initialize();
        }

        private sealed class CurrentDocumentService : ICurrentDocumentService
        {
            public IRatDocument CurrentDocument { get; set; }
            public Guid CurrentHierarchyItemId { get; set; }
            public bool IsDpmDocument { get; set; }
            public Task SetActiveSegmentAsync(Guid segmentId) => Task.FromResult(0);
        }

        private sealed class PanelManager : IPanelManager
        {
            public void RegisterPanel(System.Windows.DependencyObject panel, string name) { }
            public Task ActivatePanelAsync(string panelName) => Task.FromResult(0);
        }

        /// <summary>
        /// The align commands take the message service, whose answers are WPF message box
        /// results, which can't load under Mono; their registrations are checked instead.
        /// </summary>
        [Theory]
        [InlineData(typeof(IAlignOnDecimalsCommand), "GalveRia.Commands.AlignOnDecimalsCommand")]
        [InlineData(typeof(IRemoveAlignOnDecimalsCommand), "GalveRia.Commands.RemoveAlignOnDecimalsCommand")]
        public void The_align_on_decimals_commands_are_registered(Type contract, string command)
        {
            Assert.Contains(_container.Registrations, r => r.RegisteredType == contract && r.MappedToType.FullName == command);
        }

        [Fact]
        public void The_split_segment_command_resolves_and_stays_disabled_while_no_document_is_open()
        {
            ICommand command = _container.Resolve<ISplitDocumentSegmentCommand>();

            Assert.False(command.CanExecute(null));
        }
    }
}
