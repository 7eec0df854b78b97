/*
 * Builds a whole-body scan parameter message from the shared data context and the configuration
 * manager. GetLockScanParmWithShowParam creates each sub-message and copies the detector, matrix
 * and patient settings across. It maps combo-box IDs to list positions and derives the number of
 * fields of view from the scan range, FOV length and overlap. The nested enums supply the integer
 * codes written into the message, and GetDetNum turns the two detector flags into a count.
 */
using AlneLor.Data;
using System;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;

namespace AlneLor.Utilities
{
    /// <summary>
    /// 模拟锁床参数转换类。用于生成用于SpectKernal中的锁床参数
    /// </summary>
    class NovelLockScanParamUtil
    {
        /// <summary>
        /// Members take ordinals from 0 in declaration order; only NSTWholeBody is used here,
        /// converted to its integer with Convert.ToInt32.
        /// </summary>
        public enum NmScanType
        {
            NSTStatic, // 静态扫描
            NSTDynamic, // 动态扫描
            NSTRenalDynamic, // 肾动态扫描,RIH分析支持
            NSTGated, // 门控扫描
            NSTWholeBody, // 全身扫描
            NSTTOMO, // 断层扫描
            NSTTOMOGated, // 门控断层扫描
            NSTWBTOMO, // 全身断层扫描
            NSTDynamicTOMO, // 动态断层扫描
            NSTMPHStatic, // MPH静态扫描
            NSTMPHGated, // MPH门控扫描
            NSTMPHDynamic, // MPH动态扫描
            NSTTotalScanType
        }
        public enum NmImageLayoutType
        {
            NmILTOP = 0, // 头扫描图放到第一个detector
            NmILMID = 1, // 胸扫描图放到第一个detector
            NmILBTM = 2, // 腿扫描图放到第一个detector
        }

        public enum NmPatientPositionType
        {
            NPPTSupine = 0, // 仰卧
            NPPTProne = 1, // 俯卧
            NPPTLeftSide = 2, // 左侧卧
            NPPTRightSide = 3, // 右侧卧
            NPPTSeated = 4, // 坐姿
            NPPTStanding = 5, // 站姿
            NPPTNumOfPositionType = 6
        }

        public enum NmPatientOrientationType
        {
            NPOTHeadFirst = 0,
            NPOTFeetFirst = 1,
            NPOTHeadLeft = 2,
            NPOTHeadRight = 3,
            NPOTFace2Left = 4,
            NPOTFace2Right = 5,
            NPOTNumOfOretationType = 6
        }

        /// <summary>
        /// NmFirst and NmSecond supply the NDetectorIndex of each detector entry added below.
        /// </summary>
        public enum NmDetectorIndex
        {
            NmFirst = 0,
            NmSecond = 1,
            NmDetectorsNumber = 2
        }

        /// <summary>
        /// Written into NScanMode by the Continuous/StepShoot check below.
        /// </summary>
        public enum WholeBodyScanMode
        {
            WBSMContinuous = 0, // 连续扫描            
            WBSMStepAndShoot = 1, // 步进扫描
        }

        /// <summary>
        /// 取得数据并封装为lockscanparam
        /// </summary>
        /// <returns></returns>
        public NmScanEntireProtoParam GetLockScanParmWithShowParam()
        {
            // The sub-objects of the new message are filled in below; each null check creates a
            // sub-message only when the constructor has not already provided one.
            var entireParam = new NmScanEntireProtoParam();
            // Every user setting below is read from this data context, which the method only reads
            // and never changes.
            var showParam = NovelDataContext.Instance();

            if (entireParam.GeneralScanParam == null)
            {
                entireParam.GeneralScanParam = new NmGeneralScanParam();
            }

            // The scan type is fixed to whole body regardless of the context.
            entireParam.GeneralScanParam.NScanType = Convert.ToInt32(NmScanType.NSTWholeBody);

            //命令ID
            entireParam.NCmdUID = Convert.ToUInt64(DateTime.Now.TimeOfDay.TotalMilliseconds);


            if (entireParam.DetImageParam == null)
            {
                entireParam.DetImageParam = new NmDetectorImaging();
            }


            // GetDetNum gives 2, 1 or 0, matching how many of the two detector entries the next
            // two blocks add.
            entireParam.DetImageParam.NDetectorNumber = GetDetNum(showParam);

            // Each used detector adds one entry carrying its fixed index and its image view ID; an
            // unused detector adds nothing.
            if (showParam.DetectorFirstUsed)
            {
                var DetInfo1 = new NmDetectorImaging.Types.NmSingleDetectorInfo();
                DetInfo1.BDetectorUsed = true;
                DetInfo1.NDetectorIndex = Convert.ToInt32(NmDetectorIndex.NmFirst);
                DetInfo1.StrDetViewID = showParam.DetectorFirstImageID;
                entireParam.DetImageParam.VecSingleDetectorInfo.Add(DetInfo1);
            }

            if (showParam.DetectorSecondUsed)
            {
                var DetInfo2 = new NmDetectorImaging.Types.NmSingleDetectorInfo();
                DetInfo2.BDetectorUsed = true;
                DetInfo2.NDetectorIndex = Convert.ToInt32(NmDetectorIndex.NmSecond);
                DetInfo2.StrDetViewID = showParam.DetectorSecondImageID;
                entireParam.DetImageParam.VecSingleDetectorInfo.Add(DetInfo2);
            }

            //均匀性校正
            entireParam.DetImageParam.BUseFloodCorr = showParam.UniformityCorrectionUesd;

            //矩阵大小
            var matrixID = Convert.ToInt64(showParam.MatrixSize);

            // Only 0, 1 and 2 are mapped, e.g. 1 gives 256 by 1024; any other value leaves
            // NMatrixX and NMatrixY at whatever the new message started with.
            switch (matrixID)
            {
                case 0: //256×512
                    entireParam.DetImageParam.NMatrixX = 256;
                    entireParam.DetImageParam.NMatrixY = 512;
                    break;
                case 1: //256×1024
                    entireParam.DetImageParam.NMatrixX = 256;
                    entireParam.DetImageParam.NMatrixY = 1024;
                    break;
                case 2://512×1024
                    entireParam.DetImageParam.NMatrixX = 512;
                    entireParam.DetImageParam.NMatrixY = 1024;
                    break;

            }

            if (entireParam.EwParam == null)
            {
                entireParam.EwParam = new NmIsotopeEnergyWindow();
            }

            if (entireParam.StropCriteria == null)
            {
                entireParam.StropCriteria = new NmScanStopCriteria();
            }

            if (entireParam.ScanLocationParam == null)
            {
                entireParam.ScanLocationParam = new NmScanLocationParam();
            }

            // The configuration manager supplies the FOV length and overlap used for the FOV count
            // below.
            var manager = NovelConfigurationManager.NovelConfigurationManager.instance();

            // Start, stop and speed are scaled by 10, so a start of 35 becomes 350; start and stop
            // are written again further down with the same values before the range is taken.
            entireParam.StropCriteria.NStartScanWB = Convert.ToInt32(showParam.StartScanWB) * 10;
            entireParam.StropCriteria.NStopScanWB = Convert.ToInt32(showParam.StopScanWB) * 10;
            entireParam.StropCriteria.NTableScanSpeedWB = Convert.ToInt32(showParam.ScanSpeed) * 10;


            // Each ID's number is its place in the matching ...Show list, which follows the order of
            // the enum above.
            entireParam.ScanLocationParam.NPatientOrienType = showParam.PatientOrientationShow.FindIndex(item => item.ID == showParam.PatientOrientation);
            // FindIndex gives -1 when no item's ID matches, and that -1 is written into the
            // message as is.
            entireParam.ScanLocationParam.NPatientPosType = showParam.PatientPositionShow.FindIndex(item => item.ID == showParam.PatientPosition);


            //图像布局
            entireParam.DetImageParam.NImageLayout = Convert.ToInt32(NmImageLayoutType.NmILMID);





            // Continuous takes priority if both flags are set; if neither is set, NScanMode stays
            // at its initial value.
            if (showParam.Continuous) //连续扫描
            {
                entireParam.StropCriteria.NScanMode = Convert.ToInt32(WholeBodyScanMode.WBSMContinuous);

            }
            else if (showParam.StepShoot) //步进扫描
            {
                entireParam.StropCriteria.NScanMode = Convert.ToInt32(WholeBodyScanMode.WBSMStepAndShoot);
            }

            entireParam.StropCriteria.NStartScanWB = Convert.ToInt32(showParam.StartScanWB) * 10;
            entireParam.StropCriteria.NStopScanWB = Convert.ToInt32(showParam.StopScanWB) * 10;


            //极限扫描范围
            var scan_range = Math.Abs(entireParam.StropCriteria.NStartScanWB - entireParam.StropCriteria.NStopScanWB);

            var scan_fov = manager.getDetFOV(); //扫描域长度            
            var overlap_length = manager.getOverlapBetween2FOV(); //扫描域重叠区长度            
            // actual_fov is the new length each extra FOV adds; it must be positive for the count
            // below to make sense.
            var actual_fov = scan_fov - overlap_length;

            //FOV张数=扫描域总长度/病人可移动范围
            var fovcounter = (scan_range + overlap_length) / actual_fov;

            // A leftover part adds one more FOV; with integers, a range of 1800, FOV 500 and
            // overlap 50 give 1850 / 450 = 4 remainder 50, so 5 FOVs.
            if ((scan_range + overlap_length) % actual_fov > 0)
            {
                fovcounter++;
            }

            entireParam.StropCriteria.NNumberOfFOVWB = Convert.ToInt32(fovcounter);
            // The overlap length from configuration is passed on unchanged as the overlap between
            // adjacent FOVs.
            entireParam.StropCriteria.NOverlapPixels4FOVs = Convert.ToInt32(overlap_length);


            // The vertical margin is a fixed 100, not taken from the context.
            entireParam.DetImageParam.NVerticalMarginPixel = 100;

            // Step time is copied unscaled, unlike the start, stop and speed values.
            entireParam.StropCriteria.NScanTimeStepWB = Convert.ToInt64(showParam.StepShootTime);

            // Detector mode is also sent as its list position, with -1 when no ID matches.
            entireParam.ScanLocationParam.NDetectorMode = showParam.DetectorModeShow.FindIndex(item => item.ID == showParam.DetectorMode);
            entireParam.ScanLocationParam.DStartingAngle = Convert.ToDouble(showParam.StartingAngle);

            return entireParam;
        }

        /// <summary>
        /// 根据两个探头是否选择得到探头个数
        /// </summary>
        /// <param name="showParam"></param>
        /// <returns></returns>
        private static int GetDetNum(NovelDataContext showParam)
        {
            // Both detectors give 2, exactly one gives 1, and none gives 0.
            int num = 0;
            if (showParam.DetectorFirstUsed && showParam.DetectorSecondUsed)
            {
                num = 2;
            }
            else if (showParam.DetectorFirstUsed || showParam.DetectorSecondUsed)
            {
                num = 1;
            }

            return num;
        }
    }
}
