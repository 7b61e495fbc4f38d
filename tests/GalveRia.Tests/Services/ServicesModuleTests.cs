using System;
using System.Collections.Generic;
using System.Reflection;
using Data;
using Data.DocumentSegments;
using Data.Interfaces;
using DocumentSegments.Contracts.Events;
using Prism.Events;
using Services;
using Services.Application.Contracts;
using Services.CalculationAdaptor;
using Services.Contracts.Data;
using Services.Contracts;
using Services.Contracts.Validation;
using Services.Contracts.ReportVariables;
using Services.Contracts.Taxonomy;
using Services.CurrentDocument;
using Services.Interfaces;
using Services.ReportVariables;
using TaxonomyData;
using TaxonomyData.Enums;
using Unity;
using Xunit;
using static GalveRia.Tests.HFM.HfmRefreshLinksTests;

namespace GalveRia.Tests.Services
{
    /// <summary>
    /// The core services as the Bootstrapper joins them (its own registrations, the modules it
    /// initialises, ServicesModule among them): the data service gives back the adaptors and
    /// languages that start-up registers and carries a value over into a manual data object, and
    /// the licensing service, given a licence it cannot read, reports unlicensed and grants
    /// nothing. Both reach ServicesApplication's MessageService, whose members return WPF's
    /// MessageBoxResult, so Mono can't load it and those tests run on Windows only; value
    /// parsing, value validation, report variables and the current document's segment requests run
    /// everywhere.
    /// </summary>
    public class ServicesModuleTests
    {
        /// <summary>
        /// Each call builds a new container, so registrations a test adds, such as the taxonomy
        /// fake, stay within that test.
        /// </summary>
        private static IUnityContainer CreateContainer() => JoinedModules.CreateWithServices();

        [WindowsFact]
        public void AdaptorsAndLanguagesRegisteredAtStartUpAreReadBack()
        {
            var container = CreateContainer();
            var dataService = container.Resolve<IDataService>();
            var manualAdaptor = container.Resolve<ManualDataAdaptor>();

            // The test registers the adaptors and languages itself; the assertions below read them
            // back by type full name.
            dataService.RegisterAdaptor(manualAdaptor, DataAdaptorScope.BothFormats);
            dataService.RegisterAdaptor(container.Resolve<ReportVariableDataAdaptor>(), DataAdaptorScope.BothFormats);
            dataService.RegisterAdaptor(container.Resolve<CalculationDataAdaptor>(), DataAdaptorScope.BothFormats);
            dataService.RegisterLanguage("en-GB");
            dataService.RegisterLanguage("de-DE");

            Assert.Same(manualAdaptor, dataService.GetAdaptor(typeof(ManualDataAdaptor).FullName));
            Assert.Equal("calc:", dataService.GetAdaptorDetails(typeof(CalculationDataAdaptor).FullName).DataTagTypePrefix);
            // An unregistered type name gives null rather than an exception.
            Assert.Null(dataService.GetAdaptor("Services.UnknownDataAdaptor"));
            // Languages come back in the order they were registered.
            Assert.Equal(new[] { "en-GB", "de-DE" }, dataService.GetSupportedLanguages());
        }

        [WindowsFact]
        public void ManualDataObjectTakesOverTheValueOfTheObjectItCopies()
        {
            var container = CreateContainer();
            var dataService = container.Resolve<IDataService>();
            var manualAdaptorType = typeof(ManualDataAdaptor).FullName;
            dataService.RegisterAdaptor(container.Resolve<ManualDataAdaptor>(), DataAdaptorScope.BothFormats);
            // With null as the first argument and the adaptor type named, a new manual data object
            // is made; its value is then set as text.
            var source = dataService.GetDataObject(null, manualAdaptorType);
            source.Value = "1234.5";

            // The overload taking a source object is expected to give a different instance of the
            // named adaptor type that carries the source's value.
            var copy = dataService.GetDataObject(manualAdaptorType, source);

            Assert.NotSame(source, copy);
            Assert.Equal("1234.5", copy.Value);
            Assert.Equal(manualAdaptorType, copy.AdaptorType);
        }

        [WindowsFact]
        public void LicenceThatCannotBeReadLeavesTheProgramUnlicensed()
        {
            var licensingService = CreateContainer().Resolve<ILicensingService>();

            // The licence text is unreadable, so the service is expected to stay unlicensed,
            // whatever the other arguments.
            licensingService.LoadLicense("not a licence", "ABCD-EFGH", false, true);

            Assert.Equal(LicenseValidationResult.NotLicensed, licensingService.ValidateLicense());
            Assert.False(licensingService.CheckAccess(typeof(ManualDataAdaptor)));
            Assert.False(licensingService.CheckAccess(LicenseType.Evaluation));
            Assert.Null(licensingService.GetDisplayDetails());
        }
        [Fact]
        public void CulturedReadingComesFirstAndInvariantTextIsReadWhenItFails()
        {
            var parsing = CreateContainer().Resolve<IValueParsingService>();
            var german = new System.Globalization.CultureInfo("de-DE").NumberFormat;

            // Under de-DE "." groups digits and "," marks decimals, so "1.234,5" reads as 1234.5
            // on the cultured attempt.
            Assert.Equal(1234.5m, parsing.TryParseCulturedOrInvariantValue("1.234,5", "System.Decimal", german));
            // "1,234.5" is expected to come out as 1234.5 through the invariant reading, after the
            // de-DE reading.
            Assert.Equal(1234.5m, parsing.TryParseCulturedOrInvariantValue("1,234.5", "System.Decimal", german));
            // A parenthesised negative is read by neither format, so the result is null.
            Assert.Null(parsing.TryParseCulturedOrInvariantValue("(5)", "System.Decimal", german));
        }

        [Fact]
        public void ANumberOutOfTheTypesRangeIsNotRead()
        {
            var parsing = CreateContainer().Resolve<IValueParsingService>();

            // 3000000000 is past Int32.MaxValue (2147483647), so it is not read as an Int32; as an
            // Int64 it fits and comes back as a long.
            Assert.Null(parsing.TryParseInvariantValue("3000000000", "System.Int32"));
            Assert.Equal(3000000000L, parsing.TryParseInvariantValue("3000000000", "System.Int64"));
            // Upper-case "TRUE" still reads as the boolean true.
            Assert.Equal(true, parsing.TryParseInvariantValue("TRUE", "System.Boolean"));
        }

        [Fact]
        public void AnEmptyDpmValueIsAcceptedAlthoughItsTypeHasARange()
        {
            var validation = CreateContainer().Resolve<IValidationService>();
            // An Int32-based type capped at 100 by a MaxInclusive restriction.
            var percentage = new XbrlCustomType { TypeName = "percentItemType", BaseType = "System.Int32" };
            percentage.Restrictions.Add(new XsdTypeRestriction { Type = XsdTypeRestrictionType.MaxInclusive, Value = "100" });

            // In DPM mode an empty value passes despite the range, while 101, past the cap of 100,
            // fails.
            Assert.True(validation.ValidateValue("en-GB", string.Empty, percentage, isDpmMode: true).IsValid);
            Assert.False(validation.ValidateValue("en-GB", "101", percentage, isDpmMode: true).IsValid);
        }

        [Fact]
        public void AByteValueWithItsSignReversedKeepsItsValueAsTheOtherUnsignedTypesDo()
        {
            var container = CreateContainer();
            var unsignedByte = new XbrlCustomType { TypeName = "xbrli:unsignedByteItemType", BaseType = "System.Byte" };
            // The fake taxonomy lists the byte type, so the validation service can find it by
            // name; it is registered before IValidationService is resolved.
            container.RegisterInstance(Fake<ITaxonomyService>(new List<XbrlCustomType> { unsignedByte }));
            var validation = container.Resolve<IValidationService>();
            var data = Fake<IGenericDataObject>();
            data.Type = unsignedByte.TypeName;
            data.Value = "5";
            // Absolute on both sides leaves the value unscaled, so only the sign reversal could
            // change it.
            data.SourceScale = Scale.Absolute;
            data.DestinationScale = Scale.Absolute;
            data.DisplayFormat = Fake<IValueFormatSettings>();
            data.ReverseValueSignage = true;

            // With reversed signage requested, the byte value 5 is expected back as 5, not -5.
            Assert.Equal(5d, validation.GetXbrlActualValue(data, string.Empty, useReversedSignage: true));
            Assert.Equal("5", validation.GetFormattedValue(data, string.Empty, isDpmMode: false));
        }

        [Fact]
        public void WithNoDocumentOnlyTheUserEnteredVariableIsOffered()
        {
            var reportVariables = CreateContainer().Resolve<IReportVariableService>();

            // Loading null leaves the service with no document.
            reportVariables.LoadDocument(null);

            Assert.Empty(reportVariables.GetReportVariables(includeCustomEntry: false));
            // Only when the custom entry is asked for does one variable appear, of the
            // user-entered kind.
            Assert.Equal(ReportVariableType.UserEntered, Assert.Single(reportVariables.GetReportVariables(includeCustomEntry: true)).VariableType);
        }

        [Fact]
        public void AUserEnteredVariableIsReadBackFromItsXmlAndADefaultOneIsTheDocumentsOwn()
        {
            var factory = CreateContainer().Resolve<IReportVariablesFactory>();
            var reportName = new ReportVariable { VariableType = ReportVariableType.ReportName, Value = "Annual report" };
            var userEntered = new ReportVariable { VariableType = ReportVariableType.UserEntered, DisplayName = "Auditor", Value = "A & B" };

            // A round trip through ToXml and FromXml, with the document's report-name variable
            // passed as its existing variables.
            var readBack = factory.FromXml(factory.ToXml(userEntered), new[] { reportName });

            Assert.Equal(ReportVariableType.UserEntered, readBack.VariableType);
            Assert.Equal("Auditor", readBack.DisplayName);
            Assert.Equal("A & B", readBack.Value);
            // A default variable is not rebuilt from its XML: the matching instance from the
            // supplied list comes back.
            Assert.Same(reportName, factory.FromXml(factory.ToXml(new ReportVariable { VariableType = ReportVariableType.ReportName }), new[] { reportName }));
        }

        [Fact]
        public void ASecondSegmentRequestedBeforeTheFirstLoadsCompletesWhenASegmentLoads()
        {
            var events = new EventAggregator();
            var service = GalveRia.CurrentDocument.Service(GalveRia.CurrentDocument.Document(
                (nameof(RatDocument.CurrentSegment), new RaSegmentContent(Guid.NewGuid(), (DevExpress.XtraRichEdit.API.Native.Document)null))));
            // The service's event aggregator is swapped for this one, so the test can publish the
            // loaded event the service waits on.
            typeof(CurrentDocumentService).GetField("_eventAggregator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, events);

            // The first request is not awaited, so it is still pending when the second is made.
            service.SetActiveSegmentAsync(Guid.NewGuid());
            var second = service.SetActiveSegmentAsync(Guid.NewGuid());
            // Publishing the loaded event once, with a null payload, must complete the second
            // request's task.
            events.GetEvent<ActiveSegmentContentLoadedEvent>().Publish(null);

            Assert.True(second.IsCompleted);
        }

        [Fact]
        public void AnAnnotationWithoutAnIconIsListedWithoutAGroup()
        {
            // The builder interface is internal, so it is resolved and called by its full name.
            const string builder = "Services.ReportVariables.IReportVariablesHierarchyBuilder";
            var auditor = new ReportVariable { VariableType = ReportVariableType.UserEntered, DisplayName = "Auditor", Icon = string.Empty };

            // The cast to object passes the array as one argument instead of spreading it as
            // separate arguments.
            var hierarchy = (IEnumerable<IReportVariableHierarchyItem>)JoinedModules.Call(
                JoinedModules.ResolveInternal(CreateContainer(), builder), builder, "BuildHierarchy", (object)new IReportVariable[] { auditor });

            // With an empty icon the variable is listed as the single item itself, not inside a
            // group.
            Assert.Same(auditor, Assert.Single(hierarchy));
        }
    }
}
