// Stand-ins for the workstation's scan widget and image views (NovelSPECTScanGeneralControl,
// NovelSPECTScanImageControl, the image controllers, NovelImageInterface, NovelImageObjectNS,
// NovelProtocolInterface). They keep the state that the activity sets and the host shows; nothing
// is drawn.
using System.Collections.Generic;
using System.Windows.Threading;
using NovelImageControllerNS;
using NovelImageInterface;
using NovelImageObjectNS;
using NovelSPECTScanImageControl;
using NovelSPECTScanImageControllerNS;

namespace NovelImageInterface
{
    public enum eImageChangedEventType
    {
        ActiveDrawingObjectChangedEventType,
        DrawingObjectChangedEventType
    }

    public interface INovelGeneralImageController
    {
        object GetDrawingObject();
    }

    public interface INovelGeneralImageViewController
    {
    }
}

namespace NovelImageObjectNS
{
    /// <summary>
    /// One image.
    /// </summary>
    public class NovelInstance
    {
    }
}

namespace NovelProtocolInterface
{
    /// <summary>
    /// One CT scan protocol.
    /// </summary>
    public class NovelProtocols
    {
    }
}

namespace NovelImageControllerNS
{
    /// <summary>
    /// Controls one image view; the drawing object is the image it shows.
    /// </summary>
    public class NovelImageController : INovelGeneralImageController
    {
        private object drawingObject;

        public object GetDrawingObject()
        {
            return drawingObject;
        }

        internal void SetDrawingObject(object value)
        {
            drawingObject = value;
        }
    }
}

namespace NovelSPECTScanImageControllerNS
{
    /// <summary>
    /// A scout image's controller: the SPECT scan scope and the CT scan scopes, each CT scope
    /// keyed by its protocol, in bed coordinates.
    /// </summary>
    public class NovelSPECTScanImageController : NovelImageController
    {
        private class CTScanScope
        {
            public object Tag;
            public double X;
            public double Y;
        }

        private readonly List<CTScanScope> ctScanScopes = new List<CTScanScope>();
        private double spectScanScopeX;

        public int CTScanScopeCount
        {
            get { return ctScanScopes.Count; }
        }

        /// <summary>
        /// The SPECT scope moves along the bed only, so y is always 0.
        /// </summary>
        public void GetSPECTScanScopeInBedScale(ref double x, ref double y)
        {
            x = spectScanScopeX;
            y = 0;
        }

        public void SetSPECTScanScopeInBedScale(double x)
        {
            spectScanScopeX = x;
        }

        public object GetCTScanScopeTag(int index)
        {
            return ctScanScopes[index].Tag;
        }

        /// <summary>
        /// Leaves x and y as they are when no scope has that tag.
        /// </summary>
        public void GetCTScanScopeInBedScaleByTag(object tag, ref double x, ref double y)
        {
            CTScanScope scope = ctScanScopes.Find(s => s.Tag == tag);
            if (scope != null)
            {
                x = scope.X;
                y = scope.Y;
            }
        }

        /// <summary>
        /// Moves the scope with that tag, placing it first when there is none.
        /// </summary>
        public void SetCTScanScopeInBedScaleByTag(object tag, double x, double y)
        {
            CTScanScope scope = ctScanScopes.Find(s => s.Tag == tag);
            if (scope == null)
            {
                scope = new CTScanScope { Tag = tag };
                ctScanScopes.Add(scope);
            }
            scope.X = x;
            scope.Y = y;
        }

        public void RemoveAllCTScanScope()
        {
            ctScanScopes.Clear();
        }
    }
}

namespace NovelSPECTScanImageControl
{
    /// <summary>
    /// An image panel with two scout images, one a detector; the CT panel uses the first.
    /// </summary>
    public class NovelSPECTScanImagePanel
    {
        private readonly NovelSPECTScanImageController[] scoutImageControllers = { new NovelSPECTScanImageController(), new NovelSPECTScanImageController() };

        public bool IsHeadFirst { get; set; }

        public NovelSPECTScanImageController GetScoutImageController(int index)
        {
            return index >= 0 && index < scoutImageControllers.Length ? scoutImageControllers[index] : null;
        }

        public NovelSPECTScanImageController GetScoutImageController()
        {
            return scoutImageControllers[0];
        }

        public void UpdateScoutImage(NovelInstance image)
        {
            foreach (NovelSPECTScanImageController controller in scoutImageControllers)
            {
                controller.SetDrawingObject(image);
            }
        }
    }
}

namespace NovelSPECTScanGeneralControl
{
    public enum eSPECTScanCommandButtonPosType
    {
        Left2,
        Right0,
        Right1
    }

    public enum eSPECTScanWidgetCommandState
    {
        Normal,
        Disbale
    }

    /// <summary>
    /// What the scan widget calls back when its buttons or custom panels are used.
    /// </summary>
    public interface INovelSPECTScanWidgetCommandOwner
    {
        void OnSPECTScanCommand(string strCommand, object data);

        int OnCustomPanelCommand(string strCommandID, object value);
    }

    /// <summary>
    /// One button of the scan widget.
    /// </summary>
    public class NovelSPECTScanCommandInfo
    {
        public enum eCommandType
        {
            ButtonCommand,
            CheckBoxCommand
        }

        public string CommandID { get; set; }

        public eSPECTScanCommandButtonPosType ButtonPos { get; set; }

        public string DisplayText { get; set; }

        public eCommandType CommandType { get; set; }
    }

    /// <summary>
    /// The scan widget: one SPECT image panel an energy set (one to start with), the CT image
    /// panel, the buttons shown, and whether it shows the CT mode.
    /// </summary>
    public class NovelSPECTScanWidget : DispatcherObject
    {
        private readonly NovelSPECTScanImagePanel ctImagePanel = new NovelSPECTScanImagePanel();

        public bool CTMode { get; set; }

        public List<NovelSPECTScanImagePanel> SPECTScanImagePanels { get; } = new List<NovelSPECTScanImagePanel> { new NovelSPECTScanImagePanel() };

        public List<NovelSPECTScanCommandInfo> Commands { get; } = new List<NovelSPECTScanCommandInfo>();

        public NovelSPECTScanImagePanel GetSPECTScanImagePanelAt(int index)
        {
            return index >= 0 && index < SPECTScanImagePanels.Count ? SPECTScanImagePanels[index] : null;
        }

        public NovelSPECTScanImagePanel GetCTImagePanel()
        {
            return ctImagePanel;
        }

        public void RemoveAllCommand()
        {
            Commands.Clear();
        }
    }
}
