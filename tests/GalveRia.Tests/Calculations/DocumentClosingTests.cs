using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Calculations;
using Calculations.Contracts;
using Common.Events;
using Data.Events;
using Xunit;

namespace GalveRia.Tests.Calculations
{
    /// <summary>
    /// A closing document takes its extension calculations with it, while the core hierarchy stays
    /// with the still-cached taxonomy, which is not loaded again when a document on it reopens.
    /// The hierarchy repositories hold view models Mono can't build, so the module's closing
    /// monitor is built with the extension repository it is handed, which records its calls
    /// (the Windows test in CalculationsModuleTests follows both repositories).
    /// </summary>
    public class DocumentClosingTests
    {
        private sealed class RecordsCalls : RealProxy
        {
            public readonly List<string> Calls = new List<string>();

            public RecordsCalls() : base(typeof(IExtensionCalculationHierarchyRepository)) { }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                Calls.Add(call.MethodName);
                return new ReturnMessage(null, null, 0, null, call);
            }
        }

        [Fact]
        public void ClosingTheDocumentEmptiesOnlyItsExtensionHierarchy()
        {
            var extension = new RecordsCalls();
            var monitor = (IHandles<DocumentClosingEvent>)Activator.CreateInstance(typeof(CalculationsModule).Assembly.GetType(
                "Calculations.Monitors.ClearCalculationHierarchyOnDocumentClosingMonitor", true), extension.GetTransparentProxy());

            monitor.Handle(new DocumentClosingEvent(Guid.NewGuid(), Guid.NewGuid()));

            Assert.Equal(new[] { "Clear" }, extension.Calls);
        }
    }
}
