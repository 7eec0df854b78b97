// Example host: does the workstation's part for one activity of the plug-in and no more. It
// creates the class named by the first argument, reads and saves its parameters in the folder
// named by the second, runs each line of standard input as a widget command, and prints the bus
// messages the activity sends.
using System;
using System.Collections.Generic;
using Google.Protobuf;
using NovelBusInterface;
using NovelGeneralActivity;
using NovelGeneralCreatorNS;
using NovelGeneralFactoryNS;
using NovelSCRC;
using NovelSPECTScanGeneralControl;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;

namespace ExampleHost
{
    internal class Program : INovelActivityNotify
    {
        /// <summary>
        /// The message types of the bus messages that the plug-in sends, by message ID.
        /// </summary>
        private static readonly Dictionary<string, MessageParser> parsers = new Dictionary<string, MessageParser>
        {
            { "ACQServer_AcqCtrl_Command", AcquisitionCtrl.Parser },
            { "ACQServer_LockScanParam_Command", NmScanEntireProtoParam.Parser }
        };

        private static readonly JsonFormatter formatter = new JsonFormatter(JsonFormatter.Settings.Default.WithFormatDefaultValues(true));

        private static int Main(string[] args)
        {
            string className = args.Length > 0 ? args[0] : "AlneLor";
            string paramFolder = args.Length > 1 ? args[1] : null;

            INovelGeneralCreator creator = new DllMain().CreateGFCreator();
            Console.WriteLine("Supported classes: {0}", string.Join(", ", creator.GFClassList));
            INovelActivity activity = creator.CreateObject(className) as INovelActivity;
            if (activity == null)
            {
                Console.WriteLine("No object was created for the class '{0}'.", className);
                return 1;
            }
            Console.WriteLine("Created {0}", activity.ActivityName);
            activity.ActivityNotify = new Program();
            Console.WriteLine("Init returned {0}", activity.Init());
            if (paramFolder != null)
            {
                Console.WriteLine("ReadActivityParam({0}) returned {1}", paramFolder, activity.ReadActivityParam(paramFolder));
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length > 0)
                {
                    Console.WriteLine("Command {0}", line);
                    ((INovelSPECTScanWidgetCommandOwner)activity).OnSPECTScanCommand(line, null);
                }
            }

            if (paramFolder != null)
            {
                Console.WriteLine("SaveActivityParam({0}) returned {1}", paramFolder, activity.SaveActivityParam(paramFolder));
            }
            return 0;
        }

        public void OnSendBusMessage(string strMessageID, BusMessage message, INovelActivity activity)
        {
            MessageParser parser;
            string body = parsers.TryGetValue(strMessageID, out parser) ? formatter.Format(parser.ParseFrom(message.pData)) : message.nDataLen + " bytes";
            Console.WriteLine("Bus message {0}: {1}", strMessageID, body);
        }
    }
}
