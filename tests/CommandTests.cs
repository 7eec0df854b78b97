/*
 * xUnit tests that drive the TOMO acquisition activity through a TestHost and check what it
 * registers, sends and resets. Each test builds a fresh host, which by default has already run
 * Init. The CT tests change the host's CT settings and watch the activity's control list and the
 * CT control's protocol follow. Commands go in through OnSPECTScanCommand and come out as messages
 * recorded by the host, whose byte payloads the tests parse back. Saved parameters are checked by
 * reading the file the activity writes into a fresh folder.
 */
using System;
using System.Linq;
using AlneLor.Activity;
using NovelDBDefine.DTO.Scan;
using NovelGeneralActivity;
using NovelProtocolInterface;
using NovelSCRC;
using NovelSPECTAcqParamControl;
using NovelSPECTAcqParamControl.MainParamCtrls;
using NovelSPECTAcqParamControl.Other;
using NovelSPECTScanGeneralControl;
using Xunit;

namespace AlneLor.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Minimal data inputer that only carries a data source into OnDataFlowTurnOn.
        /// </summary>
        private class RegistrationInputer : INovelActivityDataInputer
        {
            public NovelActivityDataSource DataSource { get; set; }
        }

        [Fact]
        public void InitRegistersTheControlsTitleAndCommandStates()
        {
            var host = new TestHost();

            // The three standard controls must be registered in this order, and the CT control is
            // absent because CT starts off.
            Assert.Equal(new[] { typeof(AcqMainCtrl), typeof(OtherControl), typeof(ScanAdvanceSettingControl) }, host.Activity.ActivityPanel.Select(c => c.GetType()));
            Assert.Equal("SPECTTOMO采集", host.Activity.Title);
            // The states are keyed by command ID: ScanFinish starts disabled and the auto-refresh
            // command starts enabled.
            Assert.Equal(eSPECTScanWidgetCommandState.Disbale, host.Activity.CommandStates["ScanFinish"]);
            Assert.Equal(eSPECTScanWidgetCommandState.Normal, host.Activity.CommandStates["AutoRefreshImageCommand"]);
        }

        [Fact]
        public void InitWithCTOnInTheLoadedSettingsRegistersTheCTControlAndItsProtocolSource()
        {
            // A first host saves settings with CT and CT location switched on, and a second host
            // reads them back.
            string folder = TestHost.NewFolder();
            var first = new TestHost();
            first.Main.AcqMain.AcqCTSet.CTEnable = true;
            first.Main.AcqMain.AcqCTSet.CTLocationModel = true;
            first.Activity.SaveActivityParam(folder);

            // Init is held back so that it runs after the saved settings are read, which is the
            // order this test checks.
            var host = new TestHost(init: false);
            host.Activity.ReadActivityParam(folder);
            host.Activity.Init();

            // With CT on, the CT control is appended after the standard controls.
            Assert.Same(host.Activity.cTScanCtrl, host.Activity.ActivityPanel.Last());
            Assert.True(host.Activity.cTScanCtrl.NovelCTProtocol.CTLocationModel);
        }

        [Fact]
        public void ApplySendsAStartWithANewCommandIdAndResetsTheAcquisition()
        {
            var host = new TestHost();
            // Scout 1 of the first SPECT panel gets a CT scope so the test can see the start
            // command clear it.
            var scout = host.Activity.SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(1);
            scout.SetCTScanScopeInBedScaleByTag(new NovelProtocols(), 1, 2);
            // The counters are set to nonzero values so their reset to zero is visible.
            host.Activity.m_dTotalGammaCount_det1 = 5;
            host.Activity.m_ulAcquisitionNumber = 7;

            // The constant and the literal name the same command, so two starts are sent, and the
            // unknown command sends nothing, which gives exactly two messages.
            host.Activity.OnSPECTScanCommand(NovelSPECTTOMOAcqActivity.NovelTOMOAcqCommandDefine.TOMOStartAcqCommand, null);
            // imdUID is read between the two sends because each start takes a new command ID.
            ulong firstUID = host.Activity.imdUID;
            host.Activity.OnSPECTScanCommand("TOMOStartAcqCommand", null);
            host.Activity.OnSPECTScanCommand("NoSuchCommand", null);

            Assert.Equal(2, host.Messages.Count);
            Assert.All(host.Messages, m => Assert.Equal("ACQServer_AcqCtrl_Command", m.sMessageID));
            // Payloads are protobuf AcquisitionCtrl messages, parsed back to check their type and
            // command ID.
            AcquisitionCtrl[] sent = host.Messages.Select(m => AcquisitionCtrl.Parser.ParseFrom(m.pData)).ToArray();
            Assert.All(sent, c => Assert.Equal(AcqCtrlType.AcqctlStart, c.CtrlType));
            Assert.Equal(firstUID, sent[0].NCmdUID);
            Assert.Equal(host.Activity.imdUID, sent[1].NCmdUID);
            Assert.NotEqual(sent[0].NCmdUID, sent[1].NCmdUID);
            Assert.Equal(0, host.Activity.m_dTotalGammaCount_det1);
            Assert.Equal(0UL, host.Activity.m_ulAcquisitionNumber);
            // The acquisition date is reset to the current day in yyyyMMdd form.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), host.Activity.m_acquisitionDate);
            Assert.Equal(0, scout.CTScanScopeCount);
        }

        [Fact]
        public void TheCTSwitchAddsAndRemovesTheCTControl()
        {
            var host = new TestHost();
            var ctSet = host.Main.AcqMain.AcqCTSet;

            // Only the setting is changed, with no activity call, so the control list follows the
            // setting's own change.
            ctSet.CTEnable = true;
            Assert.Contains(host.Activity.cTScanCtrl, host.Activity.ActivityPanel);
            ctSet.CTEnable = false;
            Assert.DoesNotContain(host.Activity.cTScanCtrl, host.Activity.ActivityPanel);
        }

        [Fact]
        public void AProtocolChangeReachesTheCTProtocolOnlyWhileCTIsOn()
        {
            var host = new TestHost();
            var ctSet = host.Main.AcqMain.AcqCTSet;
            NovelCTParamControl ctControl = host.Activity.cTScanCtrl;

            // CT location set while CT is off does not reach the protocol.
            ctSet.CTLocationModel = true;
            Assert.False(ctControl.NovelCTProtocol.CTLocationModel);
            ctSet.CTEnable = true;
            // After CT is switched on, a further setting change is made, and the earlier CT
            // location value is then seen by the protocol.
            ctSet.NMLocationModel = true;
            Assert.True(ctControl.NovelCTProtocol.CTLocationModel);
            ctSet.CTLocationModel = false;
            Assert.False(ctControl.NovelCTProtocol.CTLocationModel);
        }

        [Fact]
        public void RegistrationDataReachesTheAdvancedSettingsAndTheSavedParameters()
        {
            var host = new TestHost();
            // The operator name is set before the registration arrives, and the registration
            // carries an empty doctor name, so the test checks that the earlier name survives.
            host.Advanced.SetOperName("Dr. Wang");
            var registration = new RegisterDTO { CheckInfo = new CheckInfoDTO { OrganName = "Brain", OperateDoctorName = "" } };
            var inputer = new RegistrationInputer
            {
                DataSource = new NovelActivityDataSource { DataType = new NovelActivityDataType { DataSourceType = eDataSourceType.RegisterInfo }, DataBody = registration }
            };

            // Register-info data is routed by its DataSourceType, and its organ name becomes the
            // body part.
            host.Activity.OnDataFlowTurnOn(inputer);
            string folder = TestHost.NewFolder();
            host.Activity.SaveActivityParam(folder);

            Assert.Same(registration, host.Activity.CurrentRegistInfo);
            Assert.Equal("Brain", host.Advanced.BodyPart);
            Assert.Equal("Dr. Wang", host.Advanced.OperName);
            // Parameters are saved to AlneLor.xml in the given folder, with body part and operator
            // name as elements.
            string saved = System.IO.File.ReadAllText(System.IO.Path.Combine(folder, "AlneLor.xml"));
            Assert.Contains("<strBodyPart>Brain</strBodyPart>", saved);
            Assert.Contains("<strOperName>Dr. Wang</strOperName>", saved);
        }
    }
}
