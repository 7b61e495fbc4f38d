using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Data;
using OneStream.Properties;
using SuccincT.Functional;
using SuccincT.Options;

namespace OneStream.Models
{
	/// <summary>
	/// Represents a OneStream XFBR dimension and points to the adaptor configuration
	/// property that is used to store the path of the member that is displayed in the taxonomy.
	/// </summary>
	[DebuggerDisplay("{Name,nq}")]
	public class OneStreamDimension
	{
		private static readonly IReadOnlyDictionary<string, OneStreamDimension> DimensionByName;

		/// <summary>
		/// Static members are assigned in dependency order: the grouped lists and the name lookup
		/// read the individual dimensions, so each must exist before it is listed.
		/// </summary>
		static OneStreamDimension()
		{
			Time = new MappedOneStreamDimension("Time", MappingIdentifierType.PeriodTime);
			Entity = new MappedOneStreamDimension("Entity", MappingIdentifierType.EntityIdentifier);
			// Consolidation is passed to the buffer script under the argument name "Currency"
			// instead of its own name.
			Consolidation = new MappedOneStreamDimension("Consolidation", MappingIdentifierType.UnitValue) { BufferArgumentName = "Currency" };
			MappedDimensions = new MappedOneStreamDimension[] { Time, Entity, Consolidation };

			Scenario = new PovOneStreamDimension("Scenario");
			View = new PovOneStreamDimension("View");
			// IC, Origin, Account, Flow and the UD dimensions are filters, so their buffer
			// argument names carry a "Filter" suffix.
			IC = new PovOneStreamDimension("IC") { BufferArgumentName = "ICFilter", IsFilter = true };
			Origin = new PovOneStreamDimension("Origin") { BufferArgumentName = "OriginFilter", IsFilter = true };
			PovDimensions = new PovOneStreamDimension[] { Scenario, View, IC, Origin };

			var explicitDimensions = new List<OneStreamDimension>();
			explicitDimensions.Add(Account = new OneStreamDimension("Account") { BufferArgumentName = "AccountFilter", IsFilter = true });
			var udList = new List<OneStreamDimension>();
			// Exactly eight user-defined dimensions, UD1 to UD8, with buffer arguments U1Filter to
			// U8Filter.
			for (var i = 1; i <= 8; i++)
			{
				udList.Add(new OneStreamDimension($"UD{i}") { BufferArgumentName = $"U{i}Filter", IsFilter = true });
			}
			UD = udList;
			explicitDimensions.AddRange(UD);
			explicitDimensions.Add(Flow = new OneStreamDimension("Flow") { BufferArgumentName = "FlowFilter", IsFilter = true });
			ExplicitDimensions = explicitDimensions;

			// Every dimension appears once here; ToDictionary would throw on a duplicate name, so
			// a new dimension must use a name not already taken.
			All = ExplicitDimensions.Concat(MappedDimensions).Concat(PovDimensions).ToList();
			DimensionByName = All.ToDictionary(x => x.Name);

			// The buffer script reads its arguments by position, so this order must not change:
			// Entity, Account, Consolidation, Flow, IC, Origin, then UD1 to UD8.
			var bufferOrdered = new List<OneStreamDimension>
			{
				Entity,
				Account,
				Consolidation,
				Flow,
				IC,
				Origin
			};
			bufferOrdered.AddRange(UD);
			BufferOrdered = bufferOrdered;
		}

		public static OneStreamDimension ByName(string name)
		{
			// Throws KeyNotFoundException for an unknown name; TryByName returns an empty option
			// instead. Lookup is case-sensitive.
			return DimensionByName[name];
		}

		public static Option<OneStreamDimension> TryByName(string name)
		{
			// A failed lookup yields null, which the cast turns into an empty option.
			return (Option<OneStreamDimension>) (DimensionByName.TryGetValue(name, out var dimension) ? dimension : null);
		}

		protected OneStreamDimension(string name)
		{
			Name = name;
			BufferArgumentName = name;
			// UD names keep two characters, so "UD3" becomes "U3"; every other name becomes its
			// first letter, so "Account" becomes "A".
			ScriptName = Name.StartsWith("UD", System.StringComparison.InvariantCulture)
				? "U" + Name[2]
				: new string(Name[0], 1);
			Icon = $"pack://application:,,,/GalveRia.OneStream;component/Images/dimensions-{name}dim.png";
		}

		public string Name { get; }

		/// <summary>
		/// One-character, title-cased name as required by the OneStream XFBR scripting.
		/// </summary>
		public string ScriptName { get; }

		public string Icon { get; }

		/// <summary>
		/// Dimension name as used by buffer filter argument list of the OneSteam XFBR script.
		/// </summary>
		public string BufferArgumentName { get; private set; }

		/// <summary>
		/// <c>true</c> if the dimension is a filter dimension.
		/// </summary>
		/// <remarks>
		/// If there is no filter name, set the filter to the text "NONE" if you don't want to utilize that filter.
		/// </remarks>
		public bool IsFilter { get; private set; }

		public static OneStreamDimension Account { get; }

		public static PovOneStreamDimension View { get; }

		public static OneStreamDimension Flow { get; }

		public static PovOneStreamDimension Origin { get; }

		public static PovOneStreamDimension IC { get; }

		public static PovOneStreamDimension Scenario { get; }

		public override string ToString() => Name;

		public static IReadOnlyList<OneStreamDimension> UD { get; }

		public static MappedOneStreamDimension Entity { get; }

		public static MappedOneStreamDimension Time { get; }

		public static MappedOneStreamDimension Consolidation { get; }

		public static IReadOnlyList<OneStreamDimension> ExplicitDimensions { get; }

		public static IReadOnlyList<MappedOneStreamDimension> MappedDimensions { get; }

		public static IReadOnlyList<PovOneStreamDimension> PovDimensions { get; }

		public static IReadOnlyList<OneStreamDimension> All { get; }

		/// <summary>
		/// Returns all dimensions in the order they need to be passed to BufferData.
		/// </summary>
		public static IReadOnlyList<OneStreamDimension> BufferOrdered { get; }

		/// <summary>
		/// The character used to separate path elements.
		/// </summary>
		/// <remarks>
		/// This appears to be a backslash on all OneStream systems, but the OneStream API uses an actual forward slash.
		/// Since platform-specific programs often use platform-specific functions to manipulate paths rather
		/// than specific characters, this appears to be the safest option.
		/// </remarks>
		public static char PathSeparator => '\\';

		public string GetPath(IGenericDataObject dataObject)
		{
			// A dimension with no stored path gives an empty string, not null.
			return dataObject.Configuration.TryGetValue(Name, out var path) ? path : string.Empty;
		}

		public static string GetLabel(string path)
		{
			// Keeps only the part after the last separator, so "Top\Parent\Child" gives "Child"; a
			// path with no separator is returned unchanged.
			var breakIndex = path.LastIndexOf(PathSeparator);
			return breakIndex != -1 ? path.Substring(breakIndex + 1) : path;
		}

		public string GetLabel(IGenericDataObject dataObject) => GetPath(dataObject).Into(GetLabel);

		public string Set(IGenericDataObject dataObject, string path) => dataObject.Configuration[Name] = path;
	}

	/// <summary>
	/// A cache for <see cref="OneStream.SingleDataAdaptorConfiguration.MemberViewModel"/>.
	/// </summary>
	public sealed class OneStreamMemberCache : IReadOnlyList<OneStream.SingleDataAdaptorConfiguration.MemberViewModel>
	{
		private readonly IList<OneStream.SingleDataAdaptorConfiguration.MemberViewModel> _items = new List<OneStream.SingleDataAdaptorConfiguration.MemberViewModel>();
		/// <summary>
		/// Keys ignore case, and one display name can map to several members across the whole tree.
		/// </summary>
		private readonly IDictionary<string, ICollection<OneStream.SingleDataAdaptorConfiguration.MemberViewModel>> _itemsByDisplayName = new Dictionary<string, ICollection<OneStream.SingleDataAdaptorConfiguration.MemberViewModel>>(System.StringComparer.OrdinalIgnoreCase);

		public OneStreamMemberCache()
		{
		}

		public OneStreamMemberCache(IEnumerable<OneStream.SingleDataAdaptorConfiguration.MemberViewModel> items)
		{
			foreach (var item in items)
			{
				Add(item);
			}
		}

		public void Add(OneStream.SingleDataAdaptorConfiguration.MemberViewModel item)
		{
			_items.Add(item);
			AddToNameCache(item);
		}

		public OneStream.SingleDataAdaptorConfiguration.MemberViewModel TryGetByDisplayLabel(string displayLabel)
		{
			// Blank labels never match. When several members share a label, the one added first
			// wins.
			return string.IsNullOrWhiteSpace(displayLabel)
				   || !_itemsByDisplayName.TryGetValue(displayLabel, out var items)
				? null
				: items.First();
		}

		public IEnumerator<OneStream.SingleDataAdaptorConfiguration.MemberViewModel> GetEnumerator() => _items.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		public int Count => _items.Count;

		public OneStream.SingleDataAdaptorConfiguration.MemberViewModel this[int index] => _items[index];

		/// <summary>
		/// Searches for a dimension member in the hierarchy by splitting the given <paramref name="path"/> into its components.
		/// </summary>
		/// <param name="path">Path of the <em>dimensions</em> member with components separated by <see cref="OneStreamDimension.PathSeparator"/>.</param>
		/// <returns>The dimension member or <c>null</c> if the path could not be found.</returns>
		public OneStream.SingleDataAdaptorConfiguration.MemberViewModel TryFindMember(string path)
		{
			// Each segment is matched only among the children of the previous match, starting from
			// this cache's root items.
			var parts = path.Split(OneStreamDimension.PathSeparator);

			var points = this;
			OneStream.SingleDataAdaptorConfiguration.MemberViewModel point = null;
			foreach (var part in parts)
			{
				point = string.IsNullOrWhiteSpace(part)
					? null
					: points.FirstOrDefault(x => string.Equals(x.MemberInfo.Child, part, System.StringComparison.OrdinalIgnoreCase));
				// Stops at the first segment that has no match, so a partly matching path returns
				// null.
				if (point == null)
					break;
				points = point.Children;
			}
			return point;
		}

		public OneStreamMemberCache Clone()
		{
			// The new cache holds the same member objects; only the lists and the name index are
			// rebuilt.
			return new OneStreamMemberCache(_items);
		}

		private void AddToNameCache(OneStream.SingleDataAdaptorConfiguration.MemberViewModel item)
		{
			// Members with a blank name are left out of the index, and so are all of their
			// descendants, because the recursion below is never reached.
			var displayName = item.MemberInfo.Child;
			if (string.IsNullOrWhiteSpace(displayName))
			{
				return;
			}
			if (_itemsByDisplayName.TryGetValue(displayName, out var items))
			{
				items.Add(item);
			}
			else
			{
				_itemsByDisplayName.Add(displayName, new List<OneStream.SingleDataAdaptorConfiguration.MemberViewModel> { item });
			}
			// Descendants are indexed here too, so a label lookup can match a member at any depth.
			foreach (var child in item.Children)
			{
				AddToNameCache(child);
			}
		}
	}

	/// <summary>
	/// Represents a cube in a OneStream application.
	/// </summary>
	public sealed class OneStreamCube
	{
		/// <summary>
		/// Id of the cube used in OneStream API calls.
		/// </summary>
		public int CubeId { get; set; }

		/// <summary>
		/// Name of the cube.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Human-readable description of the cube.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Whether the cube is a top-level cube.
		/// </summary>
		/// <remarks>
		/// This should be obtained from the <c>XFC_Cube</c> table column of the same name.
		/// </remarks>
		public bool IsTopLevelCube { get; set; }

		/// <summary>
		/// Label used for displaying in UIs.
		/// </summary>
		public string Label => string.IsNullOrWhiteSpace(Description) || Name == Description
			? Name
			: $"{Name} ({Description})";
	}

	/// <summary>
	/// Describes a member of a <see cref="OneStreamCube"/>.
	/// </summary>
	/// <remarks>
	/// This class represents the OneStream API's <c>MemberInfo</c> class and maps a bit odd to the OneStream terminology.
	/// National (XF-proposed) languages are not supported.
	/// </remarks>
	public class OneStreamMemberInfo : System.ICloneable
	{
		/// <summary>
		/// Name of the parent; can be <c>blank</c>.
		/// </summary>
		public string Parent { get; set; }

		/// <summary>
		/// Name of the member.
		/// </summary>
		public string Child { get; set; }

		/// <summary>
		/// Description of the member.
		/// </summary>
		public string ChildDescription { get; set; }

		/// <summary>
		/// Sort order the child appears in.
		/// </summary>
		/// <remarks>This is a string because the API sometimes returns a non-numeric value.</remarks>
		public string Order { get; set; }

		public object Clone()
		{
			// A shallow copy, which is enough because every field is a string.
			return MemberwiseClone();
		}

		public static OneStreamMemberInfo CreateFromLabel(string label)
		{
			return new OneStreamMemberInfo
			{
				Parent = string.Empty,
				Child = label,
				ChildDescription = string.Empty,
				Order = "0"
			};
		}
	}

	public sealed class Token
	{
		public string TokenType { get; set; }
		public string AccessToken { get; set; }
	}
}
