using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Common.Enums;
using Data;
using Data.Interfaces;
using DocumentSegments.Contracts;
using HFM.HFM_11._1._2._3;
using Services.Contracts;
using Services.Contracts.Data;
using Services.Contracts.Mapping;
using Services.Contracts.Tagging;
using Services.Contracts.Validation;
using Xunit;
using CurrentDocument = GalveRia.Tests.GalveRia.CurrentDocument;

namespace GalveRia.Tests.HFM
{
    /// <summary>
    /// HFM 11.1.2.3's refresh links hands each value it read back to the adaptor, which records it
    /// on the anchor and offers the change. The adaptor's services answer with a fixed value; no
    /// test reaches an HFM server.
    /// </summary>
    public class HfmRefreshLinksTests
    {
        /// <summary>
        /// Keeps what is set on its properties and gives it back; a property never set, and any
        /// other call, gets the given answer, or the return type's default. The last call's
        /// arguments are kept.
        /// </summary>
        internal sealed class Answers : RealProxy
        {
            /// <summary>
            /// Returned for any call that no stored property answers; when null, the return type's
            /// default is used instead.
            /// </summary>
            private readonly object _answer;
            /// <summary>
            /// Keyed by property name with the get_/set_ prefix stripped, so a getter finds what
            /// its setter stored.
            /// </summary>
            private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
            public object[] LastArguments;

            public Answers(Type type, object answer) : base(type) { _answer = answer; }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                LastArguments = call.Args;
                // Strips the four-character accessor prefix; the result is used only when the call
                // is a getter or setter.
                var name = call.MethodName.Substring(4);
                if (call.MethodName.StartsWith("set_"))
                {
                    _properties[name] = call.Args[0];
                    // A setter returns nothing, so the reply carries no return value and no out
                    // arguments.
                    return new ReturnMessage(null, null, 0, null, call);
                }

                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                // A stored property wins, then the given answer whatever was asked, then a boxed
                // default for value types, so a value-type getter left unanswered gets e.g. 0 or
                // false rather than null; void has no instance to create.
                var answer = call.MethodName.StartsWith("get_") && _properties.ContainsKey(name) ? _properties[name]
                    : _answer ?? (returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null);
                return new ReturnMessage(answer, null, 0, null, call);
            }
        }

        /// <summary>
        /// The transparent proxy routes each member call on T through Invoke; T is an interface in
        /// each use here.
        /// </summary>
        internal static T Fake<T>(object answer = null) => (T)new Answers(typeof(T), answer).GetTransparentProxy();

        [Fact]
        public void A_value_read_back_unchanged_leaves_its_link_passed()
        {
            var document = CurrentDocument.Document();
            var data = Fake<IGenericDataObject>();
            data.Value = "1250";
            var read = Fake<IGenericDataObject>();
            read.Value = "1250";
            var adaptor = new HFM_11_1_2_3_DataAdaptor(() => null, () => null, Fake<IGenericDataObjectFactory>(), Fake<IDataService>(), Fake<IMappingService>(),
                Fake<IValidationService>(), Fake<IRaSegmentHierarchyService>(), Fake<IRatDocumentsRepository>(), Fake<IAnchorPositionService>(),
                Fake<ITagAnchorNamingService>(), () => null);

            // The anchor fake is given data as its answer, so anchor.Data returns data without
            // ever being set.
            var item = typeof(HFM_11_1_2_3_DataAdaptor).GetMethod("CreateRefreshLinksItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(adaptor, new object[] { Fake<ITagAnchor>(data), read, document });

            Assert.Null(item);
            // The fake gives back only what the adaptor set on it, so this reads the status the
            // adaptor recorded, or the enum's default if it set none.
            Assert.Equal(DataAdaptorStatus.Pass, data.AdaptorStatus);
        }

        [Fact]
        public void A_changed_value_read_back_is_offered_as_an_update_of_the_linked_value()
        {
            // Here Data is set instead, so each later read of anchor.Data returns this same fake.
            var anchor = Fake<ITagAnchor>();
            anchor.Data = Fake<IGenericDataObject>();
            anchor.Data.Value = "1250";
            var read = Fake<IGenericDataObject>();
            read.Value = "1300";
            var adaptor = new HFM_11_1_2_3_DataAdaptor(() => null, () => null, Fake<IGenericDataObjectFactory>(), Fake<IDataService>(), Fake<IMappingService>(),
                Fake<IValidationService>(), Fake<IRaSegmentHierarchyService>(), Fake<IRatDocumentsRepository>(), Fake<IAnchorPositionService>(),
                Fake<ITagAnchorNamingService>(), () => null);

            var item = (RefreshLinksActionItem)typeof(HFM_11_1_2_3_DataAdaptor).GetMethod("CreateRefreshLinksItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(adaptor, new object[] { anchor, read, CurrentDocument.Document() });

            Assert.Equal(RefreshLinksAction.UpdateValue, item.Action);
            // The item holds the read object itself, not a copy of its value.
            Assert.Same(read, item.ToDataObj);
        }
    }
}
