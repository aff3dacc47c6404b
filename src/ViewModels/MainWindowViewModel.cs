/*
 * Backs a WPF window that places seal cells and signature items in MicroStation. The constructor
 * reads workspace configuration variables into GlobalVars, restores the last saved field values
 * from application settings, and hands itself to four command objects. The three seal-type flags
 * rewrite the license prefix, the title labels and the title choices. The bound field values are
 * passed to placeCellPrimitiveClass or placeSignaturePrimitiveClass, which are started through
 * ComApp.CommandState. Scale is the only validated property, and together with the
 * missing-variable flag it decides the can properties; the save methods write the fields back to
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Bentley.MstnPlatformNET;
using Bentley.MstnPlatformNET.InteropServices;
using static Bentley.MstnPlatformNET.InteropServices.Utilities;
using Bentley.Interop.MicroStationDGN;
using Bentley.DgnPlatformNET;

using Bentley.ECObjects.Schema;
using Bentley.ECObjects.Instance;
using Bentley.DgnPlatformNET.DgnEC;
using Bentley.EC.Persistence.Query;
using Bentley.ECObjects;

using EvraZo.Commands;
using EvraZo.Views;
using EvraZo.Properties;

namespace EvraZo.ViewModels
{
    public class MainWindowViewModel : INotifyPropertyChanged, IDataErrorInfo
    {

        #region members
        /// <summary>
        /// Set only by the constructor, when neither MS_DESIGNSCRIPT_PATH nor MS_PRINTDEF_PATH is
        /// defined; once true, both canPlaceSealCommand and canPlaceSignatureCommand report false
        /// for the life of this instance.
        /// </summary>
        private bool _isMissingVars = false;
        /// <summary>
        /// Surveyor and landscape-architect flags start false, so with the engineer default the
        /// initial seal type is engineer until getUserSettings restores stored values.
        /// </summary>
        private bool _isSurvSeal = false;
        private bool _isLandArchSeal = false;
        #endregion

        #region publicProperties
        /// <summary>
        /// Placeholder only; the constructor replaces it with the same text plus the assembly
        /// version.
        /// </summary>
        private string _TitleWithVersion = "SOLRIMEX Plan Signatures";
        public string TitleWithVersion
        {
            get { return _TitleWithVersion; }
            set { _TitleWithVersion = value; OnPropertyChanged("TitleWithVersion"); }
        }

        private bool _isEngSeal = true;
        /// <summary>
        /// The three seal flags are independent booleans: no setter clears the other two, so
        /// keeping only one of them true depends on the bound view. Each setter raises change
        /// notices for all four flag properties so every binding refreshes.
        /// </summary>
        public bool isEngSeal
        {
            get { return _isEngSeal; }
            set
            {
                _isEngSeal = value;
                // Only a true value changes state. Replace acts on every occurrence of the text,
                // so "S-1234" becomes "E-1234" and "LA-77" becomes "E-77"; the title list is
                // refilled with the fixed engineering titles and the chosen title is cleared.
                if(value == true)
                {
                    strLicenseNo = strLicenseNo.Replace("S-","E-");
                    strLicenseNo = strLicenseNo.Replace("LA-", "E-");
                    Title1Label = "Title:";
                    Title2Label = "Sub Title:";
                    TitleCollection.Clear();
                    TitleCollection.Add("BRIDGE");
                    TitleCollection.Add("DRAINAGE");
                    TitleCollection.Add("LANDSCAPE PLAN");
                    TitleCollection.Add("LIGHTING");
                    TitleCollection.Add("MAINTENANCE OF TRAFFIC");
                    TitleCollection.Add("RETAINING WALLS");
                    TitleCollection.Add("ROADWAY");
                    TitleCollection.Add("TRAFFIC CONTROL");
                    TitleCollection.Add("WATER WORKS & SANITARY SEWER");
                    selTitle = "";
                }
                OnPropertyChanged("isEngSeal");
                OnPropertyChanged("isSurvSeal");
                OnPropertyChanged("isLandArchSeal");
                OnPropertyChanged("isNOTSurvSeal");
            }
        }

        private string _selTitle = "";
        public string selTitle
        {
            get { return _selTitle; }
            set {_selTitle = value; OnPropertyChanged("selTitle");}
        }

        public bool isSurvSeal
        {
            get { return _isSurvSeal; }
            set
            {
                _isSurvSeal = value;
                // Surveyor mode relabels the two text fields as company names and empties the
                // title list; "E-1234" or "LA-1234" becomes "S-1234".
                if(value == true)
                {
                    strLicenseNo = strLicenseNo.Replace("E-","S-");
                    strLicenseNo = strLicenseNo.Replace("LA-", "S-");
                    Title1Label = "Company Name1:";
                    Title2Label = "Company Name2:";
                    TitleCollection.Clear();
                    selTitle = "";
                }
                OnPropertyChanged("isSurvSeal");
                OnPropertyChanged("isLandArchSeal");
                OnPropertyChanged("isEngSeal");
                OnPropertyChanged("isNOTSurvSeal");
            }
        }
        /// <summary>
        /// Derived from isSurvSeal and has no setter, which is why each seal setter raises its
        /// change notice explicitly.
        /// </summary>
        public bool isNOTSurvSeal { get { return !isSurvSeal; } }

        public bool isLandArchSeal
        {
            get { return _isLandArchSeal; }
            set
            {
                _isLandArchSeal = value;
                // Landscape-architect mode keeps the Title labels but leaves the title list empty;
                // "S-1234" or "E-1234" becomes "LA-1234".
                if(value == true)
                {
                    strLicenseNo = strLicenseNo.Replace("S-", "LA-");
                    strLicenseNo = strLicenseNo.Replace("E-", "LA-");
                    Title1Label = "Title:";
                    Title2Label = "Sub Title:";
                    TitleCollection.Clear();
                    selTitle = "";
                }
                OnPropertyChanged("isLandArchSeal");
                OnPropertyChanged("isEngSeal"); 
                OnPropertyChanged("isSurvSeal");
                OnPropertyChanged("isNOTSurvSeal");
            }
        }

        private string _Title1Label = "Title:";
        public string Title1Label
        {
            get { return _Title1Label; }
            set { _Title1Label = value; OnPropertyChanged("Title1Label"); }
        }

        /// <summary>
        /// Both labels keep these defaults until a seal setter runs with true.
        /// </summary>
        private string _Title2Label = "Title:";
        public string Title2Label
        {
            get { return _Title2Label; }
            set { _Title2Label = value; OnPropertyChanged("Title2Label"); }
        }

        /// <summary>
        /// Choices for the title; filled only by the engineer setter with a fixed list and cleared
        /// by the other two seal setters.
        /// </summary>
        private ObservableCollection<string> _TitleCollection = new ObservableCollection<string>();
        public ObservableCollection<string> TitleCollection
        {
            get { return _TitleCollection; }
            set { _TitleCollection = value; OnPropertyChanged("TitleCollection"); }
        }

        private string _strSubTitle = "";
        public string strSubTitle
        {
            get { return _strSubTitle; }
            set { _strSubTitle = value; OnPropertyChanged("strSubTitle"); }
        }

        private string _strName1 = "";
        public string strName1
        {
            get { return _strName1; }
            set { _strName1 = value; OnPropertyChanged("strName1"); }
        }

        private string _strName2 = "";
        public string strName2
        {
            get { return _strName2; }
            set { _strName2 = value; OnPropertyChanged("strName2"); }
        }

        private string _strName3 = "";
        public string strName3
        {
            get { return _strName3; }
            set { _strName3 = value; OnPropertyChanged("strName3"); }
        }

        /// <summary>
        /// Starts with the engineer prefix to match the engineer default; the seal setters swap the
        /// prefix in place, keeping the digits the user typed.
        /// </summary>
        private string _strLicenseNo = @"E-";
        public string strLicenseNo
        {
            get { return _strLicenseNo; }
            set { _strLicenseNo = value; OnPropertyChanged("strLicenseNo"); }
        }

        private string _strTitle1Signature = "";
        public string strTitle1Signature
        {
            get { return _strTitle1Signature; }
            set { _strTitle1Signature = value; OnPropertyChanged("strTitle1Signature"); }
        }

        private string _strTitle2Signature = "";
        public string strTitle2Signature
        {
            get { return _strTitle2Signature; }
            set { _strTitle2Signature = value; OnPropertyChanged("strTitle2Signature"); }
        }

        /// <summary>
        /// Kept as text so invalid entries can be shown through IDataErrorInfo; the setter also
        /// raises IsValid, whose value depends on it.
        /// </summary>
        private string _strScale = "1";
        public string strScale
        {
            get { return _strScale; }
            set { _strScale = value; OnPropertyChanged("strScale"); OnPropertyChanged("IsValid"); }
        }

        /// <summary>
        /// The chosen entry is passed as text to placeCellPrimitiveClass; strPlacementLocation
        /// defaults to the first entry.
        /// </summary>
        List<string> _PlacementLocations = new List<string> { "Bottom Left", "Bottom Right"};
        public List<string> PlacementLocations
        {
            get { return _PlacementLocations; }
            set { _PlacementLocations = value; OnPropertyChanged("PlacementLocations"); }
        }

        private string _strPlacementLocation = "Bottom Left";
        public string strPlacementLocation
        {
            get { return _strPlacementLocation; }
            set { _strPlacementLocation = value; OnPropertyChanged("strPlacementLocation"); }
        }

        #endregion

        #region bindingCommands

        /// Command properties: used in the MainWindow.xaml to bind the ICommands------------------------------------------------------
        public void PlaceSealCommandMethod()
        {
            // double.Parse uses the same current-culture number rules as the TryParse in
            // ValidateScale, so a scale that passes IsValid also parses here; text that fails
            // validation would throw a FormatException instead.
            ComApp.CommandState.StartPrimitive(new placeCellPrimitiveClass(isEngSeal, isSurvSeal, isLandArchSeal, selTitle, strSubTitle, strName1, strName2 , strName3, strLicenseNo, double.Parse(strScale), strPlacementLocation), false);
        }
        public ICommand PlaceSealCommand { get; private set; }
        /// <summary>
        /// True only when the script-path variables were found and every validated property,
        /// currently just strScale, has no error.
        /// </summary>
        public bool canPlaceSealCommand
        {
            get
            {
                if(_isMissingVars == false  && IsValid == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void SaveValuesCommandMethod()
        {
            SaveUserSettings();
        }
        public ICommand SaveValuesCommand { get; private set; }
        /// <summary>
        /// Saving seal values is always allowed, even when configuration variables are missing.
        /// </summary>
        public bool canSaveValuesCommand { get { return true; } }


        public void PlaceSignatureCommandMethod()
        {
            // The signature is started only when the active model already holds a signature item
            // instance; otherwise the user gets a message box and nothing is placed.
            if (hasSignatureItemType() == true)
            {
                ComApp.CommandState.StartPrimitive(new placeSignaturePrimitiveClass(strTitle1Signature, strTitle2Signature), false);
            }
            else
            {
                System.Windows.MessageBox.Show("Signature sheet not found in active model. Place signature aborted!");
            }
        }

        /// <summary>
        /// Returns true only when an instance of an item type whose display label contains
        /// "SOLRIMEX_SIGNATURE" (any case) is attached to an element in the active model.
        /// </summary>
        public bool hasSignatureItemType()
        {
            DgnFile file = Session.Instance.GetActiveDgnFile();
            DgnModel dgnModel = Session.Instance.GetActiveDgnModel();
            // The schema is looked up by name in the active file with all host types, at version
            // 1.0 or the latest compatible one.
            var dgnFindScope = FindInstancesScope.CreateScope(file, new FindInstancesScopeOption(DgnECHostType.All, false));
            var testSchema = DgnECManager.Manager.LocateSchemaInScope(dgnFindScope, "DgnCustomItemTypes_SOLRIMEX_ItemTypes", 1, 0, SchemaMatchType.LatestCompatible);
            IECClass[] classes;
            List<IECClass> classList = new List<IECClass>();
            // When the schema is absent, classes stays empty and the query below is built with no
            // classes.
            if (testSchema == null)
                classes = classList.ToArray();
            else
            {
                foreach (var cls in testSchema.GetClasses())
                {
                    // Display labels are uppercased first, so "Solrimex_Signature_Sheet" matches as
                    // well.
                    if (cls.DisplayLabel.ToUpper().Contains("SOLRIMEX_SIGNATURE"))
                    {
                        classList.Add(cls);
                    }
                }
                classes = classList.ToArray();
            }
            // All properties are selected, and the search scope covers the file host plus public
            // children of its elements.
            ECQuery ecquery = new ECQuery(classes);
            ecquery.SelectClause.SelectAllProperties = true;
            var dgnOption = new FindInstancesScopeOption(DgnECHostType.File, false);
            dgnOption.SearchPublicChildren = true;
            var dgnSearchScope = FindInstancesScope.CreateScope(file, dgnOption);
            DgnECInstanceCollection dgnInstances = DgnECManager.Manager.FindInstances(dgnSearchScope, ecquery);
            List<string> instanceIDList = new List<string>();
            // Instances on shared cell definitions or in reference attachments do not count; their
            // ids go into instanceIDList. Only an instance whose model name equals the active
            // model's name returns true, so the match is by name, not by model object.
            foreach (var ob in dgnInstances)
            {
                /// check if instance found is in this model --------------------------------------------------
                if (ob.Element.ElementType == Bentley.DgnPlatformNET.MSElementType.SharedCellDefinition)
                {
                    instanceIDList.Add(ob.InstanceId.ToString());
                }
                else if (ob.ModelRef.ModelRefType == Bentley.DgnPlatformNET.DgnModelRefType.Reference)
                {
                    instanceIDList.Add(ob.InstanceId.ToString());
                    continue;
                }
                else if (ob.Model.ModelName == dgnModel.ModelName)
                {
                    /// found a "sheet" or "title" signature instance ---------------------------------------------
                    return true;
                }
            }
            return false;

        }

        public ICommand PlaceSignatureCommand { get; private set; }
        public bool canPlaceSignatureCommand
        {
            // Unlike seal placement, signature placement does not depend on scale validity, only
            // on the configuration variables.
            get
            {
                if (_isMissingVars == false)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void SaveSignatureValuesCommandMethod()
        {
            SaveSignatureUserSettings();
        }
        public ICommand SaveSignatureValuesCommand { get; private set; }
        public bool canSaveSignatureValuesCommand { get { return true; } }
        /// -------------------------------------------end command ICommands---------------------------------------------------

        #endregion



        public void getUserSettings()
        {
            // Flags are restored first because each true flag setter rewrites the license, clears
            // selTitle and resets the title list; the stored title and license assigned afterwards
            // therefore win. Convert.ToBoolean turns a null setting into false, and if more than
            // one stored flag is true the last setter run decides labels and titles.
            isEngSeal = Convert.ToBoolean(EvraZo.Properties.Settings.Default["StoredisEngSeal"]);
            isSurvSeal = Convert.ToBoolean(EvraZo.Properties.Settings.Default["StoredisSurvSeal"]);
            isLandArchSeal = Convert.ToBoolean(EvraZo.Properties.Settings.Default["StoredisLandArchSeal"]);
            selTitle = (string)EvraZo.Properties.Settings.Default["StoredselTitle"];
            strSubTitle = (string)EvraZo.Properties.Settings.Default["StoredstrSubTitle"];
            strName1 = (string)EvraZo.Properties.Settings.Default["StoredstrName1"];
            strName2 = (string)EvraZo.Properties.Settings.Default["StoredstrName2"];
            strName3 = (string)EvraZo.Properties.Settings.Default["StoredstrName3"];
            // A null stored value becomes null here; strLicenseNo must be non-null before a seal
            // setter runs, because those setters call Replace on it.
            strLicenseNo = (string)EvraZo.Properties.Settings.Default["StoredstrLicenseNo"];
        }
        public void getUserSignatureSettings()
        {
            // Signature texts are stored and restored separately from the seal fields.
            strTitle1Signature = (string)EvraZo.Properties.Settings.Default["StoredstrTitle1Signature"];
            strTitle2Signature = (string)EvraZo.Properties.Settings.Default["StoredstrTitle2Signature"];
        }
        public void SaveUserSettings()
        {
            // Only seal type, titles, names and license are stored; scale and placement location
            // return to their defaults on each launch. Any exception during writing or Save
            // reports a failure message through ComApp.ShowError, which also reports success.
            try
            {
                EvraZo.Properties.Settings.Default["StoredisEngSeal"] = isEngSeal;
                EvraZo.Properties.Settings.Default["StoredisSurvSeal"] = isSurvSeal;
                EvraZo.Properties.Settings.Default["StoredisLandArchSeal"] = isLandArchSeal;
                EvraZo.Properties.Settings.Default["StoredselTitle"] = selTitle;
                EvraZo.Properties.Settings.Default["StoredstrSubTitle"] = strSubTitle;
                EvraZo.Properties.Settings.Default["StoredstrName1"] = strName1;
                EvraZo.Properties.Settings.Default["StoredstrName2"] = strName2;
                EvraZo.Properties.Settings.Default["StoredstrName3"] = strName3;
                EvraZo.Properties.Settings.Default["StoredstrLicenseNo"] = strLicenseNo;
                EvraZo.Properties.Settings.Default.Save();
                ComApp.ShowError("EvraZo: Saved User Seal Settings!");
            }
            catch (Exception)
            {
                ComApp.ShowError("EvraZo: Failed to save User Seal Settings!");
            }
        }
        public void SaveSignatureUserSettings()
        {
            // Same write, Save and report pattern as SaveUserSettings, limited to the two
            // signature texts.
            try
            {
                EvraZo.Properties.Settings.Default["StoredstrTitle1Signature"] = strTitle1Signature;
                EvraZo.Properties.Settings.Default["StoredstrTitle2Signature"] = strTitle2Signature;
                EvraZo.Properties.Settings.Default.Save();
                ComApp.ShowError("EvraZo: Saved User Signature Settings!");
            }
            catch (Exception)
            {
                ComApp.ShowError("EvraZo: Failed to save User Signature Settings!");
            }
        }


        public MainWindowViewModel()
        {
            // Configuration checks run first, then saved values are restored through the property
            // setters, which raise change notices, and the command objects are created last with
            // this instance.
            AssemblyInfo ainfo = new AssemblyInfo();
            TitleWithVersion = "SOLRIMEX Plan Signatures"+" - "+"Version "+ainfo.AssemblyVersion;

            /// Check for Work Mode-----------------------------------------------
            if (ConfigurationManager.IsVariableDefined("PW_WORKDIR"))
            {
                // When PW_WORKDIR is absent nothing is written, so isPW keeps its current value,
                // false by default.
                EvraZo.Globals.GlobalVars.isPW = true;
            }

            /// Check for text style prefix option--------------------------------
            if (ConfigurationManager.IsVariableDefined("OHDOTWORKSPACENAME"))
            {
                EvraZo.Globals.GlobalVars.WorkSpaceName = ConfigurationManager.GetVariable("OHDOTWORKSPACENAME");
                if (EvraZo.Globals.GlobalVars.WorkSpaceName.ToUpper() == "OHDOTCEV02")
                {
                    EvraZo.Globals.GlobalVars.strTextStylePrefix = "~P_";
                }
                else if (EvraZo.Globals.GlobalVars.WorkSpaceName.ToUpper() == "OHDOTCEV01")
                {
                    EvraZo.Globals.GlobalVars.strTextStylePrefix = "";
                }
                else
                {
                    EvraZo.Globals.GlobalVars.strTextStylePrefix = "";
                }
            }
            else
            {
                EvraZo.Globals.GlobalVars.strTextStylePrefix = "";
            }





            /// Check for scripts variable----------------------------------------
            if(ConfigurationManager.IsVariableDefined("MS_DESIGNSCRIPT_PATH"))
            {
                EvraZo.Globals.GlobalVars.dscriptPath = ConfigurationManager.GetVariable("MS_DESIGNSCRIPT_PATH");
            }
            else
            {
                System.Windows.MessageBox.Show("WARNING: \nMS_DESIGNSCRIPT_PATH is not defined, this could cause signature fields to not be generated when printing to PDF!");
                if (ConfigurationManager.IsVariableDefined("MS_PRINTDEF_PATH"))
                {
                    EvraZo.Globals.GlobalVars.dscriptPath = ConfigurationManager.GetVariable("MS_PRINTDEF_PATH");
                }
                else
                {
                    System.Windows.MessageBox.Show("ERROR: \nMS_DESIGNSCRIPT_PATH or MS_PRINTDEF_PATH is not defined, this MUST be defined in order to use this application!");
                    ComApp.ShowError("ERROR: EvraZo: MS_DESIGNSCRIPT_PATH or MS_PRINTDEF_PATH is not defined, this MUST be defined in order to use this application!");
                    _isMissingVars = true;
                }
            }

            /// get the users settings from a previous launch --------------------
            getUserSettings();
            // Seal values are restored before signature values; both go through the public
            // setters, so labels, title list and change notices update as for any other
            // assignment.
            getUserSignatureSettings();

            // defines the command as an object/instance
            PlaceSealCommand = new PlaceSealCommand(this);
            // Each command object receives this view model; the command properties are set only
            // here, as their setters are private.
            SaveValuesCommand = new SaveValuesCommand(this);
            PlaceSignatureCommand = new PlaceSignatureCommand(this);
            SaveSignatureValuesCommand = new SaveSignatureValuesCommand(this);
        }



        #region IDataErrorInfo Members

        /// <summary>
        /// No object-level error is reported; validation errors come only per property through the
        /// indexer.
        /// </summary>
        string IDataErrorInfo.Error { get { return null; } }
        string IDataErrorInfo.this[string propertyName] { get { return GetValidationError(propertyName); } }

        /// <summary>
        /// Checks every name in ValidatedProperties and is false as soon as one reports an error;
        /// with only strScale listed, it is true exactly when ValidateScale returns null.
        /// </summary>
        public bool IsValid
        {
            get
            {
                foreach (string property in ValidatedProperties)
                {
                    if (GetValidationError(property) != null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Every property other than strScale returns null, meaning no error.
        /// </summary>
        private string GetValidationError(string propertyName)
        {
            string error = null;

            if(propertyName == "strScale")
            {
                error = ValidateScale();
            }

            return error;
        }
        private string ValidateScale()
        {
            // Examples: "" or "  " gives the null message, "abc" the number message, "0" or "-2.5"
            // the greater-than-zero message, and "2.5" passes with null.
            if (string.IsNullOrWhiteSpace(strScale))
            {
                return "Scale can not be null";

            }
            try
            {
                double output = 0;
                if (double.TryParse(strScale, out output))
                {
                    if (output > 0)
                    {
                        return null;
                    }
                    else
                    {
                        return "Scale must be greater than 0";
                    }
                }
                else
                {
                    return "Scale must be a number!";
                }


            }
            catch
            {
                return "Entered directory path is not valid";
            }
        }

        /// <summary>
        /// Names checked by IsValid; a name added here also needs a branch in GetValidationError,
        /// or it never reports an error.
        /// </summary>
        static readonly string[] ValidatedProperties = 
        {
            "strScale",
        };
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion // INotifyPropertyChanged Members
    }
}
