/*
 * Maps a network share to a local drive letter through the Windows mpr.dll functions and, on
 * success, writes a marker file onto it. NetWorkConnection connects with values fixed in the
 * method, writes the file, and disconnects in a finally block. The nested NetworkConnection class
 * wraps WNetAddConnection2A and WNetCancelConnection2A, and its ref-path Connect overload uses
 * share settings read from the platform configuration. The enums and the NETRESOURCE struct mirror
 * the Win32 types these calls take.
 */
using System;
using NovelMedicalPlatformConfigNS;
using System.IO;
using System.Runtime.InteropServices;

namespace AlneLor.Utilities
{
    /// <summary>
    /// 网络连接测试，用于连接网络中的服务器磁盘。现在暂无对应Server端
    /// </summary>
    class NovelNetConnector
    {
        #region Public 方法

        /// <summary>
        /// 网络连接860服务器
        /// </summary>
        public static void NetWorkConnection()
        {
            // Drive letter, share and credentials are fixed here rather than read from the
            // configuration that the NetworkConnection fields use.
            var networkpath = "Z:";
            var servername = @"\\10.0.0.1\FileShared";
            var loginuser = "userid";
            var loginpassword = "password";

            // Connect first cancels any mapping on the drive letter, then maps the share; it
            // returns the Win32 result code, 0 on success.
            var error = NetworkConnection.Connect(servername, networkpath, loginuser, loginpassword);

            try
            {
                // Only a success code leads to the marker file; any other code is printed to the
                // console as a decimal number.
                if (error == (int)ERROR_ID.ERROR_SUCCESS)
                {
                    //在目录中创建文件
                    //如果文件存在则打开，如果不存在创建
                    FileStream fs = new FileStream(networkpath + @"//ConnectSuccess.txt", FileMode.OpenOrCreate);
                    // Disposing the writer also closes the stream beneath it, so the later
                    // fs.Close has nothing left to release.
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine("网络连接成功");
                        sw.Flush();
                        sw.Close();
                    }
                    fs.Close();
                }
                else
                {
                    Console.WriteLine(error.ToString());
                }
            }
            finally
            {
                // This runs after both branches, and also when opening or writing the file throws.
                NetworkConnection.Disconnect(networkpath);
            }

        }

        #endregion


        #region TestClass

        /// <summary>
        /// Static helpers for mapping and unmapping a share; the config-backed Connect overload and
        /// GetServerPath use the static fields at the bottom.
        /// </summary>
        public class NetworkConnection
        {
            #region Export Function   

            /// <summary>
            /// The ANSI entry point, matching the LPStr marshalling of the NETRESOURCE strings; a
            /// one-element array is passed so the native side receives a pointer to that struct.
            /// </summary>
            [DllImport("mpr.dll")]
            public static extern int WNetAddConnection2A(NETRESOURCE[] lpNetResource, string lpPassword, string lpUserName, int dwFlags);

            /// <summary>
            /// Cancels the connection named by a drive letter or remote name; Disconnect passes 1
            /// for both the flags and force arguments.
            /// </summary>
            [DllImport("mpr.dll")]
            public static extern int WNetCancelConnection2A(string sharename, int dwFlags, int fForce);

            #endregion


            /// <summary>
            /// 获取网络服务器路径
            /// </summary>
            /// <returns></returns>
            public static string GetServerPath()
            {
                // Returns the configured server path with its leading backslashes already added.
                return m_serverPath;
            }

            /// <summary>
            /// Hands back the configured drive letter through localpath and maps the configured
            /// share onto it with the configured account.
            /// </summary>
            public static int Connect(ref string localpath)
            {
                localpath = m_localpath;
                return Connect(m_serverPath, m_localpath, m_loginUser, m_loginPassword);
            }

            public static int Connect(string remotePath, string localPath, string username, string password)
            {
                // The fields not set here, lpComment and lpProvider, stay null in the struct.
                var obj = new NETRESOURCE[1];
                obj[0].dwScope = RESOURCE_SCOPE.RESOURCE_GLOBALNET;
                obj[0].dwType = RESOURCE_TYPE.RESOURCETYPE_DISK;
                obj[0].dwDisplayType = RESOURCE_DISPLAYTYPE.RESOURCEDISPLAYTYPE_SHARE;
                obj[0].dwUsage = RESOURCE_USAGE.RESOURCEUSAGE_CONNECTABLE;
                //本地映射的盘符
                obj[0].lpLocalName = localPath;
                //远程共享路径
                obj[0].lpRemoteName = remotePath;

                //如果共享已经存在,就取消他
                Disconnect(localPath);

                //连接到网络共享
                int ret = WNetAddConnection2A(obj, password, username, 1);
                // ret is 0 on success, otherwise a Win32 error code such as those named in
                // ERROR_ID.
                return ret;
            }

            /// <summary>
            /// Both callers shown ignore this return code, so a failed cancel does not stop Connect
            /// or the finally block.
            /// </summary>
            public static int Disconnect(string localpath)
            {
                return WNetCancelConnection2A(localpath, 1, 1);
            }

            /// <summary>
            /// Read once from the platform configuration when the type is initialized; if a read
            /// throws, every later use of NetworkConnection fails with a
            /// TypeInitializationException.
            /// </summary>
            private static readonly string m_localpath = NovelMedicalPlatformConfig.Instance().GetConfigValue(
                @"SystemConfig\ShareDirection\Localpath");
            /// <summary>
            /// Two backslashes are prefixed, so a configured value of host\share becomes
            /// \\host\share; the value is expected without them.
            /// </summary>
            private static readonly string m_serverPath = @"\\" + NovelMedicalPlatformConfig.Instance().GetConfigValue(
                                                              @"SystemConfig\ShareDirection\ServerPath");
            private static readonly string m_loginUser = NovelMedicalPlatformConfig.Instance().GetConfigValue(
                @"SystemConfig\ShareDirection\LoginUser");
            private static readonly string m_loginPassword = NovelMedicalPlatformConfig.Instance().GetConfigValue(
                @"SystemConfig\ShareDirection\LoginPassword");
        }

        public enum ERROR_ID : int
        {
            /// <summary>
            /// Only ERROR_SUCCESS is compared against in this class; the other members give names
            /// to other result codes.
            /// </summary>
            ERROR_SUCCESS = 0,//操作正常完成
            ERROR_MORE_DATA = 0x000000EA,
            ERROR_ACCESS_DENIED = 0x00000005,
            ERROR_INVALID_HANDLE_STATE = 0x00000651,
            ERROR_BAD_DEV_TYPE = 0x00000042,
            ERROR_EXTENDED_ERROR = 0x000004C8,
            ERROR_INVALID_LEVEL = 0x0000007C,
            ERROR_BAD_NETPATH = 0x00000035,
            ERROR_NETWORK_BUSY = 0x00000036,
            ERROR_BUSY = 0x000000AA,
            ERROR_NO_BROWSER_SERVERS_FOUND = 0x000017E6,
            ERROR_INVALID_PARAMETER = 0x00000057,
            ERROR_INVALID_PASSWORD = 0x00000056,
            ERROR_NOT_ENOUGH_MEMORY = 0x00000008,
            ERROR_NO_NETWORK = 0x000004C6,
            ERROR_DEVICE_ALREADY_REMEMBERED = 0x000004B2,
            ERROR_NO_NET_OR_BAD_PATH = 0x000004B3,
            ERROR_SESSION_CREDENTIAL_CONFLICT = 0x000004BB,
        }
        //参数结构定义
        /// <summary>
        /// NETRESOURCE结构包括有关网络连接的细节。可以在调用WNetAddConnection2，WnetAddConnection3，or WnetEnumResource时使用。
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]//把结构放到内存中
        public struct NETRESOURCE
        {
            /// <summary>
            /// 枚举范围
            /// </summary>
            public RESOURCE_SCOPE dwScope;
            /// <summary>
            /// 类型
            /// </summary>
            public RESOURCE_TYPE dwType;
            /// <summary>
            /// 当浏览的时候以什么方式来显示连接
            /// </summary>
            public RESOURCE_DISPLAYTYPE dwDisplayType;
            /// <summary>
            /// 枚举出来的方式
            /// </summary>
            public RESOURCE_USAGE dwUsage;
            /// <summary>
            /// 本机名称
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]//就把C#的字符类型转成C类型的字符类行以适合C++方法中的参数
            public string lpLocalName;
            /// <summary>
            /// 连接的资源名称
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpRemoteName;
            /// <summary>
            /// 备注
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpComment;
            /// <summary>
            /// 备用
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpProvider;
        }
        /// <summary>
        /// RESOURCE_CONNECTED            //枚举当前连接的资源，包括网络上的和有物理设备连接的，如移动设备
        /// RESOURCE_GLOBALNET            //枚举网络上的资源
        /// RESOURCE_REMEMBERED           //枚举已登录的用户
        /// RESOURCE_RECENT               //枚举最近的资源
        /// RESOURCE_CONTEXT              //环境
        /// </summary>
        public enum RESOURCE_SCOPE : int
        {
            /// <summary>
            /// These values are written into NETRESOURCE.dwScope; Connect uses RESOURCE_GLOBALNET.
            /// </summary>
            RESOURCE_CONNECTED = 0x00000001,
            RESOURCE_GLOBALNET = 0x00000002,
            RESOURCE_REMEMBERED = 0x00000003,
            RESOURCE_RECENT = 0x00000004,
            RESOURCE_CONTEXT = 0x00000005,
        }
        /// <summary>
        /// RESOURCETYPE_ANY           //所有类别
        /// RESOURCETYPE_DISK          //所有本地或网络的文件及文件夹
        /// RESOURCETYPE_PRINT         //所有与网络共享的打印机
        /// RESOURCETYPE_RESERVED      //保留，不常使用
        /// </summary>
        public enum RESOURCE_TYPE : int
        {
            RESOURCETYPE_ANY = 0x00000000,
            /// <summary>
            /// Connect maps shares as disk resources with this value.
            /// </summary>
            RESOURCETYPE_DISK = 0x00000001,
            RESOURCETYPE_PRINT = 0x00000002,
            RESOURCETYPE_RESERVED = 0x00000008,
        }
        /// <summary>
        /// RESOURCEDISPLAYTYPE_GENERIC            //当前容器无特殊要求
        /// RESOURCEDISPLAYTYPE_DOMAIN             //域类型的图标
        /// RESOURCEDISPLAYTYPE_SERVER             //服务器
        /// RESOURCEDISPLAYTYPE_SHARE              //网络共享
        /// RESOURCEDISPLAYTYPE_FILE               //网络共享的文件
        /// RESOURCEDISPLAYTYPE_GROUP              //工作组
        /// RESOURCEDISPLAYTYPE_NETWORK            //整个网络
        /// RESOURCEDISPLAYTYPE_ROOT               // the root of the provider
        /// RESOURCEDISPLAYTYPE_NDSCONTAINER       // netware container object
        /// RESOURCEDISPLAYTYPE_SHAREADMIN         //共享管理员
        /// RESOURCEDISPLAYTYPE_DIRECTORY          //文件夹
        /// RESOURCEDISPLAYTYPE_TREE               // a Netware Tree object
        /// </summary>
        public enum RESOURCE_DISPLAYTYPE : int
        {
            RESOURCEDISPLAYTYPE_GENERIC = 0x00000000,
            RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001,
            RESOURCEDISPLAYTYPE_SERVER = 0x00000002,
            /// <summary>
            /// Connect describes the resource as a share with this value.
            /// </summary>
            RESOURCEDISPLAYTYPE_SHARE = 0x00000003,
            RESOURCEDISPLAYTYPE_FILE = 0x00000004,
            RESOURCEDISPLAYTYPE_GROUP = 0x00000005,
            RESOURCEDISPLAYTYPE_NETWORK = 0x00000006,
            RESOURCEDISPLAYTYPE_ROOT = 0x00000007,
            RESOURCEDISPLAYTYPE_SHAREADMIN = 0x00000008,
            RESOURCEDISPLAYTYPE_DIRECTORY = 0x00000009,
            RESOURCEDISPLAYTYPE_TREE = 0x0000000a,
            RESOURCEDISPLAYTYPE_NDSCONTAINER = 0x0000000b
        }
        /// <summary>
        /// RESOURCEUSAGE_CONNECTABLE            //资源可以被连接
        /// RESOURCEUSAGE_CONTAINER              //资源是一个容器资源（可以包含一个或多个资源类）
        /// RESOURCEUSAGE_NOLOCALDEVICE          //能都被不需要本地设备例如打印机或DriverLetter
        /// RESOURCEUSAGE_SIBLING                //兼容连接结构
        /// RESOURCEUSAGE_ATTACHED               //资源必须被显式连接
        /// RESOURCEUSAGE_ALL                    //以上3种
        /// </summary>
        public enum RESOURCE_USAGE : int
        {
            /// <summary>
            /// The values are single bits that can be combined, as RESOURCEUSAGE_ALL does; Connect
            /// uses RESOURCEUSAGE_CONNECTABLE.
            /// </summary>
            RESOURCEUSAGE_CONNECTABLE = 0x00000001,
            RESOURCEUSAGE_CONTAINER = 0x00000002,
            RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
            RESOURCEUSAGE_SIBLING = 0x00000008,
            RESOURCEUSAGE_ATTACHED = 0x00000010,
            /// <summary>
            /// 1 | 2 | 0x10 gives 0x13, leaving NOLOCALDEVICE and SIBLING out.
            /// </summary>
            RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED),
        }
        #endregion
    }
}
