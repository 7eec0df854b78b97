/*
 * Runs a SPECT tomographic acquisition that can be paired with a CT scan, either before or after
 * the nuclear-medicine part. Three parameter controls are built in the constructor and wired up in
 * Init. ReadActivityParam fills them from an XML file. SaveActivityParam and ConfigAcqParam read
 * them back into the shared SPECTScanParam, and GetCurrentScanType then works out the scan type
 * again. Acquisition state callbacks drive the flow: PreAcq either prepares a CT scan scope on the
 * prescan image or sends the start command at once, AcqFinish may ask whether to go on to CT, and
 * CTStart switches the widget into CT mode. Motion bus messages update table and detector
 * positions, and image view events keep scan scope rectangles in step across the scout images and
 * the CT protocol.
 */
using NovelBusInterface;
using NovelComplexAcqActivity;
using NovelGeneralActivity;
using NovelImageInterface;
using NovelLogManagement;
using NovelProtocolInterface;
using NovelSCRC;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl;
using NovelSPECTAcqParamControl.MainParamCtrls;
using NovelSPECTAcqParamControl.MainParamCtrls.Models;
using NovelSPECTAcqParamControl.MainParamCtrls.Utils;
using NovelSPECTAcqParamControl.NovelCTParamCtrls.Utils;
using NovelSPECTAcqParamControl.Other;
using System;
using System.IO;
using System.Windows;
using NovelSPECTScanGeneralControl;
using NovelImageObjectNS;
using NovelDBDefine.DTO.Scan;
using NovelSPECTScanImageControllerNS;
using Google.Protobuf;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;

namespace AlneLor.Activity
{
    public class NovelSPECTTOMOAcqActivity : NovelComplexAcqActivityNM<NovelTomoScanParam>, INovelSPECTScanWidgetCommandOwner
    {
        /// <summary>
        /// Holds the command ID that links the PreAcq "apply" button, registered in the
        /// constructor, to OnTOMOStartAcqCommand through _ScanCommandActions.
        /// </summary>
        public class NovelTOMOAcqCommandDefine
        {
            public static string TOMOStartAcqCommand = "TOMOStartAcqCommand";
        }
        /// <summary>
        /// Starts as TOMO but is overwritten by GetCurrentScanType, so ScanActivityType reports the
        /// type derived from the last parameters read out of the controls, not a fixed value.
        /// </summary>
        private NovelScanType ScanType = NovelScanType.TOMO;
        public override NovelScanType ScanActivityType
        {
            get
            {
                return ScanType;
            }
        }
        public override string ActivityName
        {
            get { return "AlneLor"; }
        }
        /// <summary>
        /// The three controls are created once in the constructor by InitCtrls and registered with
        /// the base in Init. The save, read and config methods all go through them.
        /// </summary>
        protected AcqMainCtrl mainScanParamCtrl;
        protected OtherControl otherControl;
        protected ScanAdvanceSettingControl advanceSettingControl;

        /// <summary>
        /// Set to true once the CT protocol reports that it has placed a CT scan scope on the
        /// prescan image in PreAcq, so later PreAcq entries don't place it again.
        /// OnLockAcqParamCommand clears it for each new lock.
        /// </summary>
        protected bool IsInitCTScanScopeOnPrescanImage = false;
        public NovelSPECTTOMOAcqActivity() : base()
        {
            // The controls must exist before Init runs, because Init subscribes to their events
            // straight away.
            InitCtrls(ScanActivityType);
            //Command
            _ScanCommandActions.Add(NovelTOMOAcqCommandDefine.TOMOStartAcqCommand, OnTOMOStartAcqCommand);
            // Only the PreAcq state gets these three buttons: the start command on the left, and
            // refresh plus an auto-refresh check box on the right. The two refresh IDs are handled
            // by the base, since only the start ID is mapped here.
            _dicAcqStateCommands.Add(eNovelAcqState.PreAcq, new NovelSPECTScanCommandInfo[]{
                new NovelSPECTScanCommandInfo(){CommandID = NovelTOMOAcqCommandDefine.TOMOStartAcqCommand,ButtonPos = eSPECTScanCommandButtonPosType.Left2, DisplayText = "应用" }
                ,new NovelSPECTScanCommandInfo(){CommandID = "RefreshImageCommand",ButtonPos = eSPECTScanCommandButtonPosType.Right0, DisplayText = "刷新" }
                ,new NovelSPECTScanCommandInfo(){CommandID = "AutoRefreshImageCommand", ButtonPos = eSPECTScanCommandButtonPosType.Right1, DisplayText = "自动刷新", CommandType = NovelSPECTScanCommandInfo.eCommandType.CheckBoxCommand},
            });
        }

        public override int Init()
        {
            // Everything below runs only when the base returns 0. Any other code is passed back
            // unchanged and leaves the controls unwired.
            int nResult = base.Init();
            if (nResult.Equals(0))
            {
                // ReadActivityParam may already have loaded parameters. An empty object is created
                // only when none exist, so later ref reads into its members have a target.
                if (SPECTScanParam == null)
                {
                    SPECTScanParam = new NovelTomoScanParam();
                }
                _ActivityPanel = null;
                // These subscriptions make CT enable toggles and protocol source changes add or
                // remove the CT control at runtime, and let the CT protocol call back for image
                // display, task state and progress.
                mainScanParamCtrl.AcqMain.OnCTControlChanged(CTControlChanged); /* 订阅设定控件变化事件 */
                mainScanParamCtrl.AcqMain.OnProtocolChangedAction(OnProtoSourceChanged);
                cTScanCtrl.NovelCTProtocol.ShowCTImage(ShowImage);
                cTScanCtrl.NovelCTProtocol.VerifyTaskState(VerifyState);
                cTScanCtrl.NovelCTProtocol.GetTaskProcessInfo(GetTaskInfo);
                AddScanParamControl(mainScanParamCtrl);
                AddScanParamControl(otherControl);
                AddScanParamControl(advanceSettingControl);
                // The CT controls are added here only if CT was already enabled when Init ran.
                // Later toggles are handled by CTControlChanged.
                if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)     // 初始化CT的位置协议显示
                {
                    OnAddCTScanParamControl();
                    OnProtoSourceChanged();
                }

                SetTitle("SPECTTOMO采集");
                // ScanFinish starts disabled, and the auto-refresh check box starts enabled.
                UpdateCommandState("ScanFinish", eSPECTScanWidgetCommandState.Disbale);
                UpdateCommandState("AutoRefreshImageCommand", eSPECTScanWidgetCommandState.Normal);

            }
            return nResult;
        }

        /// <summary>
        /// Event handler for the CT enable setting. It adds the CT parameter control when CT is on
        /// and removes it when CT is off.
        /// </summary>
        private void CTControlChanged()
        {
            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
            {
                OnAddCTScanParamControl();
            }
            else
            {
                OnRemoveCTScanParamControl();
            }
        }
        /// <summary>
        /// Passes the current CTLocationModel flag as the protocol source, but only while CT is
        /// enabled. With CT off the call is skipped.
        /// </summary>
        private void OnProtoSourceChanged()
        {
            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
            {
                AddCTProtocolSource(mainScanParamCtrl.AcqMain.AcqCTSet.CTLocationModel);
            }
        }
        /// <summary>
        /// Each control is built for the same scan type so that they offer matching options. The
        /// constructor passes ScanActivityType, which is still TOMO at that point.
        /// </summary>
        private void InitCtrls(NovelScanType scanType)
        {
            otherControl = new OtherControl(scanType);
            mainScanParamCtrl = new AcqMainCtrl(scanType);
            advanceSettingControl = new ScanAdvanceSettingControl(scanType);
        }

        public override void OnSPECTScanCommand(string strCommand, Object data)
        {
            base.OnSPECTScanCommand(strCommand, data);
        }

        /// <summary>
        /// Custom panel commands are not handled here, and 0 is always returned.
        /// </summary>
        public override int OnCustomPanelCommand(string strCommandID, object value)
        {
            return 0;
        }
        /// <summary>
        /// 调整床中心位置，在CT图像协议层上实时更新
        /// </summary>
        /// <param name="imageViewController"></param>
        /// <param name="imageController"></param>
        /// <param name="imageChangedEventType"></param>
        /// <param name="eventData"></param>
        public override void OnImageViewChanged(INovelGeneralImageViewController imageViewController, INovelGeneralImageController imageController, eImageChangedEventType imageChangedEventType, object eventData)
        {
            // The base runs first. The two cases below then copy the moved rectangle's bed-scale
            // position to the other image views.
            base.OnImageViewChanged(imageViewController, imageController, imageChangedEventType, eventData);

            switch (imageChangedEventType)
            {
                case eImageChangedEventType.ActiveDrawingObjectChangedEventType:
                    {
                        // When the CT location model is on, moving the SPECT scan scope on one
                        // scout image of panel 0 copies its X position in bed scale to the other
                        // scout image of that panel. Skipping the source controller stops it from
                        // being set again by its own value.
                        if (mainScanParamCtrl.AcqMain.AcqCTSet.CTLocationModel)
                        {
                            NovelSPECTScanImageController controller = imageController as NovelSPECTScanImageController;
                            if (controller != null)
                            {
                                double XPosDImageToBed = 0, YPosDImageToBed = 0;
                                controller.GetSPECTScanScopeInBedScale(ref XPosDImageToBed, ref YPosDImageToBed);
                                if (imageController != _SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(0))
                                {
                                    _SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(0).SetSPECTScanScopeInBedScale(XPosDImageToBed);
                                }
                                if (imageController != _SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(1))
                                {
                                    _SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(1).SetSPECTScanScopeInBedScale(XPosDImageToBed);
                                }
                            }
                        }
                        break;
                    }
                case eImageChangedEventType.DrawingObjectChangedEventType:
                    {
                        NovelSPECTScanImageController controller = imageController as NovelSPECTScanImageController;
                        if (controller != null)
                        {
                            double XPosDImageToBed = 0, YPosDImageToBed = 0;
                            // Not in CT mode: every CT scan scope on the changed image is
                            // identified by its protocol tag, and the new position is written to
                            // both scout images of each energy panel, one panel per
                            // EnergySetDataSource entry. It is then pushed to the CT protocol so
                            // the rectangle and the protocol settings stay the same.
                            if (!_SPECTScanWidget.CTMode) //SPECT+CT模式
                            {
                                for (int i = 0; i < controller.CTScanScopeCount; i++)
                                {
                                    NovelProtocols protocol = controller.GetCTScanScopeTag(i) as NovelProtocols;
                                    controller.GetCTScanScopeInBedScaleByTag(protocol, ref XPosDImageToBed, ref YPosDImageToBed);
                                    for (int j = 0; j < mainScanParamCtrl.AcqMain.StopConditionTGModel.EnergySetDataSource.Count; j++)
                                    {
                                        if (imageController != _SPECTScanWidget.GetSPECTScanImagePanelAt(j).GetScoutImageController(0))
                                        {
                                            _SPECTScanWidget.GetSPECTScanImagePanelAt(j).GetScoutImageController(0)?.SetCTScanScopeInBedScaleByTag(protocol, XPosDImageToBed, YPosDImageToBed);
                                        }
                                        if (imageController != _SPECTScanWidget.GetSPECTScanImagePanelAt(j).GetScoutImageController(1))
                                        {
                                            _SPECTScanWidget.GetSPECTScanImagePanelAt(j).GetScoutImageController(1)?.SetCTScanScopeInBedScaleByTag(protocol, XPosDImageToBed, YPosDImageToBed);
                                        }
                                    }
                                    cTScanCtrl.NovelCTProtocol.UpdateCTScanScopePosition(protocol, XPosDImageToBed, YPosDImageToBed);
                                }
                            }
                            else //CT模式
                            {
                                // CT mode has a single CT image panel. Only the protocol item
                                // currently selected in the CT protocol is moved, first on that
                                // panel's scout and then in the protocol itself.
                                if (imageController != null)
                                {
                                    controller.GetCTScanScopeInBedScaleByTag(cTScanCtrl.NovelCTProtocol.SelectProtocolItem, ref XPosDImageToBed, ref YPosDImageToBed);
                                    _SPECTScanWidget.GetCTImagePanel().GetScoutImageController()?.SetCTScanScopeInBedScaleByTag(cTScanCtrl.NovelCTProtocol.SelectProtocolItem, XPosDImageToBed, YPosDImageToBed);
                                    cTScanCtrl.NovelCTProtocol.UpdateCTScanScopePosition(cTScanCtrl.NovelCTProtocol.SelectProtocolItem, XPosDImageToBed, YPosDImageToBed);
                                }
                            }
                        }
                        break;
                    }
            }
        }

        public override void OnReceiveBusMessage(string messageID, BusMessage message)
        {
            base.OnReceiveBusMessage(messageID, message);
            switch (messageID)
            {
                case "MotionManager_RealTimeMoitonInfo_Event":
                    {
                        // The payload is a protobuf MotionRealTimeInfo. Each entry reports one
                        // axis, and each known axis updates its own field.
                        MotionRealTimeInfo motionRealTimeInfo = MotionRealTimeInfo.Parser.ParseFrom(message.pData);
                        foreach (var item in motionRealTimeInfo.VecMotionRealtimeInfo)
                        {
                            if (item.EAxis.Equals(MotionAxis.BEDZ))
                            {
                                // Bed height is written both to the base and to the CT protocol,
                                // so both see the same table height.
                                base.CurrentTableHeight = cTScanCtrl.NovelCTProtocol.CurrentTableHeight = item.FPosition;
                                NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", nameof(NovelComplexAcqActivity), "OnReceiveBusMessage--->CurrentTableHeight : {0}", CurrentTableHeight);
                            }
                            if (item.EAxis.Equals(MotionAxis.YDet1))
                            {
                                // Converting through round-trip ("r") text makes the double hold
                                // exactly the decimal digits that FPosition prints as. Detector 1
                                // Y/Z map to X1/Y1, detector 2 Y/Z map to X2/Y2, and the Bet axes
                                // map to A1/A2.
                                mainScanParamCtrl.AcqMain.AcqPositionModel.X1 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            if (item.EAxis.Equals(MotionAxis.ZDet1))
                            {
                                mainScanParamCtrl.AcqMain.AcqPositionModel.Y1 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            if (item.EAxis.Equals(MotionAxis.YDet2))
                            {
                                mainScanParamCtrl.AcqMain.AcqPositionModel.X2 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            if (item.EAxis.Equals(MotionAxis.ZDet2))
                            {
                                mainScanParamCtrl.AcqMain.AcqPositionModel.Y2 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            if (item.EAxis.Equals(MotionAxis.BetDet1))
                            {
                                mainScanParamCtrl.AcqMain.AcqPositionModel.A1 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            if (item.EAxis.Equals(MotionAxis.BetDet2))
                            {
                                mainScanParamCtrl.AcqMain.AcqPositionModel.A2 = Convert.ToDouble(item.FPosition.ToString("r"));
                            }
                            // Invoke marshals the position push onto the WPF UI thread and blocks
                            // until it has run. It runs once per axis entry in the message, not
                            // once per message.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                mainScanParamCtrl.PositionControl.PushDetImageValue(mainScanParamCtrl.AcqMain.AcqPositionModel);
                            });
                        }
                        break;
                    }
            }
        }
        protected override void OnAcqManagerRealTimeImageEvent(BusMessage message)
        {
            base.OnAcqManagerRealTimeImageEvent(message);
        }

        public override bool ReadActivityParam(string strParamFolderPath)
        {
            // The parameter file is named after the activity UID inside the given folder. If it
            // doesn't exist, the controls keep their current values.
            string FileName = Path.Combine(strParamFolderPath, ActivityUID + ".xml");
            if (File.Exists(FileName))
            {
                // The XML is deserialized as NovelTomoScanParam, then pushed into every control
                // through InitTOMOModule before the base reads its own parameters.
                SPECTScanParam = NovelTools.ReadXml(FileName, typeof(NovelTomoScanParam)) as NovelTomoScanParam;
                InitTOMOModule(SPECTScanParam);
            }
            base.ReadActivityParam(strParamFolderPath);
            // Returns true in every case, whether or not the file existed.
            return true;
        }

        /// <summary>
        /// 获取界面数据
        /// </summary>
        /// <param name="strParamFolderPath"></param>
        /// <returns></returns>
        public override bool SaveActivityParam(string strParamFolderPath)
        {
            // Control values are copied into SPECTScanParam, and GetCurrentScanType works out the
            // scan type from them before the file is written, so the stored eScanType agrees with
            // the stored stop criteria.
            base.SaveActivityParam(strParamFolderPath);
            string FileName = Path.Combine(strParamFolderPath, ActivityUID + ".xml");
            mainScanParamCtrl.AcqMain.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam, ref SPECTScanParam.tomoStopCriteria);
            otherControl.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam);
            otherControl.GetTomoScanParams(ref SPECTScanParam.tomoStopCriteria);
            advanceSettingControl.GetParams(ref SPECTScanParam.genenralScanParam);
            // This value holds only until GetCurrentScanType runs. It stays in place only when
            // tomoStopCriteria is null.
            SPECTScanParam.genenralScanParam.eScanType = ScanActivityType;
            GetCurrentScanType();
            NovelTools.CreateXml(FileName, SPECTScanParam);
            return true;
        }

        /// <summary>
        /// Derives the scan type from the stop criteria and writes it to both the parameter and the
        /// ScanType field. Examples: with 3 whole-body FOVs it becomes WB_SPECT_STEP_SHOOT; with 1
        /// FOV, counts-per-frame stop mode and 2 rotations it becomes SPECT_SB; with 1 FOV and 1
        /// rotation, with another stop mode, or with 0 FOVs it becomes TOMO. A null stop criteria
        /// changes nothing.
        /// </summary>
        private void GetCurrentScanType()
        {
            if (SPECTScanParam.tomoStopCriteria != null)
            {
                if (SPECTScanParam.tomoStopCriteria.nNumberOfFOV_WB > 1)
                {
                    SPECTScanParam.genenralScanParam.eScanType = ScanType = NovelScanType.WB_SPECT_STEP_SHOOT;
                }
                else
                {
                    if (mainScanParamCtrl.AcqMain.StopConditionTGModel.StopMode == AcqStopConditionTGModel.TOMOStopMode.CountsPerFrame && SPECTScanParam.tomoStopCriteria.nNumberOfFOV_WB.Equals(1))
                    {
                        SPECTScanParam.genenralScanParam.eScanType = ScanType = mainScanParamCtrl.AcqMain.StopConditionTGModel.Rotations > 1 ? NovelScanType.SPECT_SB : NovelScanType.TOMO;
                    }
                    else
                        SPECTScanParam.genenralScanParam.eScanType = ScanType = NovelScanType.TOMO;
                }
            }
        }
        /// <summary>
        /// The parameter shadows the field of the same name, so the loaded object is the one
        /// applied. The table position is pushed to the position control after AcqMain has received
        /// the loaded parameters.
        /// </summary>
        protected void InitTOMOModule(NovelTomoScanParam SPECTScanParam)
        {
            otherControl.SetParams(SPECTScanParam.locationScanParam, SPECTScanParam.detectorImageParam);
            otherControl.SetTomoScanParams(SPECTScanParam.tomoStopCriteria);
            mainScanParamCtrl.AcqMain.SetParams(SPECTScanParam.locationScanParam, SPECTScanParam.detectorImageParam, SPECTScanParam.tomoStopCriteria);
            mainScanParamCtrl.PositionControl.PushTableImageValue(mainScanParamCtrl.AcqMain.AcqPositionModel);
            advanceSettingControl.SetParams(SPECTScanParam.genenralScanParam);
        }

        public override void OnStateChanged(INovelActivity activity, eActivityStateType oldState, eActivityStateType newState, object outputData)
        {
            base.OnStateChanged(activity, oldState, newState, outputData);
        }
        /// <summary>
        /// Refreshes SPECTScanParam from the controls first, then lets the helper build the
        /// acquisition parameter and returns the helper's result.
        /// </summary>
        protected override bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam)
        {
            ConfigAcqParam();
            return NovelSPECTAcqParamHelper.Instance.SetTomoAcqParam(SPECTScanParam, ref acqParam);
        }

        /// <summary>
        /// Any missing part is created first, because the ref GetParams calls below write into
        /// these members. Activity and series names both take the display name. The scan type is
        /// reset and then derived again, and the CT protocol's settings are copied into CTParam.
        /// </summary>
        protected void ConfigAcqParam()
        {
            if (SPECTScanParam.detectorImageParam == null)      // 探头/机架参数
                SPECTScanParam.detectorImageParam = new NovelDetectorImaging();
            if (SPECTScanParam.tomoStopCriteria == null)        // 采集结束条件
                SPECTScanParam.tomoStopCriteria = new NovelTomoScanStopCriteria();
            if (SPECTScanParam.genenralScanParam == null)       // 采集基本条件
                SPECTScanParam.genenralScanParam = new NovelGeneralScanParam();
            if (SPECTScanParam.locationScanParam == null)       // 定位表位
                SPECTScanParam.locationScanParam = new NovelScanLocationParam();
            SPECTScanParam.genenralScanParam.strActivityName = base.ActivityDisplayName;
            SPECTScanParam.genenralScanParam.strSeriesName = base.ActivityDisplayName;
            SPECTScanParam.genenralScanParam.eScanType = ScanActivityType;
            mainScanParamCtrl.AcqMain.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam, ref SPECTScanParam.tomoStopCriteria);
            otherControl.GetParams(ref SPECTScanParam.locationScanParam, ref SPECTScanParam.detectorImageParam);
            otherControl.GetTomoScanParams(ref SPECTScanParam.tomoStopCriteria);
            advanceSettingControl.GetParams(ref SPECTScanParam.genenralScanParam);
            GetCurrentScanType();
            cTScanCtrl.NovelCTProtocol.GetParams(ref CTParam);
        }
        protected override void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
            // For PreAcq there are two paths. When CT is needed after the NM scan, the CT scan
            // scope is set up on the prescan image, at most until it succeeds once, and the base
            // then handles the state. Otherwise acquisition starts at once, the buttons are
            // removed and the method returns, so the base never sees this PreAcq.
            if (newState == eNovelAcqState.PreAcq)
            {
                if (IsNeedCTScan == true && !IsCTScanFirst)
                {
                    if (!IsInitCTScanScopeOnPrescanImage)
                    {
                        IsInitCTScanScopeOnPrescanImage = cTScanCtrl.NovelCTProtocol.InitCTScanScope(this._SPECTScanWidget);
                    }
                }
                else
                {
                    TOMOStart();
                    this._SPECTScanWidget.RemoveAllCommand();
                    return;
                }
            }
            base.OnAcqStateChanged(oldState, newState);
            // Errors from the state handling and from AftAcqStateChanged are logged by message
            // only and not rethrown. base.OnAcqStateChanged runs outside this block, so its errors
            // still propagate.
            try
            {
                switch (newState)
                {
                    case eNovelAcqState.Start:
                        break;
                    case eNovelAcqState.BedMove:
                        {
                            break;
                        }
                    case eNovelAcqState.CrownMove:
                        {
                            break;
                        }
                    case eNovelAcqState.BedCrownMoveFinish:
                        {
                            break;
                        }
                    case eNovelAcqState.BuildImageFinish:
                        {
                            break;
                        }
                    case eNovelAcqState.DataMove:
                        {
                            break;
                        }
                    case eNovelAcqState.DataMoveFinish:
                        {
                            break;
                        }
                    case eNovelAcqState.HeartBeatStart:
                        {
                            break;
                        }
                    case eNovelAcqState.InitCTScanScope:
                        {
                            break;
                        }
                    case eNovelAcqState.NMAcq:
                        {
                            break;
                        }
                    case eNovelAcqState.AcqFinish:
                        {
                            // With CT enabled, OnCompleteAcqCommand may ask the user whether to go
                            // on to CT and set IsTurnToCT. Without CT, the flag is cleared so the
                            // CTStart case does nothing.
                            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
                            {
                                OnCompleteAcqCommand();
                                NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", nameof(AlneLor), "IsTurnToCT: {0}", DateTime.Now);
                            }
                            else
                            {
                                IsTurnToCT = false;
                            }
                            break;
                        }
                    case eNovelAcqState.CCD_SPECT_DataFinish:
                        {
                            break;
                        }
                    case eNovelAcqState.CTStart:
                        {
                            // The CT workflow starts only when CT follows the NM scan, CT is
                            // enabled and the user agreed at AcqFinish. It is dispatched to the
                            // widget's thread because it changes the UI.
                            if (IsNeedCTScan == true && !IsCTScanFirst)
                            {
                                if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable && IsTurnToCT == true)
                                {
                                    this._SPECTScanWidget.Dispatcher.Invoke(() =>
                                    {
                                        OnStartCTScanWorkflowCommand();
                                        NovelLog.WriteLog(Log4NetLevel.Info, "NovelMedicalStation", nameof(AlneLor), "OnStartCTScanWorkflowCommand: {0}", DateTime.Now);
                                    });
                                }
                            }
                            break;
                        }
                    case eNovelAcqState.PreAcq:
                        {
                            break;
                        }
                    case eNovelAcqState.InitAcqModules:
                        {
                            break;
                        }
                    case eNovelAcqState.End:
                        {
                            break;
                        }
                }
                base.AftAcqStateChanged(newState);
            }
            catch (Exception e)
            {
                NovelLog.WriteLog(Log4NetLevel.Error, "NovelMedicalStation", nameof(NovelSPECTTOMOAcqActivity), "On acquire state change failed, error: {0}", e.Message);
            }
        }
        /// <summary>
        /// Sends an acquisition start command over the bus and resets the counters for the new run.
        /// The generated command UID is kept in imdUID. If ActivityNotify is null, nothing is sent,
        /// but the counters are still reset.
        /// </summary>
        protected void TOMOStart()
        {
            BusMessage busM = new BusMessage();
            busM.sMessageID = "ACQServer_AcqCtrl_Command";
            busM.sSourceNodeName = "";
            busM.sFromNodeName = "";
            AcquisitionCtrl actrl = new AcquisitionCtrl();
            actrl.CtrlType = AcqCtrlType.AcqctlStart;
            imdUID = actrl.NCmdUID = GenerateNCmdUID();
            busM.pData = actrl.ToByteArray();
            busM.nDataLen = busM.pData.Length;
            if (ActivityNotify != null)
            {
                ActivityNotify.OnSendBusMessage(busM.sMessageID, busM, this);
            }
            _AcqStartTime = DateTime.Now;
            m_dTotalGammaCount_det1 = 0;
            m_dTotalGammaCount_det2 = 0;
            m_ulAcquisitionNumber = 0;
            m_ulAcqTotalTime = 0;
            m_MaxCountingRate = 0;
            // Date and time are formatted separately. The time format "HHmmss.FFF" drops trailing
            // zero fractions, so 14:05:09.120 becomes "140509.12".
            m_acquisitionDate = DateTime.Now.ToString("yyyyMMdd");
            m_acquisitionTime = DateTime.Now.ToString("HHmmss.FFF");
        }

        /// <summary>
        /// Energy bands and the prescan scope flag are cleared on every lock, so the next PreAcq
        /// places the CT scope again.
        /// </summary>
        protected override void OnLockAcqParamCommand()
        {
            ClearAllEnergyBands();
            IsInitCTScanScopeOnPrescanImage = false;
            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
            {
                // CT before NM with the CT location model: unless the NM scan is already due,
                // EnterCTMode is tried, and on success the base lock is skipped in favour of
                // waiting for bus messages. If that fails or NM is due, the widget leaves CT mode
                // and the normal NM lock runs.
                if (mainScanParamCtrl.AcqMain.AcqCTSet.CTLocationModel && IsCTScanFirst)
                {
                    if (!IsToNMScan && EnterCTMode())
                    {
                        OnNotifyRecieveBusMessage();
                    }
                    else
                    {
                        this._SPECTScanWidget.CTMode = false;
                        base.OnLockAcqParamCommand();
                    }
                }
                else
                {
                    // CT after NM, or no CT location model: the NM lock runs, the CT protocol
                    // learns how many energy panels exist, and each panel's head-first flag
                    // follows the patient orientation, where "0" means head first.
                    IsInitCTScanScopeOnPrescanImage = false;
                    this._SPECTScanWidget.CTMode = false;
                    base.OnLockAcqParamCommand();
                    // 当CT值发生变化时,刷新预扫显示                
                    if (mainScanParamCtrl.AcqMain.StopConditionTGModel.EnergySetDataSource != null)
                    {
                        cTScanCtrl.NovelCTProtocol.EnergySetCount = mainScanParamCtrl.AcqMain.StopConditionTGModel.EnergySetDataSource.Count;
                        for (int j = 0; j < mainScanParamCtrl.AcqMain.StopConditionTGModel.EnergySetDataSource.Count; j++)
                        {
                            if (this._SPECTScanWidget.GetSPECTScanImagePanelAt(j) != null)
                                this._SPECTScanWidget.GetSPECTScanImagePanelAt(j).IsHeadFirst = mainScanParamCtrl.AcqMain.AcqPositionModel.PatientOrientationType == "0";
                        }
                    }
                }
                // The CT protocol keeps a reference to the current NM scan parameter, so one is
                // created if none exists yet.
                if (_CurrentScanParam == null)
                {
                    _CurrentScanParam = new NmScanEntireProtoParam();
                }
                cTScanCtrl.NovelCTProtocol.CurrentNMScanParam = _CurrentScanParam;
            }
            else
            {
                // With CT disabled, the CT scan is marked as not needed before the plain NM lock
                // runs.
                IsNeedCTScan = false;
                base.OnLockAcqParamCommand();
            }
        }

        protected override void OnCTConfirmCommand()
        {
            // RunCTScan is called only when CT is enabled, a location model is set and the widget
            // is in CT mode. Its true result moves to the scanning state; anything else falls back
            // to the locked state.
            bool bTransFlag = false;
            base.OnCTConfirmCommand();
            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
            {
                if (CurrentRegistInfo != null)
                {
                    cTScanCtrl.NovelCTProtocol.CurrentRegistInfo = CurrentRegistInfo;
                }
                if (mainScanParamCtrl.AcqMain.AcqCTSet.NMLocationModel || mainScanParamCtrl.AcqMain.AcqCTSet.CTLocationModel)
                {
                    if (this._SPECTScanWidget.CTMode)
                    {
                        bTransFlag = cTScanCtrl.NovelCTProtocol.RunCTScan();
                    }
                }
                if (bTransFlag)
                {
                    OnCTScanningCommand();
                }
                else
                {
                    OnCTLockedCommand();
                }
            }

        }
        /// <summary>
        /// These overrides only forward to the base.
        /// </summary>
        protected override void OnCTScanningCommand()
        {
            base.OnCTScanningCommand();
        }
        protected override void OnCTTerminalCommand()
        {
            base.OnCTTerminalCommand();
        }
        protected override void OnCTEndScanCommand()
        {
            base.OnCTEndScanCommand();
        }
        protected override void OnCTScannedCommand()
        {
            base.OnCTScannedCommand();
        }
        protected override void OnCTCompletedScanCommand()
        {
            base.OnCTCompletedScanCommand();
        }

        protected override void OnCTStateChanged(eNovelCTAcqState oldState, eNovelCTAcqState newState)
        {
            base.OnCTStateChanged(oldState, newState);
        }


        protected override void OnStartAcqCommand()
        {
            base.OnStartAcqCommand();
        }

        protected override void OnCompleteAcqCommand()
        {
            base.OnCompleteAcqCommand();
            // The question "enter CT acquisition?" is asked only when CT is enabled without the CT
            // location model. Yes sets IsTurnToCT only if the NM location model is chosen. No
            // clears it, and Yes without NM location leaves it as it was.
            if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
            {
                if (!mainScanParamCtrl.AcqMain.AcqCTSet.CTLocationModel)
                {
                    var result = NovelMessageBoxHelper.ShowMessage("是否进入CT采集？", "提示", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);
                    if (result == MessageBoxResult.Yes)
                    {
                        if (mainScanParamCtrl.AcqMain.AcqCTSet.CTEnable)
                        {
                            if (mainScanParamCtrl.AcqMain.AcqCTSet.NMLocationModel)     // 只要定位表位选择了核医学，则判定为CT定位
                                IsTurnToCT = true;
                        }
                    }
                    else
                    {
                        IsTurnToCT = false;
                    }
                }
            }
        }
        public override void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            base.OnDataFlowTurnOn(inputer);

            // Registration data is taken only from the first inputer, and only when its source
            // type is RegisterInfo. A body of another type gives null. With no inputers, any
            // earlier CurrentRegistInfo is kept.
            if (Inputers.Count > 0)
            {
                if (Inputers[0].DataSource != null && Inputers[0].DataSource.DataType.DataSourceType == eDataSourceType.RegisterInfo)
                {
                    CurrentRegistInfo = Inputers[0].DataSource.DataBody as RegisterDTO;
                }
            }
            // Body part and operator name are written into the advanced settings only when they
            // are present and non-empty, so earlier values are not cleared.
            if (CurrentRegistInfo != null && CurrentRegistInfo.CheckInfo != null)
            {
                string OrganName = CurrentRegistInfo.CheckInfo.OrganName;
                if (!string.IsNullOrEmpty(OrganName))
                {
                    advanceSettingControl.SetBodyPart(OrganName);
                }
                string OperName = CurrentRegistInfo.CheckInfo.OperateDoctorName;
                if (!string.IsNullOrEmpty(OperName))
                {
                    advanceSettingControl.SetOperName(OperName);
                }
            }
        }
        /// <summary>
        /// 开始CT扫描流程
        /// </summary>
        private void OnStartCTScanWorkflowCommand()
        {
            // The result of EnterCTMode is not used; the widget's CTMode flag decides instead.
            // When CT follows NM, the first scout image of panel 0 is copied to the CT panel with
            // matching orientation, and the CT scan scope is placed on it.
            EnterCTMode();
            if (this._SPECTScanWidget.CTMode && !IsCTScanFirst)
            {
                var scoutImage = this._SPECTScanWidget.GetSPECTScanImagePanelAt(0).GetScoutImageController(0).GetDrawingObject() as NovelInstance;
                this._SPECTScanWidget.GetCTImagePanel().IsHeadFirst = mainScanParamCtrl.AcqMain.AcqPositionModel.PatientOrientationType == "0";
                this._SPECTScanWidget.GetCTImagePanel().UpdateScoutImage(scoutImage);
                cTScanCtrl.NovelCTProtocol.InitCTScanScope(this._SPECTScanWidget);
            }
        }
        /// <summary>
        /// Handler for the PreAcq "apply" button. It starts acquisition and removes any CT scan
        /// scopes from both scouts of panel 0. The null-conditional calls skip a missing panel or
        /// scout.
        /// </summary>
        private void OnTOMOStartAcqCommand()
        {
            TOMOStart();
            this._SPECTScanWidget.GetSPECTScanImagePanelAt(0)?.GetScoutImageController(0)?.RemoveAllCTScanScope();
            this._SPECTScanWidget.GetSPECTScanImagePanelAt(0)?.GetScoutImageController(1)?.RemoveAllCTScanScope();
        }
    }
}
