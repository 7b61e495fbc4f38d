using DataAdaptors.Common.Contracts;
using EnsureThat;

namespace Essbase
{
    /// <summary>
    /// Фабрика создания подключения к источнику данных.
    /// </summary>
    public class EssbaseDataConnectionFactory : IEssbaseDataConnectionFactory
    {
        private readonly System.Func<EssbaseDataConnection> _essbaseDataConnectionFactory;

        /// <summary>
        /// Фабрика создания подключений
        /// </summary>
        /// <param name="essbaseDataConnectionFactory">Метод создания подключения.</param>
        public EssbaseDataConnectionFactory(System.Func<EssbaseDataConnection> essbaseDataConnectionFactory)
        {
            Ensure.That(essbaseDataConnectionFactory, nameof(essbaseDataConnectionFactory)).IsNotNull();
            _essbaseDataConnectionFactory = essbaseDataConnectionFactory;
        }

        /// <summary>
        /// Создание подключения
        /// </summary>
        public EssbaseDataConnection Create()
        {
            var essbaseDataConnection = _essbaseDataConnectionFactory();

            // Every connection from this factory is stamped with the provider's connection type,
            // so callers never have to set it themselves.
            essbaseDataConnection.ConnectionType = EssbaseConnectionProvider.ConnectionType;

            return essbaseDataConnection;
        }

        /// <summary>
        /// Cоздает специфический для этого источника данных экземпляр подключения на основе общего.
        /// </summary>
        /// <param name="connection">Общий интерфейс подключения к источнику данных.</param>
        /// <returns>
        ///  Источник-специфический интерфейс подключения к источнику данных. Null, если преобразовать значение не удалось.
        /// </returns>
        public EssbaseDataConnection FromGenericConnection(IGenericDataConnection connection)
        {
            if (connection == null)
            {
                // A null input yields null rather than an empty connection.
                return null;
            }

            // An instance that is already an Essbase connection is returned as is; any other
            // generic connection is copied into a new one.
            return connection as EssbaseDataConnection ?? Create(connection);
        }

        /// <summary>
        /// Создание подключения
        /// </summary>
        /// <param name="connection">Xml подключения</param>
        public EssbaseDataConnection Create(IGenericDataConnection connection)
        {
            EssbaseDataConnection result = Create();
            // The copy is applied after Create, so whatever InjectFrom carries over can overwrite
            // the connection type set there.
            result.InjectFrom(connection);

            return result;
        }
    }
}
