/*
 * Entry point: enables visual styles and runs MainForm on an STA thread until it closes.
 */
namespace Startup {
  using System;
  using System.Windows.Forms;
  using MainUi;
  internal static class Program {
    [STAThread]
    static void Main() {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new MainForm());
    }
  }
}
