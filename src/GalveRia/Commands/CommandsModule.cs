using EnsureThat;
using Unity;
using GalveRia.Commands.Contracts;
using Prism.Modularity;

namespace GalveRia.Commands
{
    /// <summary>
    /// Registers commands.
    /// </summary>
    public class CommandsModule : IModule
    {
        private readonly IUnityContainer _container;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandsModule" /> class.
        /// </summary>
        /// <param name="container">The <see cref="IUnityContainer" />.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="container" /> is <c>null</c>.</exception>
        public CommandsModule(IUnityContainer container)
        {
            // Rejecting a null container here makes the failure appear when the module is built
            // rather than later during Initialize.
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
            RegisterComponents();
        }

        private void RegisterComponents()
        {
            // Default Unity registrations are transient, so each resolve of a command interface
            // creates a new command with its services injected.
            _container.RegisterType<IAlignOnDecimalsCommand, AlignOnDecimalsCommand>()
                      .RegisterType<IRemoveAlignOnDecimalsCommand, RemoveAlignOnDecimalsCommand>()
                      .RegisterType<ISplitDocumentSegmentCommand, SplitDocumentSegmentCommand>();
        }
    }
}
