using System.Collections.Generic;

namespace Essbase.Data.Interfaces
{
	/// <summary>
	/// Abstraction to handle Essbase domain data.
	/// </summary>
	public interface IEssbaseCube
    {
		/// <summary>
		/// Returns cube name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns list of dimensions that declared in cube.
		/// </summary>
		IReadOnlyCollection<IEssbaseDimension> Dimensions { get; }
    }

	/// <summary>
	/// A cube dimension. MemberCount is unsigned, so it is never negative.
	/// </summary>
	public interface IEssbaseDimension
    {
		/// <summary>
		/// Returns dimension name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns number of members.
		/// </summary>
        uint MemberCount { get; }

		/// <summary>
		/// Returns Essbase dimension unique name.
		/// </summary>
		string UniqueName { get; }

		IReadOnlyList<IEssbaseHierarchy> Hierarchies { get; }
    }

	public interface IEssbaseHierarchy
	{
        IReadOnlyList<IEssbaseLevel> Levels { get; }
	}

	public interface IEssbaseLevel
	{
		/// <summary>
		/// Returns a page of members starting at index, with at most count items.
		/// </summary>
		IReadOnlyCollection<IEssbaseMember> GetMembers(int index, int count);
	}

	public interface IEssbaseMember
	{
		int ChildCount { get; }

		string UniqueName { get; }

		string Caption { get; }

		/// <summary>
		/// Depth of the member within its hierarchy.
		/// </summary>
		int DepthLevel { get; }
	}
}
