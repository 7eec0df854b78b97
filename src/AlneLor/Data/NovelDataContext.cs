/*
 * Holds one shared, in-memory set of scan-setup values: patient details, drug administration,
 * detector, isotope, collimator, matrix and whole-body scan settings. It reports each assignment
 * through INotifyPropertyChanged. Callers reach it only through Instance(), which creates the
 * object on the first call and returns that same object afterwards, so every caller reads and
 * writes one shared state. The private constructor gives most values a fixed default and builds
 * most of the option lists. Each option pairs a display Name with an ID, and the matching
 * selection property stores the ID. Every setter stores its value and then raises PropertyChanged
 * with its own property name; only GenderShow also derives another value (Gender) as it is set.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace AlneLor.Data
{

    /// <summary>
    /// Implements INotifyPropertyChanged, so subscribers learn the name of each property as it is
    /// assigned. Adding or removing items inside one of the option lists goes through no setter, so
    /// it raises nothing.
    /// </summary>
    public  class NovelDataContext : INotifyPropertyChanged
    {
        #region static function

        // 获取单例
        public static NovelDataContext Instance()
        {
            // Lazy creation: the first call runs the private constructor and stores the result,
            // and later calls skip this branch. The constructor defaults are therefore applied
            // only once; later changes persist for every caller that asks for the instance.
            if (instance == null)
                instance = new NovelDataContext();
            return instance;
        }
        #endregion

        /// <summary>
        /// Null until something subscribes. Every setter checks for null before invoking it, so
        /// assignments made with no subscriber raise nothing. That includes all assignments in the
        /// constructor, because nothing can subscribe before Instance() returns the object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // 初始化
        private NovelDataContext()
        {

            // Defaults go through the public setters rather than the fields, so the GenderShow
            // assignment below also fills Gender. All values are plain strings or bools; none is
            // parsed or validated, e.g. BirthDate and AdminDateTime are colon-separated text that
            // is only stored.
            PatientName = "patient_1";
            BirthDate = "1968:01:22";
            StudyName = "study_1";
            GenderShow = "男";
            Series = "Series_1";
            Organ = "shen";
            Technician = "technician_1";
            Physician = "physician_1";
            Pharmaceutical = "yaowu";
            AdminDateTime = "2020:4:20:11:44:00";
            PharmaceuticalVolume = "20";
            Drug = "drug_1";
            DrugTime = "11:45:00";
            DrugDose = "20";
            // Both detector flags start true, and their image ID strings start equal to their own
            // property names.
            DetectorFirstUsed = true;
            DetectorFirstImageID = "DetectorFirstImageID";
            DetectorSecondUsed = true;
            DetectorSecondImageID = "DetectorSecondImageID";
            StartingAngle = "0";
            UniformityCorrectionUesd = true;
            BodyContour = true;
            StartScanWB = "100";
            StopScanWB = "1000";
            // StepShoot starts false and Continuous starts true. Their setters do not coordinate
            // the two flags, so a caller switching between them must assign both.
            StepShoot = false;
            Continuous = true;
            StepShootTime = "60";
            ScanSpeed = "20";
            DetAutoResetUsed = false;
            TableResetUsed = false;
            AutoScan =false;
            TableDataOutput = false;      

            // The collimator list and its selection are written to the fields directly, not
            // through CollimatorTypeName and CollimatorType. This has the same effect as using the
            // setters here, because no listener can exist yet.
            collimatorTypeName = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay collimatorItem = new NovelComboBoxDisplay();
            collimatorItem.Name = "LEHR";
            collimatorItem.ID = "PARA";
            collimatorTypeName.Add(collimatorItem);
            collimatorItem = new NovelComboBoxDisplay();
            collimatorItem.Name = "LEGP";
            collimatorItem.ID = "PINH";
            collimatorTypeName.Add(collimatorItem);
            // The selection is stored by ID: "PARA" matches the first entry, whose display Name is
            // "LEHR"; "PINH" would pick the second.
            collimatorType = "PARA";

            // Six orientation options built one after another by reusing a single variable, which
            // points to a fresh object before each Add. PatientOrientation stores the chosen ID,
            // so the default "NpotHeadFirst" selects the first entry.
            PatientOrientationShow = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "头进";
            orientationItem.ID = "NpotHeadFirst";
            PatientOrientationShow.Add(orientationItem);
            orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "脚进";
            orientationItem.ID = "NpotFeetFirst";
            PatientOrientationShow.Add(orientationItem);
            orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "头在左方";
            orientationItem.ID = "NpotHeadLeft";
            PatientOrientationShow.Add(orientationItem);
            orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "头在右方";
            orientationItem.ID = "NpotHeadRight";
            PatientOrientationShow.Add(orientationItem);
            orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "面向左方";
            orientationItem.ID = "NpotFace2Left";
            PatientOrientationShow.Add(orientationItem);
            orientationItem = new NovelComboBoxDisplay();
            orientationItem.Name = "面向右方";
            orientationItem.ID = "NpotFace2Right";
            PatientOrientationShow.Add(orientationItem);
            PatientOrientation = "NpotHeadFirst";

            // Six patient position options built the same way. PatientPosition defaults to
            // "NpptSupine", the ID of the first entry.
            PatientPositionShow = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "仰卧";
            positionItem.ID = "NpptSupine";
            PatientPositionShow.Add(positionItem);
            positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "俯卧";
            positionItem.ID = "NpptProne";
            PatientPositionShow.Add(positionItem);
            positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "左侧卧";
            positionItem.ID = "NpptLeftSide";
            PatientPositionShow.Add(positionItem);
            positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "右侧卧";
            positionItem.ID = "NpptRightSide";
            PatientPositionShow.Add(positionItem);
            positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "坐姿";
            positionItem.ID = "NpptSeated";
            PatientPositionShow.Add(positionItem);
            positionItem = new NovelComboBoxDisplay();
            positionItem.Name = "站姿";
            positionItem.ID = "NpptStanding";
            PatientPositionShow.Add(positionItem);
            PatientPosition = "NpptSupine";

            // Only one detector mode is offered, and DetectorMode defaults to its ID, "GdmHMode".
            DetectorModeShow = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay modeItem = new NovelComboBoxDisplay();
            modeItem.Name = "探头夹角 H";
            modeItem.ID = "GdmHMode";
            DetectorModeShow.Add(modeItem);
            DetectorMode = "GdmHMode";

            // The energy session list has a single entry whose ID is "0", and EnergySession is set
            // to that ID.
            EnergySessionShow = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay energyItem = new NovelComboBoxDisplay();
            energyItem.Name = "ALL";
            energyItem.ID = "0";
            EnergySessionShow.Add(energyItem);
            EnergySession = "0";

            // Matrix IDs are the strings "0", "1" and "2", in list order. The default MatrixSize
            // "1" selects the second entry, "256 X 1024".
            MatrixSizeShow = new List<NovelComboBoxDisplay>();
            NovelComboBoxDisplay matrixItem = new NovelComboBoxDisplay();
            matrixItem.Name = "256 X 512";
            matrixItem.ID = "0";
            MatrixSizeShow.Add(matrixItem);
            matrixItem = new NovelComboBoxDisplay();
            matrixItem.Name = "256 X 1024";
            matrixItem.ID = "1";
            MatrixSizeShow.Add(matrixItem);
            matrixItem = new NovelComboBoxDisplay();
            matrixItem.Name = "512 X 1024";
            matrixItem.ID = "2";
            MatrixSizeShow.Add(matrixItem);
            MatrixSize = "1";

        }

        #region static member

        /// <summary>
        /// Backing field for Instance(); it stays null until the first call, then always holds the
        /// same object.
        /// </summary>
        private static NovelDataContext instance;

        #endregion

        #region property

        /// <summary>
        /// Like every property below, the setter has no equality check, so assigning the value
        /// already held still raises PropertyChanged with the property name.
        /// </summary>
        public string PatientName
        {
            get
            {
                return patientName;
            }
            set
            {
                patientName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PatientName"));
                }
            }
        }
       
        /// <summary>
        /// Stored as given; the default uses colons between year, month and day, and nothing here
        /// converts or checks it.
        /// </summary>
        public string BirthDate
        {
            get
            {
                return birthDate;
            }
            set
            {
                birthDate = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BirthDate"));
                }
            }
        }
        public string StudyName
        {
            get
            {
                return studyName;
            }
            set
            {
                studyName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StudyName"));
                }
            }
        }

        /// <summary>
        /// Normally filled through GenderShow. Assigning Gender directly does not update
        /// GenderShow, so the two can then disagree.
        /// </summary>
        public string Gender
        {
            get
            {
                return gender;
            }
            set
            {
                gender = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Gender"));
                }
            }
        }

        /// <summary>
        /// Display-side gender. Assigning it also sets Gender: the first display string in the
        /// check gives "M", the second gives "W", and any other value, including null, leaves
        /// Gender as it was. When Gender is set, listeners receive the "Gender" notification first
        /// and then "GenderShow".
        /// </summary>
        public string GenderShow
        {
            get
            {
                return genderShow;
            }
            set
            {
                genderShow = value;
                if(genderShow =="男")
                {
                    Gender = "M";
                }
                else if (genderShow == "女")
                {
                    Gender = "W";
                }
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GenderShow"));
                }
            }
        }

        /// <summary>
        /// Plain text with default "Series_1"; no list of choices backs it.
        /// </summary>
        public string Series
        {
            get
            {
                return series;
            }
            set
            {
                series = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Series"));
                }
            }
        }

        public string Organ
        {
            get
            {
                return organ;
            }
            set
            {
                organ = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Organ"));
                }
            }
        }

        public string Technician
        {
            get
            {
                return technician;
            }
            set
            {
                technician = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Technician"));
                }
            }
        }


        /// <summary>
        /// Free text like Technician; no option list backs either value.
        /// </summary>
        public string Physician
        {
            get
            {
                return physician;
            }
            set
            {
                physician = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Physician"));
                }
            }
        }

        /// <summary>
        /// Unlike PatientPosition or CollimatorType, this defaults to a free string rather than an
        /// ID from a built list.
        /// </summary>
        public string Pharmaceutical
        {
            get
            {
                return pharmaceutical;
            }
            set
            {
                pharmaceutical = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Pharmaceutical"));
                }
            }
        }

        /// <summary>
        /// The constructor never fills this list, so it is null until a caller assigns one.
        /// </summary>
        public  List<NovelComboBoxDisplay> PharmaceuticalShow
        {
            get
            {
                return pharmaceuticalShow;
            }
            set
            {
                pharmaceuticalShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PharmaceuticalShow"));
                }
            }
        }

        /// <summary>
        /// Text with four colon-separated date and time parts in the default; it is stored without
        /// conversion.
        /// </summary>
        public string AdminDateTime
        {
            get
            {
                return adminDateTime;
            }
            set
            {
                adminDateTime = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AdminDateTime"));
                }
            }
        }

        /// <summary>
        /// Held as text, default "20"; nothing in this class parses or range-checks it.
        /// </summary>
        public string PharmaceuticalVolume
        {
            get
            {
                return pharmaceuticalVolume;
            }
            set
            {
                pharmaceuticalVolume = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PharmaceuticalVolume"));
                }
            }
        }

        /// <summary>
        /// Drug, DrugTime and DrugDose are kept separately from Pharmaceutical, AdminDateTime and
        /// PharmaceuticalVolume. Setting one group never changes the other.
        /// </summary>
        public string Drug
        {
            get
            {
                return drug;
            }
            set
            {
                drug = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Drug"));
                }
            }
        }

        /// <summary>
        /// Default "11:45:00" holds only a time of day, unlike AdminDateTime, which also includes a
        /// date.
        /// </summary>
        public string DrugTime
        {
            get
            {
                return drugTime;
            }
            set
            {
                drugTime = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DrugTime"));
                }
            }
        }

        public string DrugDose
        {
            get
            {
                return drugDose;
            }
            set
            {
                drugDose = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DrugDose"));
                }
            }
        }

        /// <summary>
        /// Expected to hold an ID from PatientPositionShow, but the setter accepts any string
        /// without checking that it appears in the list.
        /// </summary>
        public string PatientPosition
        {
            get
            {
                return patientPosition;
            }
            set
            {
                patientPosition = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PatientPosition"));
                }
            }
        }

        /// <summary>
        /// Replacing the list raises "PatientPositionShow" but leaves PatientPosition untouched, so
        /// the stored ID may no longer match any entry.
        /// </summary>
        public List<NovelComboBoxDisplay> PatientPositionShow
        {
            get
            {
                return patientPositionShow;
            }
            set
            {
                patientPositionShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PatientPositionShow"));
                }
            }
        }

        /// <summary>
        /// Stores an orientation ID such as "NpotFeetFirst", not the display name; it is unchecked
        /// against PatientOrientationShow.
        /// </summary>
        public string PatientOrientation
        {
            get
            {
                return patientOrientation;
            }
            set
            {
                patientOrientation = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PatientOrientation"));
                }
            }
        }
        /// <summary>
        /// Replacing this list does not reset PatientOrientation.
        /// </summary>
        public List<NovelComboBoxDisplay> PatientOrientationShow
        {
            get
            {
                return patientOrientationShow;
            }
            set
            {
                patientOrientationShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PatientOrientationShow"));
                }
            }
        }
        /// <summary>
        /// The two detector flags are independent. Both can be true, both false, or one of each,
        /// and neither setter changes the other.
        /// </summary>
        public bool DetectorFirstUsed
        {
            get
            {
                return detectorFirstUsed;
            }
            set
            {
                detectorFirstUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorFirstUsed"));
                }
            }
        }

        public bool DetectorSecondUsed
        {
            get
            {
                return detectorSecondUsed;
            }
            set
            {
                detectorSecondUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorSecondUsed"));
                }
            }
        }

        /// <summary>
        /// Default equals the property name.
        /// </summary>
        public string DetectorFirstImageID
        {
            get
            {
                return detectorFirstImageID;
            }
            set
            {
                detectorFirstImageID = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorFirstImageID"));
                }
            }
        }

        /// <summary>
        /// Paired with DetectorSecondUsed in the same way that DetectorFirstImageID is paired with
        /// DetectorFirstUsed; neither flag clears its image ID.
        /// </summary>
        public string DetectorSecondImageID
        {
            get
            {
                return detectorSecondImageID;
            }
            set
            {
                detectorSecondImageID = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorSecondImageID"));
                }
            }
        }

        /// <summary>
        /// Holds a mode ID. The only ID offered by the constructor is "GdmHMode", but any string is
        /// accepted.
        /// </summary>
        public string DetectorMode
        {
            get
            {
                return detectorMode;
            }
            set
            {
                detectorMode = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorMode"));
                }
            }
        }

        /// <summary>
        /// Reassigning this list notifies "DetectorModeShow" only; DetectorMode keeps its old ID.
        /// </summary>
        public  List<NovelComboBoxDisplay> DetectorModeShow
        {
            get
            {
                return detectorModeShow;
            }
            set
            {
                detectorModeShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetectorModeShow"));
                }
            }
        }

        /// <summary>
        /// Angle kept as text, default "0"; there is no numeric range check.
        /// </summary>
        public string StartingAngle
        {
            get
            {
                return startingAngle;
            }
            set
            {
                startingAngle = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StartingAngle"));
                }
            }
        }

        /// <summary>
        /// No isotope property is set by the constructor. The two Used flags start false, and every
        /// isotope string and both name lists start null.
        /// </summary>
        public bool IsotopeFirstUsed
        {
            get
            {
                return isotopeFirstUsed;
            }
            set
            {
                isotopeFirstUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstUsed"));
                }
            }
        }


        /// <summary>
        /// Holds a name rather than an ID drawn from a built list; IsotopeFirstNameShow starts
        /// null, so there is nothing to match against until a caller supplies it.
        /// </summary>
        public string IsotopeFirstName
        {
            get
            {
                return isotopeFirstName;
            }
            set
            {
                isotopeFirstName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstName"));
                }
            }
        }
        /// <summary>
        /// Null until assigned by a caller.
        /// </summary>
        public List<NovelComboBoxDisplay> IsotopeFirstNameShow
        {
            get
            {
                return isotopeFirstNameShow;
            }
            set
            {
                isotopeFirstNameShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstNameShow"));
                }
            }
        }
        /// <summary>
        /// Activity kept as text; it is read back exactly as written.
        /// </summary>
        public string IsotopeFirstActivity
        {
            get
            {
                return isotopeFirstActivity;
            }
            set
            {
                isotopeFirstActivity = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstActivity"));
                }
            }
        }

        /// <summary>
        /// Unit value kept apart from IsotopeFirstActivityUnitShow.
        /// </summary>
        public string IsotopeFirstActivityUnit
        {
            get
            {
                return isotopeFirstActivityUnit;
            }
            set
            {
                isotopeFirstActivityUnit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstActivityUnit"));
                }
            }
        }

        /// <summary>
        /// Unlike the other ...Show members, this is a string, not a list. Setting it does not
        /// update IsotopeFirstActivityUnit, and setting that property does not update this one.
        /// </summary>
        public string IsotopeFirstActivityUnitShow
        {
            get
            {
                return isotopeFirstActivityUnitShow;
            }
            set
            {
                isotopeFirstActivityUnitShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeFirstActivityUnitShow"));
                }
            }
        }


        /// <summary>
        /// The second isotope's members mirror the first isotope's one for one, with their own
        /// backing fields, so changing one isotope never touches the other.
        /// </summary>
        public bool IsotopeSecondUsed
        {
            get
            {
                return isotopeSecondUsed;
            }
            set
            {
                isotopeSecondUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondUsed"));
                }
            }
        }

        public string IsotopeSecondName
        {
            get
            {
                return isotopeSecondName;
            }
            set
            {
                isotopeSecondName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondName"));
                }
            }
        }
        /// <summary>
        /// Null until assigned, like IsotopeFirstNameShow.
        /// </summary>
        public List<NovelComboBoxDisplay> IsotopeSecondNameShow
        {
            get
            {
                return isotopeSecondNameShow;
            }
            set
            {
                isotopeSecondNameShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondNameShow"));
                }
            }
        }
        public string IsotopeSecondActivity
        {
            get
            {
                return isotopeSecondActivity;
            }
            set
            {
                isotopeSecondActivity = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondActivity"));
                }
            }
        }

        public string IsotopeSecondActivityUnit
        {
            get
            {
                return isotopeSecondActivityUnit;
            }
            set
            {
                isotopeSecondActivityUnit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondActivityUnit"));
                }
            }
        }

        /// <summary>
        /// String display counterpart of IsotopeSecondActivityUnit, not kept in sync with it.
        /// </summary>
        public string IsotopeSecondActivityUnitShow
        {
            get
            {
                return isotopeSecondActivityUnitShow;
            }
            set
            {
                isotopeSecondActivityUnitShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsotopeSecondActivityUnitShow"));
                }
            }
        }

        /// <summary>
        /// Stores an energy session ID; the constructor sets "0", which is the only ID in
        /// EnergySessionShow.
        /// </summary>
        public string EnergySession
        {
            get
            {
                return energySession;
            }
            set
            {
                energySession = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EnergySession"));
                }
            }
        }
        /// <summary>
        /// A one-entry list by default; a caller that adds sessions must also set EnergySession to
        /// one of the new IDs.
        /// </summary>
        public List<NovelComboBoxDisplay> EnergySessionShow
        {
            get
            {
                return energySessionShow;
            }
            set
            {
                energySessionShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EnergySessionShow"));
                }
            }
        }

        /// <summary>
        /// Holds a collimator ID, "PARA" by default, with "PINH" as the other built-in choice;
        /// display names live in CollimatorTypeName.
        /// </summary>
        public string CollimatorType
        {
            get
            {
                return collimatorType;
            }
            set
            {
                collimatorType = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CollimatorType"));
                }
            }
        }
        /// <summary>
        /// Option list for CollimatorType, named ...TypeName rather than following the ...Show
        /// pattern of the other lists.
        /// </summary>
        public List<NovelComboBoxDisplay> CollimatorTypeName
        {
            get
            {
                return collimatorTypeName;
            }
            set
            {
                collimatorTypeName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CollimatorTypeName"));
                }
            }
        }

        /// <summary>
        /// Defaults to true; the property and event name keep this exact spelling, so listeners
        /// must match it.
        /// </summary>
        public bool UniformityCorrectionUesd
        {
            get
            {
                return uniformityCorrectionUesd;
            }
            set
            {
                uniformityCorrectionUesd = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UniformityCorrectionUesd"));
                }
            }
        }

        /// <summary>
        /// Selected matrix ID. With the built list, "0", "1" and "2" map to "256 X 512", "256 X
        /// 1024" and "512 X 1024".
        /// </summary>
        public string MatrixSize
        {
            get
            {
                return matrixSize;
            }
            set
            {
                matrixSize = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MatrixSize"));
                }
            }
        }
        /// <summary>
        /// Replacing this list leaves MatrixSize unchanged, so an ID such as "1" then refers to
        /// whatever entry carries that ID in the new list.
        /// </summary>
        public List<NovelComboBoxDisplay> MatrixSizeShow
        {
            get
            {
                return matrixSizeShow;
            }
            set
            {
                matrixSizeShow = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MatrixSizeShow"));
                }
            }
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool BodyContour
        {
            get
            {
                return bodyContour;
            }
            set
            {
                bodyContour = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BodyContour"));
                }
            }
        }

        /// <summary>
        /// Start and stop values are text with defaults "100" and "1000". The setters do not check
        /// that start is below stop or that either value is numeric.
        /// </summary>
        public string StartScanWB
        {
            get
            {
                return startScanWB;
            }
            set
            {
                startScanWB = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StartScanWB"));
                }
            }
        }

        public string StopScanWB
        {
            get
            {
                return stopScanWB;
            }
            set
            {
                stopScanWB = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StopScanWB"));
                }
            }
        }

        /// <summary>
        /// Flag for step acquisition; it does not clear Continuous when set to true.
        /// </summary>
        public bool StepShoot
        {
            get
            {
                return stepShoot;
            }
            set
            {
                stepShoot = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StepShoot"));
                }
            }
        }

        /// <summary>
        /// Starts true, and is not cleared when StepShoot is set to true.
        /// </summary>
        public bool Continuous
        {
            get
            {
                return continuous;
            }
            set
            {
                continuous = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Continuous"));
                }
            }
        }

        /// <summary>
        /// Default "60", stored as text.
        /// </summary>
        public string StepShootTime
        {
            get
            {
                return stepShootTime;
            }
            set
            {
                stepShootTime = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("StepShootTime"));
                }
            }
        }

        /// <summary>
        /// Default "20", stored as text with no range check.
        /// </summary>
        public string ScanSpeed
        {
            get
            {
                return scanSpeed;
            }
            set
            {
                scanSpeed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ScanSpeed"));
                }
            }
        }
        /// <summary>
        /// This flag and the three that follow all default to false and are independent of each
        /// other.
        /// </summary>
        public bool DetAutoResetUsed
        {
            get
            {
                return detAutoResetUsed;
            }
            set
            {
                detAutoResetUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("DetAutoResetUsed"));
                }
            }
        }

        public bool TableResetUsed
        {
            get
            {
                return tableResetUsed;
            }
            set
            {
                tableResetUsed = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TableResetUsed"));
                }
            }
        }

        /// <summary>
        /// Plain flag; setting it starts nothing in this class.
        /// </summary>
        public bool AutoScan
        {
            get
            {
                return autoScan;
            }
            set
            {
                autoScan = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("AutoScan"));
                }
            }
        }

        /// <summary>
        /// Last of the flags; like the others, it only stores the bool and raises its own name.
        /// </summary>
        public bool TableDataOutput
        {
            get
            {
                return tableDataOutput;
            }
            set
            {
                tableDataOutput = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TableDataOutput"));
                }
            }
        }

        #endregion

        #region member

        // 病人姓名
        private string patientName;

        // 出生日期
        private string birthDate;

        // 扫描名称
        private string studyName;

        // 性别,数值型，M代表男，W代表女
        private string gender;

        // 性别，显示型
        private string genderShow;

        // 序列
        private string series;

        // 器官
        private string organ;

        // 技师
        private string technician;

        // 医师
        private string physician;

        // 药物
        private string pharmaceutical;
        // 药物,显示
        private List<NovelComboBoxDisplay> pharmaceuticalShow;

        // 药物使用时间
        private string adminDateTime;
        /// <summary>
        /// Backing text for PharmaceuticalVolume.
        /// </summary>
        private string pharmaceuticalVolume;

        // 药物
        private string drug;

        // 药物使用时间
        private string drugTime;

        // 摄入剂量
        private string drugDose;

        // 体位
        private string patientPosition;
        // 体位显示
        private List<NovelComboBoxDisplay> patientPositionShow;

        // 方位
        private string patientOrientation;
        // 方位显示
        private List<NovelComboBoxDisplay> patientOrientationShow;
        
        // 探头是否使用
        private bool detectorFirstUsed;

        /// <summary>
        /// Second detector flag, paired with detectorFirstUsed.
        /// </summary>
        private bool detectorSecondUsed;

        // 图像ID
        private string detectorFirstImageID;
        /// <summary>
        /// Image ID for the second detector, paired with detectorFirstImageID.
        /// </summary>
        private string detectorSecondImageID;

        // 模式
        private string detectorMode;
        // 模式显示
        private List<NovelComboBoxDisplay> detectorModeShow;

        // 固定探头的起停角度
        private string startingAngle;

        // 源是否使用
        private bool isotopeFirstUsed;

        // 同位素名字
        private string isotopeFirstName;
        // 显示
        private List<NovelComboBoxDisplay> isotopeFirstNameShow;

        // 同位素剂量
        private string isotopeFirstActivity;

        // 同位素剂量单位
        private string isotopeFirstActivityUnit;
        /// <summary>
        /// Display text for the first isotope's unit, stored separately from
        /// isotopeFirstActivityUnit.
        /// </summary>
        private string isotopeFirstActivityUnitShow;

        /// <summary>
        /// Second isotope flag; starts false because the constructor does not set it.
        /// </summary>
        private bool isotopeSecondUsed;

        /// <summary>
        /// Second isotope name; null until assigned.
        /// </summary>
        private string isotopeSecondName;
        // 显示
        private List<NovelComboBoxDisplay> isotopeSecondNameShow;
        /// <summary>
        /// Second isotope activity, kept as text.
        /// </summary>
        private string isotopeSecondActivity;

        /// <summary>
        /// Unit value for the second isotope's activity.
        /// </summary>
        private string isotopeSecondActivityUnit;
        /// <summary>
        /// Display text for the second isotope's unit, independent of isotopeSecondActivityUnit.
        /// </summary>
        private string isotopeSecondActivityUnitShow;

        /// <summary>
        /// Selected energy session ID, set to "0" by the constructor.
        /// </summary>
        private string energySession;
        // 显示
        private List<NovelComboBoxDisplay> energySessionShow;

        // 准直器
        private string collimatorType;
        // 显示
        private List<NovelComboBoxDisplay> collimatorTypeName;

        // 均匀性校正
        private bool uniformityCorrectionUesd;

        // 矩阵
        private string matrixSize;
        // 显示
        private List<NovelComboBoxDisplay> matrixSizeShow;

        // 体轮廓
        private bool bodyContour;

        // 全身起始扫描
        private string startScanWB;

        // 全身结束扫描
        private string stopScanWB;

        // 步进采集
        // bool值
        private bool stepShoot;
        // 采集计数
        private bool continuous;

        // 每步时间(s)
        private string stepShootTime;

        // 采集速度(cm/min)
        private string scanSpeed;

        // 探头自动回转
        private bool detAutoResetUsed;

        // 床自动回转
        private bool tableResetUsed;

        // 自动扫描
        private bool autoScan;

        // 床数据输出
        private bool tableDataOutput;
        #endregion
    }
}
