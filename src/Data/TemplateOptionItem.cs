/*
 * A choice in a template picker. Identity rests only on TemplatePath, so equality and hashing
 * agree. NoTemplateLink is a "no template" option marked by the empty path, and DoesFileExist
 * treats it as always present.
 */
using System;
using System.IO;

namespace Data
{
	public sealed class TemplateOptionItem : IEquatable<TemplateOptionItem>
	{
		private static readonly string NoTemplateLinkTemplatePath = String.Empty;

		/// <summary>
		/// A new instance is returned on each read. Instances still compare equal to each other
		/// because they share the empty path.
		/// </summary>
		public static TemplateOptionItem NoTemplateLink => new TemplateOptionItem
		                                                   {
			                                                   TemplateDisplayName = Properties.Resources.TemplateOptionItemNoTemplateLink,
			                                                   TemplatePath = NoTemplateLinkTemplatePath
		                                                   };

		public Guid? TemplateId { get; set; }

		public string TemplatePath { get; set; }

		public string TemplateDisplayName { get; set; }

		/// <summary>
		/// The empty path short-circuits the check, so the "no template" option never touches the
		/// file system.
		/// </summary>
		public bool DoesFileExist => TemplatePath == NoTemplateLinkTemplatePath || File.Exists(TemplatePath);

		public bool Equals(TemplateOptionItem other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// An exact, case-sensitive path comparison. TemplateId and the display name are
			// ignored.
			return TemplatePath == other.TemplatePath;
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj) || Equals(obj as TemplateOptionItem);
		}

		public override int GetHashCode()
		{
			// A null path hashes to 0, which is consistent with two null paths comparing equal.
			return TemplatePath?.GetHashCode() ?? 0;
		}
	}
}
