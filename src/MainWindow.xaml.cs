/*
 * Manages a set of hexapod parameter entries, shown by name in a selector, with one entry's values
 * bound to the window, a property grid and a 3D view. HexList holds the data, Hexa.HexapodList
 * holds the names in the same order, and HexapodConfigurationData holds the sections of the
 * current file. Opening or loading a file runs ReadConfig to fill both lists and then puts four
 * built-in entries in front. The New, Save, Delete, Import and Export actions change the lists and
 * sections together, and New and Save write straight to the file path kept in application
 * settings. Choosing a name finds its data, rebinds the window, enables or disables editing and
 * resets the camera.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System;
using Microsoft.Win32;
using System.ComponentModel;
using System.Xml.Linq;
using SharpConfig;


namespace HexGenSizer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Kept in the same order as the names in Hexa.HexapodList, so an index in the selector is
        /// also an index here; selection and the duplicate checks match entries by name, so names
        /// are kept unique.
        /// </summary>
        List<HexapodData> HexList = new List<HexapodData>();
        /// <summary>
        /// Holds the sections of the current file; New, Save and Delete change single sections
        /// here, while the File Save items replace it with a configuration rebuilt from HexList.
        /// </summary>
        Configuration HexapodConfigurationData = new Configuration();
        /// <summary>
        /// Display colors, filled from application settings at load and edited through the options
        /// dialog.
        /// </summary>
        RenderColors CfgDisplay = new RenderColors();
        public MainWindow()
        {
            InitializeComponent();
            //Default Configuration File
            Hexa.HexapodList.Clear();
            // Loading also selects the first entry, so the camera reset that follows frames that
            // hexapod.
            LoadConfigFromFile();
            // Null arguments are passed because the handler reads neither of them.
            ResetViewClick(null, null);
        }
        private void FileExitClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
        /// <summary>
        /// The built-ins go in at indexes 0 to 3 of both lists, ahead of any entries read from a
        /// file; callers run this after ReadConfig, which clears the lists in replace mode.
        /// </summary>
        private void LoadDefaultHexapods()
        {
            HexapodData Hexapod;
            Hexapod = new HexapodData("HEX500-350HL");
            HexList.Insert(0, Hexapod);
            Hexa.HexapodList.Insert(0, Hexapod.GetHexapodName());
            Hexapod = new HexapodData("HEX300-230HL");
            HexList.Insert(1, Hexapod);
            Hexa.HexapodList.Insert(1, Hexapod.GetHexapodName());
            Hexapod = new HexapodData("HEX150-140HL");
            HexList.Insert(2, Hexapod);
            Hexa.HexapodList.Insert(2, Hexapod.GetHexapodName());
            Hexapod = new HexapodData("HEX150-125HL");
            HexList.Insert(3, Hexapod);
            Hexa.HexapodList.Insert(3, Hexapod.GetHexapodName());
        }
        private void LoadConfigFromFile()
        {
            // Any failure to load or read the stored file is ignored, and startup goes on with
            // whatever was read plus the built-ins.
            try
            {
                HexapodConfigurationData = Configuration.LoadFromFile(Properties.Settings.Default.HexFileSetting);
                ReadConfig(HexapodConfigurationData, false, null);
            }
            catch
            {
            }
            LoadDefaultHexapods();
            // Read-only hexapods cannot be deleted, and are not saved because every load adds the
            // built-ins again, so the Delete and Save menu items follow the selected hexapod's flag.
            DeleteHexapod.IsEnabled = !Hexa.SelectedHex.GetReadOnly();
            SaveHexapod.IsEnabled = !Hexa.SelectedHex.GetReadOnly();
            // The window's bindings use the selected hexapod, while the selector gets the name
            // list.
            this.DataContext = Hexa.SelectedHex;
            HexapodModel.DataContext = Hexa.HexapodList;
            // Index 0 is the first built-in, because the built-ins were inserted at the front.
            HexapodModel.SelectedIndex = 0;
            // An angle of 90 runs the gradient from the top color at the top down to the bottom
            // color.
            Viewprt.Background = new LinearGradientBrush(Properties.Settings.Default.TopColor, Properties.Settings.Default.BottomColor, 90);
            CfgDisplay.BottomFadeColor = Properties.Settings.Default.BottomColor;
            CfgDisplay.TopFadeColor = Properties.Settings.Default.TopColor;
        }
        private void FileSaveClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog SelectFileDlg = new SaveFileDialog();
            // The dialog starts at the current file, and OverwritePrompt is off because writing
            // over that file is the usual case for Save.
            SelectFileDlg.FileName = Properties.Settings.Default.HexFileSetting;
            // The filter is pairs of label and pattern separated by bars.
            SelectFileDlg.Filter = "NexHex config file|*.dat|All Files | *.*";
            SelectFileDlg.OverwritePrompt = false;
            bool? Result = SelectFileDlg.ShowDialog();
            if (Result == true)
            {
                // The configuration is rebuilt only after the dialog is accepted, so a cancel
                // leaves it unchanged.
                UpdateHexapodConfigurationData();
                string FileName = SelectFileDlg.FileName;
                try
                {
                    HexapodConfigurationData.SaveToFile(FileName);
                    // The stored path becomes the file that New Hexapod and Save Hexapod write to.
                    Properties.Settings.Default.HexFileSetting = SelectFileDlg.FileName;
                    Properties.Settings.Default.Save();

                }
                catch
                {
                    MessageBox.Show("Cannot save configuration file " + FileName, "File Save Failed", MessageBoxButton.OK);
                }
            }
        }
        private void FileOpenClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog OpenFileDlg = new OpenFileDialog();
            OpenFileDlg.FileName = "";
            OpenFileDlg.Filter = "NexHex config file|*.dat|All Files | *.*";
            bool? result = OpenFileDlg.ShowDialog();
            if (result == true)
            {
                try
                {
                    HexapodConfigurationData = Configuration.LoadFromFile(OpenFileDlg.FileName);
                    // In replace mode ReadConfig clears both lists before reading, and the
                    // built-ins are then inserted in front of the file's entries.
                    ReadConfig(HexapodConfigurationData, false, null);
                    LoadDefaultHexapods();
                    // Clearing and setting ItemsSource again makes the selector read the list
                    // anew; clearing also empties the selection, which the selection handler
                    // ignores.
                    HexapodModel.ClearValue(ItemsControl.ItemsSourceProperty);
                    HexapodModel.SetValue(ItemsControl.ItemsSourceProperty, Hexa.HexapodList);
                    HexapodModel.SelectedIndex = 0;
                    // The path changes only after a successful load, so a file that fails to load
                    // leaves the previous path in use.
                    Properties.Settings.Default.HexFileSetting = OpenFileDlg.FileName;
                    Properties.Settings.Default.Save();

                }
                catch
                {
                    MessageBox.Show("Invalid Data in Hex Configuration File. File not loaded", "Invalid File format", MessageBoxButton.OK);
                }

            }
        }
        private void FileSaveAsClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog SelectFileDlg = new SaveFileDialog();
            SelectFileDlg.FileName = Properties.Settings.Default.HexFileSetting;
            SelectFileDlg.Filter = "NexHex config file|*.dat|All Files | *.*";
            // Unlike Save, Save As asks before writing over an existing file.
            SelectFileDlg.OverwritePrompt = true;
            bool? Result = SelectFileDlg.ShowDialog();
            if (Result == true)
            {
                string FileName = SelectFileDlg.FileName;
                UpdateHexapodConfigurationData();
                try
                {
                    HexapodConfigurationData.SaveToFile(FileName);
                    Properties.Settings.Default.HexFileSetting = SelectFileDlg.FileName;
                    Properties.Settings.Default.Save();
                }
                catch
                {
                    MessageBox.Show("Cannot save configuration file " + FileName, "File Save Failed", MessageBoxButton.OK);
                }
            }
        }
        /// <summary>
        /// This rebuilds the whole configuration from HexList, one section per editable hexapod:
        /// LoadDefaultHexapods adds the read-only built-ins at every load, so saving them too would
        /// list them twice. It adds an explicit ReadOnly setting, which ReadConfig uses to restore
        /// the flag.
        /// </summary>
        private void UpdateHexapodConfigurationData()
        {
            // Starting from an empty configuration means entries that are no longer in HexList are
            // not written.
            Configuration CFG = new Configuration();
            foreach (HexapodData HEX in HexList)
            {
                if (HEX.GetReadOnly()) continue;
                Section Sec = Section.FromObject<HexapodData>(HEX.GetHexapodName(), HEX);
                Setting ReadOnlySetting = new Setting("ReadOnly");
                // Read-only entries are skipped above, so this value is false for every section
                // written here.
                ReadOnlySetting.BoolValue = HEX.GetReadOnly();
                Sec.Add(ReadOnlySetting);
                CFG.Add(Sec);
            }
            // Later single-section changes from New, Save and Delete work on this rebuilt set.
            HexapodConfigurationData = CFG;
        }
        private void ForceUpdate(object sender, EventArgs e)
        {
            // Setting SelectedObject to the object it already holds would not count as a change,
            // so it is cleared first to make the grid read every property again; this runs when
            // the selected hexapod raises InternalParameterChange.
            PropGrid.ClearValue(PropertyTools.Wpf.PropertyGrid.SelectedObjectProperty);
            PropGrid.SelectedObject = Hexa.SelectedHex;
        }
        /// <summary>
        /// In replace mode it reads cfgin into emptied lists. In import mode it reads importCFG,
        /// keeps the current entries and adds each accepted section to cfgin, so a later save
        /// writes it. Each section becomes one HexapodData named after the section.
        /// </summary>
        private void ReadConfig(Configuration cfgin, bool importmode, Configuration importCFG)
        {
            double D = 0.0;
            bool ok = false;
            if (importmode == false)
            {
                Hexa.HexapodList.Clear();
                HexList.Clear();
            }
            Configuration CFG;
            if (importmode) CFG = importCFG;
            else CFG = cfgin;
            foreach (Section sec in CFG)
            {
                HexapodData TempData = new HexapodData();
                // ok decides whether this entry is appended to the lists; only the duplicate check
                // in import mode clears it.
                ok = true;
                TempData.SetHexapodName(sec.Name);
                foreach (Setting st in sec)
                {
                    // Array settings are skipped.
                    if (!st.IsArray)
                    {
                        // Only values that parse as a double, and the tool offset's x,y,z text,
                        // reach the named fields. Any other value is checked only as the ReadOnly
                        // flag.
                        if (Double.TryParse(st.StringValue, out D) || st.Name == "CarriageToToolOffset")
                        {
                            // A numeric setting whose name is not listed here is dropped without
                            // notice.
                            switch (st.Name)
                            {
                                case "BasePivotHeight":
                                    {
                                        TempData.BasePivotHeight = D;
                                        break;
                                    }
                                case "BaseToPlatformPivotOffset":
                                    {
                                        TempData.BaseToPlatformPivotOffset = D;
                                        break;
                                    }
                                case "BasePivotRadius":
                                    {
                                        TempData.BasePivotRadius = D;
                                        break;
                                    }
                                case "BasePivotAngleSeparation":
                                    {
                                        TempData.BasePivotAngleSeparation = D;
                                        break;
                                    }
                                case "PlatformPivotAngleSeparation":
                                    {
                                        TempData.PlatformPivotAngleSeparation = D;
                                        break;
                                    }
                                case "PlatformPivotRadius":
                                    {
                                        TempData.PlatformPivotRadius = D;
                                        break;
                                    }
                                case "PlatformPivotToMountingSurface":
                                    {
                                        TempData.PlatformPivotToMountingSurface = D;
                                        break;
                                    }
                                case "StrutTravel":
                                    {
                                        TempData.StrutTravel = D;
                                        break;
                                    }
                                case "StrutDiameter":
                                    {
                                        TempData.StrutDiameter = D;
                                        break;
                                    }
                                case "CarriageToToolOffset":
                                    {
                                        // The offset is stored as x,y,z text, so "10,0,25.5" gives
                                        // (10, 0, 25.5); fewer than three parts or a part that is
                                        // not a number ends in the zero vector below.
                                        string[] Temp = st.StringValue.Split(',');
                                        try
                                        {
                                            TempData.CarriageToToolOffset = new Vector3D(Convert.ToDouble(Temp[0]), Convert.ToDouble(Temp[1]), Convert.ToDouble(Temp[2]));
                                        }
                                        catch
                                        {
                                            TempData.CarriageToToolOffset = new Vector3D(0, 0, 0);
                                        }
                                        break;
                                    }

                            }

                        }
                        else
                        {
                            if (st.Name == "ReadOnly")
                            {
                                // Only the exact text True sets the flag; any other text,
                                // including lowercase true, leaves the entry editable.
                                if (st.StringValue == "True")
                                {
                                    TempData.SetReadOnly(true);
                                }
                                else
                                {
                                    TempData.SetReadOnly(false);
                                }
                            }
                        }
                    }
                }
                if (importmode)//Check for existing hexapod
                {
                    // A name that matches an editable entry asks whether to overwrite it, and a
                    // name that matches a read-only entry is skipped without asking. In both cases
                    // ok becomes false, because a replaced entry keeps its place and needs no new
                    // list item.
                    for (int i = 0; i < HexList.Count; i++)
                    {
                        if (HexList[i].GetHexapodName() == TempData.GetHexapodName())
                        {
                            if ((HexList[i].GetReadOnly() == false)) {
                                if (MessageBox.Show("A hexapod with the name " + HexList[i].GetHexapodName() + " already exists in the current configuration file.  Click on Yes to overwrite or No to not import this Hexapod", "Duplicate Hexapod Name", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    // Replacing at the same index keeps the name list in step,
                                    // since the name does not change.
                                    HexList[i] = TempData;
                                    // The section is replaced too, so a later save writes the imported values.
                                    cfgin.Remove(TempData.GetHexapodName());
                                    cfgin.Add(Section.FromObject<HexapodData>(TempData.GetHexapodName(), TempData));
                                }
                            }
                            ok = false;
                            break;

                        }
                    }
                    // A new name also becomes a section of the current configuration.
                    if (ok)
                    {
                        cfgin.Add(Section.FromObject<HexapodData>(TempData.GetHexapodName(), TempData));

                    }
                }

                // For example, importing sections A and B, where A matches an editable entry and B
                // is new: after a Yes, A is replaced in place, and only B is appended to both
                // lists.
                if (ok)
                {
                    Hexa.HexapodList.Add(TempData.GetHexapodName());
                    HexList.Add(TempData);
                }
            }
        }
        private void HexapodModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while ItemsSource is cleared for a rebind, so those changes
            // leave the selection as it was.
            if (HexapodModel.SelectedItem != null)
            {
                string HexapodModelName = HexapodModel.SelectedItem.ToString();
                // Matching is by name, and the loop stops at the first match.
                foreach (HexapodData Hexapod in HexList)
                {
                    if (Hexapod.GetHexapodName() == HexapodModelName)
                    {
                        // The grid's refresh handler moves from the previous hexapod to this one.
                        Hexa.SelectedHex.InternalParameterChange -= ForceUpdate;
                        Hexa.SelectedHex = Hexapod;
                        Hexa.SelectedHex.InternalParameterChange += ForceUpdate;
                        this.DataContext = Hexa.SelectedHex;
                        DeleteHexapod.IsEnabled = !Hexapod.GetReadOnly();
                        SaveHexapod.IsEnabled = !Hexapod.GetReadOnly();
                        // Each new selection reframes the view.
                        ResetViewClick(null, null);
                        return;
                    }
                }
            }
        }
        private void DeleteHexapodClick(object sender, RoutedEventArgs e)
        {
            // The entry leaves the configuration, the data list and the name list, but nothing is
            // written to the file until a save.
            HexapodConfigurationData.Remove(Hexa.SelectedHex.GetHexapodName());
            HexList.Remove(Hexa.SelectedHex);
            Hexa.HexapodList.Remove(Hexa.SelectedHex.GetHexapodName());
            // The index is read before ItemsSource is cleared, because clearing resets the
            // selection. It then moves back one place, so deleting at index 5 selects index 4,
            // while index 0 stays 0 and selects the entry that moved up.
            int i = HexapodModel.SelectedIndex;
            if (i >= 1) i--;
            HexapodModel.ClearValue(ItemsControl.ItemsSourceProperty);
            HexapodModel.SetValue(ItemsControl.ItemsSourceProperty, Hexa.HexapodList);
            HexapodModel.SelectedIndex = i;
        }

        private void NewHexapodClick(object sender, RoutedEventArgs e)
        {
            InDLG dlg = new InDLG("Hexapod New", "Enter name of new Hexapod Configuration:", "NewHex");
            bool? Answer = dlg.ShowDialog();

            if (Answer == true)
            {
                string HexName = dlg.Answer;
                // A name already in HexList is refused, because entries and sections are found by
                // name.
                if (HexList.FindIndex(x => x.GetHexapodName() == HexName) < 0)
                {
                    // The new entry copies the values of the selected hexapod, so a built-in can
                    // serve as a template; the copy is made editable and renamed.
                    HexapodData TempData = Hexa.SelectedHex.Copy();
                    TempData.SetReadOnly(false);
                    TempData.SetHexapodName(HexName);
                    Section Sec = Section.FromObject<HexapodData>(dlg.Answer, TempData);
                    HexapodConfigurationData.Add(Sec);
                    try
                    {
                        // The whole configuration is written to the current file at once, and the
                        // entry joins the lists only if that write succeeds.
                        HexapodConfigurationData.SaveToFile(Properties.Settings.Default.HexFileSetting);
                        Hexa.HexapodList.Add(TempData.GetHexapodName());
                        HexList.Add(TempData);
                        // The last index of HexList is also the new name's index in the selector,
                        // because both lists were appended together.
                        int i = HexList.Count - 1;
                        HexapodModel.ClearValue(ItemsControl.ItemsSourceProperty);
                        HexapodModel.SetValue(ItemsControl.ItemsSourceProperty, Hexa.HexapodList);
                        HexapodModel.SelectedIndex = i;

                    }
                    catch
                    {
                        // The section leaves the configuration again, as the hexapod is not listed.
                        HexapodConfigurationData.Remove(Sec);
                        MessageBox.Show("Cannot save hexapod " + dlg.Answer + " to configuration file " + Properties.Settings.Default.HexFileSetting + ".", "Hexapod Save-As Failed", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("A hexapod with the name '" + dlg.Answer + "' already exists.", "New Hexapod request failed ", MessageBoxButton.OK);
                }
            }
        }
        private void ResetViewClick(object sender, RoutedEventArgs e)
        {
            // The model is fitted first, and the camera is then set at a fixed angle scaled by the
            // camera width. With width 740 the factor is 1: the camera sits at (-650, -650, 650)
            // looking along (650, 650, -470), so it aims at (0, 0, 180), above the origin, from
            // the -x, -y side. With width 1480 every value doubles.
            Viewprt.ZoomExtents();
            // The cast needs the viewport's camera to be an OrthographicCamera.
            OrthographicCamera cam = (OrthographicCamera)Viewprt.Camera;
            cam.LookDirection = new Vector3D(650 * cam.Width / 740, 650 * cam.Width / 740, -470 * cam.Width / 740);
            cam.Position = new Point3D(-650 * cam.Width / 740, -650 * cam.Width / 740, 650 * cam.Width / 740);
            // Z is up in this view.
            cam.UpDirection = new Vector3D(0, 0, 1);
        }

        private void SaveHexapodClick(object sender, RoutedEventArgs e)
        {
            Section Sec = Section.FromObject<HexapodData>(Hexa.SelectedHex.GetHexapodName(), Hexa.SelectedHex);
            // Only the first section with the name is removed, and the loop stops right away
            // because going on with the enumeration after a removal can throw.
            foreach (Section temp in HexapodConfigurationData)
            {
                if (temp.Name == Hexa.SelectedHex.GetHexapodName())
                {
                    HexapodConfigurationData.Remove(temp);
                    break;
                }
            }
            // The replacement is added at the end, so the saved file lists this hexapod last.
            HexapodConfigurationData.Add(Sec);
            try
            {
                // Unlike the File Save items, this writes the configuration as it is, without
                // rebuilding it from HexList.
                HexapodConfigurationData.SaveToFile(Properties.Settings.Default.HexFileSetting);
            }
            catch
            {
                MessageBox.Show("Cannot save hexapod " + Hexa.SelectedHex.GetHexapodName() + " to configuration file " + Properties.Settings.Default.HexFileSetting + ".", "Hexapod Save Failed", MessageBoxButton.OK);
            }

        }


        private void FileImportClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog OpenFileDlg = new OpenFileDialog();
            // The dialog starts at the current file.
            OpenFileDlg.FileName = Properties.Settings.Default.HexFileSetting;
            OpenFileDlg.Filter = "NexHex config file|*.dat|All Files | *.*";
            bool? result = OpenFileDlg.ShowDialog();
            if (result == true)
            {
                try
                {
                    Configuration temp = Configuration.LoadFromFile(OpenFileDlg.FileName);
                    // Import mode keeps the current entries and merges the chosen file's sections
                    // into the current configuration; the built-ins are not added again because
                    // the lists are not cleared.
                    ReadConfig(HexapodConfigurationData, true, temp);
                    HexapodModel.ClearValue(ItemsControl.ItemsSourceProperty);
                    HexapodModel.SetValue(ItemsControl.ItemsSourceProperty, Hexa.HexapodList);
                    // After the rebind the selection goes back to the first entry.
                    HexapodModel.SelectedIndex = 0;
                }
                catch
                {
                    MessageBox.Show("Invalid Data in Hex Configuration File. File not loaded", "Invalid File format", MessageBoxButton.OK);
                }

            }
        }

        private void ExportHexapodClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog SelectFileDlg = new SaveFileDialog();
            // The file name starts as the hexapod name with .dat.
            SelectFileDlg.FileName = Hexa.SelectedHex.GetHexapodName()+".dat";
            SelectFileDlg.Filter = "NexHex config file|*.dat|All Files | *.*";
            SelectFileDlg.OverwritePrompt = true;
            bool? Result = SelectFileDlg.ShowDialog();
            if (Result == true)
            {
                // The export is a configuration with one section and the ReadOnly flag written,
                // which ReadConfig reads back; a read-only entry that is exported comes back
                // read-only when imported.
                Configuration CFG = new Configuration();
                Section Sec = Section.FromObject<HexapodData>(Hexa.SelectedHex.GetHexapodName(), Hexa.SelectedHex);
                Setting ReadOnlySetting = new Setting("ReadOnly");
                ReadOnlySetting.BoolValue = Hexa.SelectedHex.GetReadOnly();
                Sec.Add(ReadOnlySetting);
                CFG.Add(Sec);
                string FileName = SelectFileDlg.FileName;
                try
                {
                    // An export changes neither the current configuration nor the stored file
                    // path.
                    CFG.SaveToFile(FileName);
                }
                catch
                {
                    MessageBox.Show("Cannot export hexapod " + Hexa.SelectedHex.GetHexapodName() + " to file " + FileName + ".", "Hexapod Export Failed", MessageBoxButton.OK);
                }
            }
        }
 
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        private void SetOptionsClick(object sender, RoutedEventArgs e)
        {
            var window = new PropertyTools.Wpf.PropertyDialog();
            // The dialog edits CfgDisplay directly.
            window.DataContext = CfgDisplay;
            window.ShowDialog();
            // ShowDialog blocks, so these lines run after the dialog closes; they apply the colors
            // however it was closed and store them for the next start.
            Viewprt.Background = new LinearGradientBrush(CfgDisplay.TopFadeColor, CfgDisplay.BottomFadeColor, 90);
            Properties.Settings.Default.BottomColor = CfgDisplay.BottomFadeColor;
            Properties.Settings.Default.TopColor = CfgDisplay.TopFadeColor;
            Properties.Settings.Default.Save();
        }
    }
}
