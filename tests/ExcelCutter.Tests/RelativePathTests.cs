using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// DocumentBase.ResolveRelativePath, which IdMapper uses to key a part's relationships.
	/// </summary>
	public class RelativePathTests {
		[Fact]
		public void SiblingFolderSharingANamePrefixKeepsItsWholeName() {
			// One step up from /a/b/, then the sibling folder bd whole.
			Assert.Equal(Config2.FeatureFlags.atbh(284326) + "bd/e.png", DocumentBase.ResolveRelativePath("/a/b/c.xml", "/a/bd/e.png"));
		}
	}
}
