using System;
using Common.Constants;
using Common.Logging;
using Data;
using FixedFormatTables;
using Prism.Events;
using Prism.Logging;
using Services;
using Services.Application;
using Services.Application.Contracts;
using Services.Import;
using Services.Serialization;
using Tagging;
using Tagging.Contracts;
using Tagging.Contracts.Scales;
using Unity;
using Unity.Lifetime;
using Validation;
using Xunit;

namespace GalveRia.Tests.Tagging
{
    /// <summary>
    /// Tagging as the Bootstrapper joins it (the modules it initialises, TaggingModule last): the
    /// scales service picks a value's destination scale and offers the default scales while no
    /// document is open, and the processor factory builds table-definition processors for a
    /// taxonomy through the container.
    /// </summary>
    public class TaggingModuleTests
    {
        private static IUnityContainer CreateContainer()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ILoggerFacade>(new Log4NetLogger());
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IBusyService, BusyService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<global::Common.IContext>(new WpfContext());
            container.RegisterInstance(new EncryptionKey(string.Empty));

            new DataModule(container).Initialize();
            new ServicesApplicationModule(container).Initialize();
            new ImportModule(container).Initialize();
            new SerializationModule(container).Initialize();
            new ValidationModule(container).Initialize();
            new FixedFormatTablesModule(container).Initialize();
            new ServicesModule(container).Initialize();
            new TaggingModule(container).Initialize();
            return container;
        }

        [Fact]
        public void PercentValuesAreScaledInHundredthsWhateverTheirNumericType()
        {
            var scales = CreateContainer().Resolve<IDataObjectScalesService>();

            Assert.Equal(Scale.Hundredths, scales.GetScaleByValueType(null, NumericTypeEnum.Monetary, XbrliItemTypeNames.Percent));
            Assert.Throws<ArgumentOutOfRangeException>(() => scales.GetScaleByValueType(null, NumericTypeEnum.NotSet, "xbrli:stringItemType"));
        }

        [Fact]
        public void WithNoDocumentOpenTheDestinationScalesAreTheDefaultOnes()
        {
            var scales = CreateContainer().Resolve<IDataObjectScalesService>();

            Assert.Equal(Scale.GetDefaultScales(), scales.GetDestinationScales());
        }

        [Fact]
        public void TableDefinitionProcessorsAreBuiltForTheGivenTaxonomy()
        {
            var factory = CreateContainer().Resolve<ITableDefinitionProcessorFactory>();
            var taxonomy = new ApplicationTaxonomy();

            var tagging = factory.CreateTaggingProccessor(taxonomy);
            var validation = factory.CreateValidationProccessor(taxonomy);

            Assert.NotEqual(tagging.GetType(), validation.GetType());
        }
    }
}
