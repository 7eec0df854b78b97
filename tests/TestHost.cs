/*
 * Creates the activity by name through the factory and records every bus message it sends. The
 * notify target is set before Init, so messages sent during Init are kept too, and passing false
 * leaves Init to the caller. Each panel property finds the one control of its type on the
 * activity's panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlneLor.Activity;
using NovelBusInterface;
using NovelGeneralActivity;
using NovelGeneralFactoryNS;
using NovelSPECTAcqParamControl.MainParamCtrls;
using NovelSPECTAcqParamControl.Other;

namespace AlneLor.Tests
{
    /// <summary>
    /// The host's part in the tests: creates the activity as the workstation does and keeps the
    /// bus messages it sends.
    /// </summary>
    internal class TestHost : INovelActivityNotify
    {
        public List<BusMessage> Messages { get; } = new List<BusMessage>();

        public NovelSPECTTOMOAcqActivity Activity { get; }

        public TestHost(bool init = true)
        {
            Activity = (NovelSPECTTOMOAcqActivity)new DllMain().CreateGFCreator().CreateObject("AlneLor");
            Activity.ActivityNotify = this;
            if (init)
            {
                Activity.Init();
            }
        }

        public AcqMainCtrl Main
        {
            // Single throws if the panel holds none or several controls of this type.
            get { return Activity.ActivityPanel.OfType<AcqMainCtrl>().Single(); }
        }

        public OtherControl Other
        {
            get { return Activity.ActivityPanel.OfType<OtherControl>().Single(); }
        }

        public ScanAdvanceSettingControl Advanced
        {
            get { return Activity.ActivityPanel.OfType<ScanAdvanceSettingControl>().Single(); }
        }

        /// <summary>
        /// A new empty folder.
        /// </summary>
        public static string NewFolder()
        {
            // A fresh GUID per call keeps tests' folders apart; the folders stay in the temp
            // directory afterwards.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AlneLor.Tests", Guid.NewGuid().ToString("N"))).FullName;
        }

        public void OnSendBusMessage(string strMessageID, BusMessage message, INovelActivity activity)
        {
            // Only the message is kept, in sending order; the ID and sender are dropped.
            Messages.Add(message);
        }
    }
}
