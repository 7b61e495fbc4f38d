/*
 * Wraps an ADOMD.NET level so callers can page through its members as member proxies.
 */
using System.Collections.Generic;
using System.Linq;
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal class AdomdLevelProxy : AdomdProxyBase, IEssbaseLevel
    {
        private readonly Level _instance;

        public AdomdLevelProxy(Level instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            _instance = instance;
        }

        /// <summary>
        /// Passes start and count straight through. For example, paging works as start 0 count 100,
        /// then start 100 count 100, and each call builds a new list.
        /// </summary>
        public IReadOnlyCollection<IEssbaseMember> GetMembers(int start, int count)
        {
            return HandleExceptions(() =>
                _instance.GetMembers(start, count).Cast<Member>().Select(m => new AdomdMemberProxy(m)).ToList());
        }
    }
}
