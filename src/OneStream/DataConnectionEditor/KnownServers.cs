/*
 * Stores remembered servers together with the applications used on each, and converts the list to
 * and from a single string. A server serializes as its name followed by its applications, joined
 * with "@@", and the collection joins servers with "@@@". Servers stay ordered by name ignoring
 * case. Applications sit in a case-insensitive sorted set, so names differing only in case are
 * kept once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using Common.Helpers;
using Common.ViewModelInfrastructure;
using DataAdaptors.Common;
using DataAdaptors.Common.BaseClasses;
using OneStream.Bindings;
using OneStream.LogIn;
using OneStream.Models;
using OneStream.Properties;
using OneStream.Services;
using Services.Application.Contracts;
using Services.Application.Contracts.MessageService;
using SuccincT.Functional;
using FluentValidation;

namespace OneStream.DataConnectionEditor
{
	internal sealed class KnownServer
	{
		private const string ApplicationSeparator = "@@";

		public KnownServer(string name, IEnumerable<string> applications)
		{
			Name = name.Trim();
			Applications = new SortedSet<string>(applications.Select(a => a.Trim()), System.StringComparer.InvariantCultureIgnoreCase);
		}

		public static KnownServer Deserialize(string source)
		{
			// The first part becomes the server name, and every remaining part becomes an
			// application.
			return StringHelper.Split(source, ApplicationSeparator).Into(parts => new KnownServer(parts.First(), parts.Skip(1)));
		}

		public string Name { get; }
		public SortedSet<string> Applications { get; }

		public string Serialize()
		{
			// Applications come out in sorted order: name "srv" with applications "b" and "A"
			// gives "srv@@A@@b".
			return Name + ApplicationSeparator + string.Join(ApplicationSeparator, Applications);
		}

		public bool HasName(string name) =>
			string.Equals(Name.TrimEnd('/'), name?.Trim().TrimEnd('/'), System.StringComparison.InvariantCultureIgnoreCase);

		public static IComparer<KnownServer> CompareByName { get; } = new NameComparer();

		private sealed class NameComparer : IComparer<KnownServer>
		{
			/// <summary>
			/// Null sorts before any server; otherwise names are compared ignoring case.
			/// </summary>
			public int Compare(KnownServer x, KnownServer y)
			{
				if (ReferenceEquals(x, y))
				{
					return 0;
				}
				if (ReferenceEquals(y, null))
				{
					return 1;
				}
				if (ReferenceEquals(x, null))
				{
					return -1;
				}
				return string.Compare(x.Name, y.Name, System.StringComparison.InvariantCultureIgnoreCase);
			}
		}
	}

	internal sealed class KnownServerCollection : IReadOnlyCollection<KnownServer>
	{
		private const string ServerSeparator = "@@@";
		private readonly SortedSet<KnownServer> _items;

		public KnownServerCollection(IEnumerable<KnownServer> knownServers)
		{
			_items = new SortedSet<KnownServer>(knownServers, KnownServer.CompareByName);
		}

		public void Add(KnownServer knownServer)
		{
			// A match by HasName merges the new applications into the existing entry, so "srv/"
			// adds to a stored "srv" instead of becoming a second entry.
			var item = this.FirstOrDefault(s => s.HasName(knownServer.Name));
			if (item != null)
			{
				item.Applications.AddRange(knownServer.Applications);
				return;
			}
			_items.Add(knownServer);
		}

		public string Serialize()
		{
			// The output is ordered by name ignoring case, so the same servers always produce the
			// same string.
			return string.Join(ServerSeparator, this.OrderBy(s => s.Name, System.StringComparer.InvariantCultureIgnoreCase).Select(s => s.Serialize()));
		}

		public static IEnumerable<KnownServer> Deserialize(string source)
		{
			// Null, empty or whitespace input yields no servers.
			if (string.IsNullOrWhiteSpace(source))
			{
				return Enumerable.Empty<KnownServer>();
			}
			return StringHelper.Split(source, ServerSeparator)
				.Select(KnownServer.Deserialize)
				.OrderBy(s => s.Name, System.StringComparer.InvariantCultureIgnoreCase);
		}

		public System.Collections.Generic.IEnumerator<KnownServer> GetEnumerator() => _items.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		public int Count => _items.Count;
	}
}
