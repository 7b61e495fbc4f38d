using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using Data;
using Services.Serialization.Contracts;
using Unity;
using Xunit;

namespace GalveRia.Tests.Serialization
{
    /// <summary>
    /// What DocumentSavingService writes is read back through the reader configuration, at the
    /// version the saver stamps on the file (V1).
    /// </summary>
    public sealed class DocumentReadingTests
    {
        /// <summary>Takes the calls to the document (Mono can't build one) and keeps the fixed-format flag set.</summary>
        private sealed class Document : RealProxy
        {
            public Document() : base(typeof(IRatDocument)) { }

            public object IsDpmDocument { get; private set; }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                if (call.MethodName == "set_IsDPMDocument")
                {
                    IsDpmDocument = call.Args[0];
                }

                return new ReturnMessage(null, null, 0, null, call);
            }
        }

        [Fact]
        public void A_saved_fixed_format_report_reads_back_as_one()
        {
            // The reader the configuration names for the element, resolved by that name as the
            // module registers it (the factory resolves every reader, some of which need WPF).
            var container = JoinedModules.CreateWithServices();
            const string configuration = "Services.Serialization.Readers.Configuration.IRatDocumentReaderConfiguration";
            var readerName = (string)JoinedModules.Call(JoinedModules.ResolveInternal(container, configuration), configuration,
                "TryGetReaderName", "IsDPMDocument", RatDocumentVersion.V1);
            var reader = container.Resolve<IRatDocumentReader>(readerName);
            var document = new Document();

            using (var xml = new XmlTextReader(new StringReader("<IsDPMDocument>True</IsDPMDocument>")))
            {
                xml.MoveToContent();
                reader.Read(xml, (IRatDocument)document.GetTransparentProxy());
            }

            Assert.Equal(true, document.IsDpmDocument);
        }
    }
}
