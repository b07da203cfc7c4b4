using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RegistryStorage;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// The registration dialog (Ui.MainForm) stores a right activation code and restarts the program.
	/// Each case runs in a new AppDomain: Mono reads MONO_REGISTRY_PATH once per domain, and there
	/// Application.Restart, having no entry assembly, throws instead of starting the test host again. The domains stay loaded until the test host ends:
	/// Mono can abort the whole process while it unloads a domain that holds Windows Forms.
	/// </summary>
	public class RegistrationDialogTests {
		public class DialogDriver : MarshalByRefObject {
			public string Confirm(string machineCode, string activationCode) {
				new RegistrySettings().EnsureKeys();
				Ui.MainForm dialog = new Ui.MainForm();
				Field<TextBox>(dialog, "machineCodeTextBox").Text = machineCode;
				Field<TextBox>(dialog, "activationCodeTextBox").Text = activationCode;
				try {
					typeof(Ui.MainForm).GetMethod("ConfirmButton_Click", BindingFlags.Instance | BindingFlags.NonPublic)
						.Invoke(dialog, new object[] { null, EventArgs.Empty });
				} catch (TargetInvocationException e) when (e.InnerException is NotSupportedException) {
					return "restart:" + new RegistrySettings().ReadValue("202VpBk");
				}
				return Field<ErrorProvider>(dialog, "errorProvider").GetError(Field<TextBox>(dialog, "activationCodeTextBox")).Length > 0
					? "error:" + new RegistrySettings().ReadValue("202VpBk")
					: "none";
			}

			static T Field<T>(object owner, string name) =>
				(T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		static string ConfirmInNewDomain(string machineCode, string activationCode) {
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
			AppDomain domain = AppDomain.CreateDomain("registration", null, AppDomain.CurrentDomain.SetupInformation);
			DialogDriver driver = (DialogDriver)domain.CreateInstanceAndUnwrap(typeof(DialogDriver).Assembly.FullName, typeof(DialogDriver).FullName);
			return driver.Confirm(machineCode, activationCode);
		}

		[Fact]
		public void RightCodeIsStoredAndRestarts() {
			Assert.Equal("restart:656853", ConfirmInNewDomain("AB1", "656853"));
		}

		[Fact]
		public void WrongCodeShowsAnErrorAndStoresNothing() {
			Assert.Equal("error:", ConfirmInNewDomain("AB1", "656852"));
		}
	}
}
