using Common.CustomInjections;
using Omu.ValueInjecter;
using Xunit;

namespace GalveRia.Tests.Common
{
    /// <summary>
    /// The segment dialogs' nested, nullable page number settings flatten onto the command's
    /// plain properties; a type that differs in more than nullability is left alone.
    /// </summary>
    public class NullableFlatLoopInjectionTests
    {
        public class PageNumberSettings
        {
            public int? StartAt { get; set; }
            public long Level { get; set; }
        }

        public class Dialog
        {
            public PageNumberSettings PageNumberSettings { get; set; }
        }

        public class Command
        {
            public int PageNumberSettingsStartAt { get; set; }
            public int PageNumberSettingsLevel { get; set; }
        }

        [Fact]
        public void FlattensNestedNullableValueOntoPlainProperty()
        {
            var source = new Dialog { PageNumberSettings = new PageNumberSettings { StartAt = 7, Level = 3 } };
            var command = new Command();

            command.InjectFrom<NullableFlatLoopInjection>(source);

            Assert.Equal(7, command.PageNumberSettingsStartAt);
            Assert.Equal(0, command.PageNumberSettingsLevel);
        }
    }
}
