/*
 * Checks how the whole-body lock parameter is built from the singleton screen settings, and how
 * those settings announce their changes. Tests that need other settings change the shared
 * NovelDataContext instance before they call GetLockScanParmWithShowParam. Dispose writes the
 * defaults back after every test, so no test sees another's changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlneLor.Data;
using AlneLor.Utilities;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;
using Xunit;

namespace AlneLor.Tests
{
    /// <summary>
    /// The whole-body lock parameter from the shared screen settings, which each test puts back.
    /// </summary>
    public class LockScanParamTests : IDisposable
    {
        /// <summary>
        /// Instance() returns one shared object, so a change made here reaches every other test and
        /// the code under test.
        /// </summary>
        private readonly NovelDataContext settings = NovelDataContext.Instance();

        /// <summary>
        /// These values are the defaults the first test expects, so changing one here changes that
        /// test's expected numbers.
        /// </summary>
        public void Dispose()
        {
            settings.DetectorSecondUsed = true;
            settings.PatientOrientation = "NpotHeadFirst";
            settings.StartScanWB = "100";
            settings.StopScanWB = "1000";
            settings.GenderShow = "男";
        }

        [Fact]
        public void TheDefaultSettingsGiveTheWholeBodyLockParameter()
        {
            NmScanEntireProtoParam param = new NovelLockScanParamUtil().GetLockScanParmWithShowParam();

            Assert.Equal((int)NovelLockScanParamUtil.NmScanType.NSTWholeBody, param.GeneralScanParam.NScanType);
            Assert.Equal(2, param.DetImageParam.NDetectorNumber);
            Assert.Equal(new[] { "DetectorFirstImageID", "DetectorSecondImageID" }, param.DetImageParam.VecSingleDetectorInfo.Select(d => d.StrDetViewID));
            Assert.Equal(new[] { 0, 1 }, param.DetImageParam.VecSingleDetectorInfo.Select(d => d.NDetectorIndex));
            Assert.Equal(new[] { 256, 1024 }, new[] { param.DetImageParam.NMatrixX, param.DetImageParam.NMatrixY });
            // Start 100 and stop 1000 from the settings are expected tenfold, as 1000 and 10000,
            // with a table speed of 200.
            Assert.Equal(new[] { 1000, 10000, 200 }, new[] { param.StropCriteria.NStartScanWB, param.StropCriteria.NStopScanWB, param.StropCriteria.NTableScanSpeedWB });
            Assert.Equal((int)NovelLockScanParamUtil.WholeBodyScanMode.WBSMContinuous, param.StropCriteria.NScanMode);
            Assert.Equal(0, param.ScanLocationParam.NPatientOrienType);
            Assert.Equal(0, param.ScanLocationParam.NPatientPosType);
            Assert.Equal(0, param.ScanLocationParam.NDetectorMode);
            var manager = NovelConfigurationManager.NovelConfigurationManager.instance();
            // The count is a ceiling division. The span is the scaled range 10000 - 1000 = 9000
            // plus one overlap, and the step is the FOV width less the overlap. For example, a
            // span of 2500 and a step of 1000 give (2500 + 999) / 1000 = 3.
            int step = manager.getDetFOV() - manager.getOverlapBetween2FOV();
            int span = 9000 + manager.getOverlapBetween2FOV();
            Assert.Equal((span + step - 1) / step, param.StropCriteria.NNumberOfFOVWB);
            Assert.Equal(manager.getOverlapBetween2FOV(), param.StropCriteria.NOverlapPixels4FOVs);
        }

        [Fact]
        public void OneDetectorAndFeetFirstAreSentAsSuch()
        {
            settings.DetectorSecondUsed = false;
            settings.PatientOrientation = "NpotFeetFirst";

            NmScanEntireProtoParam param = new NovelLockScanParamUtil().GetLockScanParmWithShowParam();

            Assert.Equal(1, param.DetImageParam.NDetectorNumber);
            Assert.Equal("DetectorFirstImageID", param.DetImageParam.VecSingleDetectorInfo.Single().StrDetViewID);
            Assert.Equal((long)NovelLockScanParamUtil.NmPatientOrientationType.NPOTFeetFirst, param.ScanLocationParam.NPatientOrienType);
        }

        [Theory]
        [InlineData("110", 3)]
        [InlineData("120", 4)]
        public void TheFOVCountIsRoundedUp(string stop, int fovs)
        {
            // Start 10 scales to 100, so stops 110 and 120 give spans of 1000 and 1100. Under the
            // configured FOV and overlap, the extra 100 needs one more FOV, which shows the count
            // is rounded up.
            settings.StartScanWB = "10";
            settings.StopScanWB = stop;

            Assert.Equal(fovs, new NovelLockScanParamUtil().GetLockScanParmWithShowParam().StropCriteria.NNumberOfFOVWB);
        }

        [Fact]
        public void EverySetterRaisesPropertyChangedWithItsOwnName()
        {
            var raised = new List<string>();
            PropertyChangedEventHandler handler = (sender, e) => raised.Add(e.PropertyName);
            settings.PropertyChanged += handler;
            try
            {
                foreach (var property in typeof(NovelDataContext).GetProperties().Where(p => p.CanWrite))
                {
                    raised.Clear();
                    // Setting each writable property to its current value requires a notification
                    // even when nothing changes. Last lets a setter raise other names before its
                    // own.
                    property.SetValue(settings, property.GetValue(settings));
                    Assert.Equal(property.Name, raised.Last());
                }
                raised.Clear();
                // GenderShow also sets Gender, raising Gender and then GenderShow. An unrecognised
                // value such as "other" leaves Gender as it was.
                settings.GenderShow = "女";
                Assert.Equal(new[] { "Gender", "GenderShow" }, raised);
                Assert.Equal("W", settings.Gender);
                settings.GenderShow = "other";
                Assert.Equal("W", settings.Gender);
            }
            finally
            {
                // The handler must come off the shared instance, or it would keep collecting
                // events in later tests.
                settings.PropertyChanged -= handler;
            }
        }
    }
}
