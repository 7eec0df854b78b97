/*
 * Checks that acquisition parameters survive a save and read through AlneLor.xml, and that the
 * scan type is derived from the stop criteria. Each test builds TestHost instances, sets values on
 * the panel controls or edits the saved XML, and runs ReadActivityParam and SaveActivityParam
 * against fresh folders.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlneLor.Activity;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl.MainParamCtrls.Models;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;
using Xunit;

namespace AlneLor.Tests
{
    public class ParameterTests
    {
        [Fact]
        public void SavedParametersReadIntoAFreshActivitySaveTheSameFile()
        {
            // These values differ from the defaults, so equal files prove the values were carried
            // over and not merely left at defaults in both saves.
            var first = new TestHost();
            first.Main.AcqMain.AcqPositionModel.X1 = 12.5;
            first.Main.AcqMain.AcqPositionModel.A2 = 90;
            first.Main.AcqMain.AcqPositionModel.PatientOrientationType = "1";
            first.Main.AcqMain.StopConditionTGModel.StopMode = AcqStopConditionTGModel.TOMOStopMode.CountsPerFrame;
            first.Main.AcqMain.StopConditionTGModel.Rotations = 2;
            first.Main.AcqMain.AcqCTSet.CTEnable = true;
            first.Main.AcqMain.AcqCTSet.NMLocationModel = true;
            first.Other.BodyContour = true;
            first.Other.DetAutoReset = true;
            first.Advanced.SetBodyPart("Heart");
            string firstFolder = TestHost.NewFolder();
            string secondFolder = TestHost.NewFolder();

            first.Activity.SaveActivityParam(firstFolder);
            var second = new TestHost();
            Assert.True(second.Activity.ReadActivityParam(firstFolder));
            // Saving the read-in values to a second folder and comparing the two whole files
            // checks every saved field at once.
            second.Activity.SaveActivityParam(secondFolder);

            string saved = File.ReadAllText(Path.Combine(firstFolder, "AlneLor.xml"));
            Assert.Equal(saved, File.ReadAllText(Path.Combine(secondFolder, "AlneLor.xml")));
            Assert.Contains("<dX1>12.5</dX1>", saved);
            Assert.Contains("<strBodyPart>Heart</strBodyPart>", saved);
            Assert.Equal(12.5, second.Main.AcqMain.AcqPositionModel.X1);
            Assert.True(second.Main.AcqMain.AcqCTSet.NMLocationModel);
            Assert.True(second.Other.DetAutoReset);
        }

        [Theory]
        [InlineData(3, AcqStopConditionTGModel.TOMOStopMode.TimePerFrame, 1, NovelScanType.WB_SPECT_STEP_SHOOT)]
        [InlineData(1, AcqStopConditionTGModel.TOMOStopMode.CountsPerFrame, 3, NovelScanType.SPECT_SB)]
        [InlineData(1, AcqStopConditionTGModel.TOMOStopMode.CountsPerFrame, 1, NovelScanType.TOMO)]
        [InlineData(1, AcqStopConditionTGModel.TOMOStopMode.TimePerFrame, 3, NovelScanType.TOMO)]
        public void ScanTypeFollowsTheStopCriteriaOfAnEditedFile(int fovs, AcqStopConditionTGModel.TOMOStopMode stopMode, int rotations, NovelScanType expected)
        {
            // Three FOVs expect step-and-shoot whole body. A single FOV counting per frame over
            // three rotations expects SPECT_SB. One rotation, or timing per frame, expects TOMO.
            string folder = TestHost.NewFolder();
            string file = Path.Combine(folder, "AlneLor.xml");
            new TestHost().Activity.SaveActivityParam(folder);
            XDocument edited = XDocument.Load(file);
            // Only the three stop criteria are edited; every other element keeps the value the
            // fresh host saved.
            XElement criteria = edited.Root.Element("tomoStopCriteria");
            criteria.Element("nNumberOfFOV_WB").Value = fovs.ToString();
            criteria.Element("nStopMode").Value = ((int)stopMode).ToString();
            criteria.Element("nRotations").Value = rotations.ToString();
            edited.Save(file);

            var host = new TestHost();
            host.Activity.ReadActivityParam(folder);
            // Saving after the read is needed because eScanType is checked in the written file.
            // The lock command then sends the parameter over the bus.
            host.Activity.SaveActivityParam(folder);
            host.Activity.OnSPECTScanCommand(NovelSPECTTOMOAcqActivity.LockAcqParamCommand, null);

            Assert.Equal(expected.ToString(), XDocument.Load(file).Root.Element("genenralScanParam").Element("eScanType").Value);
            // Single also requires that Init, the read and the save sent no bus message of their
            // own. pData holds the serialized NmScanEntireProtoParam.
            NmScanEntireProtoParam sent = NmScanEntireProtoParam.Parser.ParseFrom(host.Messages.Single().pData);
            Assert.Equal((int)expected, sent.GeneralScanParam.NScanType);
            Assert.Equal(fovs, sent.StropCriteria.NNumberOfFOVWB);
            Assert.Equal(expected, host.Activity.ScanActivityType);
        }

        [Fact]
        public void AFolderWithoutTheFileLeavesTheControlsAsTheyWere()
        {
            var host = new TestHost();
            host.Main.AcqMain.StopConditionTGModel.Rotations = 4;

            // A folder without AlneLor.xml still reads as a success and leaves the control values
            // untouched.
            Assert.True(host.Activity.ReadActivityParam(TestHost.NewFolder()));

            Assert.Equal(4, host.Main.AcqMain.StopConditionTGModel.Rotations);
        }
    }
}
