/*
 * Represents one application within a cluster and sends every call through the shared connection
 * proxy, passing a session that this object holds. Open asks the proxy for a session only when
 * none is held, so repeated calls reuse it. Close releases the session and sets it back to null,
 * so a later Open starts a new one. GetMetadata and GetCellsInfo pass whatever session is
 * currently held, which is null before Open.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Extensions;
using EnsureThat;
using HFM.Data.Interfaces;
using HFM.Hfm11124WebService;

namespace HFM.Data.Hfm11124
{
    internal sealed class Hfm11124Application : IHfmApplicationInfo
    {
        #region Private Fields

        private readonly Hfm11124ConnectionProxy _connection;
        private readonly string _cluster;
        /// <summary>
        /// Null until Open succeeds, and reset to null by Close.
        /// </summary>
        private applicationSession _session;

        #endregion

        #region Constructor

        public Hfm11124Application(Hfm11124ConnectionProxy connection, string cluster, string application)
        {
            Ensure.That(connection, nameof(connection)).IsNotNull();
            Ensure.That(cluster, nameof(cluster)).IsNotNull();
            Ensure.That(application, nameof(application)).IsNotNull();

            _connection = connection;
            _cluster = cluster;

            ApplicationName = application;
        }

        #endregion

        #region IHfmApplication

        public string ApplicationName { get; }

        public IHfmApplicationMetadataCache GetMetadata()
        {
            return new Hfm11124ApplicationMetadataCacheProxy(_connection.GetApplicationMetadata(_session));
        }

        public void Open()
        {
            if (_session != null)
            {
                return;
            }
            
            _session = _connection.OpenApplication(_cluster, ApplicationName);
        }

        public void Close()
        {
            _connection.CloseApplication(_session);
            _session = null;
        }

        public IReadOnlyList<CellInfo> GetCellsInfo(IEnumerable<HfmPovData> povData)
        {
            // All POVs are converted and sent in a single service call, and each returned value is
            // paired with its cell text.
            return _connection.GetCellData(_session, povData.Select(d => d.ConvertToHfm11124()).ToArray())
                              .Select(d => new CellInfo(d.value, GetCellText(d)))
                              .ToList();
        }

        private static IReadOnlyCollection<IHfmCellTextLabelResult> GetCellText(povData data)
        {
            // A null cellText array becomes an empty list, so callers never receive null cell
            // text.
            return data.cellText?.Select(ct => new Hfm11124CellTextLabelResultProxy(ct)).ToReadOnly() ??
                   new List<Hfm11124CellTextLabelResultProxy>();
        }

        #endregion
    }
}
