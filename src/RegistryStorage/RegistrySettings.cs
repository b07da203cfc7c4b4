/*
 * Reads and writes string values under a LocalMachine subkey whose path is built from fixed text,
 * the company name and the product name. EnsureKeys creates the company key and then the product
 * key.
 */
namespace RegistryStorage {
  using Config2;
  using Microsoft.Win32;
  using System.Windows.Forms;
  internal class RegistrySettings {
    private string companyName;
    private string productName;

    public RegistrySettings() {
      companyName = Application.CompanyName;
      productName = Application.ProductName;
    }

    public void EnsureKeys() {
      RegistryKey key = Registry.LocalMachine.OpenSubKey(FeatureFlags.atbh(52) + companyName);
      if (key == null) {
        Registry.LocalMachine.CreateSubKey(FeatureFlags.atbh(74) + companyName);
      }
      key = Registry.LocalMachine.OpenSubKey(FeatureFlags.atbh(96) + companyName + FeatureFlags.atbh(118) + productName);
      if (key == null) {
        Registry.LocalMachine.CreateSubKey(FeatureFlags.atbh(124) + companyName + FeatureFlags.atbh(146) + productName);
      }
    }

    public void WriteValue(string name, string value) {
      // Opened writable; if the key is missing, OpenSubKey returns null and SetValue throws.
      RegistryKey key = Registry.LocalMachine.OpenSubKey(FeatureFlags.atbh(208) + companyName + FeatureFlags.atbh(230) + productName, true);
      key.SetValue(name, value);
    }

    public bool KeyExists() {
      RegistryKey key = Registry.LocalMachine.OpenSubKey(FeatureFlags.atbh(152) + companyName + FeatureFlags.atbh(174) + productName);
      return key != null;
    }

    public string ReadValue(string name) {
      return ReadValueOrDefault(name, "");
    }

    /// <summary>
    /// Returns the default when the value is missing. The key must exist, so callers check
    /// KeyExists or call EnsureKeys first.
    /// </summary>
    public string ReadValueOrDefault(string name, string defaultValue) {
      RegistryKey key = Registry.LocalMachine.OpenSubKey(FeatureFlags.atbh(180) + companyName + FeatureFlags.atbh(202) + productName);
      object value = key.GetValue(name);
      if (value != null) {
        return value.ToString();
      }
      return defaultValue;
    }
  }
}
