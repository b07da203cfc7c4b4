using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RegistryStorage;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The main window (MainUi.MainForm): its start with the trial counter, and the split plan it
	/// shows once a workbook is counted. The registry cases run in a new AppDomain each, because
	/// Mono reads MONO_REGISTRY_PATH once per domain. The hidden value name of the trial counter is
	/// blank here, so the counter lives in the product key's unnamed value.
	/// </summary>
	public class MainFormTests {
		public class Launcher : MarshalByRefObject {
			public string Launch(string storedCount) {
				RegistrySettings settings = new RegistrySettings();
				if (storedCount != null) {
					settings.EnsureKeys();
					settings.WriteValue("", storedCount);
				}
				MainUi.MainForm form = new MainUi.MainForm();
				Call(form, "MainForm_Load", null, EventArgs.Empty);
				return new RegistrySettings().KeyExists() + ":" + new RegistrySettings().ReadValue("");
			}
		}

		static string LaunchInNewDomain(string storedCount) {
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			AppDomain domain = AppDomain.CreateDomain("launch", null, AppDomain.CurrentDomain.SetupInformation);
			Launcher launcher = (Launcher)domain.CreateInstanceAndUnwrap(typeof(Launcher).Assembly.FullName, typeof(Launcher).FullName);
			return launcher.Launch(storedCount);
		}

		static object Call(object owner, string method, params object[] arguments) =>
			owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, arguments);

		static T Field<T>(object owner, string name) =>
			(T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

		static void SetField(object owner, string name, object value) =>
			owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);

		/// <summary>Runs the action on this thread and closes each message box it shows; gives their number.</summary>
		static int CloseMessageBoxes(Action action) {
			int shown = 0;
			using (Timer timer = new Timer { Interval = 50 }) {
				timer.Tick += delegate {
					foreach (Form open in Application.OpenForms) {
						if (open.Modal) { shown++; open.Close(); break; }
					}
				};
				timer.Start();
				action();
			}
			return shown;
		}

		[Fact]
		public void FirstLaunchCreatesTheProductKey() {
			Assert.Equal("True:", LaunchInNewDomain(null));
		}

		[Fact]
		public void EachUnregisteredLaunchCountsTheTrialDown() {
			Assert.Equal("True:9", LaunchInNewDomain("10"));
		}

		[Fact]
		public void SummaryPlansTheSplitByFileCountOrByRows() {
			MainUi.MainForm form = new MainUi.MainForm();
			SetField(form, "totalRowCount", 95);
			Field<CheckBox>(form, "headerCheckBox").Checked = true;
			// By file count (3): 94 data rows give 32 rows a file.
			Assert.Equal(32, Field<int>(form, "rowsPerFile"));
			Assert.Equal(3, Field<int>(form, "fileCount"));
			Assert.True(Field<Button>(form, "splitButton").Enabled);

			// By rows (10 a file): 10 files, the last one short.
			Field<RadioButton>(form, "byRowsRadioButton").Checked = true;
			Assert.Equal(10, Field<int>(form, "rowsPerFile"));
			Assert.Equal(10, Field<int>(form, "fileCount"));
		}

		[Fact]
		public void ChunksLargerThanTheOldFormatHoldsForceXlsx() {
			MainUi.MainForm form = new MainUi.MainForm();
			SetField(form, "totalRowCount", 200000);
			Call(form, "UpdateSummary");
			Assert.Equal(66667, Field<int>(form, "rowsPerFile"));
			Assert.False(Field<RadioButton>(form, "xlsRadioButton").Enabled);
			Assert.True(Field<RadioButton>(form, "xlsxRadioButton").Checked);

			SetField(form, "totalRowCount", 150000);
			Call(form, "UpdateSummary");
			Assert.True(Field<RadioButton>(form, "xlsRadioButton").Enabled);
		}

		[Fact]
		public void AnUnreadableSourceIsReportedAndLeavesNothingToSplit() {
			MainUi.MainForm form = new MainUi.MainForm();
			SetField(form, "totalRowCount", 95);
			Call(form, "UpdateSummary");
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "not a workbook");
			SetField(form, "fileName", path);

			// Loaded after a counted file: the old plan must not stay splittable.
			form.Enabled = false;
			Assert.Equal(1, CloseMessageBoxes(() => Call(form, "LoadWorkbook", (object)null)));
			Assert.False(Field<Button>(form, "splitButton").Enabled);
			Assert.True(form.Enabled);

			// A split that can't read its source reports it instead of ending the process.
			form.Enabled = false;
			Assert.Equal(1, CloseMessageBoxes(() => Call(form, "SplitWorkbook", (object)null)));
			Assert.True(form.Enabled);
		}
	}
}
