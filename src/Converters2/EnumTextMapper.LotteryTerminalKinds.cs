/*
 * Converts between several enumerations and their text forms, and builds a few path and report
 * strings. The label methods turn an enum value into a string fetched from
 * Config2.FeatureFlags.atbh by a fixed numeric key. The parse methods compare the input with other
 * atbh strings in turn and fall back to a default value when nothing matches. ConvertFlagToCode
 * maps one enum onto another; ShouldRetry uses the max sentinel together with ConvertCodeToFlag to
 * decide its result. GetFileBaseName feeds BuildReportHeader, and the static constructor assigns
 * the class's flags and template strings once, before any member is used.
 */
using System;
using System.Text;

namespace Converters2
{
	internal partial class EnumTextMapper
	{
		/// <summary>
		/// Maps an ErrorKind value to the ControlSize member of the same name, one case per member.
		/// A few pairs differ in name: baiXingLXJ goes to bxLXJ, beepingKenoTheKeJi to
		/// beepingKenoShangJiang, and the four bingChong kinds to c3Jxzcq, c3Jlffc, c3Scffc and
		/// c3Gzffc. A member added to ErrorKind needs its own case here, or it falls through to the
		/// max result.
		/// </summary>
		internal static xm.ControlSize ConvertFlagToCode(po.ErrorKind kind)
		{
			switch (kind)
			{
			case po.ErrorKind.canBuilt: return xm.ControlSize.canBuilt;
			case po.ErrorKind.pickThree: return xm.ControlSize.pickThree;
			case po.ErrorKind.keno: return xm.ControlSize.keno;
			case po.ErrorKind.beepingKeno: return xm.ControlSize.beepingKeno;
			case po.ErrorKind.insult2ndChance: return xm.ControlSize.insult2ndChance;
			case po.ErrorKind.protectionKeno: return xm.ControlSize.protectionKeno;
			case po.ErrorKind.flashKeno: return xm.ControlSize.flashKeno;
			case po.ErrorKind.ticketFun: return xm.ControlSize.ticketFun;
			case po.ErrorKind.beepingKenoGz: return xm.ControlSize.beepingKenoGz;
			case po.ErrorKind.insult2ndChanceKejan: return xm.ControlSize.insult2ndChanceKejan;
			case po.ErrorKind.c3Jiangsu: return xm.ControlSize.c3Jiangsu;
			case po.ErrorKind.insult2ndChancePao: return xm.ControlSize.insult2ndChancePao;
			case po.ErrorKind.insult2ndChanceBox: return xm.ControlSize.insult2ndChanceBox;
			case po.ErrorKind.beepingKenoNotText: return xm.ControlSize.beepingKenoNotText;
			case po.ErrorKind.s9LikeBuHuo: return xm.ControlSize.s9LikeBuHuo;
			case po.ErrorKind.beepingKenoGzLaba: return xm.ControlSize.beepingKenoGzLaba;
			case po.ErrorKind.beepingKenoCamera: return xm.ControlSize.beepingKenoCamera;
			case po.ErrorKind.ringBuilt: return xm.ControlSize.ringBuilt;
			case po.ErrorKind.beepingKenoCard: return xm.ControlSize.beepingKenoCard;
			case po.ErrorKind.beepingKenoCardRf: return xm.ControlSize.beepingKenoCardRf;
			case po.ErrorKind.ringBuildCan: return xm.ControlSize.ringBuildCan;
			case po.ErrorKind.hypothecationKeno: return xm.ControlSize.hypothecationKeno;
			case po.ErrorKind.ringBuiltLHunanEle: return xm.ControlSize.ringBuiltLHunanEle;
			case po.ErrorKind.canBuilt2: return xm.ControlSize.canBuilt2;
			case po.ErrorKind.beepingKenoQuick: return xm.ControlSize.beepingKenoQuick;
			case po.ErrorKind.beepingKenoWell: return xm.ControlSize.beepingKenoWell;
			case po.ErrorKind.beepingKenoWell2: return xm.ControlSize.beepingKenoWell2;
			case po.ErrorKind.beepingKenoDesk: return xm.ControlSize.beepingKenoDesk;
			case po.ErrorKind.insult2ndChanceInternet: return xm.ControlSize.insult2ndChanceInternet;
			case po.ErrorKind.beepingKenoDeskHongBao: return xm.ControlSize.beepingKenoDeskHongBao;
			case po.ErrorKind.insult2ndChanceJcl: return xm.ControlSize.insult2ndChanceJcl;
			case po.ErrorKind.jdPaoHu: return xm.ControlSize.jdPaoHu;
			case po.ErrorKind.s9isALittleLikeCan: return xm.ControlSize.s9isALittleLikeCan;
			case po.ErrorKind.gdPaoHu2014YDTZ: return xm.ControlSize.gdPaoHu2014YDTZ;
			case po.ErrorKind.baiXingLXJ: return xm.ControlSize.bxLXJ;
			case po.ErrorKind.beepingKenoLe: return xm.ControlSize.beepingKenoLe;
			case po.ErrorKind.beepingKenoScanningLe: return xm.ControlSize.beepingKenoScanningLe;
			case po.ErrorKind.ringBuiltKsHeNing: return xm.ControlSize.ringBuiltKsHeNing;
			case po.ErrorKind.beepingKenoHeNing: return xm.ControlSize.beepingKenoHeNing;
			case po.ErrorKind.beepingKenoHeNingHongBao: return xm.ControlSize.beepingKenoHeNingHongBao;
			case po.ErrorKind.beepingKenoHeNingYw: return xm.ControlSize.beepingKenoHeNingYw;
			case po.ErrorKind.beepingKenoHeNingPm: return xm.ControlSize.beepingKenoHeNingPm;
			case po.ErrorKind.beepingKenoTheKeJi: return xm.ControlSize.beepingKenoShangJiang;
			case po.ErrorKind.beepingKenoTheKeJi2: return xm.ControlSize.beepingKenoTheKeJi2;
			case po.ErrorKind.beepingKenoMarkSix: return xm.ControlSize.beepingKenoMarkSix;
			case po.ErrorKind.beepingKenoMarkSix2: return xm.ControlSize.beepingKenoMarkSix2;
			case po.ErrorKind.beepingKenoLe2: return xm.ControlSize.beepingKenoLe2;
			case po.ErrorKind.beepingKenoSs: return xm.ControlSize.beepingKenoSs;
			case po.ErrorKind.beepingKenoHewei: return xm.ControlSize.beepingKenoHewei;
			case po.ErrorKind.beepingKenoDifenC: return xm.ControlSize.beepingKenoDifenC;
			case po.ErrorKind.beepingKenoKuaiC: return xm.ControlSize.beepingKenoKuaiC;
			case po.ErrorKind.beepingKenoDifenCNe: return xm.ControlSize.beepingKenoDifenCNe;
			case po.ErrorKind.beepingKenoKuaiCNe: return xm.ControlSize.beepingKenoKuaiCNe;
			case po.ErrorKind.beepingKenoFengcai: return xm.ControlSize.beepingKenoFengcai;
			case po.ErrorKind.beepingKenoSaima: return xm.ControlSize.beepingKenoSaima;
			case po.ErrorKind.beepingKenoLebenmap: return xm.ControlSize.beepingKenoLebenmap;
			case po.ErrorKind.beepingKenoCDKs: return xm.ControlSize.beepingKenoCDKs;
			case po.ErrorKind.beepingKenoSDSs: return xm.ControlSize.beepingKenoSDSs;
			case po.ErrorKind.beepingKenoD3: return xm.ControlSize.beepingKenoD3;
			case po.ErrorKind.beepingKenoLong: return xm.ControlSize.beepingKenoLong;
			case po.ErrorKind.beepingKenoLong2: return xm.ControlSize.beepingKenoLong2;
			case po.ErrorKind.beepingKenoMonan: return xm.ControlSize.beepingKenoMonan;
			case po.ErrorKind.beepingKenoLhg: return xm.ControlSize.beepingKenoLhg;
			case po.ErrorKind.beepingKenoLdqj: return xm.ControlSize.beepingKenoLdqj;
			case po.ErrorKind.beepingKenoPay: return xm.ControlSize.beepingKenoPay;
			case po.ErrorKind.beepingKenoP3: return xm.ControlSize.beepingKenoP3;
			case po.ErrorKind.beepingKenoBaoqian: return xm.ControlSize.beepingKenoBaoqian;
			case po.ErrorKind.c3Jiangsu2: return xm.ControlSize.c3Jiangsu2;
			case po.ErrorKind.insult2ndChancePk10: return xm.ControlSize.insult2ndChancePk10;
			case po.ErrorKind.beepingKenoYF: return xm.ControlSize.beepingKenoYF;
			case po.ErrorKind.beepingKenoHewei2: return xm.ControlSize.beepingKenoHewei2;
			case po.ErrorKind.insult2ndChanceWFL: return xm.ControlSize.insult2ndChanceWFL;
			case po.ErrorKind.touCaiZhaoJX: return xm.ControlSize.touCaiZhaoJX;
			case po.ErrorKind.insult2ndChanceFzwl: return xm.ControlSize.insult2ndChanceFzwl;
			case po.ErrorKind.insult2ndChanceXljy: return xm.ControlSize.insult2ndChanceXljy;
			case po.ErrorKind.protectionKenoHussose: return xm.ControlSize.protectionKenoHussose;
			case po.ErrorKind.protectionKenoInnerMongolam: return xm.ControlSize.protectionKenoInnerMongolam;
			case po.ErrorKind.hypothecationKenoHyf: return xm.ControlSize.hypothecationKenoHyf;
			case po.ErrorKind.hypothecationKenoJcl: return xm.ControlSize.hypothecationKenoJcl;
			case po.ErrorKind.pk10Built: return xm.ControlSize.pk10Built;
			case po.ErrorKind.pk10Easy: return xm.ControlSize.pk10Easy;
			case po.ErrorKind.pk10HeNing: return xm.ControlSize.pk10HeNing;
			case po.ErrorKind.insult2ndChanceFddj: return xm.ControlSize.insult2ndChanceFddj;
			case po.ErrorKind.insult2ndChanceZgdj: return xm.ControlSize.insult2ndChanceZgdj;
			case po.ErrorKind.insult2ndChanceCqdj: return xm.ControlSize.insult2ndChanceCqdj;
			case po.ErrorKind.insult2ndChanceSzzb: return xm.ControlSize.insult2ndChanceSzzb;
			case po.ErrorKind.pk10WangShang: return xm.ControlSize.pk10WangShang;
			case po.ErrorKind.insult2ndChanceEasy: return xm.ControlSize.insult2ndChanceEasy;
			case po.ErrorKind.insult2ndChanceEasyHuangshi: return xm.ControlSize.insult2ndChanceEasyHuangshi;
			case po.ErrorKind.c3Built: return xm.ControlSize.c3Built;
			case po.ErrorKind.c3Easy: return xm.ControlSize.c3Easy;
			case po.ErrorKind.c3HeNing: return xm.ControlSize.c3HeNing;
			case po.ErrorKind.c3Jerry: return xm.ControlSize.c3Jerry;
			case po.ErrorKind.c3WangShang: return xm.ControlSize.c3WangShang;
			case po.ErrorKind.c3Lepifa: return xm.ControlSize.c3Lepifa;
			case po.ErrorKind.c3Jcl: return xm.ControlSize.c3Jcl;
			case po.ErrorKind.c3JclXz: return xm.ControlSize.c3JclXz;
			case po.ErrorKind.c3HeNing2: return xm.ControlSize.c3HeNing2;
			case po.ErrorKind.gl12To9: return xm.ControlSize.gl12To9;
			case po.ErrorKind.c3Lucky28: return xm.ControlSize.c3Lucky28;
			case po.ErrorKind.pk10Lucky28: return xm.ControlSize.pk10Lucky28;
			case po.ErrorKind.ks21_6: return xm.ControlSize.ks21_6;
			case po.ErrorKind.ks21_6_HeNing: return xm.ControlSize.ks21_6_HeNing;
			case po.ErrorKind.ld21_6: return xm.ControlSize.ld21_6;
			case po.ErrorKind.ld21_6_HeNing: return xm.ControlSize.ld21_6_HeNing;
			case po.ErrorKind.sd36: return xm.ControlSize.sd36;
			case po.ErrorKind.sd7: return xm.ControlSize.sd7;
			case po.ErrorKind.pk10Dztb: return xm.ControlSize.pk10Dztb;
			case po.ErrorKind.insult2ndChanceSplnw: return xm.ControlSize.insult2ndChanceSplnw;
			case po.ErrorKind.ks22_5: return xm.ControlSize.ks22_5;
			case po.ErrorKind.ks22_5_Hn: return xm.ControlSize.ks22_5_Hn;
			case po.ErrorKind.ks21_48: return xm.ControlSize.ks21_48;
			case po.ErrorKind.ks21_48_Hn: return xm.ControlSize.ks21_48_Hn;
			case po.ErrorKind.thork96: return xm.ControlSize.thork96;
			case po.ErrorKind.hogfish72: return xm.ControlSize.hogfish72;
			case po.ErrorKind.madfat165: return xm.ControlSize.madfat165;
			case po.ErrorKind.catfish250: return xm.ControlSize.catfish250;
			case po.ErrorKind.c3SessionOpt: return xm.ControlSize.c3SessionOpt;
			case po.ErrorKind.pk10SessionOpt: return xm.ControlSize.pk10SessionOpt;
			case po.ErrorKind.beepingKenoJc: return xm.ControlSize.beepingKenoJc;
			case po.ErrorKind.beepingKenoJc_A: return xm.ControlSize.beepingKenoJc_A;
			case po.ErrorKind.protectionKenoBuilt: return xm.ControlSize.protectionKenoBuilt;
			case po.ErrorKind.ringBuildMac: return xm.ControlSize.ringBuildMac;
			case po.ErrorKind.s9LikeBuHuoNe: return xm.ControlSize.s9LikeBuHuoNe;
			case po.ErrorKind.n7Easy: return xm.ControlSize.n7Easy;
			case po.ErrorKind.n7Default: return xm.ControlSize.n7Default;
			case po.ErrorKind.n7Hn: return xm.ControlSize.n7Hn;
			case po.ErrorKind.n7WangShang: return xm.ControlSize.n7WangShang;
			case po.ErrorKind.n7Jerry: return xm.ControlSize.n7Jerry;
			case po.ErrorKind.n7Lepifa: return xm.ControlSize.n7Lepifa;
			case po.ErrorKind.n7Jcl: return xm.ControlSize.n7Jcl;
			case po.ErrorKind.loto2Default: return xm.ControlSize.loto2Default;
			case po.ErrorKind.ks6_49_7: return xm.ControlSize.ks6_49_7;
			case po.ErrorKind.ks6_49_Default: return xm.ControlSize.ks6_49_Default;
			case po.ErrorKind.ld6_49_7: return xm.ControlSize.ld6_49_7;
			case po.ErrorKind.ld6_49_Default: return xm.ControlSize.ld6_49_Default;
			case po.ErrorKind.ks6_55_7: return xm.ControlSize.ks6_55_7;
			case po.ErrorKind.ks6_55_Default: return xm.ControlSize.ks6_55_Default;
			case po.ErrorKind.ks6_59_7: return xm.ControlSize.ks6_59_7;
			case po.ErrorKind.ks6_59_7_HN: return xm.ControlSize.ks6_59_7_HN;
			case po.ErrorKind.dzx6_16_HN: return xm.ControlSize.dzx6_16_HN;
			case po.ErrorKind.ks6_59_Default: return xm.ControlSize.ks6_59_Default;
			case po.ErrorKind.benzene10_10_Default: return xm.ControlSize.benzene10_10_Default;
			case po.ErrorKind.neonHn16_8: return xm.ControlSize.neonHn16_8;
			case po.ErrorKind.oilBenzene20_16_Default: return xm.ControlSize.oilBenzene20_16_Default;
			case po.ErrorKind.oilToluene18_16_Default: return xm.ControlSize.oilToluene18_16_Default;
			case po.ErrorKind.ks9_20_HN: return xm.ControlSize.ks9_20_HN;
			case po.ErrorKind.dzyc10_10_HN: return xm.ControlSize.dzyc10_10_HN;
			case po.ErrorKind.dzx3_8_HeNing: return xm.ControlSize.dzx3_8_HeNing;
			case po.ErrorKind.dzx4_10_HeNing: return xm.ControlSize.dzx4_10_HeNing;
			case po.ErrorKind.thyfish: return xm.ControlSize.thyfish;
			case po.ErrorKind.spikedfish: return xm.ControlSize.spikedfish;
			case po.ErrorKind.bingChongJxzcq: return xm.ControlSize.c3Jxzcq;
			case po.ErrorKind.bingChongJlffc: return xm.ControlSize.c3Jlffc;
			case po.ErrorKind.bingChongScffc: return xm.ControlSize.c3Scffc;
			case po.ErrorKind.bingChongGzffc: return xm.ControlSize.c3Gzffc;
			case po.ErrorKind.sdRng: return xm.ControlSize.sdRng;
			case po.ErrorKind.pk10Dajiang: return xm.ControlSize.pk10Dajiang;
			}
			// Any ErrorKind without a case, including an integer cast to ErrorKind that names no
			// member, gives ControlSize.max. ShouldRetry tests for this same sentinel.
			return xm.ControlSize.max;
		}

		/// <summary>
		/// Decides from GetKind and GetShapeType of xstore, which must not be null. The canBuilt test runs first
		/// and wins, so such an item returns false whatever GetShapeType holds.
		/// </summary>
		internal static bool ShouldRetry(bwf.DrawingObject xstore)
		{
			if (xstore.GetKind() == bwq.ItemKind.canBuilt)
			{
				return false;
			}
			// Both sentinel checks are needed. GetShapeType must not be ControlSize.max, and ConvertCodeToFlag must map
			// it to something other than ErrorKind.max.
			if (xstore.GetShapeType() != xm.ControlSize.max && ConvertCodeToFlag(xstore.GetShapeType()) != po.ErrorKind.max)
			{
				// Reached only for an item that is not canBuilt and whose shape type passes both
				// sentinel checks, whatever its kind.
				return true;
			}
			// This is the fallback when the shape type is the max sentinel or ConvertCodeToFlag
			// maps it to ErrorKind.max. Here only a standard item gives true, and every other kind
			// gives false. GetKind is called a second time rather than reusing the value from the
			// first test.
			bwq.ItemKind kind = xstore.GetKind();
			return kind == bwq.ItemKind.standard;
		}

		/// <summary>
		/// Returns the atbh text for ControlSize members extended136 through extended175, with no
		/// case for extended166. Every other value, including the sentinel max, gives an empty
		/// string.
		/// </summary>
		internal static string GetCodeMessage(xm.ControlSize terminalType)
		{
			switch (terminalType)
			{
			// Each key is only passed to atbh, so changing a key changes the text this member gets
			// and nothing else. A caller that must tell an unlisted member apart from a listed one
			// whose text is empty can use IsKnownCode.
			case xm.ControlSize.extended136: return Config2.FeatureFlags.atbh(80528);
			case xm.ControlSize.extended137: return Config2.FeatureFlags.atbh(80550);
			case xm.ControlSize.extended138: return Config2.FeatureFlags.atbh(80570);
			case xm.ControlSize.extended139: return Config2.FeatureFlags.atbh(80598);
			case xm.ControlSize.extended140: return Config2.FeatureFlags.atbh(80642);
			case xm.ControlSize.extended141: return Config2.FeatureFlags.atbh(80668);
			case xm.ControlSize.extended142: return Config2.FeatureFlags.atbh(80710);
			case xm.ControlSize.extended143: return Config2.FeatureFlags.atbh(80742);
			case xm.ControlSize.extended144: return Config2.FeatureFlags.atbh(80776);
			case xm.ControlSize.extended145: return Config2.FeatureFlags.atbh(80800);
			case xm.ControlSize.extended146: return Config2.FeatureFlags.atbh(80838);
			case xm.ControlSize.extended147: return Config2.FeatureFlags.atbh(80872);
			case xm.ControlSize.extended148: return Config2.FeatureFlags.atbh(80906);
			case xm.ControlSize.extended149: return Config2.FeatureFlags.atbh(80938);
			case xm.ControlSize.extended150: return Config2.FeatureFlags.atbh(80974);
			case xm.ControlSize.extended151: return Config2.FeatureFlags.atbh(81006);
			case xm.ControlSize.extended152: return Config2.FeatureFlags.atbh(81038);
			case xm.ControlSize.extended153: return Config2.FeatureFlags.atbh(81064);
			case xm.ControlSize.extended154: return Config2.FeatureFlags.atbh(81094);
			case xm.ControlSize.extended155: return Config2.FeatureFlags.atbh(81124);
			case xm.ControlSize.extended156: return Config2.FeatureFlags.atbh(81158);
			case xm.ControlSize.extended157: return Config2.FeatureFlags.atbh(81180);
			case xm.ControlSize.extended158: return Config2.FeatureFlags.atbh(81202);
			case xm.ControlSize.extended159: return Config2.FeatureFlags.atbh(81236);
			case xm.ControlSize.extended160: return Config2.FeatureFlags.atbh(81258);
			case xm.ControlSize.extended161: return Config2.FeatureFlags.atbh(81284);
			case xm.ControlSize.extended162: return Config2.FeatureFlags.atbh(81310);
			case xm.ControlSize.extended163: return Config2.FeatureFlags.atbh(81348);
			case xm.ControlSize.extended164: return Config2.FeatureFlags.atbh(81386);
			case xm.ControlSize.extended165: return Config2.FeatureFlags.atbh(81418);
			case xm.ControlSize.extended167: return Config2.FeatureFlags.atbh(81450);
			case xm.ControlSize.extended168: return Config2.FeatureFlags.atbh(81504);
			case xm.ControlSize.extended169: return Config2.FeatureFlags.atbh(81534);
			case xm.ControlSize.extended170: return Config2.FeatureFlags.atbh(81562);
			case xm.ControlSize.extended171: return Config2.FeatureFlags.atbh(81586);
			case xm.ControlSize.extended172: return Config2.FeatureFlags.atbh(81614);
			case xm.ControlSize.extended173: return Config2.FeatureFlags.atbh(81640);
			case xm.ControlSize.extended174: return Config2.FeatureFlags.atbh(81670);
			case xm.ControlSize.extended175: return Config2.FeatureFlags.atbh(81692);
			// An empty string here means the value has no case in this switch.
			default:
				return "";
			}
		}

		/// <summary>
		/// Returns true for exactly the members that have a case in GetCodeMessage: extended136 to
		/// extended175 without extended166, 39 members in all. Adding a member to one switch
		/// without the other breaks this agreement, so that IsKnownCode and GetCodeMessage disagree
		/// about it.
		/// </summary>
		internal static bool IsKnownCode(xm.ControlSize terminalType)
		{
			switch (terminalType)
			{
			case xm.ControlSize.extended136:
			case xm.ControlSize.extended137:
			case xm.ControlSize.extended138:
			case xm.ControlSize.extended139:
			case xm.ControlSize.extended140:
			case xm.ControlSize.extended141:
			case xm.ControlSize.extended142:
			case xm.ControlSize.extended143:
			case xm.ControlSize.extended144:
			case xm.ControlSize.extended145:
			case xm.ControlSize.extended146:
			case xm.ControlSize.extended147:
			case xm.ControlSize.extended148:
			case xm.ControlSize.extended149:
			case xm.ControlSize.extended150:
			case xm.ControlSize.extended151:
			case xm.ControlSize.extended152:
			case xm.ControlSize.extended153:
			case xm.ControlSize.extended154:
			case xm.ControlSize.extended155:
			case xm.ControlSize.extended156:
			case xm.ControlSize.extended157:
			case xm.ControlSize.extended158:
			case xm.ControlSize.extended159:
			case xm.ControlSize.extended160:
			case xm.ControlSize.extended161:
			case xm.ControlSize.extended162:
			case xm.ControlSize.extended163:
			case xm.ControlSize.extended164:
			case xm.ControlSize.extended165:
			case xm.ControlSize.extended167:
			case xm.ControlSize.extended168:
			case xm.ControlSize.extended169:
			case xm.ControlSize.extended170:
			case xm.ControlSize.extended171:
			case xm.ControlSize.extended172:
			case xm.ControlSize.extended173:
			case xm.ControlSize.extended174:
			case xm.ControlSize.extended175:
				return true;
			}
			// Every value without a case, the max sentinel included, gives false.
			return false;
		}

		/// <summary>
		/// Eight CellKind members, none among them, each get their own atbh text. Any other value
		/// gives an empty string, which ParseKind would turn into none again.
		/// </summary>
		internal static string GetKindLabel(bko.CellKind type)
		{
			switch (type)
			{
			case bko.CellKind.none:
				return Config2.FeatureFlags.atbh(81718);
			case bko.CellKind.daLeTouMachine:
				return Config2.FeatureFlags.atbh(81732);
			case bko.CellKind.lotoMachine:
				return Config2.FeatureFlags.atbh(81750);
			case bko.CellKind.kenoMachine:
				return Config2.FeatureFlags.atbh(81768);
			case bko.CellKind.dragM30Machine:
				return Config2.FeatureFlags.atbh(81782);
			case bko.CellKind.k3Machine:
				return Config2.FeatureFlags.atbh(81794);
			case bko.CellKind.six49Machine:
				return Config2.FeatureFlags.atbh(81810);
			case bko.CellKind.ssqMachine:
				return Config2.FeatureFlags.atbh(81830);
			}
			return "";
		}

		/// <summary>
		/// Tests lib against each atbh string in turn using C# string equality, which is ordinal
		/// and case-sensitive. The first match decides, and any difference in case or surrounding
		/// spaces makes the text unmatched.
		/// </summary>
		internal static bko.CellKind ParseKind(string lib)
		{
			if (lib == null)
			{
				// A null input gives none instead of throwing, the same as unmatched text.
				return bko.CellKind.none;
			}
			if (lib == Config2.FeatureFlags.atbh(81844))
			{
				return bko.CellKind.dragM30Machine;
			}
			if (lib == Config2.FeatureFlags.atbh(81856))
			{
				return bko.CellKind.kenoMachine;
			}
			if (lib == Config2.FeatureFlags.atbh(81870))
			{
				return bko.CellKind.lotoMachine;
			}
			if (lib == Config2.FeatureFlags.atbh(81888))
			{
				return bko.CellKind.k3Machine;
			}
			if (lib == Config2.FeatureFlags.atbh(81904))
			{
				return bko.CellKind.six49Machine;
			}
			// This key is looked up separately from the one GetKindLabel uses for none. Null, this
			// text and any unmatched text all end at none.
			if (lib == Config2.FeatureFlags.atbh(81924))
			{
				return bko.CellKind.none;
			}
			if (lib == Config2.FeatureFlags.atbh(81938))
			{
				return bko.CellKind.daLeTouMachine;
			}
			if (lib == Config2.FeatureFlags.atbh(81956))
			{
				return bko.CellKind.ssqMachine;
			}
			// Unrecognised text is not reported. It silently becomes none, so a misspelt setting
			// reads like an intended none.
			return bko.CellKind.none;
		}

		/// <summary>
		/// Fifteen ItemKind members each have their own atbh text. Any other value gives an empty
		/// string, which ParseMode2 would turn into oneSocket.
		/// </summary>
		internal static string GetModeLabel(FieldKinds.ItemKind mode)
		{
			switch (mode)
			{
			case FieldKinds.ItemKind.halfAuto:
				return Config2.FeatureFlags.atbh(81970);
			case FieldKinds.ItemKind.oneSocket:
				return Config2.FeatureFlags.atbh(81982);
			case FieldKinds.ItemKind.fiveCounterExPower:
				return Config2.FeatureFlags.atbh(82000);
			case FieldKinds.ItemKind.fiveCounterPower:
				return Config2.FeatureFlags.atbh(82010);
			case FieldKinds.ItemKind.oneCounterExPower:
				return Config2.FeatureFlags.atbh(82026);
			case FieldKinds.ItemKind.oneCounterPower:
				return Config2.FeatureFlags.atbh(82040);
			case FieldKinds.ItemKind.singleLine:
				return Config2.FeatureFlags.atbh(82050);
			case FieldKinds.ItemKind.twoLine:
				return Config2.FeatureFlags.atbh(82060);
			case FieldKinds.ItemKind.reset:
				return Config2.FeatureFlags.atbh(82070);
			case FieldKinds.ItemKind.exitPower:
				return Config2.FeatureFlags.atbh(82088);
			case FieldKinds.ItemKind.onePowerBlt:
				return Config2.FeatureFlags.atbh(82104);
			case FieldKinds.ItemKind.threePowerBlt:
				return Config2.FeatureFlags.atbh(82122);
			case FieldKinds.ItemKind.enterPower:
				return Config2.FeatureFlags.atbh(82132);
			case FieldKinds.ItemKind.lockTouch:
				return Config2.FeatureFlags.atbh(82144);
			case FieldKinds.ItemKind.codeCount:
				return Config2.FeatureFlags.atbh(82158);
			default:
				return "";
			}
		}

		/// <summary>
		/// The checks run in a different order from GetModeLabel's cases. Because each test is
		/// plain equality, the order matters only when two keys return the same text; then the
		/// earlier branch wins.
		/// </summary>
		internal static FieldKinds.ItemKind ParseMode2(string mode)
		{
			if (mode == null)
			{
				// oneSocket is the result for null, for its own text and for any unrecognised
				// text. A caller cannot tell a typo from a deliberate oneSocket by the return
				// value alone.
				return FieldKinds.ItemKind.oneSocket;
			}
			if (mode == Config2.FeatureFlags.atbh(82172))
			{
				return FieldKinds.ItemKind.halfAuto;
			}
			if (mode == Config2.FeatureFlags.atbh(82184))
			{
				return FieldKinds.ItemKind.oneSocket;
			}
			if (mode == Config2.FeatureFlags.atbh(82202))
			{
				return FieldKinds.ItemKind.oneCounterPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82212))
			{
				return FieldKinds.ItemKind.oneCounterExPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82226))
			{
				return FieldKinds.ItemKind.fiveCounterPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82242))
			{
				return FieldKinds.ItemKind.lockTouch;
			}
			if (mode == Config2.FeatureFlags.atbh(82256))
			{
				return FieldKinds.ItemKind.singleLine;
			}
			if (mode == Config2.FeatureFlags.atbh(82266))
			{
				return FieldKinds.ItemKind.twoLine;
			}
			if (mode == Config2.FeatureFlags.atbh(82276))
			{
				return FieldKinds.ItemKind.reset;
			}
			if (mode == Config2.FeatureFlags.atbh(82294))
			{
				return FieldKinds.ItemKind.exitPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82310))
			{
				return FieldKinds.ItemKind.onePowerBlt;
			}
			if (mode == Config2.FeatureFlags.atbh(82328))
			{
				return FieldKinds.ItemKind.fiveCounterExPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82338))
			{
				return FieldKinds.ItemKind.threePowerBlt;
			}
			if (mode == Config2.FeatureFlags.atbh(82348))
			{
				return FieldKinds.ItemKind.enterPower;
			}
			if (mode == Config2.FeatureFlags.atbh(82360))
			{
				return FieldKinds.ItemKind.codeCount;
			}
			// Fallback for unmatched text, the same value as for null.
			return FieldKinds.ItemKind.oneSocket;
		}

		/// <summary>
		/// Only lotoDragonBoat and lotoSpring have their own text. lotoGold and any other value
		/// share the default branch's text.
		/// </summary>
		internal static string GetLevelLabel(crl.BorderStyle2 type)
		{
			switch (type)
			{
			case crl.BorderStyle2.lotoDragonBoat:
				return Config2.FeatureFlags.atbh(82374);
			case crl.BorderStyle2.lotoSpring:
				return Config2.FeatureFlags.atbh(82386);
			default:
				return Config2.FeatureFlags.atbh(82406);
			}
		}

		/// <summary>
		/// Null and unmatched input both give lotoGold, the value GetLevelLabel sends to its
		/// default branch.
		/// </summary>
		internal static crl.BorderStyle2 ParseLevel(string game)
		{
			string text;
			text = game;
			if (text != null)
			{
				if (text == Config2.FeatureFlags.atbh(82426))
				{
					return crl.BorderStyle2.lotoDragonBoat;
				}
				if (text == Config2.FeatureFlags.atbh(82438))
				{
					return crl.BorderStyle2.lotoSpring;
				}
			}
			return crl.BorderStyle2.lotoGold;
		}

		/// <summary>
		/// Five ConnectionState members have their own text. Any other value gets the atbh(82478)
		/// text, whose key differs from every key ParseState checks.
		/// </summary>
		internal static string GetStateLabel(cfv.ConnectionState type)
		{
			switch (type)
			{
			case cfv.ConnectionState.normal:
				return Config2.FeatureFlags.atbh(82484);
			case cfv.ConnectionState.bank:
				return Config2.FeatureFlags.atbh(82490);
			case cfv.ConnectionState.shanxi:
				return Config2.FeatureFlags.atbh(82496);
			case cfv.ConnectionState.sichuan:
				return Config2.FeatureFlags.atbh(82502);
			case cfv.ConnectionState.sichuan_taiKang:
				return Config2.FeatureFlags.atbh(82508);
			}
			return Config2.FeatureFlags.atbh(82478);
		}

		/// <summary>
		/// Null or unmatched input gives bank, not normal. So a missing or misspelt setting selects
		/// bank, which is also what one of the five explicit texts selects.
		/// </summary>
		internal static cfv.ConnectionState ParseState(string game)
		{
			string text;
			text = game;
			if (text != null)
			{
				if (text == Config2.FeatureFlags.atbh(82514))
				{
					return cfv.ConnectionState.normal;
				}
				if (text == Config2.FeatureFlags.atbh(82520))
				{
					return cfv.ConnectionState.bank;
				}
				if (text == Config2.FeatureFlags.atbh(82526))
				{
					return cfv.ConnectionState.shanxi;
				}
				if (text == Config2.FeatureFlags.atbh(82532))
				{
					return cfv.ConnectionState.sichuan;
				}
				if (text == Config2.FeatureFlags.atbh(82538))
				{
					return cfv.ConnectionState.sichuan_taiKang;
				}
			}
			return cfv.ConnectionState.bank;
		}

		/// <summary>
		/// Returns the part of filePath between its last backslash and the last occurrence of the
		/// atbh(82544) text. filePath must not be null, because LastIndexOf is called on it
		/// directly.
		/// </summary>
		internal static string GetFileBaseName(string filePath)
		{
			int extIndex;
			// This search runs over the whole path, not just the final segment, so a match inside
			// a directory name still counts when the file name itself has none.
			extIndex = filePath.LastIndexOf(Config2.FeatureFlags.atbh(82544));
			int slashIndex;
			// Only the backslash counts as a directory separator here. Forward slashes stay inside
			// the returned name.
			slashIndex = filePath.LastIndexOf('\\');
			bool flag = extIndex != -1;
			if (flag)
			{
				// Example: with the last backslash at index 6 and the separator at 11, this is
				// Substring(7, 4), the four characters at 7 to 10. With no backslash, slashIndex
				// is -1 and the name starts at index 0. The separator must come after the last
				// backslash, otherwise the length is negative and Substring throws
				// ArgumentOutOfRangeException.
				return filePath.Substring(slashIndex + 1, extIndex - slashIndex - 1);
			}
			// When the separator text is absent the result is empty, even if the path ends in a
			// file name.
			return "";
		}

		/// <summary>
		/// Builds one string by appending fixed atbh pieces around three variable parts: a count,
		/// the base name of fontAreraName and fontAreraName in full. The output order is exactly
		/// the append order. fontAreraName must not be null, because GetFileBaseName calls
		/// LastIndexOf on it.
		/// </summary>
		internal static string BuildReportHeader(string fontAreraName, App.Fragments.Fragment record)
		{
			// 8000 is only the starting capacity. A longer header still grows the builder as
			// needed.
			StringBuilder stringBuilder = new StringBuilder(8000);
			stringBuilder.Append(Config2.FeatureFlags.atbh(82550));
			bool flag = record != null && record.entries != null;
			if (flag)
			{
				// Writes one more than the entry count, so a record with 4 entries writes 5, and
				// an empty list writes 1.
				stringBuilder.Append(record.entries.Count + 1);
			}
			else
			{
				// A missing record or a null entries list writes this fixed text in place of a
				// number.
				stringBuilder.Append(Config2.FeatureFlags.atbh(82586));
			}
			stringBuilder.Append(Config2.FeatureFlags.atbh(82592));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82600));
			// This can be empty when fontAreraName lacks the separator text, and the remaining
			// pieces are appended regardless.
			stringBuilder.Append(GetFileBaseName(fontAreraName));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82616));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82624));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82646));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82692));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82728));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82746));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82766));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82800));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82830));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82866));
			// The full path is written as given, unlike the base name written earlier.
			stringBuilder.Append(fontAreraName);
			stringBuilder.Append(Config2.FeatureFlags.atbh(82880));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82886));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82920));
			stringBuilder.Append(Config2.FeatureFlags.atbh(82928));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes volume as its decimal text between a prefix and two suffix pieces. Zero and
		/// negative values are written as they are, a negative one with its sign.
		/// </summary>
		internal static string FormatCountTag(int volume)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Config2.FeatureFlags.atbh(82958));
			stringBuilder.Append(volume);
			stringBuilder.Append(Config2.FeatureFlags.atbh(82998));
			stringBuilder.Append(Config2.FeatureFlags.atbh(83006));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Resolves filePath against the directory path. filePath must be at least one character
		/// long, because filePath[0] is read before any length check, and path must not be null
		/// whenever filePath starts with a dot or any other character than a slash.
		/// </summary>
		internal static string CombineRelativePath(string path, string filePath)
		{
			// A path that starts with either slash is returned unchanged and path is ignored.
			if (filePath[0] == '/' || filePath[0] == '\\')
			{
				return filePath;
			}
			if (filePath[0] != '.')
			{
				// No separator is inserted: "dir/" plus "a.txt" gives "dir/a.txt", but "dir" plus
				// "a.txt" gives "dira.txt", so path is expected to end in a separator.
				return path + filePath;
			}
			// levels counts the leading "../" or "..\" segments, and index ends just after the
			// last one counted. Both separators may be mixed within one filePath.
			int levels = 0;
			int index = 0;
			while (index < filePath.Length)
			{
				// The index + 3 >= Length test also stops when a segment has nothing after it. So
				// "../" on its own counts zero levels, and "./x" stops at once with levels 0.
				if (index + 3 >= filePath.Length || filePath[index] != '.' || filePath[index + 1] != '.')
				{
					break;
				}
				if (filePath[index + 2] != '/' && filePath[index + 2] != '\\')
				{
					break;
				}
				index += 3;
				levels++;
			}
			// Walks path from its end; each separator found uses up one level. The separator at
			// which levels drops below zero is where path is cut. Example: path "a/b/c/" and
			// filePath "../x.txt" give levels 1 and index 3. The separator at 5 makes levels 0,
			// the one at 3 makes it -1, and the result is "a/b/" plus "x.txt".
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (path[i] == '/' || path[i] == '\\')
				{
					levels--;
					if (levels < 0)
					{
						// The cut keeps the separator itself, so the joined result needs no extra
						// slash. The first case needs no "..": with levels 0, "./x" against "a/b/"
						// gives "a/b/./x".
						return path.Substring(0, i + 1) + filePath.Substring(index);
					}
				}
			}
			// Reached when path has too few separators for the "..", or none at all. Then filePath
			// is returned unchanged, its leading "../" included, with path ignored.
			return filePath;
		}

		/// <summary>
		/// Runs once, before the first use of any member of EnumTextMapper. It sets both flags to
		/// true and fills the four template and default strings from atbh, so code that reads them
		/// sees these values until something assigns new ones.
		/// </summary>
		static EnumTextMapper()
		{
			IsEnabled = true;
			AllowInvalidNames = true;
			HeaderTemplate = Config2.FeatureFlags.atbh(83190);
			FooterTemplate = Config2.FeatureFlags.atbh(83308);
			DefaultPrefix = Config2.FeatureFlags.atbh(83430);
			DefaultNamespace = Config2.FeatureFlags.atbh(83568);
		}
	}
}
