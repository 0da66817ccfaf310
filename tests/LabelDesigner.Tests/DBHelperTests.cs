/*
 * Expects DBHelper.GetConnectString to trim the server name and add ",port" only when the port is
 * not 1433. It also expects the application name with "_branch" appended and the local host name
 * as the workstation.
 */
using System.Net;
using LabelDesigner.Infrastructure;
using Xunit;

namespace LabelDesigner.Tests
{
    public class DBHelperTests
    {
        [Fact]
        public void GetConnectString_AddsThePortOnlyWhenItIsNot1433()
        {
            string rest = ";Initial Catalog=Shop;User ID=sa;Password=pw;Connect Timeout=5;Workstation ID= " + Dns.GetHostName()
                + ";Application Name=App_branch; Pooling=False;";

            // The server " server " comes back trimmed, and port 1433 is left out.
            Assert.Equal("Data Source=server" + rest, DBHelper.GetConnectString(" server ", "1433", "Shop", "sa", "pw", "App"));
            Assert.Equal("Data Source=server,1500" + rest, DBHelper.GetConnectString("server", "1500", "Shop", "sa", "pw", "App"));
        }
    }
}
