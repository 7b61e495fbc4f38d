using Bookmarks.Contracts;
using GalveRia.Converters;
using Xunit;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// The markup extension that lists an enum's values for a XAML list, with a leading empty
    /// choice when the type is nullable.
    /// </summary>
    public class EnumListExtensionTests
    {
        [Fact]
        public void A_nullable_enum_listed_as_strings_gives_an_empty_choice_then_the_descriptions()
        {
            var extension = new EnumListExtension(typeof(ReferenceType?)) { AsString = true };

            Assert.Equal(new[] { null, "Bookmark", "Note" }, (string[])extension.ProvideValue(null));
        }
    }
}
