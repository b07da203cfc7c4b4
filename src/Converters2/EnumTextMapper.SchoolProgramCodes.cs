/*
 * Converts between enum values and the fixed text codes that stand for them, mostly one method
 * that writes a value as text and a matching one that reads the text back. Writers switch on the
 * value and readers switch on the exact, case-sensitive string, and both throw a FormulaException
 * with InvalidValue for anything not listed. A few members pick a result from several inputs
 * instead, such as range tests on an ActionCode, a body, category and region, or substring tests
 * on a tool code. The last members keep a workbook's list of cell formats free of duplicates,
 * assigning each new format a source index. The members keep no state of their own between calls.
 */
using System;
using System.Collections;
using App.Formatting2;
using App.Windows;
namespace Converters2
{
    internal partial class EnumTextMapper
    {
        /// <summary>
        /// Each listed ItemKind is written as its own member name; a value outside these cases, for
        /// example an integer cast to the enum, reaches the throw below.
        /// </summary>
        internal static string GetMessageKindName(aem.ItemKind kind)
        {
            switch (kind)
            {
                case aem.ItemKind.Senior:return "Senior";
                case aem.ItemKind.Intermediate:return "Intermediate";
                case aem.ItemKind.Admin:return "Admin";
                case aem.ItemKind.Action:return "Action";
                case aem.ItemKind.Multi:return "Multi";
                case aem.ItemKind.SP:return "SP";
                case aem.ItemKind.AC:return "AC";
                case aem.ItemKind.Worker:return "Worker";
                case aem.ItemKind.Certificated:return "Certificated";
                case aem.ItemKind.Noncertificated:return "Noncertificated";
                case aem.ItemKind.StatePlanFunded:return "StatePlanFunded";
                case aem.ItemKind.GrantFunded:return "GrantFunded";
                case aem.ItemKind.TeacherAdvisor:return "TeacherAdvisor";
                case aem.ItemKind.OtherAnObaAdvisor:return "OtherAnObaAdvisor";
                case aem.ItemKind.DistrictStaff:return "DistrictStaff";
                case aem.ItemKind.OtherStaffPartners:return "OtherStaffPartners";
                case aem.ItemKind.CommunityPartner:return "CommunityPartner";
                case aem.ItemKind.NotReported:return "NotReported";
            }


            // Reached only when no case returned, so a caller gets either a listed name or this
            // exception, never null or an empty string.
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
            
        }

        /// <summary>
        /// Returns null for null input. Otherwise it trims the text and removes a single leading
        /// '=' along with any whitespace after it, so "  = A1 " becomes "A1".
        /// </summary>
        internal static string TrimLeadingEquals(string text)
        {
            if (text == null)
            {
                return null;
            }

            text = text.Trim();
            // The length check leaves a lone "=" unchanged instead of returning an empty string.
            // Only one '=' is removed, so "==x" gives "=x".
            if (text.Length > 1 && text[0] == '=')
            {
                return text.Substring(1).Trim();
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Writes five LineStyle values; any other value throws, including values that
        /// GetOperandKindCode does accept.
        /// </summary>
        internal static string GetOperandKindText(rv.LineStyle style)
        {
            switch (style)
            {
                case rv.LineStyle.Active:return "Active";
                case rv.LineStyle.Inactive:return "Inactive";
                case rv.LineStyle.LeftSchool:return "LeftSchool";
                case rv.LineStyle.Suspended:return "Suspended";
                case rv.LineStyle.TransferredToAnotherProgram:return "TransferredToAnotherProgram";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
            
        }

        /// <summary>
        /// Reads back the five names written by GetOperandKindText. A null string matches no case,
        /// so it throws here rather than returning a default.
        /// </summary>
        internal static rv.LineStyle ParseOperandKindText(string text)
        {
            switch (text)
            {
                case "Active":return rv.LineStyle.Active;
                case "Inactive":return rv.LineStyle.Inactive;
                case "LeftSchool":return rv.LineStyle.LeftSchool;
                case "Suspended":return rv.LineStyle.Suspended;
                case "TransferredToAnotherProgram":return rv.LineStyle.TransferredToAnotherProgram;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// A second text form for LineStyle that covers a different set than GetOperandKindText:
        /// Active and Inactive throw here, while the two extra transfer values are accepted.
        /// </summary>
        internal static string GetOperandKindCode(rv.LineStyle style)
        {
            switch (style)
            {
                case rv.LineStyle.LeftSchool:return "LeftSchool";
                case rv.LineStyle.Suspended:return "Suspended";
                case rv.LineStyle.TransferredToAnotherProgram:return "TransferredToAnotherProgram";
                case rv.LineStyle.TransferredToAnotherSite:return "TransferredToAnotherSite";
                case rv.LineStyle.TransferredWithinSameProgram:return "TransferredWithinSameProgram";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
            
        }

        /// <summary>
        /// Reads the codes of this second text form. Several spellings can give one value, so
        /// reading and writing again may not return the text that was read.
        /// </summary>
        internal static rv.LineStyle ParseOperandKindCode(string text)
        {
            switch (text)
            {
                case "LimitedEnglishProficientERROR":return rv.LineStyle.TransferredWithinSameProgram;
                case "LeftSchool":return rv.LineStyle.LeftSchool;
                case "Suspended":return rv.LineStyle.Suspended;
                case "TransferredToAnotherProgram":return rv.LineStyle.TransferredToAnotherProgram;
                // These three spellings all read as TransferredToAnotherSite, and writing that
                // value back always gives "TransferredToAnotherSite".
                case "TransferredToAnotherProject":
                case "TransferredToAnotherStageSubstageAndProject":
                case "TransferredToAnotherSite":return rv.LineStyle.TransferredToAnotherSite;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Picks a text for a DataKind depending on which range test the ActionCode passes. The
        /// three groups are tried in order and the first one whose test passes decides the result,
        /// even if that group does not list the kind.
        /// </summary>
        internal static string GetModeSuffix(bdb.DataKind kind, ckw.ActionCode code)
        {
            if (WindowCollection.IsInRange44To49(code))
            {
                switch (kind)
                {
                    case bdb.DataKind.PrekindergartenElementaryElementary:return "PrekindergartenSchoolserviceChildrenincontactwiththeADScollaborativeprogram";
                    case bdb.DataKind.Elementary:return "Prekindergarten";
                    case bdb.DataKind.ElementaryMiddleHigh:return "Elementary";
                    case bdb.DataKind.ElementaryMiddleHighOther:return "MiddleSchool";
                }

                // Null here means the code is in this range but the kind has no text in it; the
                // later range groups are not tried.
                return null;
            }

            // Either of these two tests sends the code to this table.
            if (WindowCollection.IsSubRangeFlag(code) || WindowCollection.IsInRange65To68(code))
            {
                switch (kind)
                {
                    case bdb.DataKind.Elementary:return "Prekindergarten";
                    case bdb.DataKind.ElementaryMiddle:return "PrekindergartenandElementary";
                    case bdb.DataKind.ElementaryMiddleHigh:return "PrekindergartenandElementaryandElementary";
                    case bdb.DataKind.ElementaryMiddleHighOther:return "PrekindergartenandElementaryandMiddleSchool";
                }

                return null;
            }

            // Any of these three range tests leads here; each kind below gets a text that lists
            // school levels joined by "and".
            if (WindowCollection.IsInRange37To43(code) || WindowCollection.IsInRange60To64(code) || WindowCollection.IsInRange12Or13(code))
            {
                switch (kind)
                {
                    case bdb.DataKind.Elementary:return "Elementary";
                    case bdb.DataKind.ElementaryMiddleEao:return "ElementaryandMiddleSchool";
                    case bdb.DataKind.ElementaryMiddleHighEao:return "ElementaryandMiddleSchoolandHighSchool";
                    case bdb.DataKind.Prekindergarten:return "ElementaryandMiddleSchoolandeao";
                    case bdb.DataKind.PrekindergartenElementary:return "ElementaryandMiddleSchoolandHighSchoolandOther";
                }

                return null;
            }

            // A code that passes none of the range tests gives null whatever the kind, so callers
            // must handle null as well as text.
            return null;
        }

        /// <summary>
        /// Reads nine level-combination texts into DataKind values. It is an exact string match, so
        /// spacing or case must agree, and unknown or null text throws.
        /// </summary>
        internal static bdb.DataKind ParseModeKind(string text)
        {
            switch (text)
            {
                case "Elementary":return bdb.DataKind.Elementary;
                case "ElementaryandMiddleSchool":return bdb.DataKind.ElementaryMiddle;
                case "ElementaryandMiddleSchoolandHighSchool":return bdb.DataKind.ElementaryMiddleHigh;
                case "ElementaryandMiddleSchoolandHighSchoolandOther":return bdb.DataKind.ElementaryMiddleHighOther;
                case "ElementaryandMiddleSchoolandeao":return bdb.DataKind.ElementaryMiddleEao;
                case "ElementaryandMiddleSchoolandHighSchoolandeao":return bdb.DataKind.ElementaryMiddleHighEao;
                case "Prekindergarten":return bdb.DataKind.Prekindergarten;
                case "PrekindergartenandElementary":return bdb.DataKind.PrekindergartenElementary;
                case "PrekindergartenandElementaryandElementary":return bdb.DataKind.PrekindergartenElementaryElementary;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Writes the three AxisUnitSetting values under their member names; ParseSortOrder2 below
        /// accepts exactly these three strings.
        /// </summary>
        internal static string GetSortOrderText(hv.AxisUnitSetting setting)
        {
            switch (setting)
            {
                case hv.AxisUnitSetting.Intact:return "Intact";
                case hv.AxisUnitSetting.Determined:return "Determined";
                case hv.AxisUnitSetting.Unknown:return "Unknown";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        internal static hv.AxisUnitSetting ParseSortOrder2(string text)
        {
            switch (text)
            {
                case "Intact":return hv.AxisUnitSetting.Intact;
                case "Determined":return hv.AxisUnitSetting.Determined;
                case "Unknown":return hv.AxisUnitSetting.Unknown;
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Each SmoothingKind is written as its two-letter member name, and ParseStatusKind reads
        /// the same six strings back.
        /// </summary>
        internal static string GetStatusKindText(bev.SmoothingKind kind)
        {
            switch (kind)
            {
                case bev.SmoothingKind.CA:return "CA";
                case bev.SmoothingKind.OH:return "OH";
                case bev.SmoothingKind.NH:return "NH";
                case bev.SmoothingKind.NY:return "NY";
                case bev.SmoothingKind.NM:return "NM";
                case bev.SmoothingKind.US:return "US";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        internal static bev.SmoothingKind ParseStatusKind(string text)
        {
            switch (text)
            {
                case "CA":return bev.SmoothingKind.CA;
                case "OH":return bev.SmoothingKind.OH;
                case "NH":return bev.SmoothingKind.NH;
                case "NY":return bev.SmoothingKind.NY;
                case "NM":return bev.SmoothingKind.NM;
                case "US":return bev.SmoothingKind.US;
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
            
        }

        /// <summary>
        /// Directions are written as short letters, and the combined value as "U L" with a single
        /// space between the letters.
        /// </summary>
        internal static string GetDirectionText(ccb.Direction direction)
        {
            switch (direction)
            {
                case ccb.Direction.Up:return "U";
                case ccb.Direction.Left:return "L";
                case ccb.Direction.UpLeft:return "U L";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        /// <summary>
        /// The combined direction is read only from "U L" with exactly one space; "UL" or "L U"
        /// throw.
        /// </summary>
        internal static ccb.Direction ParseDirection2(string text)
        {
            switch (text)
            {
                case "U":return ccb.Direction.Up;
                case "L":return ccb.Direction.Left;
                case "U L":return ccb.Direction.UpLeft;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }


        /// <summary>
        /// Four values are written under their own names; Combined is written as the three joined
        /// names "SustainabilityProgramImprovementandExemplary", and ParseTokenKind maps that text
        /// back to Combined.
        /// </summary>
        internal static string GetTokenKindText(vr.LineCapKind kind)
        {
            switch (kind)
            {
                case vr.LineCapKind.Sustainability:return "Sustainability";
                case vr.LineCapKind.ProgramImprovement:return "ProgramImprovement";
                case vr.LineCapKind.Exemplary:return "Exemplary";
                case vr.LineCapKind.DataQuality:return "DataQuality";
                case vr.LineCapKind.Combined:return "SustainabilityProgramImprovementandExemplary";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        internal static vr.LineCapKind ParseTokenKind(string text)
        {
            switch (text)
            {
                case "ProgramImprovement":return vr.LineCapKind.ProgramImprovement;
                case "Sustainability":return vr.LineCapKind.Sustainability;
                case "Exemplary":return vr.LineCapKind.Exemplary;
                case "DataQuality":return vr.LineCapKind.DataQuality;
                case "SustainabilityProgramImprovementandExemplary":return vr.LineCapKind.Combined;
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Two DisplayKind values share one written code, and the other three each have their own;
        /// the codes are meant to be read back by DetectToolKind, which tests substrings rather
        /// than whole strings.
        /// </summary>
        internal static string GetToolKindText(bas.DisplayKind kind)
        {
            switch (kind)
            {
                case bas.DisplayKind.Garvovan:
                case bas.DisplayKind.GarvovanStandard:
                    return "GARVOVAN";

                case bas.DisplayKind.Aces:
                    return "ACES";

                case bas.DisplayKind.MsaAmerica:
                    return "ADSMSAmerica";

                case bas.DisplayKind.TeesNovice:
                    return "ADSNTeesandNovice";

                case bas.DisplayKind.Epa:
                    return "EPACTIUCCIC";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        /// <summary>
        /// The order of these tests matters because several written codes contain "GARVOVAN".
        /// "ADSMSAmerica" and "ADSNTeesandNovice" must be caught by the "MSA" and "Novice" tests
        /// before the "GARVOVAN" test. Matching is case-sensitive and finds substrings anywhere, so text
        /// that matches nothing returns Aces. A null text throws before any test runs.
        /// </summary>
        internal static bas.DisplayKind DetectToolKind(string text)
        {
            // Because this test runs first, any text containing "ACES" gives Aces even if it also
            // contains "Novice", "MSA", "GARVOVAN" or "EPA".
            if (text.IndexOf("ACES") != -1)
            {
                return bas.DisplayKind.Aces;
            }

            if (text.IndexOf("Novice") != -1)
            {
                return bas.DisplayKind.TeesNovice;
            }

            if (text.IndexOf("MSA") != -1)
            {
                return bas.DisplayKind.MsaAmerica;
            }

            // Both Garvovan and GarvovanStandard are written as "GARVOVAN", so reading that text back always
            // gives GarvovanStandard.
            if (text.IndexOf("GARVOVAN") != -1)
            {
                return bas.DisplayKind.GarvovanStandard;
            }

            // "EPACTIUCCIC", the code written for Epa, contains none of the substrings tested
            // earlier, so it reaches this test and reads back as Epa.
            if (text.IndexOf("EPA") != -1)
            {
                return bas.DisplayKind.Epa;
            }

            return bas.DisplayKind.Aces;
        }


        /// <summary>
        /// Splits an ActionCode into a short prefix and a long description through both out
        /// parameters; each supported case assigns both. Three separate groups share the prefix
        /// "SA-CP" and two share "CB-CP", so the prefix alone does not identify the group.
        /// </summary>
        internal static void GetMnemonicParts(ckw.ActionCode code, out string prefix, out string description)
        {
            switch (code)
            {
                case ckw.ActionCode.Code14:
                case ckw.ActionCode.Code18:
                case ckw.ActionCode.Code21:
                case ckw.ActionCode.Code28:
                case ckw.ActionCode.Code50:
                    prefix = "CB-CE";
                    description = "CaliforniaBeforeandAfterSchooloperatingundertheEducationCode";
                    break;

                case ckw.ActionCode.Code15:
                case ckw.ActionCode.Code19:
                case ckw.ActionCode.Code22:
                case ckw.ActionCode.Code29:
                case ckw.ActionCode.Code51:
                    prefix = "CB-CE-AA";
                    description = "CaliforniaBeforeandAfterSchooloperatingundertheEducationCodeandalsoasaScienceAcademyorexpandedAcademy";
                    break;

                case ckw.ActionCode.Code16:
                case ckw.ActionCode.Code20:
                case ckw.ActionCode.Code23:
                case ckw.ActionCode.Code30:
                case ckw.ActionCode.Code52:
                    prefix = "SA-CP";
                    description = "Summerschooloperatingundertheauthorizingauthoritysponsorship";
                    break;

                case ckw.ActionCode.Code6:
                case ckw.ActionCode.Code9:
                case ckw.ActionCode.Code24:
                case ckw.ActionCode.Code31:
                case ckw.ActionCode.Code53:
                    prefix = "CB-CP";
                    description = "Standardorcharterprogramoperatingundertheauthorizingauthoritysponsorshiporfromnatureprogramsbecometheenhancementofthelearningexperienceofschoolyearandextendedschoolday";
                    break;

                case ckw.ActionCode.Code7:
                case ckw.ActionCode.Code10:
                case ckw.ActionCode.Code25:
                case ckw.ActionCode.Code32:
                case ckw.ActionCode.Code54:
                    prefix = "SA-CP";
                    description = "Schooloperatingundertheauthorizingauthoritysponsorship";
                    break;

                case ckw.ActionCode.Code8:
                case ckw.ActionCode.Code11:
                case ckw.ActionCode.Code26:
                case ckw.ActionCode.Code33:
                case ckw.ActionCode.Code55:
                    prefix = "SA-CP";
                    description = "SummerAcademyoperatingundertheauthorizingauthoritysponsorship";
                    break;

                case ckw.ActionCode.Code17:
                case ckw.ActionCode.Code27:
                case ckw.ActionCode.Code34:
                case ckw.ActionCode.Code56:
                    prefix = "CB-CP";
                    description = "KentuckyBeforeand/orAfterSchooloperatingfollowingcompletionofthewriteofnon-renewalortermination";
                    break;

                // Any code not listed, including Code0 to Code5 and Code37 to Code43 handled by
                // the other methods, throws and leaves the out values unassigned.
                default:
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
            }
        }

        /// <summary>
        /// Picks an ActionCode from the body, category, grouping flag and region. For example,
        /// grouped with "CBA_CGE", "Tennessee" and "Body_School" gives Code22, which
        /// GetMnemonicParts reports under the prefix "CB-CE-AA".
        /// </summary>
        internal static ckw.ActionCode ResolveMnemonic(string body, string category, bool grouped, string region)
        {
            // Only the exact text "Body_School" counts as a school body; any other body, null
            // included, takes the second choice of each ternary.
            bool isSchool = body == "Body_School";
            // Without grouping the region is ignored. For example, "CBA_CGDOJ" gives Code16 for a
            // school body and Code8 otherwise.
            if (!grouped)
            {
                switch (category)
                {
                    case "CBA_CE":
                        return isSchool ? ckw.ActionCode.Code14 : ckw.ActionCode.Code6;
                    case "CBA_CGDOJ":
                        return isSchool ? ckw.ActionCode.Code16 : ckw.ActionCode.Code8;
                    case "CBA_CGE":
                        return isSchool ? ckw.ActionCode.Code15 : ckw.ActionCode.Code7;
                }

                // An unknown or null category, when not grouped, does not throw; it falls back to
                // Code6.
                return ckw.ActionCode.Code6;
            }

            switch (category)
            {
                // The "SAG_AB" results do not depend on whether the body is a school; only the
                // region decides them.
                case "SAG_AB":
                    switch (region)
                    {
                        case "Arkansas":return ckw.ActionCode.Code17;
                        case "Kentucky":
                        case "Mississippi":
                        case "Tennessee":return ckw.ActionCode.Code27;
                        case "New Mexico":return ckw.ActionCode.Code34;
                        case "New York":
                        case "Oklahoma":return ckw.ActionCode.Code56;
                    }

                    // Each break is reached when the region is not one listed for its category,
                    // and control then falls through to the shared Code6 fallback at the end.
                    break;
                case "CBA_CE":
                    switch (region)
                    {
                        case "Arkansas":return isSchool ? ckw.ActionCode.Code18 : ckw.ActionCode.Code9;
                        case "Kentucky":
                        case "Mississippi":
                        case "Tennessee":return isSchool ? ckw.ActionCode.Code21 : ckw.ActionCode.Code24;
                        case "New Mexico":return isSchool ? ckw.ActionCode.Code28 : ckw.ActionCode.Code31;
                        case "New York":
                        case "Oklahoma":return isSchool ? ckw.ActionCode.Code50 : ckw.ActionCode.Code53;
                    }

                    break;
                case "CBA_CGDOJ":
                    switch (region)
                    {
                        case "Arkansas":return isSchool ? ckw.ActionCode.Code20 : ckw.ActionCode.Code11;
                        case "Kentucky":
                        case "Mississippi":
                        case "Tennessee":return isSchool ? ckw.ActionCode.Code23 : ckw.ActionCode.Code26;
                        case "New Mexico":return isSchool ? ckw.ActionCode.Code30 : ckw.ActionCode.Code33;
                        case "New York":
                        case "Oklahoma":return isSchool ? ckw.ActionCode.Code52 : ckw.ActionCode.Code55;
                    }

                    break;
                case "CBA_CGE":
                    switch (region)
                    {
                        case "Arkansas":return isSchool ? ckw.ActionCode.Code19 : ckw.ActionCode.Code10;
                        case "Kentucky":
                        case "Mississippi":
                        case "Tennessee":return isSchool ? ckw.ActionCode.Code22 : ckw.ActionCode.Code25;
                        case "New Mexico":return isSchool ? ckw.ActionCode.Code29 : ckw.ActionCode.Code32;
                        case "New York":
                        case "Oklahoma":return isSchool ? ckw.ActionCode.Code51 : ckw.ActionCode.Code54;
                    }

                    break;
            }

            // Every grouped input that matches no category, or no region within its category, ends
            // here, so this method never throws.
            return ckw.ActionCode.Code6;
        }

        /// <summary>
        /// Each text stands for two codes, so writing loses which one of the pair was used;
        /// ParseMnemonic needs the alternate flag to get it back, for example Code3 gives
        /// "Claimed", which is read back as Code3 when alternate is true.
        /// </summary>
        internal static string GetMnemonicFamilyText(ckw.ActionCode code)
        {
            switch (code)
            {
                case ckw.ActionCode.Code0:
                case ckw.ActionCode.Code3:return "Claimed";

                case ckw.ActionCode.Code1:
                case ckw.ActionCode.Code4:return "Verified";

                case ckw.ActionCode.Code2:
                case ckw.ActionCode.Code5:return "InfoCorrect";
            }


            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        /// <summary>
        /// A false alternate flag chooses Code0 to Code2 and a true flag chooses Code3 to Code5;
        /// text outside the three names throws whatever the flag is.
        /// </summary>
        internal static ckw.ActionCode ParseMnemonic(string text, bool alternate)
        {
            switch (text)
            {
                case "Claimed":return alternate ? ckw.ActionCode.Code3 : ckw.ActionCode.Code0;
                case "Verified":return alternate ? ckw.ActionCode.Code4 : ckw.ActionCode.Code1;
                case "InfoCorrect":return alternate ? ckw.ActionCode.Code5 : ckw.ActionCode.Code2;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Gives three labels over Code37 to Code43; "Verified" covers three codes and the other
        /// two labels cover two each.
        /// </summary>
        internal static string GetMnemonicGroupText(ckw.ActionCode code)
        {
            switch (code)
            {
                case ckw.ActionCode.Code38:
                case ckw.ActionCode.Code41:return "Enrolled";

                case ckw.ActionCode.Code39:
                case ckw.ActionCode.Code42:return "Attended";

                case ckw.ActionCode.Code37:
                case ckw.ActionCode.Code40:
                case ckw.ActionCode.Code43:return "Verified";
            }
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }


        /// <summary>
        /// The flag selects the block: true maps the three texts to Code40, Code41 and Code42, and
        /// false maps them to Code37, Code38 and Code39. Other text throws in either case.
        /// </summary>
        internal static ckw.ActionCode ResolveMnemonicVariant(bool alternate, string text)
        {
            if (alternate)
            {
                switch (text)
                {
                    case "Claimed":return ckw.ActionCode.Code40;
                    case "Verified":return ckw.ActionCode.Code41;
                    case "InfoCorrect":return ckw.ActionCode.Code42;
                }
            }
            else
            {
                switch (text)
                {
                    case "Claimed":return ckw.ActionCode.Code37;
                    case "Verified":return ckw.ActionCode.Code38;
                    case "InfoCorrect":return ckw.ActionCode.Code39;
                }
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Each BorderStyle2 value has one long fixed text; ParseCategory2 lists the same ten
        /// strings in a different order, and the order does not matter for an exact switch.
        /// </summary>
        internal static string GetCategoryText(fr.BorderStyle2 style)
        {
            switch (style)
            {
                case fr.BorderStyle2.HighSchoolDropOut:return "HighSchoolDropOutDetailsRE";
                case fr.BorderStyle2.TransferredToAnotherSchool:return "TransferredtoanotherADSschool";
                case fr.BorderStyle2.TransferredToAnotherProgramType:return "TransferredtoanotherProgramType";
                case fr.BorderStyle2.WithdrewFromProgram:return "StudentWithdrewFromProgram";
                case fr.BorderStyle2.Exited:return "StudentExited";
                case fr.BorderStyle2.ExitedEnrolled:return "ExitedEnrolled";
                case fr.BorderStyle2.RecordRetired:return "RecordRetired";
                case fr.BorderStyle2.RecordCombined:return "RecordCombinedFromADUPLICATERecord";
                case fr.BorderStyle2.RecordLeftInsufficientInfo:return "RecordFleibleLeftAtBDUETOINSUFFICIENTIDENTIFYINGINFORMATIONThenNoNewInformationFound";
                case fr.BorderStyle2.RecordLeftUnknownDuplicate:return "RecordFleibleLeftAtADUETOUnknownDuplicateRecord";
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }

        /// <summary>
        /// The match is exact and case-sensitive, so these strings must be kept in step with
        /// GetCategoryText, letter for letter.
        /// </summary>
        internal static fr.BorderStyle2 ParseCategory2(string text)
        {
            switch (text)
            {
                case "RecordFleibleLeftAtBDUETOINSUFFICIENTIDENTIFYINGINFORMATIONThenNoNewInformationFound":return fr.BorderStyle2.RecordLeftInsufficientInfo;
                case "RecordFleibleLeftAtADUETOUnknownDuplicateRecord":return fr.BorderStyle2.RecordLeftUnknownDuplicate;
                case "TransferredtoanotherADSschool":return fr.BorderStyle2.TransferredToAnotherSchool;
                case "TransferredtoanotherProgramType":return fr.BorderStyle2.TransferredToAnotherProgramType;
                case "StudentWithdrewFromProgram":return fr.BorderStyle2.WithdrewFromProgram;
                case "StudentExited":return fr.BorderStyle2.Exited;
                case "RecordCombinedFromADUPLICATERecord":return fr.BorderStyle2.RecordCombined;
                case "RecordRetired":return fr.BorderStyle2.RecordRetired;
                case "ExitedEnrolled":return fr.BorderStyle2.ExitedEnrolled;
                case "HighSchoolDropOutDetailsRE":return fr.BorderStyle2.HighSchoolDropOut;
            }

            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Unknown enum name.");
        }

        /// <summary>
        /// Returns the source index of a format equal to the given one, adding the format only when
        /// no equal one is found, so repeated calls with equal formats share one index.
        /// </summary>
        internal static int AddSlotItem(CellFormat format, Runtime2.Workbook2 workbook)
        {
            ArrayList formats = workbook.GetCellFormats();
            int index;
            CellFormat existing;
            // The scan is linear and returns the first match it finds. On a match the format
            // passed in is neither given an index nor added to the list.
            for (index = 0; index < formats.Count; index++)
            {
                existing = (CellFormat)formats[index];
                if (existing.EqualsWithTintAndChangeMask(format))
                {
                    return existing.GetSourceIndex();
                }
            }
            
            // When more than three formats are already listed, the new index is set one past the
            // count, so with 4 entries the new format gets 5; with three or fewer it equals the
            // count.
            if (formats.Count > 3)
            {
                format.SetSourceIndex(formats.Count + 1);
            }
            else
            {
                format.SetSourceIndex(formats.Count);
            }

            // The return value is the source index just assigned. With 2 entries this returns 2,
            // and with 5 it returns 6.
            formats.Add(format);
            return format.GetSourceIndex();
        }

        /// <summary>
        /// Builds a new format from the style and adds it through AddSlotItem, so the index
        /// returned may belong to an equal format that was already listed, in which case the new
        /// one is not kept.
        /// </summary>
        internal static int CreateSlotItem(clb.CellStyle style, Runtime2.Workbook2 workbook)
        {
            CellFormat format = new CellFormat(workbook, null, false);
            style.ApplyTo(format);
            return AddSlotItem(format, workbook);
        }

        /// <summary>
        /// Writes the four DashStyleKind values under their member names; any other value throws
        /// the same InvalidValue exception as the other writers.
        /// </summary>
        internal static string GetUnitText(v.DashStyleKind kind)
        {
            switch (kind)
            {
                case v.DashStyleKind.Morning:return "Morning";
                case v.DashStyleKind.Afternoon:return "Afternoon";
                case v.DashStyleKind.Any:return "Any";
                case v.DashStyleKind.None:return "None";
            }
            
            
            throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid enum value.");
        }
    }
}
