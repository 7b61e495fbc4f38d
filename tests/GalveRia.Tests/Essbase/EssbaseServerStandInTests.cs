using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Essbase.ConnectionFactories;
using Xunit;

namespace GalveRia.Tests.Essbase
{
    /// <summary>
    /// The program's Essbase web connection, from the factory EssbaseDataAdaptorModule registers,
    /// reads from the Essbase stand-in (stubs/EssbaseServer) at the connection's URL on a free
    /// loopback port.
    /// </summary>
    public class EssbaseServerStandInTests
    {
        /// <summary>A loopback port nothing listens on.</summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void TheConnectionListsTheServersCubesAndReadsACellOfTheStandInsData()
        {
            var port = FreePort();
            // The data file is looked up in the test assembly's base directory, so it has to be
            // copied to the output folder along with the tests.
            var dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "essbase-data.txt");
            using (EssbaseServer.EssbaseServer.Start(port, dataFile))
            {
                // The factory EssbaseDataAdaptorModule registers as IWebConnectionFactory, which
                // its Initialize doesn't reach under Mono.
                var factory = (IWebConnectionFactory)JoinedModules.ResolveInternal(EssbaseDataAdaptorModuleTests.CreateContainer(),
                    "Essbase.ConnectionFactories.WebConnectionFactory");

                var connection = factory.Create($"http://localhost:{port}/essbase", "admin", "password");

                // The connection is asked for the cubes of application Sample on server localhost,
                // and the assertion expects exactly one, Basic.
                Assert.Equal(new[] { "Basic" }, connection.GetDatabaseNames("localhost", "Sample"));
                using (var command = connection.CreateCommand("localhost", "Sample.Basic",
                    "SELECT { ([Qtr1], [Sales]) } ON COLUMNS\r\nFROM Sample.Basic\r\nWHERE ([East], [Actual])"))
                {
                    // The query selects one cell, Qtr1 Sales for East Actual, and ReadValue
                    // returns it as a double: 7048 for the shipped data file.
                    Assert.Equal(7048d, command.ReadValue());
                }
            }
        }

        [Fact]
        public void ADimensionWithAnAliasListsItsMembersLevelByLevel()
        {
            var port = FreePort();
            var dataFile = Path.GetTempFileName();
            // Each line is one pipe-separated record: the user with its password, the server, the
            // cube under application Sample, then members. The root member Year leaves empty the
            // field its children fill with Year. The last field of each member line is what the
            // connection reports: the dimension comes out named Time, and the quarters come out as
            // Quarter 1 and Quarter 2.
            File.WriteAllLines(dataFile, new[]
            {
                "user|admin|password", "server|localhost", "cube|Sample|Basic",
                "member|Sample|Basic|Year||Year|Time", "member|Sample|Basic|Year|Year|Qtr1|Quarter 1", "member|Sample|Basic|Year|Year|Qtr2|Quarter 2",
            });
            try
            {
                using (EssbaseServer.EssbaseServer.Start(port, dataFile))
                {
                    var factory = (IWebConnectionFactory)JoinedModules.ResolveInternal(EssbaseDataAdaptorModuleTests.CreateContainer(),
                        "Essbase.ConnectionFactories.WebConnectionFactory");

                    // Assert.Single fails unless the cube reports exactly one dimension.
                    var year = Assert.Single(factory.Create($"http://localhost:{port}/essbase", "admin", "password").TryGetCube("localhost", "Sample.Basic").Dimensions);

                    Assert.Equal("Time", year.Name);
                    var levels = Assert.Single(year.Hierarchies).Levels;
                    // levels[1] is the level below the root. Its members are read from offset 0,
                    // at most 10 of them, and compared by caption.
                    Assert.Equal(new[] { "Quarter 1", "Quarter 2" }, levels[1].GetMembers(0, 10).Select(m => m.Caption));
                }
            }
            finally
            {
                // The temporary file is removed in finally, after the server has been disposed,
                // even when an assertion fails.
                File.Delete(dataFile);
            }
        }
    }
}
