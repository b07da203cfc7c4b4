/*
 * Turns numeric codes into error kinds and error kinds into display text, using two flat switch
 * statements over enum values cast from integers. GetLabel takes a po.ErrorKind and fetches its
 * text from Config2.FeatureFlags.GetString with a fixed integer id for each kind, and returns null
 * for any kind it has no case for. ConvertCode takes an xm.ControlSize and checks feature flag
 * 2188 first. Otherwise it maps each listed code to an ErrorKind and sends every unlisted code to
 * kind 188. A caller can chain the two, ConvertCode then GetLabel, but kind 188 has no label case,
 * so that chain yields null for the fallback.
 */
namespace Converters2{internal partial class EnumTextMapper{internal static string GetLabel(po.ErrorKind kind){switch(kind){default:return null;
// The default arm sits first but only runs when no case matches, because case order in a C# switch
// does not affect matching. The cases cover kinds 1 through 187 with no gaps. Kind 0, kind 188,
// and any negative or larger cast value therefore come back as null, and callers must handle that.
// Example: GetLabel((po.ErrorKind)1) calls GetString(75100) and returns whatever that call
// returns.
case(po.ErrorKind)1:return Config2.FeatureFlags.GetString(75100);case(po.ErrorKind)2:return Config2.FeatureFlags.GetString(75112);case(po.ErrorKind)3:return Config2.FeatureFlags.GetString(75130);case(po.ErrorKind)4:return Config2.FeatureFlags.GetString(75150);
case(po.ErrorKind)5:return Config2.FeatureFlags.GetString(75174);case(po.ErrorKind)6:return Config2.FeatureFlags.GetString(75186);case(po.ErrorKind)7:return Config2.FeatureFlags.GetString(75204);case(po.ErrorKind)8:return Config2.FeatureFlags.GetString(75234);
case(po.ErrorKind)9:return Config2.FeatureFlags.GetString(75256);case(po.ErrorKind)10:return Config2.FeatureFlags.GetString(75302);case(po.ErrorKind)11:return Config2.FeatureFlags.GetString(75322);case(po.ErrorKind)12:return Config2.FeatureFlags.GetString(75340);
case(po.ErrorKind)13:return Config2.FeatureFlags.GetString(75360);case(po.ErrorKind)14:return Config2.FeatureFlags.GetString(75378);case(po.ErrorKind)15:return Config2.FeatureFlags.GetString(75396);case(po.ErrorKind)16:return Config2.FeatureFlags.GetString(75418);
case(po.ErrorKind)17:return Config2.FeatureFlags.GetString(75432);case(po.ErrorKind)18:return Config2.FeatureFlags.GetString(75446);case(po.ErrorKind)19:return Config2.FeatureFlags.GetString(75460);case(po.ErrorKind)20:return Config2.FeatureFlags.GetString(75474);
case(po.ErrorKind)21:return Config2.FeatureFlags.GetString(75488);case(po.ErrorKind)22:return Config2.FeatureFlags.GetString(75504);case(po.ErrorKind)23:return Config2.FeatureFlags.GetString(75520);case(po.ErrorKind)24:return Config2.FeatureFlags.GetString(75536);
case(po.ErrorKind)25:return Config2.FeatureFlags.GetString(75552);case(po.ErrorKind)26:return Config2.FeatureFlags.GetString(75568);case(po.ErrorKind)27:return Config2.FeatureFlags.GetString(75590);case(po.ErrorKind)28:return Config2.FeatureFlags.GetString(75614);
// Each kind's string id is larger than the one before it, rising from 75100 for kind 1 to 80506
// for kind 187, so no two kinds share an id. The gap between neighbouring ids varies (12, then 18,
// then 20), so an id cannot be computed from its kind and has to be read from this table.
case(po.ErrorKind)29:return Config2.FeatureFlags.GetString(75646);case(po.ErrorKind)30:return Config2.FeatureFlags.GetString(75678);case(po.ErrorKind)31:return Config2.FeatureFlags.GetString(75708);case(po.ErrorKind)32:return Config2.FeatureFlags.GetString(75730);
case(po.ErrorKind)33:return Config2.FeatureFlags.GetString(75760);case(po.ErrorKind)34:return Config2.FeatureFlags.GetString(75790);case(po.ErrorKind)35:return Config2.FeatureFlags.GetString(75806);case(po.ErrorKind)36:return Config2.FeatureFlags.GetString(75824);
case(po.ErrorKind)37:return Config2.FeatureFlags.GetString(75844);case(po.ErrorKind)38:return Config2.FeatureFlags.GetString(75866);case(po.ErrorKind)39:return Config2.FeatureFlags.GetString(75884);case(po.ErrorKind)40:return Config2.FeatureFlags.GetString(75904);
case(po.ErrorKind)41:return Config2.FeatureFlags.GetString(75914);case(po.ErrorKind)42:return Config2.FeatureFlags.GetString(75934);case(po.ErrorKind)43:return Config2.FeatureFlags.GetString(75948);case(po.ErrorKind)44:return Config2.FeatureFlags.GetString(75970);
case(po.ErrorKind)45:return Config2.FeatureFlags.GetString(75994);case(po.ErrorKind)46:return Config2.FeatureFlags.GetString(76016);case(po.ErrorKind)47:return Config2.FeatureFlags.GetString(76034);case(po.ErrorKind)48:return Config2.FeatureFlags.GetString(76056);
case(po.ErrorKind)49:return Config2.FeatureFlags.GetString(76094);case(po.ErrorKind)50:return Config2.FeatureFlags.GetString(76132);case(po.ErrorKind)51:return Config2.FeatureFlags.GetString(76158);case(po.ErrorKind)52:return Config2.FeatureFlags.GetString(76190);
case(po.ErrorKind)53:return Config2.FeatureFlags.GetString(76216);case(po.ErrorKind)54:return Config2.FeatureFlags.GetString(76242);case(po.ErrorKind)55:return Config2.FeatureFlags.GetString(76278);case(po.ErrorKind)56:return Config2.FeatureFlags.GetString(76300);
case(po.ErrorKind)57:return Config2.FeatureFlags.GetString(76336);case(po.ErrorKind)58:return Config2.FeatureFlags.GetString(76374);case(po.ErrorKind)59:return Config2.FeatureFlags.GetString(76406);case(po.ErrorKind)60:return Config2.FeatureFlags.GetString(76442);
case(po.ErrorKind)61:return Config2.FeatureFlags.GetString(76488);case(po.ErrorKind)62:return Config2.FeatureFlags.GetString(76528);case(po.ErrorKind)63:return Config2.FeatureFlags.GetString(76564);case(po.ErrorKind)64:return Config2.FeatureFlags.GetString(76586);
case(po.ErrorKind)65:return Config2.FeatureFlags.GetString(76610);case(po.ErrorKind)66:return Config2.FeatureFlags.GetString(76640);case(po.ErrorKind)67:return Config2.FeatureFlags.GetString(76678);case(po.ErrorKind)68:return Config2.FeatureFlags.GetString(76726);
case(po.ErrorKind)69:return Config2.FeatureFlags.GetString(76762);case(po.ErrorKind)70:return Config2.FeatureFlags.GetString(76796);case(po.ErrorKind)71:return Config2.FeatureFlags.GetString(76826);case(po.ErrorKind)72:return Config2.FeatureFlags.GetString(76860);
// Kind 73 is what ConvertCode returns for code 16, and kind 74 is what it returns for code 22.
// Through both methods, those codes end up at ids 76886 and 76898.
case(po.ErrorKind)73:return Config2.FeatureFlags.GetString(76886);case(po.ErrorKind)74:return Config2.FeatureFlags.GetString(76898);case(po.ErrorKind)75:return Config2.FeatureFlags.GetString(76908);case(po.ErrorKind)76:return Config2.FeatureFlags.GetString(76938);
case(po.ErrorKind)77:return Config2.FeatureFlags.GetString(76952);case(po.ErrorKind)78:return Config2.FeatureFlags.GetString(76962);case(po.ErrorKind)79:return Config2.FeatureFlags.GetString(76974);case(po.ErrorKind)80:return Config2.FeatureFlags.GetString(76998);
case(po.ErrorKind)81:return Config2.FeatureFlags.GetString(77030);case(po.ErrorKind)82:return Config2.FeatureFlags.GetString(77062);case(po.ErrorKind)83:return Config2.FeatureFlags.GetString(77090);case(po.ErrorKind)84:return Config2.FeatureFlags.GetString(77104);
case(po.ErrorKind)85:return Config2.FeatureFlags.GetString(77118);case(po.ErrorKind)86:return Config2.FeatureFlags.GetString(77140);case(po.ErrorKind)87:return Config2.FeatureFlags.GetString(77156);case(po.ErrorKind)88:return Config2.FeatureFlags.GetString(77180);
case(po.ErrorKind)89:return Config2.FeatureFlags.GetString(77194);case(po.ErrorKind)90:return Config2.FeatureFlags.GetString(77204);case(po.ErrorKind)91:return Config2.FeatureFlags.GetString(77230);case(po.ErrorKind)92:return Config2.FeatureFlags.GetString(77258);
case(po.ErrorKind)93:return Config2.FeatureFlags.GetString(77280);case(po.ErrorKind)94:return Config2.FeatureFlags.GetString(77304);case(po.ErrorKind)95:return Config2.FeatureFlags.GetString(77330);case(po.ErrorKind)96:return Config2.FeatureFlags.GetString(77352);
// Kinds 96 through 116 are the targets of the offset run in ConvertCode for codes 32 through 52.
// For example, code 36 gives kind 100, whose id here is 77488.
case(po.ErrorKind)97:return Config2.FeatureFlags.GetString(77392);case(po.ErrorKind)98:return Config2.FeatureFlags.GetString(77424);case(po.ErrorKind)99:return Config2.FeatureFlags.GetString(77456);case(po.ErrorKind)100:return Config2.FeatureFlags.GetString(77488);
case(po.ErrorKind)101:return Config2.FeatureFlags.GetString(77520);case(po.ErrorKind)102:return Config2.FeatureFlags.GetString(77556);case(po.ErrorKind)103:return Config2.FeatureFlags.GetString(77592);case(po.ErrorKind)104:return Config2.FeatureFlags.GetString(77628);
case(po.ErrorKind)105:return Config2.FeatureFlags.GetString(77664);case(po.ErrorKind)106:return Config2.FeatureFlags.GetString(77684);case(po.ErrorKind)107:return Config2.FeatureFlags.GetString(77704);case(po.ErrorKind)108:return Config2.FeatureFlags.GetString(77724);
case(po.ErrorKind)109:return Config2.FeatureFlags.GetString(77756);case(po.ErrorKind)110:return Config2.FeatureFlags.GetString(77788);case(po.ErrorKind)111:return Config2.FeatureFlags.GetString(77820);case(po.ErrorKind)112:return Config2.FeatureFlags.GetString(77852);
case(po.ErrorKind)113:return Config2.FeatureFlags.GetString(77884);case(po.ErrorKind)114:return Config2.FeatureFlags.GetString(77916);case(po.ErrorKind)115:return Config2.FeatureFlags.GetString(77960);case(po.ErrorKind)116:return Config2.FeatureFlags.GetString(78004);
case(po.ErrorKind)117:return Config2.FeatureFlags.GetString(78048);case(po.ErrorKind)118:return Config2.FeatureFlags.GetString(78084);case(po.ErrorKind)119:return Config2.FeatureFlags.GetString(78130);case(po.ErrorKind)120:return Config2.FeatureFlags.GetString(78172);
case(po.ErrorKind)121:return Config2.FeatureFlags.GetString(78200);case(po.ErrorKind)122:return Config2.FeatureFlags.GetString(78214);case(po.ErrorKind)123:return Config2.FeatureFlags.GetString(78230);case(po.ErrorKind)124:return Config2.FeatureFlags.GetString(78248);
case(po.ErrorKind)125:return Config2.FeatureFlags.GetString(78278);case(po.ErrorKind)126:return Config2.FeatureFlags.GetString(78310);case(po.ErrorKind)127:return Config2.FeatureFlags.GetString(78344);case(po.ErrorKind)128:return Config2.FeatureFlags.GetString(78376);
// Kind 130 is what ConvertCode returns for code 188, and kind 131 is what it returns for code 11,
// so those codes resolve to ids 78424 and 78448.
case(po.ErrorKind)129:return Config2.FeatureFlags.GetString(78412);case(po.ErrorKind)130:return Config2.FeatureFlags.GetString(78424);case(po.ErrorKind)131:return Config2.FeatureFlags.GetString(78448);case(po.ErrorKind)132:return Config2.FeatureFlags.GetString(78460);
case(po.ErrorKind)133:return Config2.FeatureFlags.GetString(78496);case(po.ErrorKind)134:return Config2.FeatureFlags.GetString(78534);case(po.ErrorKind)135:return Config2.FeatureFlags.GetString(78578);case(po.ErrorKind)136:return Config2.FeatureFlags.GetString(78634);
case(po.ErrorKind)137:return Config2.FeatureFlags.GetString(78686);case(po.ErrorKind)138:return Config2.FeatureFlags.GetString(78724);case(po.ErrorKind)139:return Config2.FeatureFlags.GetString(78772);case(po.ErrorKind)140:return Config2.FeatureFlags.GetString(78814);
case(po.ErrorKind)141:return Config2.FeatureFlags.GetString(78858);case(po.ErrorKind)142:return Config2.FeatureFlags.GetString(78902);case(po.ErrorKind)143:return Config2.FeatureFlags.GetString(78954);case(po.ErrorKind)144:return Config2.FeatureFlags.GetString(78994);
case(po.ErrorKind)145:return Config2.FeatureFlags.GetString(79038);case(po.ErrorKind)146:return Config2.FeatureFlags.GetString(79082);case(po.ErrorKind)147:return Config2.FeatureFlags.GetString(79134);case(po.ErrorKind)148:return Config2.FeatureFlags.GetString(79160);
case(po.ErrorKind)149:return Config2.FeatureFlags.GetString(79196);case(po.ErrorKind)150:return Config2.FeatureFlags.GetString(79226);case(po.ErrorKind)151:return Config2.FeatureFlags.GetString(79262);case(po.ErrorKind)152:return Config2.FeatureFlags.GetString(79294);
case(po.ErrorKind)153:return Config2.FeatureFlags.GetString(79344);case(po.ErrorKind)154:return Config2.FeatureFlags.GetString(79392);case(po.ErrorKind)155:return Config2.FeatureFlags.GetString(79438);case(po.ErrorKind)156:return Config2.FeatureFlags.GetString(79484);
case(po.ErrorKind)157:return Config2.FeatureFlags.GetString(79530);case(po.ErrorKind)158:return Config2.FeatureFlags.GetString(79566);case(po.ErrorKind)159:return Config2.FeatureFlags.GetString(79598);case(po.ErrorKind)160:return Config2.FeatureFlags.GetString(79652);
// Kinds 161 through 175 and 182 through 187 have labels here, yet ConvertCode never returns any of
// them. Neither do kinds 2, 9, 39, 66, 67, 72, 126 and 152, so changing these cases does not
// affect the ConvertCode-then-GetLabel path.
case(po.ErrorKind)161:return Config2.FeatureFlags.GetString(79706);case(po.ErrorKind)162:return Config2.FeatureFlags.GetString(79744);case(po.ErrorKind)163:return Config2.FeatureFlags.GetString(79780);case(po.ErrorKind)164:return Config2.FeatureFlags.GetString(79816);
case(po.ErrorKind)165:return Config2.FeatureFlags.GetString(79866);case(po.ErrorKind)166:return Config2.FeatureFlags.GetString(79916);case(po.ErrorKind)167:return Config2.FeatureFlags.GetString(79968);case(po.ErrorKind)168:return Config2.FeatureFlags.GetString(80002);
case(po.ErrorKind)169:return Config2.FeatureFlags.GetString(80048);case(po.ErrorKind)170:return Config2.FeatureFlags.GetString(80088);case(po.ErrorKind)171:return Config2.FeatureFlags.GetString(80132);case(po.ErrorKind)172:return Config2.FeatureFlags.GetString(80170);
case(po.ErrorKind)173:return Config2.FeatureFlags.GetString(80208);case(po.ErrorKind)174:return Config2.FeatureFlags.GetString(80222);case(po.ErrorKind)175:return Config2.FeatureFlags.GetString(80236);case(po.ErrorKind)176:return Config2.FeatureFlags.GetString(80252);
case(po.ErrorKind)177:return Config2.FeatureFlags.GetString(80272);case(po.ErrorKind)178:return Config2.FeatureFlags.GetString(80294);case(po.ErrorKind)179:return Config2.FeatureFlags.GetString(80322);case(po.ErrorKind)180:return Config2.FeatureFlags.GetString(80346);
case(po.ErrorKind)181:return Config2.FeatureFlags.GetString(80368);case(po.ErrorKind)182:return Config2.FeatureFlags.GetString(80396);case(po.ErrorKind)183:return Config2.FeatureFlags.GetString(80420);case(po.ErrorKind)184:return Config2.FeatureFlags.GetString(80444);
// Kind 187 is the highest kind with a case, so any larger value drops through to the null default,
// including the 188 that ConvertCode uses as its fallback.
case(po.ErrorKind)185:return Config2.FeatureFlags.GetString(80468);case(po.ErrorKind)186:return Config2.FeatureFlags.GetString(80484);case(po.ErrorKind)187:return Config2.FeatureFlags.GetString(80506);}}
/// <summary>
/// Feature flag 2188 is checked before the code is looked at. When IsEnabled returns true, every
/// input yields kind 188, even a listed one such as 1. That is the same value the default arm gives
/// for unknown codes, so the result alone cannot tell a caller whether the flag was on or the code
/// was unknown.
/// </summary>
internal static po.ErrorKind ConvertCode(xm.ControlSize code){if(Config2.FeatureFlags.IsEnabled(2188))return(po.ErrorKind)188;
// With the flag off, the switch is a fixed one-way table, and code n rarely maps to kind n.
// Example: code 1 gives kind 5, code 5 gives kind 3, and code 20 gives kind 1.
switch(code){
case(xm.ControlSize)1:return(po.ErrorKind)5;case(xm.ControlSize)2:return(po.ErrorKind)26;case(xm.ControlSize)3:return(po.ErrorKind)35;case(xm.ControlSize)4:return(po.ErrorKind)6;
case(xm.ControlSize)5:return(po.ErrorKind)3;case(xm.ControlSize)6:return(po.ErrorKind)4;case(xm.ControlSize)7:return(po.ErrorKind)7;case(xm.ControlSize)8:return(po.ErrorKind)8;
case(xm.ControlSize)9:return(po.ErrorKind)11;case(xm.ControlSize)10:return(po.ErrorKind)13;case(xm.ControlSize)11:return(po.ErrorKind)131;case(xm.ControlSize)12:return(po.ErrorKind)17;
// Codes 14, 17 and 18 have no case, so they fall to the default and return kind 188. Code 15 gives
// 37, and code 19 gives 89.
case(xm.ControlSize)13:return(po.ErrorKind)44;case(xm.ControlSize)15:return(po.ErrorKind)37;case(xm.ControlSize)16:return(po.ErrorKind)73;case(xm.ControlSize)19:return(po.ErrorKind)89;
case(xm.ControlSize)20:return(po.ErrorKind)1;case(xm.ControlSize)21:return(po.ErrorKind)34;case(xm.ControlSize)22:return(po.ErrorKind)74;case(xm.ControlSize)23:return(po.ErrorKind)42;
// Codes 24 through 31 have no case and return 188. From code 32 through 52 the kind is always the
// code plus 64, so code 32 gives 96 and code 52 gives 116.
case(xm.ControlSize)32:return(po.ErrorKind)96;case(xm.ControlSize)33:return(po.ErrorKind)97;case(xm.ControlSize)34:return(po.ErrorKind)98;case(xm.ControlSize)35:return(po.ErrorKind)99;
case(xm.ControlSize)36:return(po.ErrorKind)100;case(xm.ControlSize)37:return(po.ErrorKind)101;case(xm.ControlSize)38:return(po.ErrorKind)102;case(xm.ControlSize)39:return(po.ErrorKind)103;
case(xm.ControlSize)40:return(po.ErrorKind)104;case(xm.ControlSize)41:return(po.ErrorKind)105;case(xm.ControlSize)42:return(po.ErrorKind)106;case(xm.ControlSize)43:return(po.ErrorKind)107;
case(xm.ControlSize)44:return(po.ErrorKind)108;case(xm.ControlSize)45:return(po.ErrorKind)109;case(xm.ControlSize)46:return(po.ErrorKind)110;case(xm.ControlSize)47:return(po.ErrorKind)111;
case(xm.ControlSize)48:return(po.ErrorKind)112;case(xm.ControlSize)49:return(po.ErrorKind)113;case(xm.ControlSize)50:return(po.ErrorKind)114;case(xm.ControlSize)51:return(po.ErrorKind)115;
// The plus-64 run ends at 52. Code 53 jumps to 122 and code 55 drops back to 38, so the codes that
// follow cannot be derived by arithmetic and must be read case by case.
case(xm.ControlSize)52:return(po.ErrorKind)116;case(xm.ControlSize)53:return(po.ErrorKind)122;case(xm.ControlSize)54:return(po.ErrorKind)123;case(xm.ControlSize)55:return(po.ErrorKind)38;
case(xm.ControlSize)56:return(po.ErrorKind)10;case(xm.ControlSize)57:return(po.ErrorKind)43;case(xm.ControlSize)58:return(po.ErrorKind)20;case(xm.ControlSize)59:return(po.ErrorKind)23;
case(xm.ControlSize)60:return(po.ErrorKind)25;case(xm.ControlSize)61:return(po.ErrorKind)117;case(xm.ControlSize)62:return(po.ErrorKind)118;case(xm.ControlSize)63:return(po.ErrorKind)119;
case(xm.ControlSize)64:return(po.ErrorKind)129;case(xm.ControlSize)65:return(po.ErrorKind)82;case(xm.ControlSize)66:return(po.ErrorKind)45;case(xm.ControlSize)67:return(po.ErrorKind)47;
case(xm.ControlSize)68:return(po.ErrorKind)46;case(xm.ControlSize)69:return(po.ErrorKind)51;case(xm.ControlSize)70:return(po.ErrorKind)52;case(xm.ControlSize)71:return(po.ErrorKind)80;
// Code 75 has no case and returns 188, while its neighbours 74 and 76 map to 76 and 55.
case(xm.ControlSize)72:return(po.ErrorKind)81;case(xm.ControlSize)73:return(po.ErrorKind)75;case(xm.ControlSize)74:return(po.ErrorKind)76;case(xm.ControlSize)76:return(po.ErrorKind)55;
case(xm.ControlSize)77:return(po.ErrorKind)56;case(xm.ControlSize)78:return(po.ErrorKind)57;case(xm.ControlSize)79:return(po.ErrorKind)58;case(xm.ControlSize)80:return(po.ErrorKind)59;
case(xm.ControlSize)81:return(po.ErrorKind)60;case(xm.ControlSize)82:return(po.ErrorKind)61;case(xm.ControlSize)83:return(po.ErrorKind)62;case(xm.ControlSize)84:return(po.ErrorKind)83;
case(xm.ControlSize)85:return(po.ErrorKind)90;case(xm.ControlSize)86:return(po.ErrorKind)91;case(xm.ControlSize)87:return(po.ErrorKind)92;case(xm.ControlSize)88:return(po.ErrorKind)93;
case(xm.ControlSize)89:return(po.ErrorKind)53;case(xm.ControlSize)90:return(po.ErrorKind)50;case(xm.ControlSize)91:return(po.ErrorKind)63;case(xm.ControlSize)92:return(po.ErrorKind)24;
case(xm.ControlSize)93:return(po.ErrorKind)48;case(xm.ControlSize)94:return(po.ErrorKind)49;case(xm.ControlSize)95:return(po.ErrorKind)41;case(xm.ControlSize)96:return(po.ErrorKind)79;
// Code 100 has no case and returns 188. Codes 99 and 101 map to 65 and 64, in the reverse of their
// own order.
case(xm.ControlSize)97:return(po.ErrorKind)127;case(xm.ControlSize)98:return(po.ErrorKind)128;case(xm.ControlSize)99:return(po.ErrorKind)65;case(xm.ControlSize)101:return(po.ErrorKind)64;
case(xm.ControlSize)102:return(po.ErrorKind)68;case(xm.ControlSize)103:return(po.ErrorKind)69;case(xm.ControlSize)104:return(po.ErrorKind)70;case(xm.ControlSize)105:return(po.ErrorKind)71;
// From code 109 through 128, and again from 130 through 135, the kind is the code plus 23, so 109
// gives 132 and 135 gives 158. Code 129 is skipped, which is why kind 152 is never produced.
case(xm.ControlSize)106:return(po.ErrorKind)120;case(xm.ControlSize)107:return(po.ErrorKind)124;case(xm.ControlSize)108:return(po.ErrorKind)125;case(xm.ControlSize)109:return(po.ErrorKind)132;
case(xm.ControlSize)110:return(po.ErrorKind)133;case(xm.ControlSize)111:return(po.ErrorKind)134;case(xm.ControlSize)112:return(po.ErrorKind)135;case(xm.ControlSize)113:return(po.ErrorKind)136;
case(xm.ControlSize)114:return(po.ErrorKind)137;case(xm.ControlSize)115:return(po.ErrorKind)138;case(xm.ControlSize)116:return(po.ErrorKind)139;case(xm.ControlSize)117:return(po.ErrorKind)140;
case(xm.ControlSize)118:return(po.ErrorKind)141;case(xm.ControlSize)119:return(po.ErrorKind)142;case(xm.ControlSize)120:return(po.ErrorKind)143;case(xm.ControlSize)121:return(po.ErrorKind)144;
case(xm.ControlSize)122:return(po.ErrorKind)145;case(xm.ControlSize)123:return(po.ErrorKind)146;case(xm.ControlSize)124:return(po.ErrorKind)147;case(xm.ControlSize)125:return(po.ErrorKind)148;
case(xm.ControlSize)126:return(po.ErrorKind)149;case(xm.ControlSize)127:return(po.ErrorKind)150;case(xm.ControlSize)128:return(po.ErrorKind)151;case(xm.ControlSize)130:return(po.ErrorKind)153;
case(xm.ControlSize)131:return(po.ErrorKind)154;case(xm.ControlSize)132:return(po.ErrorKind)155;case(xm.ControlSize)133:return(po.ErrorKind)156;case(xm.ControlSize)134:return(po.ErrorKind)157;
// Codes 136 through 175 have no case and return 188. Codes 178 and 179 both give kind 105, the
// same kind as code 41, so a returned 105 cannot be turned back into a single code.
case(xm.ControlSize)135:return(po.ErrorKind)158;case(xm.ControlSize)176:return(po.ErrorKind)159;case(xm.ControlSize)177:return(po.ErrorKind)160;case(xm.ControlSize)178:return(po.ErrorKind)105;
// Codes 180 and 181 both give kind 111, as code 47 does, so three codes share that result.
case(xm.ControlSize)179:return(po.ErrorKind)105;case(xm.ControlSize)180:return(po.ErrorKind)111;case(xm.ControlSize)181:return(po.ErrorKind)111;case(xm.ControlSize)182:return(po.ErrorKind)54;
case(xm.ControlSize)183:return(po.ErrorKind)77;case(xm.ControlSize)184:return(po.ErrorKind)78;case(xm.ControlSize)185:return(po.ErrorKind)94;case(xm.ControlSize)186:return(po.ErrorKind)95;
// Code 188 is a listed input and gives kind 130. The output 188 comes only from the flag check and
// the default arm, never from this case.
case(xm.ControlSize)187:return(po.ErrorKind)16;case(xm.ControlSize)188:return(po.ErrorKind)130;
// A second block starts at code 2049 and runs without gaps to 2076, while codes 189 through 2048
// have no case and return 188. This block mostly fills kinds the first block leaves out, such as
// 12, 14, 15 and 18.
case(xm.ControlSize)2049:return(po.ErrorKind)12;case(xm.ControlSize)2050:return(po.ErrorKind)14;case(xm.ControlSize)2051:return(po.ErrorKind)15;case(xm.ControlSize)2052:return(po.ErrorKind)18;
case(xm.ControlSize)2053:return(po.ErrorKind)19;case(xm.ControlSize)2054:return(po.ErrorKind)21;case(xm.ControlSize)2055:return(po.ErrorKind)22;case(xm.ControlSize)2056:return(po.ErrorKind)27;
case(xm.ControlSize)2057:return(po.ErrorKind)28;case(xm.ControlSize)2058:return(po.ErrorKind)29;case(xm.ControlSize)2059:return(po.ErrorKind)30;case(xm.ControlSize)2060:return(po.ErrorKind)31;
case(xm.ControlSize)2061:return(po.ErrorKind)32;case(xm.ControlSize)2062:return(po.ErrorKind)33;case(xm.ControlSize)2063:return(po.ErrorKind)36;case(xm.ControlSize)2064:return(po.ErrorKind)40;
case(xm.ControlSize)2065:return(po.ErrorKind)84;case(xm.ControlSize)2066:return(po.ErrorKind)85;case(xm.ControlSize)2067:return(po.ErrorKind)86;case(xm.ControlSize)2068:return(po.ErrorKind)87;
// Codes 2071 through 2076 map to kinds 176 through 181 in order, so the kind is the code minus
// 1895. For example, 2073 gives 178.
case(xm.ControlSize)2069:return(po.ErrorKind)88;case(xm.ControlSize)2070:return(po.ErrorKind)121;case(xm.ControlSize)2071:return(po.ErrorKind)176;case(xm.ControlSize)2072:return(po.ErrorKind)177;
case(xm.ControlSize)2073:return(po.ErrorKind)178;case(xm.ControlSize)2074:return(po.ErrorKind)179;case(xm.ControlSize)2075:return(po.ErrorKind)180;case(xm.ControlSize)2076:return(po.ErrorKind)181;
// Any code not listed returns 188, including 0, negative values and anything above 2076. GetLabel
// has no text for kind 188 and returns null for it.
default:return(po.ErrorKind)188;}
}}}
