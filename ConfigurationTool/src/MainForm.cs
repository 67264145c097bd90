/*
 * Edits the emulator settings for one game image or image folder at a time and writes them through
 * the shared Configuration store. Choosing File > Configure looks up or creates an Emulator keyed
 * by the chosen path, and RefreshEmulatorControls copies its values into the controls. From then
 * on each control's change handler writes straight back into that same emulator object and sets
 * dataChanged. Save writes the configuration only when the emulator reports itself valid, Test
 * requires a successful save before launching a game monitor process, and closing the form asks to
 * save any pending changes.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace ElsaNo.GameGallery.ConfigurationTool
{
    /// <summary>
    /// The main form for the configuration tool
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
        #region Private Member Variables
        /// <summary>
        /// Owns the tool tips created in InitializeComponent; released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FolderBrowserDialog configureFolderDialog;
        private System.Windows.Forms.FolderBrowserDialog romDirectoryDialog;
        private System.Windows.Forms.OpenFileDialog configureImageDialog;
        private System.Windows.Forms.OpenFileDialog filenameDialog;
        private System.Windows.Forms.MenuItem exit;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem save;
        private MenuItem about;
        private MenuItem menuItem7;
        private MenuItem menuItem6;
        private MenuItem options;
        private CheckBox standalone;
        private MainMenu menu;
        private ToolTip toolTips;
        private Label windowStateLabel;
        private ComboBox windowState;
        private Label argumentsLabel;
        private TextBox arguments;
        private Label romDirectoryLabel;
        private Label extensionsLabel;
        private OpenFileDialog testEmulatorDialog;
        private CheckBox closeMediaCenter;
        private MenuItem imageRenamer;
        private TextBox extensions;
        private TextBox romDirectory;
        private TextBox filename;
        private Button browseRomDirectory;
        private Button browseFilename;
        private GroupBox emulatorSettings;
        private Label filenameLabel;
        private StatusBar status;
        private ErrorProvider errors;
        private ComboBox buttons;
        private MenuItem test;
        private MenuItem viewErrorLog;
        private MenuItem fileMenu;
        private MenuItem toolsMenu;
        private MenuItem helpMenu;
        private MenuItem configureFolder;
        private MenuItem configureImage;
        private Label remoteButtonsLabel;
        private Label keyLabel;
        private MenuItem configure;
        private CheckBox killOnStop;
        /// <summary>
        /// Custom text box that raises KeyParsed once a key is captured; the key is stored against
        /// the remote button selected in the buttons combo.
        /// </summary>
        private KeyParserTextBox keyParser;
        private CheckBox rememberLastPlayed;

        /// <summary>
        /// The settings being edited; null until a folder or image is configured, which is why
        /// every handler that touches it runs only after the settings group becomes visible.
        /// </summary>
        private Emulator emulator;
        /// <summary>
        /// Set by every change handler and cleared after a successful save or after a new emulator
        /// is loaded; drives the prompts in MainForm_Closing and test_Click.
        /// </summary>
        private bool dataChanged = false;
        /// <summary>
        /// The process started by Test; non-null only while a launched game has not yet been
        /// reported as exited.
        /// </summary>
        private Process gameMonitor;
        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }
        #endregion
        #region Methods
        #region Private Methods
        /// <summary>
        /// Dispose of form components
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed components are released when disposing; the base class handles the
            // window itself.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout and event wiring; the settings group starts hidden and Test starts
        /// disabled until RefreshEmulatorControls shows them for a chosen emulator, and the -20
        /// error icon padding set here is replaced in MainForm_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
            this.configureFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.romDirectoryDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.configureImageDialog = new System.Windows.Forms.OpenFileDialog();
            this.filenameDialog = new System.Windows.Forms.OpenFileDialog();
            this.menu = new System.Windows.Forms.MainMenu();
            this.fileMenu = new System.Windows.Forms.MenuItem();
            this.configure = new System.Windows.Forms.MenuItem();
            this.configureFolder = new System.Windows.Forms.MenuItem();
            this.configureImage = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.options = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.save = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.exit = new System.Windows.Forms.MenuItem();
            this.toolsMenu = new System.Windows.Forms.MenuItem();
            this.test = new System.Windows.Forms.MenuItem();
            this.viewErrorLog = new System.Windows.Forms.MenuItem();
            this.helpMenu = new System.Windows.Forms.MenuItem();
            this.about = new System.Windows.Forms.MenuItem();
            this.imageRenamer = new System.Windows.Forms.MenuItem();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.standalone = new System.Windows.Forms.CheckBox();
            this.windowState = new System.Windows.Forms.ComboBox();
            this.arguments = new System.Windows.Forms.TextBox();
            this.closeMediaCenter = new System.Windows.Forms.CheckBox();
            this.extensions = new System.Windows.Forms.TextBox();
            this.romDirectory = new System.Windows.Forms.TextBox();
            this.filename = new System.Windows.Forms.TextBox();
            this.buttons = new System.Windows.Forms.ComboBox();
            this.killOnStop = new System.Windows.Forms.CheckBox();
            this.rememberLastPlayed = new System.Windows.Forms.CheckBox();
            this.status = new System.Windows.Forms.StatusBar();
            this.windowStateLabel = new System.Windows.Forms.Label();
            this.argumentsLabel = new System.Windows.Forms.Label();
            this.romDirectoryLabel = new System.Windows.Forms.Label();
            this.filenameLabel = new System.Windows.Forms.Label();
            this.extensionsLabel = new System.Windows.Forms.Label();
            this.browseRomDirectory = new System.Windows.Forms.Button();
            this.browseFilename = new System.Windows.Forms.Button();
            this.emulatorSettings = new System.Windows.Forms.GroupBox();
            this.keyParser = new ElsaNo.GameGallery.ConfigurationTool.KeyParserTextBox();
            this.keyLabel = new System.Windows.Forms.Label();
            this.remoteButtonsLabel = new System.Windows.Forms.Label();
            this.errors = new System.Windows.Forms.ErrorProvider();
            this.testEmulatorDialog = new System.Windows.Forms.OpenFileDialog();
            this.emulatorSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // configureFolderDialog
            // 
            this.configureFolderDialog.Description = "Locate the image folder to configure";
            // 
            // configureImageDialog
            // 
            this.configureImageDialog.Filter = "Image files|*.jpg";
            this.configureImageDialog.Title = "Locate the image to configure";
            // 
            // filenameDialog
            // 
            this.filenameDialog.Filter = "All Files (*.*)|*.*";
            // 
            // menu
            // 
            this.menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileMenu,
            this.toolsMenu,
            this.helpMenu});
            // 
            // fileMenu
            // 
            this.fileMenu.Index = 0;
            this.fileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.configure,
            this.menuItem7,
            this.options,
            this.menuItem6,
            this.save,
            this.menuItem3,
            this.exit});
            this.fileMenu.Text = "File";
            // 
            // configure
            // 
            this.configure.Index = 0;
            this.configure.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.configureFolder,
            this.configureImage});
            this.configure.Text = "Configure";
            // 
            // configureFolder
            // 
            this.configureFolder.Index = 0;
            this.configureFolder.Text = "Folder...";
            this.configureFolder.Click += new System.EventHandler(this.configureFolder_Click);
            // 
            // configureImage
            // 
            this.configureImage.Index = 1;
            this.configureImage.Text = "Image...";
            this.configureImage.Click += new System.EventHandler(this.configureImage_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 1;
            this.menuItem7.Text = "-";
            // 
            // options
            // 
            this.options.Index = 2;
            this.options.Text = "Options...";
            this.options.Click += new System.EventHandler(this.options_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "-";
            // 
            // save
            // 
            this.save.Index = 4;
            this.save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
            this.save.Text = "Save";
            this.save.Click += new System.EventHandler(this.save_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "-";
            // 
            // exit
            // 
            this.exit.Index = 6;
            this.exit.Text = "Exit";
            this.exit.Click += new System.EventHandler(this.exit_Click);
            // 
            // toolsMenu
            // 
            this.toolsMenu.Index = 1;
            this.toolsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.test,
            this.viewErrorLog});
            this.toolsMenu.Text = "Tools";
            // 
            // test
            // 
            this.test.Enabled = false;
            this.test.Index = 0;
            this.test.Text = "Test Emulator...";
            this.test.Click += new System.EventHandler(this.test_Click);
            // 
            // viewErrorLog
            // 
            this.viewErrorLog.Index = 1;
            this.viewErrorLog.Text = "View Error Log...";
            this.viewErrorLog.Click += new System.EventHandler(this.viewErrorLog_Click);
            // 
            // helpMenu
            // 
            this.helpMenu.Index = 2;
            this.helpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.about});
            this.helpMenu.Text = "Help";
            // 
            // about
            // 
            this.about.Index = 0;
            this.about.Text = "About...";
            this.about.Click += new System.EventHandler(this.about_Click);
            // 
            // imageRenamer
            // 
            this.imageRenamer.Index = -1;
            this.imageRenamer.Text = "";
            // 
            // standalone
            // 
            this.standalone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.standalone.Location = new System.Drawing.Point(160, 200);
            this.standalone.Name = "standalone";
            this.standalone.Size = new System.Drawing.Size(216, 24);
            this.standalone.TabIndex = 5;
            this.standalone.Text = "Standalone game?";
            this.toolTips.SetToolTip(this.standalone, "If checked, indicates that the emulator is a standalone game that does not requir" +
        "e roms");
            this.standalone.CheckedChanged += new System.EventHandler(this.standalone_CheckedChanged);
            // 
            // windowState
            // 
            this.windowState.Location = new System.Drawing.Point(160, 88);
            this.windowState.Name = "windowState";
            this.windowState.Size = new System.Drawing.Size(121, 21);
            this.windowState.TabIndex = 3;
            this.toolTips.SetToolTip(this.windowState, "The state of the emulator window when launched");
            this.windowState.Validating += new System.ComponentModel.CancelEventHandler(this.windowState_Validating);
            this.windowState.SelectedIndexChanged += new System.EventHandler(this.windowState_SelectedIndexChanged);
            // 
            // arguments
            // 
            this.errors.SetIconPadding(this.arguments, -20);
            this.arguments.Location = new System.Drawing.Point(160, 56);
            this.arguments.Name = "arguments";
            this.arguments.Size = new System.Drawing.Size(272, 20);
            this.arguments.TabIndex = 2;
            this.arguments.Text = "";
            this.toolTips.SetToolTip(this.arguments, "The command line arguments to use with the emulator. Use %romFileName% to specify" +
        " the rom filename or %romName% for the rom name without the directory path and e" +
        "xtension");
            this.arguments.Validating += new System.ComponentModel.CancelEventHandler(this.arguments_Validating);
            this.arguments.TextChanged += new System.EventHandler(this.arguments_TextChanged);
            // 
            // closeMediaCenter
            // 
            this.closeMediaCenter.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.closeMediaCenter.Location = new System.Drawing.Point(160, 176);
            this.closeMediaCenter.Name = "closeMediaCenter";
            this.closeMediaCenter.Size = new System.Drawing.Size(264, 24);
            this.closeMediaCenter.TabIndex = 4;
            this.closeMediaCenter.Text = "Close Media Center when game is launched";
            this.toolTips.SetToolTip(this.closeMediaCenter, "If checked, will close Media Center when a game is launched and will restart Medi" +
        "a Center when a game exits");
            this.closeMediaCenter.CheckedChanged += new System.EventHandler(this.closeMediaCenter_CheckedChanged);
            // 
            // extensions
            // 
            this.errors.SetIconPadding(this.extensions, -20);
            this.extensions.Location = new System.Drawing.Point(160, 288);
            this.extensions.Name = "extensions";
            this.extensions.Size = new System.Drawing.Size(104, 20);
            this.extensions.TabIndex = 11;
            this.extensions.Text = "";
            this.toolTips.SetToolTip(this.extensions, "The filename extensions of the emulator roms, separated by a semi-colon (;). Leav" +
        "e blank to support all extensions.");
            this.extensions.Validating += new System.ComponentModel.CancelEventHandler(this.extensions_Validating);
            this.extensions.TextChanged += new System.EventHandler(this.extensions_TextChanged);
            // 
            // romDirectory
            // 
            this.errors.SetIconPadding(this.romDirectory, -20);
            this.romDirectory.Location = new System.Drawing.Point(160, 256);
            this.romDirectory.Name = "romDirectory";
            this.romDirectory.Size = new System.Drawing.Size(272, 20);
            this.romDirectory.TabIndex = 9;
            this.romDirectory.Text = "";
            this.toolTips.SetToolTip(this.romDirectory, "The directory that contains all of the emulator roms");
            this.romDirectory.Validating += new System.ComponentModel.CancelEventHandler(this.romDirectory_Validating);
            this.romDirectory.TextChanged += new System.EventHandler(this.romDirectory_TextChanged);
            // 
            // filename
            // 
            this.errors.SetIconPadding(this.filename, -20);
            this.filename.Location = new System.Drawing.Point(160, 24);
            this.filename.Name = "filename";
            this.filename.Size = new System.Drawing.Size(272, 20);
            this.filename.TabIndex = 0;
            this.filename.Text = "";
            this.toolTips.SetToolTip(this.filename, "The filename of the emulator");
            this.filename.Validating += new System.ComponentModel.CancelEventHandler(this.filename_Validating);
            this.filename.TextChanged += new System.EventHandler(this.filename_TextChanged);
            // 
            // buttons
            // 
            this.buttons.DisplayMember = "Name";
            this.buttons.Location = new System.Drawing.Point(160, 120);
            this.buttons.Name = "buttons";
            this.buttons.Size = new System.Drawing.Size(120, 21);
            this.buttons.TabIndex = 6;
            this.toolTips.SetToolTip(this.buttons, "The Media Center remote control buttons that are supported");
            this.buttons.SelectedIndexChanged += new System.EventHandler(this.buttons_SelectedIndexChanged);
            // 
            // killOnStop
            // 
            this.killOnStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.killOnStop.Location = new System.Drawing.Point(160, 152);
            this.killOnStop.Name = "killOnStop";
            this.killOnStop.Size = new System.Drawing.Size(264, 24);
            this.killOnStop.TabIndex = 8;
            this.killOnStop.Text = "Force emulator to close on stop button";
            this.toolTips.SetToolTip(this.killOnStop, "If checked, forces the emulator process to close when the stop button is pressed");
            this.killOnStop.CheckedChanged += new System.EventHandler(this.killOnStop_CheckedChanged);
            // 
            // rememberLastPlayed
            // 
            this.rememberLastPlayed.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rememberLastPlayed.Location = new System.Drawing.Point(160, 224);
            this.rememberLastPlayed.Name = "rememberLastPlayed";
            this.rememberLastPlayed.Size = new System.Drawing.Size(216, 24);
            this.rememberLastPlayed.TabIndex = 54;
            this.rememberLastPlayed.Text = "Remember date last played";
            this.toolTips.SetToolTip(this.rememberLastPlayed, "If checked, will show the date last played in the Picture Details screen");
            this.rememberLastPlayed.CheckedChanged += new System.EventHandler(this.rememberLastPlayed_CheckedChanged);
            // 
            // status
            // 
            this.status.Location = new System.Drawing.Point(0, 339);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(488, 22);
            this.status.TabIndex = 19;
            // 
            // windowStateLabel
            // 
            this.windowStateLabel.Location = new System.Drawing.Point(48, 88);
            this.windowStateLabel.Name = "windowStateLabel";
            this.windowStateLabel.Size = new System.Drawing.Size(104, 23);
            this.windowStateLabel.TabIndex = 48;
            this.windowStateLabel.Text = "Window State";
            this.windowStateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // argumentsLabel
            // 
            this.argumentsLabel.Location = new System.Drawing.Point(16, 56);
            this.argumentsLabel.Name = "argumentsLabel";
            this.argumentsLabel.Size = new System.Drawing.Size(136, 23);
            this.argumentsLabel.TabIndex = 46;
            this.argumentsLabel.Text = "Command line arguments";
            this.argumentsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // romDirectoryLabel
            // 
            this.romDirectoryLabel.Location = new System.Drawing.Point(24, 256);
            this.romDirectoryLabel.Name = "romDirectoryLabel";
            this.romDirectoryLabel.Size = new System.Drawing.Size(128, 23);
            this.romDirectoryLabel.TabIndex = 44;
            this.romDirectoryLabel.Text = "Rom directory";
            this.romDirectoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // filenameLabel
            // 
            this.filenameLabel.Location = new System.Drawing.Point(32, 24);
            this.filenameLabel.Name = "filenameLabel";
            this.filenameLabel.Size = new System.Drawing.Size(120, 23);
            this.filenameLabel.TabIndex = 43;
            this.filenameLabel.Text = "Emulator filename";
            this.filenameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // extensionsLabel
            // 
            this.extensionsLabel.Location = new System.Drawing.Point(16, 288);
            this.extensionsLabel.Name = "extensionsLabel";
            this.extensionsLabel.Size = new System.Drawing.Size(136, 23);
            this.extensionsLabel.TabIndex = 42;
            this.extensionsLabel.Text = "Rom filename extensions";
            this.extensionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // browseRomDirectory
            // 
            this.browseRomDirectory.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.browseRomDirectory.Location = new System.Drawing.Point(432, 256);
            this.browseRomDirectory.Name = "browseRomDirectory";
            this.browseRomDirectory.Size = new System.Drawing.Size(24, 23);
            this.browseRomDirectory.TabIndex = 10;
            this.browseRomDirectory.Text = "...";
            this.browseRomDirectory.Click += new System.EventHandler(this.browseRomDirectory_Click);
            // 
            // browseFilename
            // 
            this.browseFilename.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.browseFilename.Location = new System.Drawing.Point(432, 24);
            this.browseFilename.Name = "browseFilename";
            this.browseFilename.Size = new System.Drawing.Size(24, 23);
            this.browseFilename.TabIndex = 1;
            this.browseFilename.Text = "...";
            this.browseFilename.Click += new System.EventHandler(this.browseFilename_Click);
            // 
            // emulatorSettings
            // 
            this.emulatorSettings.Controls.Add(this.rememberLastPlayed);
            this.emulatorSettings.Controls.Add(this.keyParser);
            this.emulatorSettings.Controls.Add(this.killOnStop);
            this.emulatorSettings.Controls.Add(this.keyLabel);
            this.emulatorSettings.Controls.Add(this.remoteButtonsLabel);
            this.emulatorSettings.Controls.Add(this.buttons);
            this.emulatorSettings.Controls.Add(this.standalone);
            this.emulatorSettings.Controls.Add(this.windowStateLabel);
            this.emulatorSettings.Controls.Add(this.windowState);
            this.emulatorSettings.Controls.Add(this.argumentsLabel);
            this.emulatorSettings.Controls.Add(this.romDirectoryLabel);
            this.emulatorSettings.Controls.Add(this.arguments);
            this.emulatorSettings.Controls.Add(this.filenameLabel);
            this.emulatorSettings.Controls.Add(this.extensionsLabel);
            this.emulatorSettings.Controls.Add(this.closeMediaCenter);
            this.emulatorSettings.Controls.Add(this.extensions);
            this.emulatorSettings.Controls.Add(this.romDirectory);
            this.emulatorSettings.Controls.Add(this.filename);
            this.emulatorSettings.Controls.Add(this.browseRomDirectory);
            this.emulatorSettings.Controls.Add(this.browseFilename);
            this.emulatorSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.emulatorSettings.Location = new System.Drawing.Point(8, 8);
            this.emulatorSettings.Name = "emulatorSettings";
            this.emulatorSettings.Size = new System.Drawing.Size(472, 320);
            this.emulatorSettings.TabIndex = 49;
            this.emulatorSettings.TabStop = false;
            this.emulatorSettings.Text = "Emulator Settings";
            this.emulatorSettings.Visible = false;
            // 
            // keyParser
            // 
            this.keyParser.BackColor = System.Drawing.SystemColors.Control;
            this.keyParser.KeyCode = null;
            this.keyParser.Location = new System.Drawing.Point(328, 120);
            this.keyParser.Name = "keyParser";
            this.keyParser.TabIndex = 53;
            this.keyParser.Text = "";
            // 
            // keyLabel
            // 
            this.keyLabel.Location = new System.Drawing.Point(288, 120);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(32, 23);
            this.keyLabel.TabIndex = 52;
            this.keyLabel.Text = "Key";
            this.keyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // remoteButtonsLabel
            // 
            this.remoteButtonsLabel.Location = new System.Drawing.Point(24, 120);
            this.remoteButtonsLabel.Name = "remoteButtonsLabel";
            this.remoteButtonsLabel.Size = new System.Drawing.Size(128, 23);
            this.remoteButtonsLabel.TabIndex = 51;
            this.remoteButtonsLabel.Text = "Remote control buttons";
            this.remoteButtonsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // errors
            // 
            this.errors.ContainerControl = this;
            // 
            // testEmulatorDialog
            // 
            this.testEmulatorDialog.Title = "Select the image of a rom file to test";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(488, 361);
            this.Controls.Add(this.emulatorSettings);
            this.Controls.Add(this.status);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.menu;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Game Gallery Configuration";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.emulatorSettings.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The application entry point
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Any exception escaping the message loop is written to the trace and reported in a
            // message box instead of ending the process unhandled.
            try
            {
                Utility.InitializeLogging();
                Application.EnableVisualStyles();
                Application.DoEvents();
                Application.Run(new MainForm());
            }
            catch (System.Exception e)
            {
                Trace.WriteLine(e.Message);
                MessageBox.Show("An error has occurred in the configuration tool. Please see the event log for details.", "Configuration Tool Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on both normal exit and failure so buffered trace output is not lost.
                Trace.Flush();
            }
        }

        /// <summary>
        /// Initialize the user interface controls
        /// </summary>
        private void InitializeControls()
        {
            // Items are the exact enum names so windowState_SelectedIndexChanged can turn the
            // selected text back into a ProcessWindowStyle with Enum.Parse.
            this.windowState.Items.Add(ProcessWindowStyle.Normal.ToString());
            this.windowState.Items.Add(ProcessWindowStyle.Hidden.ToString());
            this.windowState.Items.Add(ProcessWindowStyle.Minimized.ToString());
            this.windowState.Items.Add(ProcessWindowStyle.Maximized.ToString());

            foreach (string item in Enum.GetNames(typeof(RemoteButton)))
            {
                this.buttons.Items.Add(item);
            }

            // Guarantees buttons.SelectedItem is never null, which RefreshEmulatorControls and
            // keyParser_KeyParsed rely on when they parse it into a RemoteButton. Setting the
            // index fires buttons_SelectedIndexChanged, whose visibility guard keeps it away from
            // the still-null emulator.
            this.buttons.SelectedIndex = 0;

            this.keyParser.KeyParsed += new EventHandler(keyParser_KeyParsed);

            // build a list of all the image extensions that can be used with a game
            string images = string.Empty;

            // Builds a semicolon-separated pattern list; for extensions "jpg" and "png" this gives
            // "*.jpg;*.png", so the filter becomes "Image Files (*.jpg;*.png)|*.jpg;*.png". An
            // empty list yields "Image Files ()|".
            foreach (string item in Configuration.SupportedImageExtensions)
            {
                if (images != string.Empty)
                    images += ";";

                images += "*." + item;
            }

            this.testEmulatorDialog.Filter = "Image Files (" + images + ")|" + images;
            // Replaces the jpg-only filter set in InitializeComponent so both dialogs accept the
            // same image types.
            this.configureImageDialog.Filter = this.testEmulatorDialog.Filter;
        }

        /// <summary>
        /// Refresh the emulator control data from the data model
        /// </summary>
        private void RefreshEmulatorControls()
        {
            // Settings are shown only for an emulator that has an image path; otherwise Save and
            // Test are disabled and the method stops before reading any emulator field.
            this.emulatorSettings.Visible =
                (this.emulator != null)
                && (emulator.ImagePath != null);

            if (this.emulatorSettings.Visible == false)
            {
                this.save.Enabled = false;
                this.test.Enabled = false;
                RefreshStandaloneControls();

                return;
            }

            this.save.Enabled = true;
            this.test.Enabled = true;
            // Assigning these controls can fire their change handlers, which write the same values
            // back and set dataChanged; callers such as configureFolder_Click therefore clear
            // dataChanged after this refresh.
            this.filename.Text = this.emulator.Filename;
            this.romDirectory.Text = this.emulator.RomDirectory;
            this.windowState.Text = this.emulator.WindowStateString;
            this.arguments.Text = this.emulator.Arguments;
            this.extensions.Text = this.emulator.Extensions;
            this.closeMediaCenter.Checked = this.emulator.CloseMediaCenter;
            this.standalone.Checked = this.emulator.Standalone;

            // Shows the key for whichever remote button is currently selected, so the combo keeps
            // its selection across emulators.
            RemoteButton remoteButton = (RemoteButton)Enum.Parse(typeof(RemoteButton), this.buttons.SelectedItem.ToString());

            this.keyParser.KeyCode = this.emulator.Buttons[remoteButton];
            this.killOnStop.Checked = this.emulator.KillOnStop;
            this.rememberLastPlayed.Checked = this.emulator.RememberLastPlayed;
            
            RefreshFilenameDialog();
            RefreshTestEmulatorDialog();
            RefreshStandaloneControls();
        }

        /// <summary>
        /// Refresh the emulator filename dialog box options
        /// </summary>
        private void RefreshFilenameDialog()
        {
            // A blank filename leaves the dialog's starting folder unchanged.
            if (this.emulator.Filename == null || this.emulator.Filename == string.Empty)
                return;

            FileInfo info = new FileInfo(this.emulator.Filename);

            // A path to a file that does not exist also leaves the previous starting folder in
            // place.
            if (info.Exists == true)
            {
                this.filenameDialog.InitialDirectory = info.Directory.FullName;
            }
        }

        /// <summary>
        /// Refresh the test emulator dialog box options
        /// </summary>
        private void RefreshTestEmulatorDialog()
        {
            if (this.emulator.ImagePath == null || this.emulator.ImagePath == string.Empty)
                return;

            // Uses the parent of the image path, so a folder path "C:\Games\Snes" starts the
            // dialog in "C:\Games", and an image file starts in its own folder.
            FileInfo file = new FileInfo(this.emulator.ImagePath);

            if (file.Directory.Exists == true)
                this.testEmulatorDialog.InitialDirectory = file.Directory.FullName;
        }

        /// <summary>
        /// Refresh the settings for the stand-alone mode
        /// </summary>
        private void RefreshStandaloneControls()
        {
            // A standalone game needs no roms, so the rom fields are disabled;
            // ValidateRomDirectory and ValidateExtensions skip disabled fields, so they are not
            // flagged.
            this.romDirectory.Enabled = !this.standalone.Checked;
            this.browseRomDirectory.Enabled = !this.standalone.Checked;
            this.extensions.Enabled = !this.standalone.Checked;

            this.test.Text = (this.standalone.Checked) ? "Test Game" : "Test Emulator...";
        }

        /// <summary>
        /// Refresh the options controls
        /// </summary>
        private void RefreshOptionsControls()
        {
        }
        #endregion
        #region Event Handlers
        private void MainForm_Load(object sender, System.EventArgs e)
        {
            // Combos and dialog filters must be filled before RefreshEmulatorControls reads the
            // selected remote button.
            this.InitializeControls();
            // Mono scales error icons placed before the form is scaled a second time, and keeps
            // them behind their fields, so they are placed again beside the browse buttons.
            this.errors.SetIconPadding(this.filename, this.browseFilename.Width);
            // The arguments field has no browse button of its own and shares the filename column,
            // so it uses the same offset.
            this.errors.SetIconPadding(this.arguments, this.browseFilename.Width);
            this.errors.SetIconPadding(this.romDirectory, this.browseRomDirectory.Width);
            this.errors.SetIconPadding(this.extensions, 0);
            this.RefreshEmulatorControls();
            this.RefreshOptionsControls();
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Close releases the process handle without ending the game, so a running test game
            // keeps running after the tool exits.
            if ((this.gameMonitor != null)
                && (this.gameMonitor.HasExited == false))
            {
                this.gameMonitor.Close();
            }

            // Yes cancels closing only if the save fails, No closes without saving, and Cancel
            // keeps the form open.
            if (this.dataChanged)
            {
                DialogResult result
                    = MessageBox.Show("Save changes before exiting?", "Confirmation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    e.Cancel = !this.Save();
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void filename_TextChanged(object sender, System.EventArgs e)
        {
            // Changes go straight into the emulator held in the shared collection; only Save
            // writes them out.
            emulator.Filename = this.filename.Text;
            this.dataChanged = true;
            this.RefreshFilenameDialog();
        }

        private void browseFilename_Click(object sender, System.EventArgs e)
        {
            if (this.filenameDialog.ShowDialog() == DialogResult.OK)
            {
                // Moving focus into the field and then out again raises filename_Validating, so
                // the chosen path is checked at once.
                this.filename.Text = this.filenameDialog.FileName;
                this.filename.Focus();
                this.browseFilename.Focus();
            }
        }

        private void arguments_TextChanged(object sender, System.EventArgs e)
        {
            emulator.Arguments = this.arguments.Text;
            this.dataChanged = true;
        }

        private void windowState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Only fires for a selection from the list, whose items are enum names, so the parse
            // cannot meet free text here.
            this.emulator.WindowState = (ProcessWindowStyle)Enum.Parse(typeof(ProcessWindowStyle), this.windowState.Text);
            this.dataChanged = true;
        }

        private void killOnStop_CheckedChanged(object sender, System.EventArgs e)
        {
            emulator.KillOnStop = this.killOnStop.Checked;
            this.dataChanged = true;
        }

        private void closeMediaCenter_CheckedChanged(object sender, System.EventArgs e)
        {
            emulator.CloseMediaCenter = this.closeMediaCenter.Checked;
            this.dataChanged = true;
        }

        private void standalone_CheckedChanged(object sender, System.EventArgs e)
        {
            emulator.Standalone = this.standalone.Checked;
            dataChanged = true;
            RefreshStandaloneControls();
        }

        private void rememberLastPlayed_CheckedChanged(object sender, System.EventArgs e)
        {
            emulator.RememberLastPlayed = this.rememberLastPlayed.Checked;
            dataChanged = true;
        }

        private void buttons_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The combo reports not visible while its settings group is hidden, which is the case
            // before any emulator is chosen.
            if (this.buttons.Visible)
            {
                RemoteButton remoteButton = (RemoteButton)Enum.Parse(typeof(RemoteButton), this.buttons.SelectedItem.ToString());

                this.keyParser.KeyCode = this.emulator.Buttons[remoteButton];
                this.keyParser.Focus();
            }
        }

        private void keyParser_KeyParsed(object sender, System.EventArgs e)
        {
            // Called by keyParser through the handler added in InitializeControls; the key is
            // stored for the button selected at that moment.
            RemoteButton remoteButton = (RemoteButton)Enum.Parse(typeof(RemoteButton), this.buttons.SelectedItem.ToString());

            this.emulator.Buttons[remoteButton] = this.keyParser.KeyCode;
            this.dataChanged = true;
        }

        private void romDirectory_TextChanged(object sender, System.EventArgs e)
        {
            this.emulator.RomDirectory = this.romDirectory.Text;
            this.dataChanged = true;
            // Refreshes the test dialog's starting folder, which is derived from the image path,
            // not from the rom directory.
            this.RefreshTestEmulatorDialog();
        }

        private void browseRomDirectory_Click(object sender, System.EventArgs e)
        {
            if (this.romDirectoryDialog.ShowDialog() == DialogResult.OK)
            {
                // Same focus round trip as browseFilename_Click, so romDirectory_Validating runs
                // for the picked folder.
                this.romDirectory.Text = this.romDirectoryDialog.SelectedPath;
                this.romDirectory.Focus();
                this.browseRomDirectory.Focus();
            }
        }

        private void extensions_TextChanged(object sender, System.EventArgs e)
        {
            this.emulator.Extensions = this.extensions.Text;
            this.dataChanged = true;
        }

        private void configureFolder_Click(object sender, EventArgs e)
        {
            if (this.configureFolderDialog.ShowDialog() == DialogResult.OK)
            {
                // An existing entry is reused so edits apply to the same object Configuration
                // already holds; otherwise a new emulator is added to the collection at once,
                // before any save.
                if (Configuration.Emulators.Contains(this.configureFolderDialog.SelectedPath))
                {
                    this.emulator = Configuration.Emulators[this.configureFolderDialog.SelectedPath];
                    // Double backslashes in the path are collapsed to single ones for display
                    // only.
                    this.status.Text = "Opened folder settings for " + this.emulator.ImagePath.Replace(@"\\", @"\");
                }
                else
                {
                    this.emulator = new Emulator(this.configureFolderDialog.SelectedPath);
                    Configuration.Emulators.Add(this.emulator.ImagePath, this.emulator);
                }

                this.RefreshEmulatorControls();
                // Shows error icons immediately for the loaded settings, before the user touches
                // any field.
                this.ValidateAll();
                // Must follow the refresh, whose control updates set dataChanged even though
                // nothing was edited.
                this.dataChanged = false;
            }
        }

        /// <summary>
        /// Same flow as configureFolder_Click, but keyed by a single image file.
        /// </summary>
        private void configureImage_Click(object sender, EventArgs e)
        {
            if (this.configureImageDialog.ShowDialog() == DialogResult.OK)
            {
                if (Configuration.Emulators.Contains(this.configureImageDialog.FileName))
                {
                    this.emulator = Configuration.Emulators[this.configureImageDialog.FileName];
                    this.status.Text = "Opened image settings for " + this.emulator.ImagePath.Replace(@"\\", @"\");
                }
                else
                {
                    this.emulator = new Emulator(this.configureImageDialog.FileName);
                    Configuration.Emulators.Add(this.emulator.ImagePath, this.emulator);
                }

                this.RefreshEmulatorControls();
                this.ValidateAll();
                this.dataChanged = false;
            }
        }

        private void options_Click(object sender, System.EventArgs e)
        {
            OptionsForm options = new OptionsForm();

            // Show is non-modal, so RefreshOptionsControls runs as soon as the options window
            // opens, not after it closes.
            options.Show();
            this.RefreshOptionsControls();
        }

        private void save_Click(object sender, System.EventArgs e)
        {
            this.Save();
        }

        /// <summary>
        /// Returns true only when the emulator passes its own validity check and the write
        /// succeeds; MainForm_Closing and test_Click use the result to decide whether to continue.
        /// </summary>
        private bool Save()
        {
            bool result = false;

            if (emulator.IsValid == true)
            {
                try
                {
                    Configuration.Save();
                    this.dataChanged = false;
                    this.status.Text = "Configuration saved";
                    // Re-enables Test, which stays disabled while a launched game is still
                    // running.
                    this.test.Enabled = true;
                    result = true;
                }
                catch (Exception exception)
                {
                    MessageBox.Show("There was an error saving the configuration file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // The failure details go to the trace, while the user sees only a short
                    // message.
                    Trace.Write("Configuration file not saved: " + exception.Message);
                    Trace.Write(exception.StackTrace);
                    Trace.Flush();
                }
            }
            else
            {
                MessageBox.Show("Please correct all configuration errors before saving", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return result;
        }

        private void exit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void test_Click(object sender, System.EventArgs e)
        {
            DialogResult result;
            
            // A test always runs against saved settings; unsaved edits must be written first.
            if (this.dataChanged)
            {
                result = MessageBox.Show("The emulator settings must be saved before testing. Save now?", "Question", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (result == DialogResult.OK)
                {
                    // Nothing is launched when the save is refused or fails.
                    if (!this.Save())
                        return;
                }
                else
                    return;
            }

            // A standalone game is launched directly from its image path, with no rom to pick.
            if (standalone.Checked == true)
            {
                this.gameMonitor = Utility.LaunchGameMonitor(this.emulator.ImagePath, true);

                this.gameMonitor.Exited += new EventHandler(gameMonitor_Exited);
                // Test stays disabled until gameMonitor_Exited, so only one test game runs at a
                // time.
                this.test.Enabled = false;

                return;
            }

            // Overrides the starting folder set by RefreshTestEmulatorDialog with the image path
            // itself.
            this.testEmulatorDialog.InitialDirectory = this.emulator.ImagePath;
            result = this.testEmulatorDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The chosen image is launched only if the emulator can match a rom file to it.
                if (this.emulator.FindRomFile(this.testEmulatorDialog.FileName) == null)
                {
                    MessageBox.Show("A rom file could not be found for the selected image", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    this.gameMonitor = Utility.LaunchGameMonitor(this.testEmulatorDialog.FileName, true);

                    this.gameMonitor.Exited += new EventHandler(gameMonitor_Exited);
                    this.test.Enabled = false;
                }
            }
        }

        private void gameMonitor_Exited(object sender, EventArgs e)
        {
            this.test.Enabled = true;
            // The handle is released and the reference dropped so that closing the form does not
            // touch a process that has already exited.
            this.gameMonitor.Close();
            this.gameMonitor = null;
        }

        private void viewErrorLog_Click(object sender, EventArgs e)
        {
            // Opens the Windows Event Viewer, where Main's error message sends the user.
            Process.Start("eventvwr.msc");
        }

        private void about_Click(object sender, System.EventArgs e)
        {
            AboutForm about = new AboutForm();
            
            about.ShowDialog();
        }

        private void filename_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateFilename();
        }

        private bool ValidateFilename()
        {
            string message = string.Empty;
            // Each Validate method passes the field text to a static Emulator check, which fills
            // message on failure; an empty message clears the error icon.
            bool result = Emulator.IsValidFilename(this.filename.Text, ref message);

            // The Validating handlers never set e.Cancel, so focus can still leave an invalid
            // field; the icon is the only signal.
            errors.SetError(this.filename, message);

            return result;
        }

        private void arguments_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateArguments();
        }

        private bool ValidateArguments()
        {
            string message = string.Empty;
            bool result = Emulator.IsValidArguments(this.arguments.Text, ref message);

            this.errors.SetError(this.arguments, message);

            return result;
        }

        private void windowState_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateWindowState();
        }

        private bool ValidateWindowState()
        {
            string message = string.Empty;
            bool result = Emulator.IsValidWindowState(this.windowState.Text, ref message);

            this.errors.SetError(this.windowState, message);
            
            return result;
        }

        private void romDirectory_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateRomDirectory();
        }

        private bool ValidateRomDirectory()
        {
            string message = string.Empty;
            bool result = true;
   
            // For a standalone game the field is disabled, so the result stays true and message
            // stays empty, clearing any earlier error icon.
            if (this.romDirectory.Enabled == true)
                result = Emulator.IsValidRomDirectory(this.romDirectory.Text, ref message);

            this.errors.SetError(this.romDirectory, message);

            return result;
        }

        private void extensions_Validating(object sender, CancelEventArgs e)
        {
            this.ValidateExtensions();
        }

        private bool ValidateExtensions()
        {
            string message = string.Empty;
            bool result = true;

            // Skipped for standalone games, as in ValidateRomDirectory.
            if (this.extensions.Enabled == true)
                result = Emulator.IsValidExtensions(this.extensions.Text, ref message);

            this.errors.SetError(this.extensions, message);

            return result;
        }

        private bool ValidateAll()
        {
            bool result = true;

            // Every check runs instead of stopping at the first failure, so each invalid field
            // gets its own icon; the result is false if any one fails.
            if (this.ValidateFilename() == false)
                result = false;

            if (this.ValidateArguments() == false)
                result = false;

            if (this.ValidateWindowState() == false)
                result = false;

            if (this.ValidateRomDirectory() == false)
                result = false;

            if (this.ValidateExtensions() == false)
                result = false;
            
            return result;
        }
        #endregion
        #endregion
    }
}
