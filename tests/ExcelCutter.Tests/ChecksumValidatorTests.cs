using Validation;
using Xunit;

namespace ExcelCutter.Tests {
	public class ChecksumValidatorTests {
		[Fact]
		public void ActivationCodeIsEachCharacterCodePlusTwiceItsIndex() {
			// 'A' (65) + 0, 'B' (66) + 2, '1' (49) + 4
			Assert.True(ChecksumValidator.ChecksumMatches("AB1", "656853"));
			Assert.False(ChecksumValidator.ChecksumMatches("AB1", "656852"));
			Assert.True(ChecksumValidator.ChecksumMatches("", ""));
			Assert.False(ChecksumValidator.ChecksumMatches("", "0"));
		}
	}
}
