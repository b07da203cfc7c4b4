using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RegistryStorage;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The registration dialog (Ui.MainForm) refuses a code that doesn't match the machine code, and its
	/// cancel button closes it; neither stores anything. Each case runs in a new AppDomain: Mono reads
	/// MONO_REGISTRY_PATH once per domain. The domains stay loaded until the test host ends:
	/// Mono can abort the whole process while it unloads a domain that holds Windows Forms.
	/// </summary>
	public class RegistrationDialogTests {
		public class DialogDriver : MarshalByRefObject {
			public string Confirm(string machineCode, string activationCode) {
				new RegistrySettings().EnsureKeys();
				Ui.MainForm dialog = new Ui.MainForm();
				Field<TextBox>(dialog, "machineCodeTextBox").Text = machineCode;
				Field<TextBox>(dialog, "activationCodeTextBox").Text = activationCode;
				typeof(Ui.MainForm).GetMethod("ConfirmButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(dialog, new object[] { null, EventArgs.Empty });
				return Field<ErrorProvider>(dialog, "errorProvider").GetError(Field<TextBox>(dialog, "activationCodeTextBox")).Length > 0
					? "error:" + new RegistrySettings().ReadValue("202VpBk")
					: "none";
			}

			/// <summary>Shows the dialog modally, as the main window's register button does, and clicks cancel once it is up.</summary>
			public string ShowAndCancel() {
				new RegistrySettings().EnsureKeys();
				Ui.MainForm dialog = new Ui.MainForm();
				dialog.Shown += delegate {
					Field<Button>(dialog, "cancelButton").PerformClick();
					if (dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Abort; // the click did nothing
				};
				return dialog.ShowDialog() + ":" + new RegistrySettings().ReadValue("202VpBk");
			}

			static T Field<T>(object owner, string name) =>
				(T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		static DialogDriver DriverInNewDomain() {
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			AppDomain domain = AppDomain.CreateDomain("registration", null, AppDomain.CurrentDomain.SetupInformation);
			return (DialogDriver)domain.CreateInstanceAndUnwrap(typeof(DialogDriver).Assembly.FullName, typeof(DialogDriver).FullName);
		}

		[Fact]
		public void WrongOrEmptyCodeShowsAnErrorAndStoresNothing() {
			Assert.Equal("error:", DriverInNewDomain().Confirm("AB1", "000000"));
			Assert.Equal("error:", DriverInNewDomain().Confirm("AB1", ""));
		}

		[Fact]
		public void CancelClosesTheDialogAndStoresNothing() {
			Assert.Equal("Cancel:", DriverInNewDomain().ShowAndCancel());
		}
	}
}
