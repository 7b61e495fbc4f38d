/*
 * Represents an immutable address with three levels: a server, optionally an application within
 * it, and optionally a cube within that application. It converts implicitly to and from the Uri
 * types of the datasource, query and admin services. The constructors chain, so each level is
 * checked as non-blank before a deeper one is set, and Cube can only be set together with
 * Application. Conversions from a service Uri read its urid array by position, and conversions to
 * one rebuild the array, so callers can pass a WebUri wherever a service Uri is expected.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EnsureThat;

namespace Essbase.Data.Web.Internal
{
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    internal sealed class WebUri
    {
        public WebUri(string server)
        {
            Ensure.That(server, nameof(server)).IsNotNullOrWhiteSpace();

            Server = server;
        }

        public WebUri(string server, string application)
            : this(server)
        {
            Ensure.That(application, nameof(application)).IsNotNullOrWhiteSpace();

            Application = application;
        }

        public WebUri(string server, string application, string cube)
            : this(server, application)
        {
            Ensure.That(cube, nameof(cube)).IsNotNullOrWhiteSpace();

            Cube = cube;
        }

        /// <summary>
        /// Application and Cube are null when the address stops at a higher level, and the
        /// conversions below check for that null.
        /// </summary>
        public string Server { get; }
        public string Application { get; }
        public string Cube { get; }

        /// <summary>
        /// Position decides the level: element 0 is the server, 1 the application and 2 the cube.
        /// The urid types are not read, and elements past the third are ignored. An empty array
        /// throws on the first index, and a blank name fails the constructor check.
        /// </summary>
        public static implicit operator WebUri(EssbaseDatasourceService.Uri uri)
        {
            var urids = uri.urid;
            string server = urids[0].name;
            if (urids.Length == 1)
                return new WebUri(server);
            string application = urids[1].name;
            if (urids.Length == 2)
                return new WebUri(server, application);
            string cube = urids[2].name;
            return new WebUri(server, application, cube);
        }

        /// <summary>
        /// Uses the same positional mapping as the datasource conversion, for the query service's
        /// Uri.
        /// </summary>
        public static implicit operator WebUri(EssbaseQueryService.Uri uri)
        {
            var urids = uri.urid;
            string server = urids[0].name;
            if (urids.Length == 1)
                return new WebUri(server);
            string application = urids[1].name;
            if (urids.Length == 2)
                return new WebUri(server, application);
            string cube = urids[2].name;
            return new WebUri(server, application, cube);
        }

        /// <summary>
        /// Uses the same positional mapping again, for the admin service's Uri.
        /// </summary>
        public static implicit operator WebUri(EssbaseAdminService.Uri uri)
        {
            var urids = uri.urid;
            string server = urids[0].name;
            if (urids.Length == 1)
                return new WebUri(server);
            string application = urids[1].name;
            if (urids.Length == 2)
                return new WebUri(server, application);
            string cube = urids[2].name;
            return new WebUri(server, application, cube);
        }

        /// <summary>
        /// Builds one urid for each level that is present, each tagged with its type, and sets the
        /// Uri's own type to the deepest level. For server S and application A this gives urids
        /// [S:server, A:application] and type application.
        /// </summary>
        public static implicit operator EssbaseDatasourceService.Uri(WebUri uri)
        {
            var urids = new List<EssbaseDatasourceService.Urid>
            {
                new EssbaseDatasourceService.Urid {name = uri.Server, type = EssbaseDatasourceService.UriType.server},
            };
            var uriType = EssbaseDatasourceService.UriType.server;
            if (uri.Application != null)
            {
                urids.Add(new EssbaseDatasourceService.Urid {name = uri.Application, type = EssbaseDatasourceService.UriType.application});
                uriType = EssbaseDatasourceService.UriType.application;
            }
            if (uri.Cube != null)
            {
                urids.Add(new EssbaseDatasourceService.Urid {name = uri.Cube, type = EssbaseDatasourceService.UriType.cube});
                uriType = EssbaseDatasourceService.UriType.cube;
            }
            return new EssbaseDatasourceService.Uri {type = uriType, urid = urids.ToArray()};
        }

        /// <summary>
        /// The query-service version of the conversion above, following the same level rules.
        /// </summary>
        public static implicit operator EssbaseQueryService.Uri(WebUri uri)
        {
            var urids = new List<EssbaseQueryService.Urid>
            {
                new EssbaseQueryService.Urid {name = uri.Server, type = EssbaseQueryService.UriType.server},
            };
            var uriType = EssbaseQueryService.UriType.server;
            if (uri.Application != null)
            {
                urids.Add(new EssbaseQueryService.Urid {name = uri.Application, type = EssbaseQueryService.UriType.application});
                uriType = EssbaseQueryService.UriType.application;
            }
            if (uri.Cube != null)
            {
                urids.Add(new EssbaseQueryService.Urid {name = uri.Cube, type = EssbaseQueryService.UriType.cube});
                uriType = EssbaseQueryService.UriType.cube;
            }
            return new EssbaseQueryService.Uri {type = uriType, urid = urids.ToArray()};
        }

        /// <summary>
        /// The admin-service version of the same conversion.
        /// </summary>
        public static implicit operator EssbaseAdminService.Uri(WebUri uri)
        {
            var urids = new List<EssbaseAdminService.Urid>
            {
                new EssbaseAdminService.Urid {name = uri.Server, type = EssbaseAdminService.UriType.server},
            };
            var uriType = EssbaseAdminService.UriType.server;
            if (uri.Application != null)
            {
                urids.Add(new EssbaseAdminService.Urid {name = uri.Application, type = EssbaseAdminService.UriType.application});
                uriType = EssbaseAdminService.UriType.application;
            }
            if (uri.Cube != null)
            {
                urids.Add(new EssbaseAdminService.Urid {name = uri.Cube, type = EssbaseAdminService.UriType.cube});
                uriType = EssbaseAdminService.UriType.cube;
            }
            return new EssbaseAdminService.Uri {type = uriType, urid = urids.ToArray()};
        }

        /// <summary>
        /// Shows the path joined by slashes, such as srv/App/Db, or just srv for an address that
        /// names only a server.
        /// </summary>
        private string DebuggerDisplay
        {
            get
            {
                string displayName = Server;
                if (Application != null)
                    displayName += "/" + Application;
                if (Cube != null)
                    displayName += "/" + Cube;
                return displayName;
            }
        }
    }
}
