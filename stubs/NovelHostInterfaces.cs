// Stand-ins for the workstation's framework interfaces and data types: the creator interface
// (NovelGeneralCreatorNS), bus messages (NovelBusInterface), logging (NovelLogManagement), the
// activity contracts (NovelGeneralActivity) and the registration record (NovelDBDefine).
using System;
using NovelBusInterface;

namespace NovelGeneralCreatorNS
{
    /// <summary>
    /// What the host asks of a plug-in's creator: the classes it makes, and one of them made.
    /// </summary>
    public interface INovelGeneralCreator
    {
        string[] GFClassList { get; set; }

        object CreateObject(string strClassName);
    }
}

namespace NovelBusInterface
{
    /// <summary>
    /// One message on the workstation's bus; pData holds the serialized body.
    /// </summary>
    public class BusMessage
    {
        public string sMessageID;
        public string sSourceNodeName;
        public string sFromNodeName;
        public byte[] pData;
        public int nDataLen;
    }
}

namespace NovelLogManagement
{
    public enum Log4NetLevel
    {
        Info,
        Error
    }

    /// <summary>
    /// Writes log lines to the standard error stream.
    /// </summary>
    public static class NovelLog
    {
        public static void WriteLog(Log4NetLevel level, string strModule, string strSource, string strFormat, params object[] args)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3}: {4}", DateTime.Now, level, strModule, strSource, string.Format(strFormat, args));
        }
    }
}

namespace NovelGeneralActivity
{
    public enum eActivityStateType
    {
    }

    public enum eDataSourceType
    {
        RegisterInfo
    }

    /// <summary>
    /// What the host drives on every activity.
    /// </summary>
    public interface INovelActivity
    {
        string ActivityName { get; }

        INovelActivityNotify ActivityNotify { get; set; }

        int Init();

        bool ReadActivityParam(string strParamFolderPath);

        bool SaveActivityParam(string strParamFolderPath);
    }

    /// <summary>
    /// The host's side: an activity hands it the bus messages to send.
    /// </summary>
    public interface INovelActivityNotify
    {
        void OnSendBusMessage(string strMessageID, BusMessage message, INovelActivity activity);
    }

    /// <summary>
    /// A source of data (such as the registration) that the host turns on for an activity.
    /// </summary>
    public interface INovelActivityDataInputer
    {
        NovelActivityDataSource DataSource { get; }
    }

    public class NovelActivityDataSource
    {
        public NovelActivityDataType DataType { get; set; }

        public object DataBody { get; set; }
    }

    public class NovelActivityDataType
    {
        public eDataSourceType DataSourceType { get; set; }
    }
}

namespace NovelDBDefine.DTO.Scan
{
    /// <summary>
    /// A patient's registration for a scan.
    /// </summary>
    public class RegisterDTO
    {
        public CheckInfoDTO CheckInfo { get; set; }
    }

    public class CheckInfoDTO
    {
        public string OrganName { get; set; }

        public string OperateDoctorName { get; set; }
    }
}
