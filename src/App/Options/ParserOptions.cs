/*
 * Holds parse settings: a file name with a required suffix, the comment-reading flag, an encoding,
 * and flags for keeping declarations and CDATA. The output format is held in the inherited format
 * field. Both constructors set the three flags to true and the encoding to UTF-8. They differ only
 * in the format they store.
 */
namespace App.Options
{
	using Config2;

	using Common;

	using System.Text;
	using System.Runtime.InteropServices;

	using qk;

	[ComVisible( true )]

	public class ParserOptions : ExportOptions
	{
		/// <summary>
		/// Set only through SetSuffix, so it stays null until that is called.
		/// </summary>
		private string fileName;
		private bool readComments;
		private Encoding encoding;
		private bool keepDeclarations;
		private  bool keepCData;

		/// <summary>
		/// 默认构造函数
		/// </summary>
		public ParserOptions()
		{
			readComments = true;
			encoding = Encoding.UTF8;
			keepDeclarations = true;
			keepCData = true;

			// The parameterless constructor uses CsvFormat.nft for the inherited format field.
			format = CsvFormat.nft;
		}

		public ParserOptions(CsvFormat outputFormat)
		{
			readComments = true;
			encoding = Encoding.UTF8;
			keepDeclarations = true;
			keepCData = true;

			format = outputFormat;
		}

		#region GetSuffix  获取文件名

		/// <summary>
		/// 获取文件名
		/// </summary>
		/// <returns>文件路径和文件名</returns>
		public string GetSuffix()
		{
			return fileName;
		}
		#endregion

		#region SetSuffix  设置文件名，缺少后缀时补上后缀

		/// <summary>
		/// 设置文件名，含路径和后缀
		/// </summary>
		public void SetSuffix(string name)
		{
			// If the name ends with neither of the two accepted suffixes, a third suffix is
			// appended. The name must not be null, because EndsWith is called on it.
			if (!name.EndsWith(FeatureFlags.atbh(113734)) && !name.EndsWith(FeatureFlags.atbh(113740)))
				name += FeatureFlags.atbh(113746);
			fileName = name;
		}
		#endregion

		#region GetReadComments
		public bool GetReadComments()
		{
			return readComments;
		}
		#endregion

		#region SetReadComments
		public void SetReadComments(bool value)
		{
			readComments = value;
		}
		#endregion

		#region GetEncoding  获取编码格式
		/// <summary>
		/// 获取编码格式
		/// </summary>
		/// <returns> Encoding。</returns>
		public Encoding GetEncoding()
		{
			return encoding;
		}
		#endregion

		#region SetEncoding  设置编码格式 
		/// <summary>
		/// 设置编码格式 
		/// </summary>
		public void SetEncoding(Encoding value)
		{
			encoding = value;
		}
		#endregion

		#region GetKeepDeclarations
		public bool GetKeepDeclarations()
		{
			return keepDeclarations;
		}
		#endregion

		#region SetKeepDeclarations
		public void SetKeepDeclarations(bool value)
		{
			keepDeclarations = value;
		}
		#endregion

		#region GetKeepCData
		public bool GetKeepCData()
		{
			return keepCData;
		}
		#endregion

		#region SetKeepCData
		public void SetKeepCData(bool value)
		{
			keepCData = value;
		}
		#endregion
	}
}
