/*
 * Writes a fixed help page to a ReportWriter, one output step per entry of a static table read in
 * order. Each positive entry is passed to FeatureFlags.atbh, and the result is written as a line.
 * Three sentinel values stand instead for a bare newline, an empty text line, and a line that
 * embeds the caller's value. Because the table is walked front to back, its sequence is the page
 * layout.
 */
namespace Documentation
{
  using Config2;
  using bnk;

  internal class HelpWriter
  {
    /// <summary>
    /// Sentinel markers inside PageLines. They are zero or negative, while every ordinary entry in
    /// the table is positive, so the two can never be confused.
    /// </summary>
    private const int BlankLine = 0;
    private const int EmptyTextLine = -1;
    private const int ValueLine = -2;

    /// <summary>
    /// Page layout in output order. Each BlankLine closes a paragraph, and the single ValueLine
    /// entry marks where the caller's value is inserted. Reordering, adding or removing entries
    /// changes the printed page directly.
    /// </summary>
    private static readonly int[] PageLines =
    {
      575578, 575638, 575688, 575746, 575806, 575864, 575936, 576004, 576074, BlankLine,
      576136, 576168, BlankLine,
      576240, 576286, 576292, 576364, 576424, 576528, 576656, 576670, 576696, BlankLine,
      576702, 576758, 576764, ValueLine, 577118, 577274, 577440, 577602, BlankLine,
      577682, 577722, 577786, 577822, 577846, BlankLine,
      577854, 577896, BlankLine,
      577902, 577958, 577964, 577992, 578220, 578432, 578892, 579030, 579118, 579516, 579980, 580444, 580842, BlankLine,
      580976, 581054, 581118, 581154, 581178, BlankLine,
      581186, 581208, 581246, 581424, 581672, 581784, 582106, BlankLine,
      582262, BlankLine,
      582326, 582344, 582404, BlankLine,
      582470, 582494, BlankLine,
      582556, BlankLine,
      582594, 582626, 582722, 582742, 582780, 582842, 582952, 583004, 583064, 583200, 583230, 583522, 583774, 583788, 584010, 584062, 584120, 584266, 584372, 584424, 584488, 584560, 584612, 584670, 584794, 584898, 584910, 584920, 584960, BlankLine,
      584968, 585040, 585114, 585178, 585236, 585272, 585296, 585304, BlankLine,
      585310, 585348, 585354, 585390, 585408, 585462, 585618, 585704, BlankLine,
      585710, 585764, 585770, 585808, BlankLine,
      585814, 585866, 585872, 585910, BlankLine,
      585928, 586012, 586048, 586096, 586206, 586246, 586286, 586298, 586322, 586432, 586544, 586584, 586620, 586632, 586642, 586650, 586688, BlankLine,
      586694, 586752, 586758, BlankLine,
      586822, 586864, 586966, 586998, 587016, 587050, BlankLine,
      587056, 587122, 587128, 587164, 587282, 587296, 587458, BlankLine,
      587464, 587540, 587546, 587604, BlankLine,
      587622, 587656, 587740, 587780, 587832, 587878, 587912, 588034, 588094, 588140, 588248, 588352, 588460, 588494, 588536, 588646, 588752, 588862, 588898, 589008, 589132, 589242, 589264, 589284, 589312, 589434, 589450, 589464, 589476, 589536, 589616, 589666, 589678, 589688, 589696, BlankLine,
      589702, 589770, 589776, 589926, EmptyTextLine, 589932, 589998, 590004, 590154, BlankLine,
      590160, 590222, 590228, 590276, 590336, 590420, 590514, 590524, 590532, BlankLine,
      590538, 590598, 590604, 590638, 590736, BlankLine,
      590828, 590864, 590940, 591054, BlankLine,
      591172, 591224, 591312, 591410, 591424, 591436, 591446, 591454, BlankLine,
      591460, 591524, 591530, 591576, 591644, 591700, 591734, 591742, BlankLine,
      591748, 591812, 591864, 591908, BlankLine
    };

    /// <summary>
    /// Makes one pass over PageLines. The value argument is used only at the ValueLine entry, where
    /// it is formatted with default int-to-string conversion and placed between two fixed pieces.
    /// </summary>
    internal static void WriteHelpPage(ReportWriter writer, int value)
    {
      foreach (int line in PageLines)
      {
        if (line == BlankLine)
        {
          writer.WriteNewLine();
        }
        else if (line == EmptyTextLine)
        {
          // Writes an empty text line, which goes through nlm rather than the WriteNewLine used for
          // BlankLine.
          writer.WriteLine("");
        }
        else if (line == ValueLine)
        {
          writer.WriteLine(FeatureFlags.atbh(576940) + value + FeatureFlags.atbh(577036));
        }
        else
        {
          // Every remaining entry is positive and goes through FeatureFlags.atbh, with the result
          // written as its own line.
          writer.WriteLine(FeatureFlags.atbh(line));
        }
      }
    }
  }
}
