/*
 * Lets the user pick a workbook and split the rows of its first sheet into several numbered output
 * workbooks. LoadWorkbook runs on a worker thread and fills totalRowCount and columnCount.
 * UpdateSummary turns those values and the mode controls into dataRowCount, rowsPerFile and
 * fileCount. SplitWorkbook, on another worker thread, reads these fields, so a split relies on
 * UpdateSummary having run after the last load. Worker threads send UI changes through OnUi, and
 * the form stays disabled while one runs. At load, a registry-based check adjusts the title and
 * buttons, and a background thread compares versions.
 */
namespace MainUi {
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Threading;
  using System.Windows.Forms;
  using Config2;
  using RegistryStorage;
  using Spreadsheet3;
  using Validation;
  using ExcelCutter.Properties;
  using Cells4;
  using bp;
  using Metadata7;
  using Spreadsheet5;
  using Hardware;
  using Formatting3;
  using Common;
  using Network;
  public class MainForm : Form {
    private string fileName;
    private int dataRowCount;
    private int columnCount;
    private int rowsPerFile;
    private int fileCount;
    /// <summary>
    /// Taken from the count of the first sheet's cell store and used everywhere as the row count,
    /// including any header row.
    /// </summary>
    private int totalRowCount;
    /// <summary>
    /// Set only in headerCheckBox_CheckedChanged and read by SplitWorkbook; UpdateSummary reads the
    /// checkbox itself.
    /// </summary>
    private bool hasHeader;
    private IContainer components;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel contactStatusLabel;
    private GroupBox sourceGroupBox;
    private GroupBox splitGroupBox;
    private Button splitButton;
    private Button registerButton;
    private Label infoLabel;
    private Button browseButton;
    private TextBox filePathTextBox;
    private OpenFileDialog openFileDialog;
    private Label rowsUnitLabel;
    private NumericUpDown rowsPerFileUpDown;
    private Label filesUnitLabel;
    private NumericUpDown fileCountUpDown;
    private RadioButton byRowsRadioButton;
    private RadioButton byFileCountRadioButton;
    private LinkLabel hintLinkLabel;
    private CheckBox headerCheckBox;
    private ErrorProvider errorProvider;
    private ToolStripStatusLabel websiteStatusLabel;
    public ToolStripProgressBar ProgressBar;
    public ToolStripStatusLabel StatusLabel;
    private RadioButton xlsRadioButton;
    private RadioButton xlsxRadioButton;
    private GroupBox formatGroupBox;
    private Label secondInfoLabel;
    private Label firstInfoLabel;

    public MainForm() {
      fileName = "";
      hasHeader = false;
      components = null;
      InitializeComponent();
      // Worker threads read controls such as xlsRadioButton.Checked directly; with this turned
      // off, those reads raise no cross-thread exception.
      Control.CheckForIllegalCrossThreadCalls = false;
    }

    /// <summary>
    /// From a worker thread, Invoke runs the delegate on the UI thread and blocks the worker until
    /// it returns; on the UI thread the delegate runs at once.
    /// </summary>
    private void OnUi(MethodInvoker action) {
      if (InvokeRequired) {
        Invoke(action);
      } else {
        action();
      }
    }

    private void MainForm_Load(object sender, EventArgs e) {
      // The title is set before CheckLicense, because CheckLicense appends to it.
      this.Text = Application.ProductName + Application.ProductVersion;
      CheckLicense();
      Thread updateThread = new Thread(new ParameterizedThreadStart(CheckForUpdate));
      updateThread.Start();
    }

    /// <summary>
    /// Compares a checksum of the system serial with a stored value; on a mismatch it uses a
    /// counter kept in the registry. A stored counter that is not an integer makes Convert.ToInt32
    /// throw.
    /// </summary>
    private void CheckLicense() {
      RegistrySettings settings = new RegistrySettings();
      if (settings.KeyExists()) {
        if (ChecksumValidator.ChecksumMatches(new SystemIdentifier().ReadSystemSerial(), settings.ReadValue(FeatureFlags.atbh(236)))) {
          this.Text += FeatureFlags.atbh(244);
          registerButton.Visible = false;
          // Centres the button across the form width, e.g. width 500 and button 101 gives x = 250
          // - 50 = 200.
          splitButton.Location = new Point(Size.Width / 2 - splitButton.Size.Width / 2, splitButton.Location.Y);
        } else {
          int remaining = Convert.ToInt32(settings.ReadValueOrDefault(FeatureFlags.atbh(258), FeatureFlags.atbh(264)));
          // Outside 1..10 the dialog is shown and the application exits. Otherwise the counter
          // drops by one and is written back, e.g. a stored 5 shows 4 in the title and saves 4.
          if (remaining < 1 || remaining > 10) {
            MessageBox.Show(FeatureFlags.atbh(270), FeatureFlags.atbh(312), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            new Ui.MainForm().ShowDialog();
            Application.Exit();
          } else {
            remaining--;
            this.Text += string.Format(FeatureFlags.atbh(320), remaining);
            settings.WriteValue(FeatureFlags.atbh(356), remaining.ToString());
          }
        }
      } else {
        // The first run creates the keys and writes an initial value; the title uses the literal
        // 15.
        settings.EnsureKeys();
        settings.WriteValue(FeatureFlags.atbh(362), FeatureFlags.atbh(368));
        this.Text += string.Format(FeatureFlags.atbh(376), 15);
      }
    }

    private void browseButton_Click(object sender, EventArgs e) {
      if (DialogResult.OK == openFileDialog.ShowDialog()) {
        filePathTextBox.Text = openFileDialog.FileName;
        fileName = openFileDialog.FileName;
        infoLabel.Text = FeatureFlags.atbh(412);
        // LoadWorkbook re-enables the form on both success and failure.
        this.Enabled = false;
        Thread loadThread = new Thread(new ParameterizedThreadStart(LoadWorkbook));
        loadThread.Start();
        GC.Collect();
      }
    }

    private void LoadWorkbook(object state) {
      try {
        ExportOptions options = new ExportOptions();
        options.SetCompressOutput(true);
        // Only sheet index 0 is read.
        Sheet sheet = new Workbook2(fileName, options).Worksheets().GetSheet(0);
        totalRowCount = sheet.SheetData().CellStore().Count;
        // The last index plus one gives the count, e.g. last index 4 means 5 columns.
        columnCount = sheet.SheetData().GetLastColumnIndex() + 1;
        OnUi(delegate {
          UpdateSummary();
          this.Enabled = true;
        });
      } catch (Exception ex) {
        // A failed load zeroes totalRowCount, so UpdateSummary keeps the split disabled until a
        // good load. The other counts keep their earlier values.
        totalRowCount = 0;
        OnUi(delegate {
          MessageBox.Show(ex.Message);
          splitButton.Enabled = false;
          this.Enabled = true;
        });
      }
      GC.Collect();
    }

    private void UpdateSummary() {
      // Fewer than ten rows, including none loaded yet, only shows a message and disables the split
      // button.
      if (totalRowCount < 10) {
        MessageBox.Show(string.Format(FeatureFlags.atbh(442), totalRowCount), FeatureFlags.atbh(524), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        splitButton.Enabled = false;
      } else {
        dataRowCount = totalRowCount - (headerCheckBox.Checked ? 1 : 0);
        if (byFileCountRadioButton.Checked) {
          // Dividing by the decimal Value gives a decimal result, so Ceiling rounds up. For
          // example, 101 rows with a header gives 100 data rows, and 3 files gives 34 rows per
          // file.
          rowsPerFile = (int)Math.Ceiling(dataRowCount / fileCountUpDown.Value);
          fileCount = (int)fileCountUpDown.Value;
        }
        // Both radio buttons sit in splitGroupBox, so at most one branch runs. For example, 100
        // rows at 10 per file gives 10 files.
        if (byRowsRadioButton.Checked) {
          fileCount = (int)Math.Ceiling(dataRowCount / rowsPerFileUpDown.Value);
          rowsPerFile = (int)rowsPerFileUpDown.Value;
        }
        // Above 65500 rows per file, the xls choice is disabled and xlsx is forced.
        if (rowsPerFile > 65500) {
          xlsRadioButton.Enabled = false;
          xlsxRadioButton.Checked = true;
        } else {
          xlsRadioButton.Enabled = true;
        }
        infoLabel.Text = string.Format(FeatureFlags.atbh(532), dataRowCount, columnCount, fileCount, rowsPerFile);
        splitButton.Enabled = true;
      }
    }

    private void byFileCountRadioButton_CheckedChanged(object sender, EventArgs e) {
      UpdateSummary();
    }

    private void splitButton_Click(object sender, EventArgs e) {
      this.Enabled = false;
      StatusLabel.Text = FeatureFlags.atbh(600);
      Thread splitThread = new Thread(new ParameterizedThreadStart(SplitWorkbook));
      splitThread.Start();
    }

    private void SplitWorkbook(object state) {
      try {
      Workbook2 source = new Workbook2(fileName);
      Sheet sourceSheet = source.Worksheets().GetSheet(0);
      // processed is both the next source row to copy and the progress count, so a header row
      // counts as already done.
      int processed = hasHeader ? 1 : 0;
      for (int fileIndex = 1; fileIndex <= fileCount; fileIndex++) {
        // The output name comes from text replacements on the source path, using fileIndex,
        // followed by an extension swap that depends on the chosen format.
        string outputPath = fileName.Replace(FeatureFlags.atbh(630), string.Format(FeatureFlags.atbh(636), fileIndex));
        Workbook2 target = new Workbook2();
        Sheet targetSheet = target.Worksheets().GetSheet(0);
        Worksheet2 targetData = targetSheet.SheetData();
        if (xlsRadioButton.Checked) {
          outputPath = outputPath.Replace(FeatureFlags.atbh(658), FeatureFlags.atbh(672));
        } else {
          outputPath = outputPath.Replace(FeatureFlags.atbh(684), FeatureFlags.atbh(698));
          outputPath = outputPath.Replace(FeatureFlags.atbh(710), FeatureFlags.atbh(722));
        }
        int column;
        // The header row goes to row 0 of every output file.
        if (hasHeader) {
          for (column = 0; column < columnCount; column++) {
            targetData.GetItem(0, column).SetValue(sourceSheet.SheetData().GetItem(0, column).GetValueForFormat());
          }
        }
        // Rows run up to min(fileIndex*rowsPerFile, dataRowCount) plus the header offset. For
        // example, with 100 data rows, a header and 34 rows per file: file 1 gets source rows
        // 1–34, file 2 gets 35–68 and file 3 gets 69–100.
        for (int targetRow = hasHeader ? 1 : 0, sourceRow = processed;
             sourceRow < (fileIndex * rowsPerFile > dataRowCount ? dataRowCount : fileIndex * rowsPerFile) + (hasHeader ? 1 : 0);
             sourceRow++, targetRow++) {
          processed++;
          for (column = 0; column < columnCount; column++) {
            // Each cell gets a new style that carries only a number format index. Date cells copy
            // the source index, and formula cells get index 1.
            CellStyle style = new CellStyle();
            if (sourceSheet.SheetData().GetItem(sourceRow, column).GetValueKind() == CellKind.IsDateTime) {
              targetData.GetItem(targetRow, column).SetValue(sourceSheet.SheetData().GetItem(sourceRow, column).GetValueForFormat());
              style.SetNumberFormatIndex(sourceSheet.SheetData().GetItem(sourceRow, column).GetStyle().NumberFormatIndex());
            } else {
              targetData.GetItem(targetRow, column).SetValue(sourceSheet.SheetData().GetItem(sourceRow, column).GetValueForFormat());
            }
            if (sourceSheet.SheetData().GetItem(sourceRow, column).IsFormula()) {
              style.SetNumberFormatIndex(1);
            }
            targetData.GetItem(targetRow, column).SetStyleIndex(style);
          }
          OnUi(delegate {
            // Integer percentage, e.g. 50 * 100 / 101 = 49.
            ProgressBar.Value = processed * 100 / totalRowCount;
            StatusLabel.Text = string.Format(FeatureFlags.atbh(736), processed, totalRowCount);
          });
        }
        // Each file is saved before the next one starts, so files written before an exception
        // remain on disk.
        target.Save(outputPath, xlsRadioButton.Checked ? OutputKind.Excel97To2003 : OutputKind.Xlsx);
        GC.Collect();
      }
      OnUi(delegate {
        this.Enabled = true;
        StatusLabel.Text = FeatureFlags.atbh(754);
        ProgressBar.Value = 0;
        MessageBox.Show(FeatureFlags.atbh(762), FeatureFlags.atbh(812), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      });
      } catch (Exception ex) {
        OnUi(delegate {
          ProgressBar.Value = 0;
          MessageBox.Show(ex.Message);
          this.Enabled = true;
        });
      }
    }

    private void registerButton_Click(object sender, EventArgs e) {
      new Ui.MainForm().ShowDialog();
    }

    /// <summary>
    /// Runs on its own thread. An empty reply does nothing, and any text that differs from the
    /// product version, newer or older, brings up the message and starts the process.
    /// </summary>
    private void CheckForUpdate(object state) {
      string latestVersion = new WebDownloader().DownloadText(FeatureFlags.atbh(820));
      if (latestVersion.Length == 0) return;
      if (latestVersion != Application.ProductVersion) {
        MessageBox.Show(string.Format(FeatureFlags.atbh(912), Application.ProductVersion, latestVersion), FeatureFlags.atbh(1012), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        Process.Start(FeatureFlags.atbh(1024));
      }
    }

    private void contactStatusLabel_Click(object sender, EventArgs e) {
      Process.Start(FeatureFlags.atbh(1102), FeatureFlags.atbh(1130));
    }

    private void websiteStatusLabel_Click(object sender, EventArgs e) {
      Process.Start(FeatureFlags.atbh(1250), FeatureFlags.atbh(1278));
    }

    private void MainForm_FormClosed(object sender, FormClosedEventArgs e) {
      // Ends the process even while worker threads are still running; new Thread objects are
      // foreground threads and would otherwise keep the process alive.
      Environment.Exit(0);
    }

    private void byRowsRadioButton_CheckedChanged(object sender, EventArgs e) {
      UpdateSummary();
    }

    private void headerCheckBox_CheckedChanged(object sender, EventArgs e) {
      // The field is updated before the recount so that a later split uses the same header choice.
      hasHeader = headerCheckBox.Checked;
      UpdateSummary();
    }

    private void fileCountUpDown_ValueChanged(object sender, EventArgs e) {
      // Before any load, dataRowCount is 0, so every change is rejected. Setting Value to 3 raises
      // ValueChanged again only if the value actually changes.
      if (fileCountUpDown.Value >= dataRowCount) {
        MessageBox.Show(FeatureFlags.atbh(1356), FeatureFlags.atbh(1380), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        fileCountUpDown.Value = 3;
      } else {
        UpdateSummary();
      }
    }

    private void rowsPerFileUpDown_ValueChanged(object sender, EventArgs e) {
      // Same rule as for the file count, but the value is reset to 10.
      if (rowsPerFileUpDown.Value >= dataRowCount) {
        MessageBox.Show(FeatureFlags.atbh(1388), FeatureFlags.atbh(1412), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        rowsPerFileUpDown.Value = 10;
      } else {
        UpdateSummary();
      }
    }

    private void firstInfoLabel_Click(object sender, EventArgs e) {
      Process.Start(FeatureFlags.atbh(1420), FeatureFlags.atbh(1448));
    }

    private void secondInfoLabel_Click(object sender, EventArgs e) {
      Process.Start(FeatureFlags.atbh(1568), FeatureFlags.atbh(1596));
    }

    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the controls. The split button starts disabled, with file-count mode and
    /// xls selected. Rows per file defaults to 10 within 1..600000, and file count defaults to 3
    /// within 2..100000. Each handler is attached after the initial values are set, so nothing
    /// fires during construction.
    /// </summary>
    private void InitializeComponent() {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
      statusStrip = new StatusStrip();
      ProgressBar = new ToolStripProgressBar();
      StatusLabel = new ToolStripStatusLabel();
      contactStatusLabel = new ToolStripStatusLabel();
      websiteStatusLabel = new ToolStripStatusLabel();
      sourceGroupBox = new GroupBox();
      infoLabel = new Label();
      browseButton = new Button();
      filePathTextBox = new TextBox();
      splitGroupBox = new GroupBox();
      hintLinkLabel = new LinkLabel();
      headerCheckBox = new CheckBox();
      rowsUnitLabel = new Label();
      rowsPerFileUpDown = new NumericUpDown();
      filesUnitLabel = new Label();
      fileCountUpDown = new NumericUpDown();
      byRowsRadioButton = new RadioButton();
      byFileCountRadioButton = new RadioButton();
      xlsxRadioButton = new RadioButton();
      xlsRadioButton = new RadioButton();
      openFileDialog = new OpenFileDialog();
      errorProvider = new ErrorProvider(components);
      splitButton = new Button();
      registerButton = new Button();
      formatGroupBox = new GroupBox();
      firstInfoLabel = new Label();
      secondInfoLabel = new Label();
      statusStrip.SuspendLayout();
      sourceGroupBox.SuspendLayout();
      splitGroupBox.SuspendLayout();
      ((ISupportInitialize)rowsPerFileUpDown).BeginInit();
      ((ISupportInitialize)fileCountUpDown).BeginInit();
      ((ISupportInitialize)errorProvider).BeginInit();
      formatGroupBox.SuspendLayout();
      this.SuspendLayout();
      // statusStrip
      statusStrip.Items.AddRange(new ToolStripItem[] {
        ProgressBar,
        StatusLabel,
        contactStatusLabel,
        websiteStatusLabel});
      statusStrip.Location = new Point(0, 400);
      statusStrip.Name = FeatureFlags.atbh(1674);
      statusStrip.Size = new Size(499, 22);
      statusStrip.TabIndex = 0;
      statusStrip.Text = FeatureFlags.atbh(1702);
      // ProgressBar
      ProgressBar.Name = FeatureFlags.atbh(1730);
      ProgressBar.Size = new Size(100, 16);
      ProgressBar.Style = ProgressBarStyle.Continuous;
      // StatusLabel
      StatusLabel.Name = FeatureFlags.atbh(1738);
      StatusLabel.Size = new Size(129, 17);
      StatusLabel.Spring = true;
      StatusLabel.Text = FeatureFlags.atbh(1750);
      StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
      // contactStatusLabel
      contactStatusLabel.Image = Resources.qq;
      contactStatusLabel.Name = FeatureFlags.atbh(1768);
      contactStatusLabel.Size = new Size(111, 17);
      contactStatusLabel.Text = FeatureFlags.atbh(1776);
      contactStatusLabel.Click += new EventHandler(contactStatusLabel_Click);
      // websiteStatusLabel
      websiteStatusLabel.Image = Resources.ie;
      websiteStatusLabel.Name = FeatureFlags.atbh(1802);
      websiteStatusLabel.Size = new Size(142, 17);
      websiteStatusLabel.Text = FeatureFlags.atbh(1848);
      websiteStatusLabel.Click += new EventHandler(websiteStatusLabel_Click);
      // sourceGroupBox
      sourceGroupBox.BackColor = Color.Transparent;
      sourceGroupBox.Controls.Add(infoLabel);
      sourceGroupBox.Controls.Add(browseButton);
      sourceGroupBox.Controls.Add(filePathTextBox);
      sourceGroupBox.Location = new Point(135, 91);
      sourceGroupBox.Name = FeatureFlags.atbh(1884);
      sourceGroupBox.Size = new Size(351, 82);
      sourceGroupBox.TabIndex = 1;
      sourceGroupBox.TabStop = false;
      sourceGroupBox.Text = FeatureFlags.atbh(1906);
      // infoLabel
      infoLabel.AutoSize = true;
      infoLabel.Location = new Point(15, 57);
      infoLabel.Name = FeatureFlags.atbh(1926);
      infoLabel.Size = new Size(77, 12);
      infoLabel.TabIndex = 2;
      infoLabel.Text = FeatureFlags.atbh(1940);
      // browseButton
      browseButton.Location = new Point(251, 22);
      browseButton.Name = FeatureFlags.atbh(1956);
      browseButton.Size = new Size(93, 23);
      browseButton.TabIndex = 1;
      browseButton.Text = FeatureFlags.atbh(1972);
      browseButton.UseVisualStyleBackColor = true;
      browseButton.Click += new EventHandler(browseButton_Click);
      // filePathTextBox
      filePathTextBox.Location = new Point(17, 24);
      filePathTextBox.Name = FeatureFlags.atbh(1990);
      filePathTextBox.ReadOnly = true;
      filePathTextBox.Size = new Size(213, 21);
      filePathTextBox.TabIndex = 0;
      // splitGroupBox
      splitGroupBox.BackColor = Color.Transparent;
      splitGroupBox.Controls.Add(hintLinkLabel);
      splitGroupBox.Controls.Add(headerCheckBox);
      splitGroupBox.Controls.Add(rowsUnitLabel);
      splitGroupBox.Controls.Add(rowsPerFileUpDown);
      splitGroupBox.Controls.Add(filesUnitLabel);
      splitGroupBox.Controls.Add(fileCountUpDown);
      splitGroupBox.Controls.Add(byRowsRadioButton);
      splitGroupBox.Controls.Add(byFileCountRadioButton);
      splitGroupBox.Location = new Point(135, 179);
      splitGroupBox.Name = FeatureFlags.atbh(2002);
      splitGroupBox.Size = new Size(351, 97);
      splitGroupBox.TabIndex = 3;
      splitGroupBox.TabStop = false;
      splitGroupBox.Text = FeatureFlags.atbh(2024);
      // hintLinkLabel
      hintLinkLabel.AutoSize = true;
      hintLinkLabel.LinkColor = Color.Red;
      hintLinkLabel.Location = new Point(128, 27);
      hintLinkLabel.Name = FeatureFlags.atbh(2048);
      hintLinkLabel.Size = new Size(101, 12);
      hintLinkLabel.TabIndex = 7;
      hintLinkLabel.TabStop = true;
      hintLinkLabel.Text = FeatureFlags.atbh(2072);
      // headerCheckBox
      headerCheckBox.AutoSize = true;
      headerCheckBox.Location = new Point(20, 26);
      headerCheckBox.Name = FeatureFlags.atbh(2092);
      headerCheckBox.Size = new Size(102, 16);
      headerCheckBox.TabIndex = 6;
      headerCheckBox.Text = FeatureFlags.atbh(2116);
      headerCheckBox.UseVisualStyleBackColor = true;
      headerCheckBox.CheckedChanged += new EventHandler(headerCheckBox_CheckedChanged);
      // rowsUnitLabel
      rowsUnitLabel.AutoSize = true;
      rowsUnitLabel.Location = new Point(289, 68);
      rowsUnitLabel.Name = FeatureFlags.atbh(2138);
      rowsUnitLabel.Size = new Size(17, 12);
      rowsUnitLabel.TabIndex = 5;
      rowsUnitLabel.Text = FeatureFlags.atbh(2154);
      // rowsPerFileUpDown
      rowsPerFileUpDown.Location = new Point(236, 66);
      rowsPerFileUpDown.Maximum = new decimal(new int[] { 600000, 0, 0, 0 });
      rowsPerFileUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      rowsPerFileUpDown.Name = FeatureFlags.atbh(2160);
      rowsPerFileUpDown.Size = new Size(47, 21);
      rowsPerFileUpDown.TabIndex = 4;
      rowsPerFileUpDown.Value = new decimal(new int[] { 10, 0, 0, 0 });
      rowsPerFileUpDown.ValueChanged += new EventHandler(rowsPerFileUpDown_ValueChanged);
      // filesUnitLabel
      filesUnitLabel.AutoSize = true;
      filesUnitLabel.Location = new Point(140, 68);
      filesUnitLabel.Name = FeatureFlags.atbh(2178);
      filesUnitLabel.Size = new Size(17, 12);
      filesUnitLabel.TabIndex = 3;
      filesUnitLabel.Text = FeatureFlags.atbh(2194);
      // fileCountUpDown
      fileCountUpDown.Location = new Point(100, 63);
      fileCountUpDown.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      fileCountUpDown.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
      fileCountUpDown.Name = FeatureFlags.atbh(2200);
      fileCountUpDown.Size = new Size(34, 21);
      fileCountUpDown.TabIndex = 2;
      fileCountUpDown.Value = new decimal(new int[] { 3, 0, 0, 0 });
      fileCountUpDown.ValueChanged += new EventHandler(fileCountUpDown_ValueChanged);
      // byRowsRadioButton
      byRowsRadioButton.AutoSize = true;
      byRowsRadioButton.Location = new Point(170, 66);
      byRowsRadioButton.Name = FeatureFlags.atbh(2216);
      byRowsRadioButton.Size = new Size(59, 16);
      byRowsRadioButton.TabIndex = 1;
      byRowsRadioButton.Text = FeatureFlags.atbh(2226);
      byRowsRadioButton.UseVisualStyleBackColor = true;
      byRowsRadioButton.CheckedChanged += new EventHandler(byRowsRadioButton_CheckedChanged);
      // byFileCountRadioButton
      byFileCountRadioButton.AutoSize = true;
      byFileCountRadioButton.Checked = true;
      byFileCountRadioButton.Location = new Point(17, 66);
      byFileCountRadioButton.Name = FeatureFlags.atbh(2236);
      byFileCountRadioButton.Size = new Size(83, 16);
      byFileCountRadioButton.TabIndex = 0;
      byFileCountRadioButton.TabStop = true;
      byFileCountRadioButton.Text = FeatureFlags.atbh(2246);
      byFileCountRadioButton.UseVisualStyleBackColor = true;
      byFileCountRadioButton.CheckedChanged += new EventHandler(byFileCountRadioButton_CheckedChanged);
      // xlsxRadioButton
      xlsxRadioButton.AutoSize = true;
      xlsxRadioButton.Location = new Point(200, 24);
      xlsxRadioButton.Name = FeatureFlags.atbh(2260);
      xlsxRadioButton.Size = new Size(71, 16);
      xlsxRadioButton.TabIndex = 10;
      xlsxRadioButton.Text = FeatureFlags.atbh(2272);
      xlsxRadioButton.UseVisualStyleBackColor = true;
      // xlsRadioButton
      xlsRadioButton.AutoSize = true;
      xlsRadioButton.Checked = true;
      xlsRadioButton.Location = new Point(57, 24);
      xlsRadioButton.Name = FeatureFlags.atbh(2288);
      xlsRadioButton.Size = new Size(65, 16);
      xlsRadioButton.TabIndex = 8;
      xlsRadioButton.TabStop = true;
      xlsRadioButton.Text = FeatureFlags.atbh(2298);
      xlsRadioButton.UseVisualStyleBackColor = true;
      // openFileDialog
      openFileDialog.Filter = FeatureFlags.atbh(2312);
      openFileDialog.Title = FeatureFlags.atbh(2356);
      // errorProvider
      errorProvider.ContainerControl = this;
      // splitButton
      splitButton.Enabled = false;
      splitButton.Image = Resources.cut;
      splitButton.ImageAlign = ContentAlignment.MiddleLeft;
      splitButton.Location = new Point(168, 354);
      splitButton.Name = FeatureFlags.atbh(2368);
      splitButton.Size = new Size(101, 38);
      splitButton.TabIndex = 4;
      splitButton.Text = FeatureFlags.atbh(2384);
      splitButton.UseVisualStyleBackColor = true;
      splitButton.Click += new EventHandler(splitButton_Click);
      // registerButton
      registerButton.Image = Resources.key;
      registerButton.ImageAlign = ContentAlignment.MiddleLeft;
      registerButton.Location = new Point(314, 354);
      registerButton.Name = FeatureFlags.atbh(2402);
      registerButton.Size = new Size(102, 38);
      registerButton.TabIndex = 5;
      registerButton.Text = FeatureFlags.atbh(2418);
      registerButton.UseVisualStyleBackColor = true;
      registerButton.Click += new EventHandler(registerButton_Click);
      // formatGroupBox
      formatGroupBox.BackColor = Color.Transparent;
      formatGroupBox.Controls.Add(xlsxRadioButton);
      formatGroupBox.Controls.Add(xlsRadioButton);
      formatGroupBox.Location = new Point(135, 282);
      formatGroupBox.Name = FeatureFlags.atbh(2434);
      formatGroupBox.Size = new Size(351, 52);
      formatGroupBox.TabIndex = 6;
      formatGroupBox.TabStop = false;
      formatGroupBox.Text = FeatureFlags.atbh(2456);
      // firstInfoLabel
      firstInfoLabel.AutoSize = true;
      firstInfoLabel.BackColor = Color.Transparent;
      firstInfoLabel.ForeColor = Color.White;
      firstInfoLabel.Location = new Point(12, 322);
      firstInfoLabel.Name = FeatureFlags.atbh(2480);
      firstInfoLabel.Size = new Size(77, 12);
      firstInfoLabel.TabIndex = 7;
      firstInfoLabel.Text = FeatureFlags.atbh(2496);
      firstInfoLabel.Click += new EventHandler(firstInfoLabel_Click);
      // secondInfoLabel
      secondInfoLabel.AutoSize = true;
      secondInfoLabel.BackColor = Color.Transparent;
      secondInfoLabel.ForeColor = Color.White;
      secondInfoLabel.Location = new Point(12, 354);
      secondInfoLabel.Name = FeatureFlags.atbh(2524);
      secondInfoLabel.Size = new Size(89, 12);
      secondInfoLabel.TabIndex = 8;
      secondInfoLabel.Text = FeatureFlags.atbh(2540);
      secondInfoLabel.Click += new EventHandler(secondInfoLabel_Click);
      // MainForm
      this.AcceptButton = splitButton;
      this.AutoScaleDimensions = new SizeF(6F, 12F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackgroundImage = Resources.bg;
      this.ClientSize = new Size(499, 422);
      this.Controls.Add(secondInfoLabel);
      this.Controls.Add(firstInfoLabel);
      this.Controls.Add(formatGroupBox);
      this.Controls.Add(registerButton);
      this.Controls.Add(splitButton);
      this.Controls.Add(splitGroupBox);
      this.Controls.Add(sourceGroupBox);
      this.Controls.Add(statusStrip);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Icon = (Icon)resources.GetObject(FeatureFlags.atbh(2572));
      this.MaximizeBox = false;
      this.Name = FeatureFlags.atbh(2596);
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = FeatureFlags.atbh(2612);
      this.Load += new EventHandler(MainForm_Load);
      this.FormClosed += new FormClosedEventHandler(MainForm_FormClosed);
      statusStrip.ResumeLayout(false);
      statusStrip.PerformLayout();
      sourceGroupBox.ResumeLayout(false);
      sourceGroupBox.PerformLayout();
      splitGroupBox.ResumeLayout(false);
      splitGroupBox.PerformLayout();
      ((ISupportInitialize)rowsPerFileUpDown).EndInit();
      ((ISupportInitialize)fileCountUpDown).EndInit();
      ((ISupportInitialize)errorProvider).EndInit();
      formatGroupBox.ResumeLayout(false);
      formatGroupBox.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
