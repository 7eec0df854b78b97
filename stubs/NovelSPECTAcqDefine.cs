// Stand-in for the workstation's SPECT acquisition definitions (NovelSPECTAcqDefine): the scan
// types and the TOMO scan parameter that an activity saves as XML. Each section holds the values
// of the parameter controls that travel through it.
namespace NovelSPECTAcqDefine
{
    public enum NovelScanType
    {
        TOMO,
        WB_SPECT_STEP_SHOOT,
        SPECT_SB
    }

    /// <summary>
    /// Patient orientation, positioning choices (CT on, CT or NM location) and body contour.
    /// </summary>
    public class NovelScanLocationParam
    {
        public string strPatientOrientationType;
        public bool bCTEnable;
        public bool bCTLocationModel;
        public bool bNMLocationModel;
        public bool bBodyContour;
    }

    /// <summary>
    /// Detector positions (Y, Z and angle of each detector) and uniformity correction.
    /// </summary>
    public class NovelDetectorImaging
    {
        public double dX1;
        public double dY1;
        public double dX2;
        public double dY2;
        public double dA1;
        public double dA2;
        public bool bUseFloodCorr;
    }

    /// <summary>
    /// When the acquisition stops, and whether the detectors reset after it.
    /// </summary>
    public class NovelTomoScanStopCriteria
    {
        public int nNumberOfFOV_WB;
        public int nStopMode;
        public int nRotations;
        public bool bDetAutoReset;
    }

    public class NovelGeneralScanParam
    {
        public NovelScanType eScanType;
        public string strActivityName;
        public string strSeriesName;
        public string strBodyPart;
        public string strOperName;
    }

    public class NovelTomoScanParam
    {
        public NovelScanLocationParam locationScanParam;
        public NovelDetectorImaging detectorImageParam;
        public NovelTomoScanStopCriteria tomoStopCriteria;
        public NovelGeneralScanParam genenralScanParam;
    }
}
