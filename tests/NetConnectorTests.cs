/*
 * Checks the network share connector against folders under a scratch directory. The constructor
 * makes the scratch folder the current directory and points MPR_SHARE_ROOT at its shares
 * subfolder, where each host and share name become nested folders. Dispose restores both, since
 * they are process-wide.
 */
using System;
using System.IO;
using AlneLor.Utilities;
using Xunit;

namespace AlneLor.Tests
{
    /// <summary>
    /// The share connector on the mpr.dll stand-in, run from a scratch folder whose MPR_SHARE_ROOT
    /// holds the folders that stand for the shares.
    /// </summary>
    public class NetConnectorTests : IDisposable
    {
        private readonly string previousFolder = Environment.CurrentDirectory;
        private readonly string scratch = TestHost.NewFolder();

        public NetConnectorTests()
        {
            Environment.CurrentDirectory = scratch;
            Environment.SetEnvironmentVariable("MPR_SHARE_ROOT", Path.Combine(scratch, "shares"));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousFolder;
            Environment.SetEnvironmentVariable("MPR_SHARE_ROOT", null);
        }

        [Fact]
        public void NetWorkConnectionWritesTheMarkerOnTheShareAndUnmapsIt()
        {
            string share = Directory.CreateDirectory(Path.Combine(scratch, "shares", "10.0.0.1", "FileShared")).FullName;

            NovelNetConnector.NetWorkConnection();

            Assert.Equal("网络连接成功", File.ReadAllText(Path.Combine(share, "ConnectSuccess.txt")).Trim());
            Assert.False(File.Exists("Z:") || Directory.Exists("Z:"));
        }

        [Fact]
        public void NetWorkConnectionWithoutTheSharePrintsTheErrorAndWritesNothing()
        {
            // Console output is captured here and restored in finally, so a throwing call cannot
            // leave later output going into this buffer.
            TextWriter console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                NovelNetConnector.NetWorkConnection();
            }
            finally
            {
                Console.SetOut(console);
            }

            // With no share folder, the only output is the numeric ERROR_BAD_NETPATH code, and an
            // empty scratch folder shows that nothing was written.
            Assert.Equal(((int)NovelNetConnector.ERROR_ID.ERROR_BAD_NETPATH).ToString(), printed.ToString().Trim());
            Assert.Empty(Directory.GetFileSystemEntries(scratch));
        }

        [Fact]
        public void ConnectMapsTheConfiguredShareUntilDisconnect()
        {
            string share = Directory.CreateDirectory(Path.Combine(scratch, "shares", "localhost", "FileShared")).FullName;
            File.WriteAllText(Path.Combine(share, "study.txt"), "study");
            string localpath = null;

            // Connect fills localpath through ref and returns 0 on success. Reading study.txt
            // through Y: shows the mapping reaches the share's contents until Disconnect removes
            // it.
            Assert.Equal(0, NovelNetConnector.NetworkConnection.Connect(ref localpath));

            Assert.Equal("Y:", localpath);
            Assert.Equal("study", File.ReadAllText(Path.Combine(localpath, "study.txt")));
            Assert.Equal(0, NovelNetConnector.NetworkConnection.Disconnect(localpath));
            Assert.False(Directory.Exists(localpath));
        }
    }
}
