namespace Sql.Services
{
    using System.Collections.Generic;
    using Data;
    using DataAdaptors.Common.BaseClasses;
    using Data.Interfaces;

    /// <summary>
    /// Manages refresh links processes.
    /// </summary>
    /// <typeparam name="TAdaptor">Adaptor type.</typeparam>
    public interface IRefreshLinksService<in TAdaptor>
        where TAdaptor : BaseDataAdaptor, IDataTagProvider, IDataAdaptor
    {
        /// <summary>
        /// Gets new values for links.
        /// </summary>
        /// <param name="adaptor">Adaptor.</param>
        /// <param name="document">Document.</param>
        /// <param name="statusItem">Status item.</param>
        /// <param name="anchorIdsToRefresh">Anchor IDs to refresh.</param>
        /// <returns>New links values.</returns>
        IEnumerable<RefreshLinksActionItem> RefreshLinksValues(
            TAdaptor adaptor,
            IRatDocument document,
            RefreshLinksStatusItem statusItem,
            IEnumerable<string> anchorIdsToRefresh);
    }
}
