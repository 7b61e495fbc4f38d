/*
 * Registers the table editor's view model and services with the Unity container when Prism
 * initializes the module. The container is injected through the constructor and kept, and
 * Initialize just delegates to RegisterComponents. The grid editor view model gets the default
 * lifetime, while every service mapping uses a container-controlled lifetime.
 */
using Controls.TableEditor.Interfaces;
using Controls.TableEditor.Services;
using EnsureThat;
using Unity;
using Unity.Lifetime;
using Prism.Modularity;
using Controls.TableEditor.ViewModels;

namespace Controls.TableEditor
{
    public class TableEditorModule : IModule
    {
        private readonly IUnityContainer _container;

        public TableEditorModule(IUnityContainer container)
        {
            // A null container fails here, at construction, rather than later when Initialize
            // registers types.
            Ensure.That(container, nameof(container)).IsNotNull();

            _container = container;
        }

        public void Initialize()
        {
            RegisterComponents();
        }

        private void RegisterComponents()
        {
            // Default lifetime: each resolve of ITableGridEditor creates a new view model
            // instance.
            _container.RegisterType<ITableGridEditor, TableGridEditorViewModel>();

            // ContainerControlledLifetimeManager makes the container return one shared instance
            // per interface, so every consumer in this container sees the same service.
            _container.RegisterType<ICellConverterService, CellConverterService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICellFilterService, CellFilterService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IColumnHeaderConverterService, ColumnHeaderConverterService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IRowHeaderConverterService, RowHeaderConverterService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<ITypedDimensionCellConverterService, TypedDimensionCellConverterService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IDataCellConverterService, DataCellConverterService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<ICellValidatorService, CellValidatorService>(new ContainerControlledLifetimeManager());
        }
    }
}
