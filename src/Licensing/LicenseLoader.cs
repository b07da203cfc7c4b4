/*
 * Loads an XML license, checks its signature and records whether it passes the product's checks.
 * Initialize opens the license from a path, the assembly directories or an embedded resource, and
 * hands the stream to LoadFromStream, which parses the signed licenses section into features,
 * edition, computer code and dates. It then refuses a computer code found in a signed list
 * embedded in the assembly, requires one of six feature names, and compares the dates with a build
 * date and with the current time. Only when every check passes is the status set to OK and the
 * instance stored in the static _current that GetStatus reads.
 */
using System;
using System.IO;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Security.Cryptography;
using System.Globalization;
using System.Windows.Forms;
using System.Text;

namespace Licensing
{
	internal class LicenseLoader
	{
		#region Structures

		/// <summary>
		/// Pairs a feature name read from a license with the name ResolveLicensingAlias replaces it
		/// by.
		/// </summary>
		private struct NameMapping
		{
			internal readonly string Alias;
			internal readonly string Replacement;

			internal NameMapping( string Alias, string Replacement )
			{
				this.Alias = Alias;
				this.Replacement = Replacement;
			}
		}

		#endregion

		#region Class Members

		// The licensed features.  If null, then no license is loaded.
			private string[] _licensedFeatures;

		// The licensed edition.
			private bvh.LicenseEdition _licensedEdition;

		// The licensed computer code.
			private string _licensedComputers;

		// The updates and expiry dates.  If missing, they are DateTime.MaxValue.
			private DateTime _licensedUpdatesDate;
			private DateTime _licensedEndDate;

		// Track whether the license is OK.
			private Platform.LicenseStatus _licenseStatus = Platform.LicenseStatus.Fail;


		// The single, parse-once by this and other classes instance.
			private static LicenseLoader _current;

		// The listed license codes, loaded once.
			private static Hashtable _validLicenseTable;

		// Aliases for license features and their replacements.
			private static readonly NameMapping[] _licenseFeatureAliasMap =
				new NameMapping[] {new NameMapping( Config2.FeatureFlags.atbh( 248636 ), Config2.FeatureFlags.atbh( 248664 ) ) };

		#endregion

		/// <summary>
		/// Initialize the license with the embedded license.
		/// </summary>
		///
		internal void Initialize( String licensePath, Assembly assembly )
		{
			// An empty path loads nothing but still becomes the current instance with status Fail,
			// so GetStatus reports Fail; a null path throws NullReferenceException at Equals.
			if ( !licensePath.Equals( String.Empty ) )
			{
				// The stream is disposed after LoadFromStream, whether it came from a file or a
				// manifest resource.
				using ( Stream stream = OpenLicense( licensePath, assembly ) )
				{
					LoadFromStream( stream );
				}
			}
			else
			{
				_current = this;
			}
		}

		/// <summary>
		/// Override the default license with the specified license.
		/// </summary>
		///
		internal void LoadFromStream( Stream stream )
		{
			if ( stream == null ) throw new ArgumentNullException( Config2.FeatureFlags.atbh( 246470 ) );

			agt.LicenseGuard.smethod_2( 0 );

			XmlDocument document = new XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities the document refers
			// to.
			document.XmlResolver = null;

			document.Load( stream );

			// ParseDocument runs the signature verification before it reads any field.
			ParseDocument( document );

			// The list is loaded and verified once per process and shared by all instances through
			// the static field.
			if ( _validLicenseTable == null )
			{
				_validLicenseTable = LoadValidLicenseTable();
			}

			// A license whose computer code is in the embedded list is refused with
			// InvalidOperationException.
			if ( _validLicenseTable.ContainsKey( _licensedComputers ) ) throw new InvalidOperationException( Config2.FeatureFlags.atbh( 246486 ) );

			// A positive result from agt.LicenseGuard.smethod_1 returns here, before the feature
			// and date checks, leaving the status Fail and _current unchanged.
			if ( agt.LicenseGuard.smethod_1() > 0 )
			{
				return;
			}

			bool found = false;

			// Any one of the six accepted names is enough; the names have already passed through
			// ResolveLicensingAlias.
			foreach ( string feature in _licensedFeatures )
			{
				if ( feature.Equals( Config2.FeatureFlags.atbh( 246634 ) ) ||
					feature.Equals( Config2.FeatureFlags.atbh( 246662 ) ) ||
					feature.Equals( Config2.FeatureFlags.atbh( 246708 ) ) ||
					feature.Equals( Config2.FeatureFlags.atbh( 246754 ) ) ||
					feature.Equals( Config2.FeatureFlags.atbh( 246812 ) ) ||
					feature.Equals( Config2.FeatureFlags.atbh( 246870 ) ) )
				{
					found = true;
					break;
				}
			}

			if ( !found ) throw new InvalidOperationException( Config2.FeatureFlags.atbh( 246898 ) );

			// The build date and its format both come from FeatureFlags; a license whose updates
			// date is earlier than the build date is refused, with both dates in the message,
			// while a missing updates date is DateTime.MaxValue and always passes.
			DateTime versionDate = DateTime.ParseExact( Config2.FeatureFlags.atbh( 246986 ), Config2.FeatureFlags.atbh( 247010 ), CultureInfo.InvariantCulture );
			if ( versionDate > _licensedUpdatesDate ) throw new InvalidOperationException( String.Format( Config2.FeatureFlags.atbh( 247034 ), _licensedUpdatesDate.ToString( Config2.FeatureFlags.atbh( 247434 ), CultureInfo.InvariantCulture ), versionDate.ToString( Config2.FeatureFlags.atbh( 247460 ), CultureInfo.InvariantCulture ) ) );

			// Compares local time with the end date; a missing end date is DateTime.MaxValue and
			// never expires.
			if ( DateTime.Now > _licensedEndDate ) throw new InvalidOperationException( Config2.FeatureFlags.atbh( 247486 ) );

			// Status and _current are set only here, after every check.
			_licenseStatus = Platform.LicenseStatus.OK;
			_current = this;
		}

		/// <summary>
		/// Gets the current license status.
		/// </summary>
		///
		internal static Platform.LicenseStatus GetStatus()
		{
			// OK needs a current instance whose status is not Fail and a value other than 4096
			// from agt.LicenseGuard.aeru.
			if ( _current != null &&
				 _current._licenseStatus != Platform.LicenseStatus.Fail && agt.LicenseGuard.aeru() != 4096 )
				return Platform.LicenseStatus.OK;

			return Platform.LicenseStatus.Fail;
		}

		/// <summary>
		/// Reads the license data from the specified document.
		/// </summary>
		///
		internal void ParseDocument( XmlDocument document )
		{
			//Get pointers...

			XmlElement signedRootNode = document.DocumentElement;

			// GetNode searches all descendants and takes the first match, so these nodes need not
			// be direct children of the root.
			XmlElement licensesNode = GetNode( signedRootNode, Config2.FeatureFlags.atbh( 247594 ) );

			XmlElement signedKeysNode = GetNode( signedRootNode, Config2.FeatureFlags.atbh( 247606 ) );

			//Verify it's this license...

			VerifyLicenseKeys( licensesNode, signedKeysNode );

			//Pull out node pointers...

			XmlElement licenseNode = GetNode( licensesNode, Config2.FeatureFlags.atbh( 247628 ) );

			// Every matching element under the license node becomes one feature, in document
			// order.
			XmlNodeList componentNodes = licenseNode.GetElementsByTagName( Config2.FeatureFlags.atbh( 247648 ) );

			//Get the features...

			_licensedFeatures = new string[componentNodes.Count];

			for ( int i = 0; i < componentNodes.Count; i++ )
			{
				_licensedFeatures[i] = ResolveLicensingAlias( componentNodes[i].InnerText );
			}

			//Get the edition...

			string editionText = GetNodeText( licensesNode, Config2.FeatureFlags.atbh( 247666 ) );

			// Only two edition texts are accepted; any other, including the empty text of a
			// missing node, throws.
			if ( editionText.Equals( Config2.FeatureFlags.atbh( 247692 ) ) )
			{
				_licensedEdition = bvh.LicenseEdition.Unlimited;
			}
			else if ( editionText.Equals( Config2.FeatureFlags.atbh( 247720 ) ) )
			{
				_licensedEdition = bvh.LicenseEdition.Single;
			}
			else throw new InvalidOperationException( Config2.FeatureFlags.atbh( 247744 ) );

			//Get the computer code...

			_licensedComputers = GetNodeText( licensesNode, Config2.FeatureFlags.atbh( 247790 ) );

			//Get the dates...

			_licensedUpdatesDate = GetNodeDate( licensesNode, Config2.FeatureFlags.atbh( 247818 ) );
			_licensedEndDate = GetNodeDate( licensesNode, Config2.FeatureFlags.atbh( 247858 ) );
		}

		private static string ResolveLicensingAlias( string feature )
		{
			// The alias table has one entry; a feature that does not match it is returned
			// unchanged.
			for ( int i = 0; i < _licenseFeatureAliasMap.Length; i++ )
			{
				if ( feature.Equals( _licenseFeatureAliasMap[i].Alias ) ) return _licenseFeatureAliasMap[i].Replacement;
			}

			return feature;
		}

		private static string GetDirectoryName( Assembly thisAssembly )
		{
			// CodeBase is a URI, so it is turned into a local path before its directory is taken.
			Uri uri = new Uri( thisAssembly.CodeBase );
			return Path.GetDirectoryName( uri.LocalPath );
		}

		private static Stream OpenLicense( string licenseFile, Assembly thisAssembly )
		{
			string actualLicenseFile = licenseFile;

			// The path as given is tried first, outside the try block, so an error opening an
			// existing file there propagates.
			if ( File.Exists( actualLicenseFile ) ) return File.OpenRead( actualLicenseFile );

			// Errors during the fallback search are swallowed, and every miss ends in the
			// FileNotFoundException below.
			try
			{
				// Try in the directory of this module.

				actualLicenseFile = ResolvePath( licenseFile, Assembly.GetExecutingAssembly() );
				if ( File.Exists( actualLicenseFile ) ) return File.OpenRead( actualLicenseFile );

				// Try in the directory of the provided assembly.

				actualLicenseFile = ResolvePath( licenseFile, thisAssembly );
				if ( File.Exists( actualLicenseFile ) ) return File.OpenRead( actualLicenseFile );

				// Try in the directory of the entry assembly.

				Assembly entryAssembly = Assembly.GetEntryAssembly();
				if ( entryAssembly != null )
				{
					actualLicenseFile = ResolvePath( licenseFile, entryAssembly );
					if ( File.Exists( actualLicenseFile ) ) return File.OpenRead( actualLicenseFile );
				}

				// Try as an embedded resource.

				Stream stream = OpenResource( thisAssembly, licenseFile );
				if ( stream != null ) return stream;
			}
			catch
			{
			}

			throw new FileNotFoundException( String.Format( Config2.FeatureFlags.atbh( 248304 ), licenseFile ) );
		}

		private static Stream OpenResource( Assembly assembly, string file )
		{
			string[] anything = assembly.GetManifestResourceNames();

			foreach ( string item in anything )
			{
				// The first resource whose name contains the file string wins, so a file "a.xml"
				// matches a resource named "App.a.xml".
				if ( item.IndexOf( file ) != -1 ) return assembly.GetManifestResourceStream( item );
			}

			return null;
		}

		internal static string ResolvePath( string file, Assembly licensedAssembly )
		{
			return Path.Combine( LicenseLoader.GetDirectoryName( licensedAssembly ), file );
		}

		private static string GetNodeText( XmlElement parent, string nodeName )
		{
			XmlElement node = GetNode( parent, nodeName );

			// A missing node reads as empty text rather than null.
			if ( node == null ) return "";

			return node.InnerText;
		}

		private static DateTime GetNodeDate( XmlElement parent, string nodeName )
		{
			string text = GetNodeText( parent, nodeName );

			// Non-empty text must match the exact format from FeatureFlags or ParseExact throws
			// FormatException; empty text means no limit.
			if ( !text.Equals( "" ) ) return DateTime.ParseExact( text, Config2.FeatureFlags.atbh( 248360 ), CultureInfo.InvariantCulture );

			return DateTime.MaxValue;
		}

		private static XmlElement GetNode( XmlElement parent, string nodeName )
		{
			XmlNodeList nodes = parent.GetElementsByTagName( nodeName );

			// GetElementsByTagName searches every descendant; the first in document order is
			// returned, or null when there is none.
			if ( nodes.Count <= 0 ) return null;

			return (XmlElement)nodes[0];
		}

		private static Hashtable LoadValidLicenseTable()
		{
			//Load the listed license codes...

			using ( Stream stream = OpenResource( Assembly.GetExecutingAssembly(), Config2.FeatureFlags.atbh( 248380 ) ) )
			{
				// A missing embedded list throws InvalidOperationException.
				if ( stream == null ) throw new InvalidOperationException( Config2.FeatureFlags.atbh( 248432 ) );

				try
				{
					XmlDocument signedDocument = new XmlDocument();
					signedDocument.XmlResolver = null;

					signedDocument.Load( stream );

					XmlElement rootNode = signedDocument.DocumentElement;

					XmlElement licensesNode = GetNode( rootNode, Config2.FeatureFlags.atbh( 248594 ) );

					XmlElement signedKeysNode = GetNode( rootNode, Config2.FeatureFlags.atbh( 248606 ) );

					// The list is checked with the same signature routine as the license itself.
					VerifyLicenseKeys( licensesNode, signedKeysNode );

					//Setup the hash...

					Hashtable validTable = new Hashtable();

					XmlNodeList codeNodes = licensesNode.GetElementsByTagName( Config2.FeatureFlags.atbh( 248628 ) );
					// Codes become keys with null values; only ContainsKey reads them, and a
					// repeated code just overwrites the same key.
					for ( int i = 0; i < codeNodes.Count; i++ ) validTable[codeNodes[i].InnerText] = null;

					return validTable;
				}
				finally
				{
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Verify the signed keys, via the encoding data provided, against the data provided.
		/// </summary>
		///
		private static void VerifyLicenseKeys( XmlNode data, XmlNode encoding )
		{
			// A missing node is passed on as empty text instead of null.
			string unsignedText = data != null ? data.OuterXml : "";

			// The signed data is the element's outer XML encoded as UTF-16 bytes, so any change to
			// that markup changes the bytes checked.
			byte[] unsignedBytes = Encoding.Unicode.GetBytes( unsignedText );

			string signedText = encoding != null ? encoding.InnerText : "";

			// The signature node's text must be valid Base64, or FromBase64String throws
			// FormatException.
			byte[] signedBytes = Convert.FromBase64String( signedText );

			//Load the key information...

			string keyEncoding = Config2.FeatureFlags.atbh( 247944 );
			string keyData = Config2.FeatureFlags.atbh( 248292 );

			// Both pieces of key material are Base64 strings from FeatureFlags, decoded and handed
			// to bla.CipherTransform, whose aeqq receives the data and signature bytes.
			byte[] encodingBytes = Convert.FromBase64String( keyEncoding );
			byte[] dataBytes = Convert.FromBase64String( keyData );

			//Verify the key...

			bla.CipherTransform keyPair = new bla.CipherTransform( encodingBytes, dataBytes );

			keyPair.aeqq( unsignedBytes, signedBytes );
		}
	}
}
