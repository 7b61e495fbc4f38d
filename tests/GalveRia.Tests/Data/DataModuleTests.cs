using System;
using Data;
using Data.Interfaces;
using Unity;
using Xunit;

namespace GalveRia.Tests.Data
{
    /// <summary>
    /// Typed domain members as DataModule's factory copies them when a document is copied: the copy
    /// takes the new id, renders the same markup and holds copies of the nested members, so an edit
    /// of the copy leaves the original as it was. The typed members' repository finds a member by
    /// its whole key only, and a bookmark moved into the current segment stays an existing
    /// bookmark. (A whole RatDocument can't be made under Mono: its author settings hold a WPF
    /// FontFamily.)
    /// </summary>
    public class DataModuleTests
    {
        [Fact]
        public void TypedDomainMembersAreCopiedDeepUnderTheNewId()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var factory = container.Resolve<ITypedDomainItemFactory>();
            var nested = new TypedDomainItem { ElementName = "id", ElementValue = " 42 " };
            var original = new TypedDomainItem { ElementName = "scheme", Items = { nested } };
            var newId = Guid.NewGuid();

            var copy = factory.Clone(original, newId);

            Assert.Equal(newId, copy.Id);
            Assert.Equal("<scheme><id>42</id></scheme>", copy.ToString());
            Assert.NotSame(nested, copy.Items[0]);
            Assert.Equal(nested.Id, copy.Items[0].Id);
            copy.Items[0].ElementValue = "43";
            Assert.Equal("<scheme><id>42</id></scheme>", original.ToString());
            Assert.False(original.Equals(copy));
        }

        [Fact]
        public void TypedDomainMembersAreFoundByTheirWholeKeyOnly()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var repository = container.Resolve<ITypedDomainItemsRepository>();
            repository.Add(new TypedDomainItem { TaxonomyId = "ab", DimensionId = "c", ElementName = "id", ElementValue = "42" });

            Assert.Empty(repository.GetItemsByDimesionAndElementName("a", "bc", "id"));
        }

        [Fact]
        public void ABookmarkMovedIntoTheCurrentSegmentStaysAnExistingBookmark()
        {
            var container = new UnityContainer();
            new DataModule(container).Initialize();
            var bookmarks = container.Resolve<IContentBookmarkRepository>();
            var current = Guid.NewGuid();
            bookmarks.Add("Revenue", Guid.NewGuid());

            bookmarks.MoveBookmark("Revenue", current);

            Assert.Contains("Revenue", bookmarks.GetExistingBookmarks());
            Assert.Equal(current, bookmarks.GetAssociatedSegmentId("Revenue"));
        }
    }
}
