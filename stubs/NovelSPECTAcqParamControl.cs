// Stand-ins for the workstation's acquisition parameter controls (NovelSPECTAcqParamControl):
// plain classes holding the values that the operator sets on screen, not WPF controls, with the
// XML tools, the TOMO acquisition parameter helper, the CT control with its protocol, and the
// message box helper (WPF's real message box).
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using NovelDBDefine.DTO.Scan;
using NovelImageObjectNS;
using NovelProtocolInterface;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl.MainParamCtrls.Models;
using NovelSPECTAcqParamControl.MainParamCtrls.ViewModels;
using NovelSPECTAcqParamControl.NovelCTParamCtrls.Models;
using NovelSPECTAcqParamControl.NovelCTParamCtrls.ViewModels;
using NovelSPECTScanGeneralControl;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;

namespace NovelSPECTAcqParamControl
{
    /// <summary>
    /// Turns a TOMO scan parameter into the scanner's acquisition parameter.
    /// </summary>
    public class NovelSPECTAcqParamHelper
    {
        public static NovelSPECTAcqParamHelper Instance { get; } = new NovelSPECTAcqParamHelper();

        /// <summary>
        /// Fills acqParam (created when null) from the sections of param; false when a section is
        /// missing.
        /// </summary>
        public bool SetTomoAcqParam(NovelTomoScanParam param, ref NmScanEntireProtoParam acqParam)
        {
            if (param == null || param.locationScanParam == null || param.detectorImageParam == null || param.tomoStopCriteria == null || param.genenralScanParam == null)
            {
                return false;
            }
            if (acqParam == null)
            {
                acqParam = new NmScanEntireProtoParam();
            }
            acqParam.GeneralScanParam = new NmGeneralScanParam
            {
                NScanType = (int)param.genenralScanParam.eScanType,
                StrActivityName = param.genenralScanParam.strActivityName ?? "",
                StrSeriesName = param.genenralScanParam.strSeriesName ?? "",
                StrBodyPart = param.genenralScanParam.strBodyPart ?? "",
                StrOperatorName = param.genenralScanParam.strOperName ?? ""
            };
            acqParam.ScanLocationParam = new NmScanLocationParam { NPatientOrienType = Convert.ToInt64(param.locationScanParam.strPatientOrientationType) };
            acqParam.DetImageParam = new NmDetectorImaging { BUseFloodCorr = param.detectorImageParam.bUseFloodCorr };
            acqParam.StropCriteria = new NmScanStopCriteria
            {
                NNumberOfFOVWB = param.tomoStopCriteria.nNumberOfFOV_WB,
                NStopMode = param.tomoStopCriteria.nStopMode,
                NRotations = param.tomoStopCriteria.nRotations
            };
            return true;
        }
    }

    /// <summary>
    /// The CT parameter control, with its protocol.
    /// </summary>
    public class NovelCTParamControl
    {
        public NovelCTProtocol NovelCTProtocol { get; } = new NovelCTProtocol();
    }
}

namespace NovelSPECTAcqParamControl.MainParamCtrls.Models
{
    /// <summary>
    /// The CT switch and the positioning choice; a change calls the action that AcqMain set.
    /// </summary>
    public class AcqCTSetModel
    {
        private readonly Action ctEnableChanged;
        private readonly Action locationModelChanged;
        private bool cTEnable;
        private bool cTLocationModel;
        private bool nMLocationModel;

        internal AcqCTSetModel(Action ctEnableChanged, Action locationModelChanged)
        {
            this.ctEnableChanged = ctEnableChanged;
            this.locationModelChanged = locationModelChanged;
        }

        public bool CTEnable
        {
            get { return cTEnable; }
            set { Change(ref cTEnable, value, ctEnableChanged); }
        }

        public bool CTLocationModel
        {
            get { return cTLocationModel; }
            set { Change(ref cTLocationModel, value, locationModelChanged); }
        }

        public bool NMLocationModel
        {
            get { return nMLocationModel; }
            set { Change(ref nMLocationModel, value, locationModelChanged); }
        }

        private static void Change(ref bool field, bool value, Action changed)
        {
            if (field != value)
            {
                field = value;
                changed();
            }
        }
    }

    /// <summary>
    /// The stop condition: energy sets, stop mode, rotations and the number of fields of view.
    /// </summary>
    public class AcqStopConditionTGModel
    {
        public enum TOMOStopMode
        {
            TimePerFrame,
            CountsPerFrame
        }

        public List<string> EnergySetDataSource { get; set; } = new List<string> { "Tc-99m" };

        public TOMOStopMode StopMode { get; set; }

        public int Rotations { get; set; } = 1;

        public int NumberOfFOV { get; set; } = 1;
    }

    /// <summary>
    /// Detector positions and the patient orientation ("0" head first).
    /// </summary>
    public class AcqPositionModel
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }

        public double A1 { get; set; }

        public double A2 { get; set; }

        public string PatientOrientationType { get; set; } = "0";
    }
}

namespace NovelSPECTAcqParamControl.MainParamCtrls.ViewModels
{
    /// <summary>
    /// The main parameters: CT set, stop condition and position.
    /// </summary>
    public class AcqMain
    {
        private Action ctControlChanged;
        private Action protocolChanged;

        public AcqMain()
        {
            AcqCTSet = new AcqCTSetModel(() => ctControlChanged?.Invoke(), () => protocolChanged?.Invoke());
        }

        public AcqCTSetModel AcqCTSet { get; }

        public AcqStopConditionTGModel StopConditionTGModel { get; } = new AcqStopConditionTGModel();

        public AcqPositionModel AcqPositionModel { get; } = new AcqPositionModel();

        /// <summary>
        /// Sets the action called when CT is switched on or off.
        /// </summary>
        public void OnCTControlChanged(Action action)
        {
            ctControlChanged = action;
        }

        /// <summary>
        /// Sets the action called when the positioning choice changes.
        /// </summary>
        public void OnProtocolChangedAction(Action action)
        {
            protocolChanged = action;
        }

        public void GetParams(ref NovelScanLocationParam locationParam, ref NovelDetectorImaging detectorParam, ref NovelTomoScanStopCriteria stopCriteria)
        {
            if (locationParam == null)
                locationParam = new NovelScanLocationParam();
            if (detectorParam == null)
                detectorParam = new NovelDetectorImaging();
            if (stopCriteria == null)
                stopCriteria = new NovelTomoScanStopCriteria();
            locationParam.strPatientOrientationType = AcqPositionModel.PatientOrientationType;
            locationParam.bCTEnable = AcqCTSet.CTEnable;
            locationParam.bCTLocationModel = AcqCTSet.CTLocationModel;
            locationParam.bNMLocationModel = AcqCTSet.NMLocationModel;
            detectorParam.dX1 = AcqPositionModel.X1;
            detectorParam.dY1 = AcqPositionModel.Y1;
            detectorParam.dX2 = AcqPositionModel.X2;
            detectorParam.dY2 = AcqPositionModel.Y2;
            detectorParam.dA1 = AcqPositionModel.A1;
            detectorParam.dA2 = AcqPositionModel.A2;
            stopCriteria.nNumberOfFOV_WB = StopConditionTGModel.NumberOfFOV;
            stopCriteria.nStopMode = (int)StopConditionTGModel.StopMode;
            stopCriteria.nRotations = StopConditionTGModel.Rotations;
        }

        /// <summary>
        /// Puts the values back; a missing section leaves its values as they are. CT is switched
        /// before the positioning choice, so a loaded choice reaches the CT protocol.
        /// </summary>
        public void SetParams(NovelScanLocationParam locationParam, NovelDetectorImaging detectorParam, NovelTomoScanStopCriteria stopCriteria)
        {
            if (locationParam != null)
            {
                AcqPositionModel.PatientOrientationType = locationParam.strPatientOrientationType;
                AcqCTSet.CTEnable = locationParam.bCTEnable;
                AcqCTSet.CTLocationModel = locationParam.bCTLocationModel;
                AcqCTSet.NMLocationModel = locationParam.bNMLocationModel;
            }
            if (detectorParam != null)
            {
                AcqPositionModel.X1 = detectorParam.dX1;
                AcqPositionModel.Y1 = detectorParam.dY1;
                AcqPositionModel.X2 = detectorParam.dX2;
                AcqPositionModel.Y2 = detectorParam.dY2;
                AcqPositionModel.A1 = detectorParam.dA1;
                AcqPositionModel.A2 = detectorParam.dA2;
            }
            if (stopCriteria != null)
            {
                StopConditionTGModel.NumberOfFOV = stopCriteria.nNumberOfFOV_WB;
                StopConditionTGModel.StopMode = (AcqStopConditionTGModel.TOMOStopMode)stopCriteria.nStopMode;
                StopConditionTGModel.Rotations = stopCriteria.nRotations;
            }
        }
    }
}

namespace NovelSPECTAcqParamControl.MainParamCtrls
{
    /// <summary>
    /// The main parameter control: its view model and the position pictures.
    /// </summary>
    public class AcqMainCtrl
    {
        public AcqMainCtrl(NovelScanType scanType)
        {
        }

        public AcqMain AcqMain { get; } = new AcqMain();

        public PositionControl PositionControl { get; } = new PositionControl();
    }

    /// <summary>
    /// Shows the detectors' and the table's positions; keeps the last shown.
    /// </summary>
    public class PositionControl
    {
        public AcqPositionModel DetImageValue { get; private set; }

        public AcqPositionModel TableImageValue { get; private set; }

        public void PushDetImageValue(AcqPositionModel value)
        {
            DetImageValue = value;
        }

        public void PushTableImageValue(AcqPositionModel value)
        {
            TableImageValue = value;
        }
    }
}

namespace NovelSPECTAcqParamControl.MainParamCtrls.Utils
{
    /// <summary>
    /// Reads and writes parameters as XML files.
    /// </summary>
    public static class NovelTools
    {
        public static object ReadXml(string strPath, Type type)
        {
            using (FileStream stream = File.OpenRead(strPath))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        public static void CreateXml(string strPath, object obj)
        {
            using (FileStream stream = File.Create(strPath))
            {
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
            }
        }
    }
}

namespace NovelSPECTAcqParamControl.Other
{
    /// <summary>
    /// Other settings: body contour, uniformity correction and detector reset after the scan.
    /// </summary>
    public class OtherControl
    {
        public OtherControl(NovelScanType scanType)
        {
        }

        public bool BodyContour { get; set; }

        public bool UniformityCorrection { get; set; }

        public bool DetAutoReset { get; set; }

        public void GetParams(ref NovelScanLocationParam locationParam, ref NovelDetectorImaging detectorParam)
        {
            if (locationParam == null)
                locationParam = new NovelScanLocationParam();
            if (detectorParam == null)
                detectorParam = new NovelDetectorImaging();
            locationParam.bBodyContour = BodyContour;
            detectorParam.bUseFloodCorr = UniformityCorrection;
        }

        public void GetTomoScanParams(ref NovelTomoScanStopCriteria stopCriteria)
        {
            if (stopCriteria == null)
                stopCriteria = new NovelTomoScanStopCriteria();
            stopCriteria.bDetAutoReset = DetAutoReset;
        }

        public void SetParams(NovelScanLocationParam locationParam, NovelDetectorImaging detectorParam)
        {
            if (locationParam != null)
                BodyContour = locationParam.bBodyContour;
            if (detectorParam != null)
                UniformityCorrection = detectorParam.bUseFloodCorr;
        }

        public void SetTomoScanParams(NovelTomoScanStopCriteria stopCriteria)
        {
            if (stopCriteria != null)
                DetAutoReset = stopCriteria.bDetAutoReset;
        }
    }

    /// <summary>
    /// Advanced settings: the body part and the operator.
    /// </summary>
    public class ScanAdvanceSettingControl
    {
        public ScanAdvanceSettingControl(NovelScanType scanType)
        {
        }

        public string BodyPart { get; set; }

        public string OperName { get; set; }

        public void SetBodyPart(string strBodyPart)
        {
            BodyPart = strBodyPart;
        }

        public void SetOperName(string strOperName)
        {
            OperName = strOperName;
        }

        public void GetParams(ref NovelGeneralScanParam generalParam)
        {
            if (generalParam == null)
                generalParam = new NovelGeneralScanParam();
            generalParam.strBodyPart = BodyPart;
            generalParam.strOperName = OperName;
        }

        public void SetParams(NovelGeneralScanParam generalParam)
        {
            if (generalParam != null)
            {
                BodyPart = generalParam.strBodyPart;
                OperName = generalParam.strOperName;
            }
        }
    }
}

namespace NovelSPECTAcqParamControl.NovelCTParamCtrls.Models
{
    /// <summary>
    /// The CT scan's parameter: the protocol to scan and the table height.
    /// </summary>
    public class NovelCTScanParam
    {
        public NovelProtocols Protocol;
        public double TableHeight;
    }
}

namespace NovelSPECTAcqParamControl.NovelCTParamCtrls.ViewModels
{
    /// <summary>
    /// The CT protocol: the selected protocol, its scope positions in bed coordinates, and what
    /// the NM side hands it (energy sets, NM parameter, registration, table height, location
    /// choice).
    /// </summary>
    public class NovelCTProtocol
    {
        private readonly Dictionary<NovelProtocols, (double X, double Y)> scanScopePositions = new Dictionary<NovelProtocols, (double X, double Y)>();
        private Action<NovelInstance> showCTImage;
        private Func<bool> verifyTaskState;
        private Action<string> taskProcessInfo;

        public NovelProtocols SelectProtocolItem { get; set; }

        public bool CTLocationModel { get; set; }

        public double CurrentTableHeight { get; set; }

        public int EnergySetCount { get; set; }

        public NmScanEntireProtoParam CurrentNMScanParam { get; set; }

        public RegisterDTO CurrentRegistInfo { get; set; }

        /// <summary>
        /// The protocol whose CT scan was started, or null.
        /// </summary>
        public NovelProtocols ScanningProtocol { get; private set; }

        /// <summary>
        /// Sets the action that shows a CT image.
        /// </summary>
        public void ShowCTImage(Action<NovelInstance> action)
        {
            showCTImage = action;
        }

        /// <summary>
        /// Sets the check asked before a CT scan starts.
        /// </summary>
        public void VerifyTaskState(Func<bool> verify)
        {
            verifyTaskState = verify;
        }

        /// <summary>
        /// Sets the action told of the CT task's progress.
        /// </summary>
        public void GetTaskProcessInfo(Action<string> action)
        {
            taskProcessInfo = action;
        }

        public void UpdateCTScanScopePosition(NovelProtocols protocol, double x, double y)
        {
            scanScopePositions[protocol] = (x, y);
        }

        /// <summary>
        /// The scope position of a protocol; false when it has none yet.
        /// </summary>
        public bool TryGetCTScanScopePosition(NovelProtocols protocol, out double x, out double y)
        {
            (double X, double Y) position;
            bool found = scanScopePositions.TryGetValue(protocol, out position);
            x = position.X;
            y = position.Y;
            return found;
        }

        /// <summary>
        /// Places the selected protocol's scope on the CT scout in CT mode, else on both scouts of
        /// each energy set's panel; a new scope starts at the current table height. False when no
        /// protocol is selected.
        /// </summary>
        public bool InitCTScanScope(NovelSPECTScanWidget widget)
        {
            if (SelectProtocolItem == null)
            {
                return false;
            }
            double x, y;
            if (!TryGetCTScanScopePosition(SelectProtocolItem, out x, out y))
            {
                y = CurrentTableHeight;
                UpdateCTScanScopePosition(SelectProtocolItem, x, y);
            }
            if (widget.CTMode)
            {
                widget.GetCTImagePanel().GetScoutImageController().SetCTScanScopeInBedScaleByTag(SelectProtocolItem, x, y);
            }
            else
            {
                for (int j = 0; j < EnergySetCount; j++)
                {
                    widget.GetSPECTScanImagePanelAt(j)?.GetScoutImageController(0).SetCTScanScopeInBedScaleByTag(SelectProtocolItem, x, y);
                    widget.GetSPECTScanImagePanelAt(j)?.GetScoutImageController(1).SetCTScanScopeInBedScaleByTag(SelectProtocolItem, x, y);
                }
            }
            return true;
        }

        /// <summary>
        /// Starts the CT scan of the selected protocol when there is one and the activity agrees.
        /// </summary>
        public bool RunCTScan()
        {
            if (SelectProtocolItem == null || (verifyTaskState != null && !verifyTaskState()))
            {
                return false;
            }
            ScanningProtocol = SelectProtocolItem;
            taskProcessInfo?.Invoke("CT scan started");
            return true;
        }

        public void GetParams(ref NovelCTScanParam param)
        {
            if (param == null)
                param = new NovelCTScanParam();
            param.Protocol = SelectProtocolItem;
            param.TableHeight = CurrentTableHeight;
        }
    }
}

namespace NovelSPECTAcqParamControl.NovelCTParamCtrls.Utils
{
    /// <summary>
    /// Shows WPF's message box.
    /// </summary>
    public static class NovelMessageBoxHelper
    {
        public static MessageBoxResult ShowMessage(string strText, string strCaption, MessageBoxButton button, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(strText, strCaption, button, image, defaultResult);
        }
    }
}
