// Stand-in for the workstation's acquisition activity framework (NovelComplexAcqActivity): the
// base of an NM acquisition activity with an optional CT scan. It keeps the activity's parameter
// controls, title and command states where the host reads them, routes the widget's commands,
// tracks the acquisition and CT states, and hands bus messages to the host. The host's screens
// and the scanner are not rebuilt.
using System;
using System.Collections.Generic;
using System.Threading;
using Google.Protobuf;
using NovelBusInterface;
using NovelDBDefine.DTO.Scan;
using NovelGeneralActivity;
using NovelImageInterface;
using NovelImageObjectNS;
using NovelLogManagement;
using NovelSPECTAcqDefine;
using NovelSPECTAcqParamControl;
using NovelSPECTAcqParamControl.NovelCTParamCtrls.Models;
using NovelSPECTScanGeneralControl;
using RENVORA.Mcsf.SPECTCore.Acquisition.Param;

namespace NovelComplexAcqActivity
{
    public enum eNovelAcqState
    {
        Start,
        BedMove,
        CrownMove,
        BedCrownMoveFinish,
        BuildImageFinish,
        DataMove,
        DataMoveFinish,
        HeartBeatStart,
        InitCTScanScope,
        NMAcq,
        AcqFinish,
        CCD_SPECT_DataFinish,
        CTStart,
        PreAcq,
        InitAcqModules,
        End
    }

    public enum eNovelCTAcqState
    {
        None,
        Locked,
        Scanning,
        Terminal,
        EndScan,
        Scanned,
        CompletedScan
    }

    /// <summary>
    /// Where the host's exception handling finds the activity it reports for.
    /// </summary>
    public class NovelSPECTScanExceptionManager
    {
        public INovelActivity GeneralActivity { get; set; }

        public Type CurrentActiveType { get; set; }
    }

    /// <summary>
    /// Base of an NM acquisition activity whose scan parameter is T.
    /// </summary>
    public abstract class NovelComplexAcqActivityNM<T> : INovelActivity
    {
        /// <summary>
        /// Widget commands of the base, routed through _ScanCommandActions.
        /// </summary>
        public const string LockAcqParamCommand = "LockAcqParamCommand";
        public const string StartAcqCommand = "StartAcqCommand";
        public const string CTConfirmCommand = "CTConfirmCommand";
        public const string CTTerminalCommand = "CTTerminalCommand";
        public const string CTEndScanCommand = "CTEndScanCommand";
        public const string CTScannedCommand = "CTScannedCommand";
        public const string CTCompletedScanCommand = "CTCompletedScanCommand";

        /// <summary>
        /// Sent with the acquisition parameter when it is locked.
        /// </summary>
        public const string LockScanParamMessageID = "ACQServer_LockScanParam_Command";

        private static long lastCmdUID = DateTime.Now.Ticks;
        private string activityUID;
        private string activityDisplayName;

        protected Dictionary<string, Action> _ScanCommandActions = new Dictionary<string, Action>();
        protected Dictionary<eNovelAcqState, NovelSPECTScanCommandInfo[]> _dicAcqStateCommands = new Dictionary<eNovelAcqState, NovelSPECTScanCommandInfo[]>();
        protected List<object> _ActivityPanel;
        protected NovelSPECTScanWidget _SPECTScanWidget = new NovelSPECTScanWidget();
        protected NmScanEntireProtoParam _CurrentScanParam;
        protected NovelCTScanParam CTParam;

        /// <summary>
        /// The last command id sent, with which the host matches the replies, and the acquisition
        /// counters, shown by the host while the scan runs.
        /// </summary>
        public ulong imdUID;
        public DateTime _AcqStartTime;
        public double m_dTotalGammaCount_det1;
        public double m_dTotalGammaCount_det2;
        public ulong m_ulAcquisitionNumber;
        public ulong m_ulAcqTotalTime;
        public double m_MaxCountingRate;
        public string m_acquisitionDate;
        public string m_acquisitionTime;

        protected NovelComplexAcqActivityNM()
        {
            _ScanCommandActions.Add(LockAcqParamCommand, OnLockAcqParamCommand);
            _ScanCommandActions.Add(StartAcqCommand, OnStartAcqCommand);
            _ScanCommandActions.Add(CTConfirmCommand, OnCTConfirmCommand);
            _ScanCommandActions.Add(CTTerminalCommand, OnCTTerminalCommand);
            _ScanCommandActions.Add(CTEndScanCommand, OnCTEndScanCommand);
            _ScanCommandActions.Add(CTScannedCommand, OnCTScannedCommand);
            _ScanCommandActions.Add(CTCompletedScanCommand, OnCTCompletedScanCommand);
        }

        public abstract NovelScanType ScanActivityType { get; }

        public abstract string ActivityName { get; }

        /// <summary>
        /// Set by the host; the activity's name until then.
        /// </summary>
        public string ActivityUID
        {
            get { return activityUID ?? ActivityName; }
            set { activityUID = value; }
        }

        /// <summary>
        /// Set by the host; the activity's name until then.
        /// </summary>
        public string ActivityDisplayName
        {
            get { return activityDisplayName ?? ActivityName; }
            set { activityDisplayName = value; }
        }

        public INovelActivityNotify ActivityNotify { get; set; }

        public T SPECTScanParam { get; set; }

        public NovelSPECTScanExceptionManager SPECTScanExceptionMgr { get; } = new NovelSPECTScanExceptionManager();

        /// <summary>
        /// The host's scan widget.
        /// </summary>
        public NovelSPECTScanWidget SPECTScanWidget
        {
            get { return _SPECTScanWidget; }
            set { _SPECTScanWidget = value; }
        }

        /// <summary>
        /// The parameter controls that the host shows, in order.
        /// </summary>
        public IList<object> ActivityPanel
        {
            get { return _ActivityPanel; }
        }

        public NovelCTParamControl cTScanCtrl { get; } = new NovelCTParamControl();

        public string Title { get; private set; }

        public Dictionary<string, eSPECTScanWidgetCommandState> CommandStates { get; } = new Dictionary<string, eSPECTScanWidgetCommandState>();

        public eNovelAcqState CurrentAcqState { get; private set; }

        public eNovelCTAcqState CurrentCTAcqState { get; private set; }

        /// <summary>
        /// The host's CT flags: a CT scan is wanted, it comes first, the NM scan is due, and the
        /// operator agreed to go on to CT.
        /// </summary>
        public bool IsNeedCTScan { get; set; }

        public bool IsCTScanFirst { get; set; }

        public bool IsToNMScan { get; set; }

        public bool IsTurnToCT { get; set; }

        public double CurrentTableHeight { get; set; }

        public RegisterDTO CurrentRegistInfo { get; set; }

        public List<INovelActivityDataInputer> Inputers { get; } = new List<INovelActivityDataInputer>();

        public virtual int Init()
        {
            return 0;
        }

        public virtual bool ReadActivityParam(string strParamFolderPath)
        {
            return true;
        }

        public virtual bool SaveActivityParam(string strParamFolderPath)
        {
            return true;
        }

        /// <summary>
        /// Runs the action registered for the command; an unknown command does nothing.
        /// </summary>
        public virtual void OnSPECTScanCommand(string strCommand, object data)
        {
            Action action;
            if (strCommand != null && _ScanCommandActions.TryGetValue(strCommand, out action))
            {
                action();
            }
        }

        public abstract int OnCustomPanelCommand(string strCommandID, object value);

        public virtual void OnImageViewChanged(INovelGeneralImageViewController imageViewController, INovelGeneralImageController imageController, eImageChangedEventType imageChangedEventType, object eventData)
        {
        }

        /// <summary>
        /// A message from the bus; real-time images go on to OnAcqManagerRealTimeImageEvent.
        /// </summary>
        public virtual void OnReceiveBusMessage(string messageID, BusMessage message)
        {
            if (messageID == "ACQManager_RealTimeImage_Event")
            {
                OnAcqManagerRealTimeImageEvent(message);
            }
        }

        public virtual void OnStateChanged(INovelActivity activity, eActivityStateType oldState, eActivityStateType newState, object outputData)
        {
        }

        public virtual void OnDataFlowTurnOn(INovelActivityDataInputer inputer)
        {
            if (inputer != null && !Inputers.Contains(inputer))
            {
                Inputers.Add(inputer);
            }
        }

        /// <summary>
        /// The host reports a new acquisition state.
        /// </summary>
        public void ChangeAcqState(eNovelAcqState newState)
        {
            OnAcqStateChanged(CurrentAcqState, newState);
        }

        /// <summary>
        /// Shows the buttons registered for the new state on the widget.
        /// </summary>
        protected virtual void OnAcqStateChanged(eNovelAcqState oldState, eNovelAcqState newState)
        {
            NovelSPECTScanCommandInfo[] commands;
            _SPECTScanWidget.RemoveAllCommand();
            if (_dicAcqStateCommands.TryGetValue(newState, out commands))
            {
                _SPECTScanWidget.Commands.AddRange(commands);
            }
        }

        protected void AftAcqStateChanged(eNovelAcqState newState)
        {
            CurrentAcqState = newState;
        }

        protected virtual void OnAcqManagerRealTimeImageEvent(BusMessage message)
        {
        }

        protected abstract bool GenerateAcqParam(ref NmScanEntireProtoParam acqParam);

        /// <summary>
        /// Locks the acquisition parameter and sends it to the host.
        /// </summary>
        protected virtual void OnLockAcqParamCommand()
        {
            if (GenerateAcqParam(ref _CurrentScanParam))
            {
                BusMessage message = new BusMessage();
                message.sMessageID = LockScanParamMessageID;
                message.pData = _CurrentScanParam.ToByteArray();
                message.nDataLen = message.pData.Length;
                ActivityNotify?.OnSendBusMessage(message.sMessageID, message, this);
            }
        }

        protected virtual void OnStartAcqCommand()
        {
        }

        protected virtual void OnCompleteAcqCommand()
        {
        }

        protected virtual void OnCTConfirmCommand()
        {
        }

        protected virtual void OnCTLockedCommand()
        {
            ChangeCTState(eNovelCTAcqState.Locked);
        }

        protected virtual void OnCTScanningCommand()
        {
            ChangeCTState(eNovelCTAcqState.Scanning);
        }

        protected virtual void OnCTTerminalCommand()
        {
            ChangeCTState(eNovelCTAcqState.Terminal);
        }

        protected virtual void OnCTEndScanCommand()
        {
            ChangeCTState(eNovelCTAcqState.EndScan);
        }

        protected virtual void OnCTScannedCommand()
        {
            ChangeCTState(eNovelCTAcqState.Scanned);
        }

        protected virtual void OnCTCompletedScanCommand()
        {
            ChangeCTState(eNovelCTAcqState.CompletedScan);
        }

        protected virtual void OnCTStateChanged(eNovelCTAcqState oldState, eNovelCTAcqState newState)
        {
            CurrentCTAcqState = newState;
        }

        private void ChangeCTState(eNovelCTAcqState newState)
        {
            OnCTStateChanged(CurrentCTAcqState, newState);
        }

        /// <summary>
        /// Switches the widget to CT mode.
        /// </summary>
        protected bool EnterCTMode()
        {
            _SPECTScanWidget.CTMode = true;
            return true;
        }

        /// <summary>
        /// The host clears the energy bands drawn on its image panels; this widget draws none.
        /// </summary>
        protected void ClearAllEnergyBands()
        {
        }

        /// <summary>
        /// Tells the host that the activity waits for the CT scan's messages.
        /// </summary>
        protected void OnNotifyRecieveBusMessage()
        {
            NovelLog.WriteLog(Log4NetLevel.Info, "NovelComplexAcqActivity", ActivityName, "Waiting for CT messages");
        }

        protected void AddScanParamControl(object control)
        {
            if (_ActivityPanel == null)
            {
                _ActivityPanel = new List<object>();
            }
            _ActivityPanel.Add(control);
        }

        protected void OnAddCTScanParamControl()
        {
            if (_ActivityPanel == null || !_ActivityPanel.Contains(cTScanCtrl))
            {
                AddScanParamControl(cTScanCtrl);
            }
        }

        protected void OnRemoveCTScanParamControl()
        {
            _ActivityPanel?.Remove(cTScanCtrl);
        }

        /// <summary>
        /// Hands the positioning choice (CT location or not) to the CT protocol.
        /// </summary>
        protected void AddCTProtocolSource(bool bCTLocationModel)
        {
            cTScanCtrl.NovelCTProtocol.CTLocationModel = bCTLocationModel;
        }

        protected void SetTitle(string strTitle)
        {
            Title = strTitle;
        }

        protected void UpdateCommandState(string strCommandID, eSPECTScanWidgetCommandState state)
        {
            CommandStates[strCommandID] = state;
        }

        /// <summary>
        /// A new command id, never the same twice in a run.
        /// </summary>
        protected ulong GenerateNCmdUID()
        {
            return (ulong)Interlocked.Increment(ref lastCmdUID);
        }

        /// <summary>
        /// Handed to the CT protocol: shows a CT image on the CT panel.
        /// </summary>
        protected void ShowImage(NovelInstance image)
        {
            _SPECTScanWidget.GetCTImagePanel().UpdateScoutImage(image);
        }

        /// <summary>
        /// Handed to the CT protocol: a CT task may run only in CT mode.
        /// </summary>
        protected bool VerifyState()
        {
            return _SPECTScanWidget.CTMode;
        }

        /// <summary>
        /// Handed to the CT protocol: logs the CT task's progress.
        /// </summary>
        protected void GetTaskInfo(string strInfo)
        {
            NovelLog.WriteLog(Log4NetLevel.Info, "NovelComplexAcqActivity", ActivityName, "CT task: {0}", strInfo);
        }
    }
}
