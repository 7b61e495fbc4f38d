/*
 * Wraps an ADOMD.NET member and exposes its unique name, caption, level depth and child count.
 */
using Essbase.Data.Interfaces;
using Microsoft.AnalysisServices.AdomdClient;
using EnsureThat;

namespace Essbase.Data.Adomd
{
    internal class AdomdMemberProxy : AdomdProxyBase, IEssbaseMember
    {
        private readonly Member _instance;

        public AdomdMemberProxy(Member instance)
        {
            Ensure.That(instance, nameof(instance)).IsNotNull();
            _instance = instance;
        }

        /// <summary>
        /// In the default unchecked context, a child count above int.MaxValue wraps when narrowed
        /// to int.
        /// </summary>
        public int ChildCount => (int) _instance.ChildCount;
        public string UniqueName => _instance.UniqueName;
        public string Caption => _instance.Caption;
        public int DepthLevel => _instance.LevelDepth;
    }
}
