/*
 * Tests of the lock command and the CT paths in the TOMO activity, run through a TestHost.
 * Depending on the CT switches, the CT-first flag, the pending NM scan and the widget's CT mode, a
 * lock sends the scan parameter, enters CT mode, or hands the NM parameter to the CT protocol. The
 * remaining tests move scan scopes on one scout controller and raise OnImageViewChanged. They then
 * check which other scouts, the CT panel's scout and the CT protocol now hold the same position.
 */
using System.Linq;
using AlneLor.Activity;
using NovelComplexAcqActivity;
using NovelDBDefine.DTO.Scan;
using NovelImageInterface;
using NovelProtocolInterface;
using NovelSPECTScanImageControl;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;
using Xunit;

namespace AlneLor.Tests
{
    public class LockAndCTTests
    {
        /// <summary>
        /// Sends the lock command with no data, and every lock test goes through here.
        /// </summary>
        private static void Lock(TestHost host)
        {
            host.Activity.OnSPECTScanCommand(NovelSPECTTOMOAcqActivity.LockAcqParamCommand, null);
        }

        [Fact]
        public void LockWithCTOffNeedsNoCTAndSendsTheParameter()
        {
            var host = new TestHost();
            // The flag is set true first so the test can see the lock clear it when CT is off.
            host.Activity.IsNeedCTScan = true;
            host.Other.DetAutoReset = true;

            Lock(host);

            Assert.False(host.Activity.IsNeedCTScan);
            Assert.True(host.Activity.SPECTScanParam.tomoStopCriteria.bDetAutoReset);
            // Exactly one message is sent, and it is the lock-parameter message.
            Assert.Equal(NovelSPECTTOMOAcqActivity.LockScanParamMessageID, host.Messages.Single().sMessageID);
            // With CT off, no NM parameter is handed to the CT protocol.
            Assert.Null(host.Activity.cTScanCtrl.NovelCTProtocol.CurrentNMScanParam);
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void LockWithCTFirstAndCTLocationEntersCTModeUnlessTheNMScanIsDue(bool toNMScan, bool ctMode)
        {
            var host = new TestHost();
            host.Main.AcqMain.AcqCTSet.CTEnable = true;
            host.Main.AcqMain.AcqCTSet.CTLocationModel = true;
            host.Activity.IsCTScanFirst = true;
            host.Activity.IsToNMScan = toNMScan;

            Lock(host);

            Assert.Equal(ctMode, host.Activity.SPECTScanWidget.CTMode);
            Assert.Equal(ctMode ? 0 : 1, host.Messages.Count);
            Assert.NotNull(host.Activity.cTScanCtrl.NovelCTProtocol.CurrentNMScanParam);
        }

        [Theory]
        [InlineData("0", true)]
        [InlineData("1", false)]
        public void LockWithCTAfterNMHandsTheNMParameterToTheCTProtocol(string orientation, bool headFirst)
        {
            var host = new TestHost();
            host.Activity.SPECTScanWidget.CTMode = true;
            host.Activity.SPECTScanWidget.SPECTScanImagePanels.Add(new NovelSPECTScanImagePanel { IsHeadFirst = !headFirst });
            // Adding an energy set gives two, and the protocol's energy set count must match that.
            host.Main.AcqMain.StopConditionTGModel.EnergySetDataSource.Add("I-131");
            host.Main.AcqMain.AcqCTSet.CTEnable = true;
            host.Main.AcqMain.AcqPositionModel.PatientOrientationType = orientation;

            Lock(host);

            Assert.False(host.Activity.SPECTScanWidget.CTMode);
            var protocol = host.Activity.cTScanCtrl.NovelCTProtocol;
            Assert.Equal(2, protocol.EnergySetCount);
            // The NM parameter held by the CT protocol equals the one sent, parsed back from the
            // single message.
            Assert.Equal(NmScanEntireProtoParam.Parser.ParseFrom(host.Messages.Single().pData), protocol.CurrentNMScanParam);
            Assert.All(host.Activity.SPECTScanWidget.SPECTScanImagePanels, p => Assert.Equal(headFirst, p.IsHeadFirst));
        }

        [Theory]
        [InlineData(true, true, eNovelCTAcqState.Scanning)]
        [InlineData(true, false, eNovelCTAcqState.Locked)]
        [InlineData(false, true, eNovelCTAcqState.Locked)]
        public void CTConfirmRunsTheCTScanOnlyInCTModeWithAProtocol(bool ctMode, bool withProtocol, eNovelCTAcqState expected)
        {
            var host = new TestHost();
            host.Main.AcqMain.AcqCTSet.CTEnable = true;
            host.Main.AcqMain.AcqCTSet.NMLocationModel = true;
            host.Activity.SPECTScanWidget.CTMode = ctMode;
            var protocol = host.Activity.cTScanCtrl.NovelCTProtocol;
            protocol.SelectProtocolItem = withProtocol ? new NovelProtocols() : null;
            host.Activity.CurrentRegistInfo = new RegisterDTO();

            host.Activity.OnSPECTScanCommand(NovelSPECTTOMOAcqActivity.CTConfirmCommand, null);

            Assert.Equal(expected, host.Activity.CurrentCTAcqState);
            Assert.Same(host.Activity.CurrentRegistInfo, protocol.CurrentRegistInfo);
            Assert.Equal(expected == eNovelCTAcqState.Scanning, protocol.ScanningProtocol != null);
        }

        [Fact]
        public void TheSPECTScopeMovedOnOneScoutMovesOnTheOtherWithCTLocation()
        {
            var host = new TestHost();
            NovelSPECTScanImagePanel panel = host.Activity.SPECTScanWidget.GetSPECTScanImagePanelAt(0);
            // The scope is set to 120 on scout 1. Without CT location, scout 0 stays at 0, and
            // with CT location it becomes 120.
            panel.GetScoutImageController(1).SetSPECTScanScopeInBedScale(120);

            host.Activity.OnImageViewChanged(null, panel.GetScoutImageController(1), eImageChangedEventType.ActiveDrawingObjectChangedEventType, null);
            double x = 0, y = 0;
            panel.GetScoutImageController(0).GetSPECTScanScopeInBedScale(ref x, ref y);
            Assert.Equal(0, x);

            host.Main.AcqMain.AcqCTSet.CTLocationModel = true;
            host.Activity.OnImageViewChanged(null, panel.GetScoutImageController(1), eImageChangedEventType.ActiveDrawingObjectChangedEventType, null);
            panel.GetScoutImageController(0).GetSPECTScanScopeInBedScale(ref x, ref y);
            Assert.Equal(120, x);
        }

        [Fact]
        public void ACTScopeMovedInSPECTCTModeReachesEveryScoutAndTheCTProtocol()
        {
            var host = new TestHost();
            var widget = host.Activity.SPECTScanWidget;
            widget.SPECTScanImagePanels.Add(new NovelSPECTScanImagePanel());
            host.Main.AcqMain.StopConditionTGModel.EnergySetDataSource.Add("I-131");
            var ctProtocol = new NovelProtocols();
            // Moving a CT scope outside CT mode copies it to both scouts of every SPECT panel,
            // four scouts here, and to the CT protocol.
            var moved = widget.GetSPECTScanImagePanelAt(0).GetScoutImageController(0);
            moved.SetCTScanScopeInBedScaleByTag(ctProtocol, 10, 20);

            host.Activity.OnImageViewChanged(null, moved, eImageChangedEventType.DrawingObjectChangedEventType, null);

            foreach (var scout in widget.SPECTScanImagePanels.SelectMany(p => new[] { p.GetScoutImageController(0), p.GetScoutImageController(1) }))
            {
                double x = 0, y = 0;
                scout.GetCTScanScopeInBedScaleByTag(ctProtocol, ref x, ref y);
                Assert.Equal(new[] { 10.0, 20.0 }, new[] { x, y });
            }
            double px, py;
            Assert.True(host.Activity.cTScanCtrl.NovelCTProtocol.TryGetCTScanScopePosition(ctProtocol, out px, out py));
            Assert.Equal(new[] { 10.0, 20.0 }, new[] { px, py });
        }

        [Fact]
        public void TheSelectedProtocolsScopeMovedInCTModeReachesTheCTScoutAndTheCTProtocol()
        {
            var host = new TestHost();
            var widget = host.Activity.SPECTScanWidget;
            widget.CTMode = true;
            var protocol = host.Activity.cTScanCtrl.NovelCTProtocol;
            protocol.SelectProtocolItem = new NovelProtocols();
            // In CT mode, the selected protocol's scope goes to the CT panel's scout and to the
            // protocol. The other scout of the SPECT panel is left alone, so its scope count stays
            // 0.
            var moved = widget.GetSPECTScanImagePanelAt(0).GetScoutImageController(0);
            moved.SetCTScanScopeInBedScaleByTag(protocol.SelectProtocolItem, 30, 40);

            host.Activity.OnImageViewChanged(null, moved, eImageChangedEventType.DrawingObjectChangedEventType, null);

            double x = 0, y = 0, px, py;
            widget.GetCTImagePanel().GetScoutImageController().GetCTScanScopeInBedScaleByTag(protocol.SelectProtocolItem, ref x, ref y);
            Assert.Equal(new[] { 30.0, 40.0 }, new[] { x, y });
            Assert.True(protocol.TryGetCTScanScopePosition(protocol.SelectProtocolItem, out px, out py));
            Assert.Equal(new[] { 30.0, 40.0 }, new[] { px, py });
            Assert.Equal(0, widget.GetSPECTScanImagePanelAt(0).GetScoutImageController(1).CTScanScopeCount);
        }
    }
}
