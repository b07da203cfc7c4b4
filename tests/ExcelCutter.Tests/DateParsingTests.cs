using System;
using Xunit;

namespace ExcelCutter.Tests {
	/// <summary>
	/// Typed date and time text read by the workbook's date parser (App.DateParsing.DateTimeParser).
	/// </summary>
	public class DateParsingTests {
		[Fact]
		public void ADateWithAMinuteOrSecondOf60RollsOver() {
			App.DateParsing.DateTimeParser parser = new Formatting4.LocaleFormatter().TimeFormatter();
			Assert.Equal(new DateTime(2020, 1, 2, 10, 30, 0), parser.ParseText("1/2/2020 10:30"));
			Assert.Equal(new DateTime(2020, 1, 2, 11, 0, 0), parser.ParseText("1/2/2020 10:60"));
			Assert.Equal(new DateTime(2020, 1, 2, 10, 31, 0), parser.ParseText("1/2/2020 10:30:60"));
		}

		[Fact]
		public void ASecondMarkerBeforeItsNumberTakesTheNextTimeSlot() {
			App.DateParsing.DateTimeParser parser = new Formatting4.LocaleFormatter().TimeFormatter();
			Assert.Equal(new DateTime(1899, 12, 31, 10, 30, 15), parser.ParseText("10时 30分 秒15"));
		}

		[Fact]
		public void ASingleDigitFirstNumberBeforeADayIsTheMonth() {
			App.DateParsing.DateTimeParser parser = new Formatting4.LocaleFormatter().TimeFormatter();
			Assert.Equal(new DateTime(2024, 5, 17), parser.ParseText("5/24/17日"));
		}

		[Fact]
		public void ANumberBeforeAMiddleDayIsTheMonthWhenTheLastIsTheYear() {
			App.DateParsing.DateTimeParser parser = new Formatting4.LocaleFormatter().TimeFormatter();
			Assert.Equal(new DateTime(2024, 5, 17), parser.ParseText("5/17日24"));
		}
	}
}
