/*
 * Turns a function-call node into a value. It maps the node's name to an integer key through a
 * table built on first use, then switches on that key to a handler in this evaluator or in a
 * static helper class. A gate from Config2.FeatureFlags.atbg can return null before any lookup
 * happens. Names that are null or missing from the table go to currentTarget.CallFunction, which
 * gets the name, a list handed to CollectArguments and a positional context list. Its result is
 * then normalized: error-code strings become bcm.ErrorValue, ints become doubles, flat arrays get
 * an outer array, and ranges are evaluated over their bounds. The table sits in the static field
 * LookupCache2.LookupCache2.izy, so every evaluator shares it after the first build.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Formulas3
{
	internal partial class FormulaEvaluator
	{
		/// <summary>
		/// Static and readonly, so every FormulaEvaluator instance and every evaluation draws from
		/// one Random created when the type is initialized. Successive draws therefore continue one
		/// sequence instead of starting from a new seed on each call.
		/// </summary>
		private static readonly Random sharedRandomGenerator = new Random();
		/// <summary>
		/// Returns the value of one function-call node evaluated for the given cell. It goes
		/// through the built-in table first and falls back to currentTarget only when the name is
		/// null or not found. The returned object may be null, a boxed double, bool or DateTime, a
		/// string, a bcm.ErrorValue, an array, or whatever a handler or CallFunction produced.
		/// </summary>
		private object EvaluateFunctionCall(App.Charting.Expressions.FormulaNode node, Evaluation2.Cell cell)
		{
			// Stays null unless the external path assigns it. Only the code after the table uses
			// it; every table case returns directly.
			object result = default(object);
			// This gate is checked before the name is read, so when atbg(14792) is true no
			// function runs at all, whether built-in or external.
			if (Config2.FeatureFlags.atbg(14792))
			{
				// Null is returned here, not a bcm.ErrorValue. Callers see the same value as an
				// external function that returned null.
				return (object)null;
			}
			// A null name skips the whole table and goes straight to the external call below. In
			// that case CallFunction receives a null name.
			if (node.GetName() != null)
			{
				// The table is built only once, the first time any evaluator meets a named call;
				// later calls reuse the stored dictionary. Its keys are whatever strings atbh
				// returns for the listed arguments, and it uses the default string comparer, so
				// lookups are ordinal and case-sensitive.
				if (LookupCache2.LookupCache2.izy == null)
				{
					// The capacity of 352 matches the entries, which number the keys 0 to 351 with
					// each number used once. The collection initializer calls Add, which throws
					// ArgumentException on a duplicate key, so any two atbh results here must
					// differ. A new name needs an entry here and a matching case in the switch.
					LookupCache2.LookupCache2.izy = new Dictionary<string, int>(352)
					{
						{
							Config2.FeatureFlags.atbh(319126),
							0
						},
						{
							Config2.FeatureFlags.atbh(319136),
							1
						},
						{
							Config2.FeatureFlags.atbh(319154),
							2
						},
						{
							Config2.FeatureFlags.atbh(319174),
							3
						},
						{
							Config2.FeatureFlags.atbh(319192),
							4
						},
						{
							Config2.FeatureFlags.atbh(319202),
							5
						},
						{
							Config2.FeatureFlags.atbh(319214),
							6
						},
						{
							Config2.FeatureFlags.atbh(319228),
							7
						},
						{
							Config2.FeatureFlags.atbh(319250),
							8
						},
						{
							Config2.FeatureFlags.atbh(319270),
							9
						},
						{
							Config2.FeatureFlags.atbh(319284),
							10
						},
						{
							Config2.FeatureFlags.atbh(319296),
							11
						},
						{
							Config2.FeatureFlags.atbh(319310),
							12
						},
						{
							Config2.FeatureFlags.atbh(319322),
							13
						},
						{
							Config2.FeatureFlags.atbh(319336),
							14
						},
						{
							Config2.FeatureFlags.atbh(319350),
							15
						},
						{
							Config2.FeatureFlags.atbh(319366),
							16
						},
						{
							Config2.FeatureFlags.atbh(319384),
							17
						},
						{
							Config2.FeatureFlags.atbh(319404),
							18
						},
						{
							Config2.FeatureFlags.atbh(319426),
							19
						},
						{
							Config2.FeatureFlags.atbh(319460),
							20
						},
						{
							Config2.FeatureFlags.atbh(319484),
							21
						},
						{
							Config2.FeatureFlags.atbh(319520),
							22
						},
						{
							Config2.FeatureFlags.atbh(319538),
							23
						},
						{
							Config2.FeatureFlags.atbh(319556),
							24
						},
						{
							Config2.FeatureFlags.atbh(319574),
							25
						},
						{
							Config2.FeatureFlags.atbh(319592),
							26
						},
						{
							Config2.FeatureFlags.atbh(319610),
							27
						},
						{
							Config2.FeatureFlags.atbh(319628),
							28
						},
						{
							Config2.FeatureFlags.atbh(319646),
							29
						},
						{
							Config2.FeatureFlags.atbh(319664),
							30
						},
						{
							Config2.FeatureFlags.atbh(319682),
							31
						},
						{
							Config2.FeatureFlags.atbh(319700),
							32
						},
						{
							Config2.FeatureFlags.atbh(319720),
							33
						},
						{
							Config2.FeatureFlags.atbh(319738),
							34
						},
						{
							Config2.FeatureFlags.atbh(319760),
							35
						},
						{
							Config2.FeatureFlags.atbh(319772),
							36
						},
						{
							Config2.FeatureFlags.atbh(319790),
							37
						},
						{
							Config2.FeatureFlags.atbh(319802),
							38
						},
						{
							Config2.FeatureFlags.atbh(319820),
							39
						},
						{
							Config2.FeatureFlags.atbh(319836),
							40
						},
						{
							Config2.FeatureFlags.atbh(319854),
							41
						},
						{
							Config2.FeatureFlags.atbh(319870),
							42
						},
						{
							Config2.FeatureFlags.atbh(319884),
							43
						},
						{
							Config2.FeatureFlags.atbh(319896),
							44
						},
						{
							Config2.FeatureFlags.atbh(319912),
							45
						},
						{
							Config2.FeatureFlags.atbh(319922),
							46
						},
						{
							Config2.FeatureFlags.atbh(319940),
							47
						},
						{
							Config2.FeatureFlags.atbh(319952),
							48
						},
						{
							Config2.FeatureFlags.atbh(319968),
							49
						},
						{
							Config2.FeatureFlags.atbh(319986),
							50
						},
						{
							Config2.FeatureFlags.atbh(320012),
							51
						},
						{
							Config2.FeatureFlags.atbh(320036),
							52
						},
						{
							Config2.FeatureFlags.atbh(320054),
							53
						},
						{
							Config2.FeatureFlags.atbh(320070),
							54
						},
						{
							Config2.FeatureFlags.atbh(320080),
							55
						},
						{
							Config2.FeatureFlags.atbh(320092),
							56
						},
						{
							Config2.FeatureFlags.atbh(320106),
							57
						},
						{
							Config2.FeatureFlags.atbh(320122),
							58
						},
						{
							Config2.FeatureFlags.atbh(320146),
							59
						},
						{
							Config2.FeatureFlags.atbh(320164),
							60
						},
						{
							Config2.FeatureFlags.atbh(320184),
							61
						},
						{
							Config2.FeatureFlags.atbh(320216),
							62
						},
						{
							Config2.FeatureFlags.atbh(320238),
							63
						},
						{
							Config2.FeatureFlags.atbh(320258),
							64
						},
						{
							Config2.FeatureFlags.atbh(320282),
							65
						},
						{
							Config2.FeatureFlags.atbh(320300),
							66
						},
						{
							Config2.FeatureFlags.atbh(320318),
							67
						},
						{
							Config2.FeatureFlags.atbh(320336),
							68
						},
						{
							Config2.FeatureFlags.atbh(320354),
							69
						},
						{
							Config2.FeatureFlags.atbh(320374),
							70
						},
						{
							Config2.FeatureFlags.atbh(320388),
							71
						},
						{
							Config2.FeatureFlags.atbh(320410),
							72
						},
						{
							Config2.FeatureFlags.atbh(320428),
							73
						},
						{
							Config2.FeatureFlags.atbh(320448),
							74
						},
						{
							Config2.FeatureFlags.atbh(320464),
							75
						},
						{
							Config2.FeatureFlags.atbh(320476),
							76
						},
						{
							Config2.FeatureFlags.atbh(320488),
							77
						},
						{
							Config2.FeatureFlags.atbh(320500),
							78
						},
						{
							Config2.FeatureFlags.atbh(320520),
							79
						},
						{
							Config2.FeatureFlags.atbh(320536),
							80
						},
						{
							Config2.FeatureFlags.atbh(320554),
							81
						},
						{
							Config2.FeatureFlags.atbh(320566),
							82
						},
						{
							Config2.FeatureFlags.atbh(320578),
							83
						},
						{
							Config2.FeatureFlags.atbh(320592),
							84
						},
						{
							Config2.FeatureFlags.atbh(320614),
							85
						},
						{
							Config2.FeatureFlags.atbh(320632),
							86
						},
						{
							Config2.FeatureFlags.atbh(320644),
							87
						},
						{
							Config2.FeatureFlags.atbh(320654),
							88
						},
						{
							Config2.FeatureFlags.atbh(320672),
							89
						},
						{
							Config2.FeatureFlags.atbh(320680),
							90
						},
						{
							Config2.FeatureFlags.atbh(320698),
							91
						},
						{
							Config2.FeatureFlags.atbh(320712),
							92
						},
						{
							Config2.FeatureFlags.atbh(320726),
							93
						},
						{
							Config2.FeatureFlags.atbh(320736),
							94
						},
						{
							Config2.FeatureFlags.atbh(320748),
							95
						},
						{
							Config2.FeatureFlags.atbh(320764),
							96
						},
						{
							Config2.FeatureFlags.atbh(320784),
							97
						},
						{
							Config2.FeatureFlags.atbh(320804),
							98
						},
						{
							Config2.FeatureFlags.atbh(320824),
							99
						},
						{
							Config2.FeatureFlags.atbh(320844),
							100
						},
						{
							Config2.FeatureFlags.atbh(320858),
							101
						},
						{
							Config2.FeatureFlags.atbh(320874),
							102
						},
						{
							Config2.FeatureFlags.atbh(320892),
							103
						},
						{
							Config2.FeatureFlags.atbh(320902),
							104
						},
						{
							Config2.FeatureFlags.atbh(320914),
							105
						},
						{
							Config2.FeatureFlags.atbh(320938),
							106
						},
						{
							Config2.FeatureFlags.atbh(320952),
							107
						},
						{
							Config2.FeatureFlags.atbh(320962),
							108
						},
						{
							Config2.FeatureFlags.atbh(320984),
							109
						},
						{
							Config2.FeatureFlags.atbh(320996),
							110
						},
						{
							Config2.FeatureFlags.atbh(321008),
							111
						},
						{
							Config2.FeatureFlags.atbh(321032),
							112
						},
						{
							Config2.FeatureFlags.atbh(321046),
							113
						},
						{
							Config2.FeatureFlags.atbh(321060),
							114
						},
						{
							Config2.FeatureFlags.atbh(321082),
							115
						},
						{
							Config2.FeatureFlags.atbh(321094),
							116
						},
						{
							Config2.FeatureFlags.atbh(321108),
							117
						},
						{
							Config2.FeatureFlags.atbh(321120),
							118
						},
						{
							Config2.FeatureFlags.atbh(321136),
							119
						},
						{
							Config2.FeatureFlags.atbh(321158),
							120
						},
						{
							Config2.FeatureFlags.atbh(321172),
							121
						},
						{
							Config2.FeatureFlags.atbh(321186),
							122
						},
						{
							Config2.FeatureFlags.atbh(321206),
							123
						},
						{
							Config2.FeatureFlags.atbh(321214),
							124
						},
						{
							Config2.FeatureFlags.atbh(321238),
							125
						},
						{
							Config2.FeatureFlags.atbh(321260),
							126
						},
						{
							Config2.FeatureFlags.atbh(321280),
							127
						},
						{
							Config2.FeatureFlags.atbh(321298),
							128
						},
						{
							Config2.FeatureFlags.atbh(321308),
							129
						},
						{
							Config2.FeatureFlags.atbh(321336),
							130
						},
						{
							Config2.FeatureFlags.atbh(321354),
							131
						},
						{
							Config2.FeatureFlags.atbh(321370),
							132
						},
						{
							Config2.FeatureFlags.atbh(321386),
							133
						},
						{
							Config2.FeatureFlags.atbh(321404),
							134
						},
						{
							Config2.FeatureFlags.atbh(321422),
							135
						},
						{
							Config2.FeatureFlags.atbh(321440),
							136
						},
						{
							Config2.FeatureFlags.atbh(321458),
							137
						},
						{
							Config2.FeatureFlags.atbh(321476),
							138
						},
						{
							Config2.FeatureFlags.atbh(321498),
							139
						},
						{
							Config2.FeatureFlags.atbh(321524),
							140
						},
						{
							Config2.FeatureFlags.atbh(321532),
							141
						},
						{
							Config2.FeatureFlags.atbh(321546),
							142
						},
						{
							Config2.FeatureFlags.atbh(321568),
							143
						},
						{
							Config2.FeatureFlags.atbh(321592),
							144
						},
						{
							Config2.FeatureFlags.atbh(321618),
							145
						},
						{
							Config2.FeatureFlags.atbh(321632),
							146
						},
						{
							Config2.FeatureFlags.atbh(321646),
							147
						},
						{
							Config2.FeatureFlags.atbh(321660),
							148
						},
						{
							Config2.FeatureFlags.atbh(321672),
							149
						},
						{
							Config2.FeatureFlags.atbh(321690),
							150
						},
						{
							Config2.FeatureFlags.atbh(321706),
							151
						},
						{
							Config2.FeatureFlags.atbh(321724),
							152
						},
						{
							Config2.FeatureFlags.atbh(321740),
							153
						},
						{
							Config2.FeatureFlags.atbh(321754),
							154
						},
						{
							Config2.FeatureFlags.atbh(321770),
							155
						},
						{
							Config2.FeatureFlags.atbh(321784),
							156
						},
						{
							Config2.FeatureFlags.atbh(321806),
							157
						},
						{
							Config2.FeatureFlags.atbh(321820),
							158
						},
						{
							Config2.FeatureFlags.atbh(321834),
							159
						},
						{
							Config2.FeatureFlags.atbh(321854),
							160
						},
						{
							Config2.FeatureFlags.atbh(321864),
							161
						},
						{
							Config2.FeatureFlags.atbh(321886),
							162
						},
						{
							Config2.FeatureFlags.atbh(321904),
							163
						},
						{
							Config2.FeatureFlags.atbh(321916),
							164
						},
						{
							Config2.FeatureFlags.atbh(321926),
							165
						},
						{
							Config2.FeatureFlags.atbh(321940),
							166
						},
						{
							Config2.FeatureFlags.atbh(321956),
							167
						},
						{
							Config2.FeatureFlags.atbh(321978),
							168
						},
						{
							Config2.FeatureFlags.atbh(321996),
							169
						},
						{
							Config2.FeatureFlags.atbh(322014),
							170
						},
						{
							Config2.FeatureFlags.atbh(322044),
							171
						},
						{
							Config2.FeatureFlags.atbh(322056),
							172
						},
						{
							Config2.FeatureFlags.atbh(322078),
							173
						},
						{
							Config2.FeatureFlags.atbh(322098),
							174
						},
						{
							Config2.FeatureFlags.atbh(322116),
							175
						},
						{
							Config2.FeatureFlags.atbh(322130),
							176
						},
						{
							Config2.FeatureFlags.atbh(322144),
							177
						},
						{
							Config2.FeatureFlags.atbh(322158),
							178
						},
						{
							Config2.FeatureFlags.atbh(322174),
							179
						},
						{
							Config2.FeatureFlags.atbh(322186),
							180
						},
						{
							Config2.FeatureFlags.atbh(322200),
							181
						},
						{
							Config2.FeatureFlags.atbh(322210),
							182
						},
						{
							Config2.FeatureFlags.atbh(322222),
							183
						},
						{
							Config2.FeatureFlags.atbh(322236),
							184
						},
						{
							Config2.FeatureFlags.atbh(322246),
							185
						},
						{
							Config2.FeatureFlags.atbh(322258),
							186
						},
						{
							Config2.FeatureFlags.atbh(322274),
							187
						},
						{
							Config2.FeatureFlags.atbh(322282),
							188
						},
						{
							Config2.FeatureFlags.atbh(322292),
							189
						},
						{
							Config2.FeatureFlags.atbh(322306),
							190
						},
						{
							Config2.FeatureFlags.atbh(322322),
							191
						},
						{
							Config2.FeatureFlags.atbh(322338),
							192
						},
						{
							Config2.FeatureFlags.atbh(322364),
							193
						},
						{
							Config2.FeatureFlags.atbh(322380),
							194
						},
						{
							Config2.FeatureFlags.atbh(322394),
							195
						},
						{
							Config2.FeatureFlags.atbh(322408),
							196
						},
						{
							Config2.FeatureFlags.atbh(322418),
							197
						},
						{
							Config2.FeatureFlags.atbh(322430),
							198
						},
						{
							Config2.FeatureFlags.atbh(322450),
							199
						},
						{
							Config2.FeatureFlags.atbh(322468),
							200
						},
						{
							Config2.FeatureFlags.atbh(322490),
							201
						},
						{
							Config2.FeatureFlags.atbh(322500),
							202
						},
						{
							Config2.FeatureFlags.atbh(322512),
							203
						},
						{
							Config2.FeatureFlags.atbh(322522),
							204
						},
						{
							Config2.FeatureFlags.atbh(322534),
							205
						},
						{
							Config2.FeatureFlags.atbh(322554),
							206
						},
						{
							Config2.FeatureFlags.atbh(322566),
							207
						},
						{
							Config2.FeatureFlags.atbh(322580),
							208
						},
						{
							Config2.FeatureFlags.atbh(322590),
							209
						},
						{
							Config2.FeatureFlags.atbh(322602),
							210
						},
						{
							Config2.FeatureFlags.atbh(322616),
							211
						},
						{
							Config2.FeatureFlags.atbh(322632),
							212
						},
						{
							Config2.FeatureFlags.atbh(322648),
							213
						},
						{
							Config2.FeatureFlags.atbh(322674),
							214
						},
						{
							Config2.FeatureFlags.atbh(322680),
							215
						},
						{
							Config2.FeatureFlags.atbh(322688),
							216
						},
						{
							Config2.FeatureFlags.atbh(322716),
							217
						},
						{
							Config2.FeatureFlags.atbh(322742),
							218
						},
						{
							Config2.FeatureFlags.atbh(322778),
							219
						},
						{
							Config2.FeatureFlags.atbh(322826),
							220
						},
						{
							Config2.FeatureFlags.atbh(322836),
							221
						},
						{
							Config2.FeatureFlags.atbh(322846),
							222
						},
						{
							Config2.FeatureFlags.atbh(322864),
							223
						},
						{
							Config2.FeatureFlags.atbh(322882),
							224
						},
						{
							Config2.FeatureFlags.atbh(322902),
							225
						},
						{
							Config2.FeatureFlags.atbh(322922),
							226
						},
						{
							Config2.FeatureFlags.atbh(322944),
							227
						},
						{
							Config2.FeatureFlags.atbh(322956),
							228
						},
						{
							Config2.FeatureFlags.atbh(322966),
							229
						},
						{
							Config2.FeatureFlags.atbh(322984),
							230
						},
						{
							Config2.FeatureFlags.atbh(323002),
							231
						},
						{
							Config2.FeatureFlags.atbh(323020),
							232
						},
						{
							Config2.FeatureFlags.atbh(323030),
							233
						},
						{
							Config2.FeatureFlags.atbh(323052),
							234
						},
						{
							Config2.FeatureFlags.atbh(323074),
							235
						},
						{
							Config2.FeatureFlags.atbh(323096),
							236
						},
						{
							Config2.FeatureFlags.atbh(323118),
							237
						},
						{
							Config2.FeatureFlags.atbh(323134),
							238
						},
						{
							Config2.FeatureFlags.atbh(323142),
							239
						},
						{
							Config2.FeatureFlags.atbh(323160),
							240
						},
						{
							Config2.FeatureFlags.atbh(323186),
							241
						},
						{
							Config2.FeatureFlags.atbh(323210),
							242
						},
						{
							Config2.FeatureFlags.atbh(323226),
							243
						},
						{
							Config2.FeatureFlags.atbh(323234),
							244
						},
						{
							Config2.FeatureFlags.atbh(323252),
							245
						},
						{
							Config2.FeatureFlags.atbh(323266),
							246
						},
						{
							Config2.FeatureFlags.atbh(323280),
							247
						},
						{
							Config2.FeatureFlags.atbh(323302),
							248
						},
						{
							Config2.FeatureFlags.atbh(323322),
							249
						},
						{
							Config2.FeatureFlags.atbh(323334),
							250
						},
						{
							Config2.FeatureFlags.atbh(323352),
							251
						},
						{
							Config2.FeatureFlags.atbh(323368),
							252
						},
						{
							Config2.FeatureFlags.atbh(323378),
							253
						},
						{
							Config2.FeatureFlags.atbh(323390),
							254
						},
						{
							Config2.FeatureFlags.atbh(323398),
							255
						},
						{
							Config2.FeatureFlags.atbh(323418),
							256
						},
						{
							Config2.FeatureFlags.atbh(323438),
							257
						},
						{
							Config2.FeatureFlags.atbh(323456),
							258
						},
						{
							Config2.FeatureFlags.atbh(323468),
							259
						},
						{
							Config2.FeatureFlags.atbh(323494),
							260
						},
						{
							Config2.FeatureFlags.atbh(323506),
							261
						},
						{
							Config2.FeatureFlags.atbh(323518),
							262
						},
						{
							Config2.FeatureFlags.atbh(323538),
							263
						},
						{
							Config2.FeatureFlags.atbh(323558),
							264
						},
						{
							Config2.FeatureFlags.atbh(323576),
							265
						},
						{
							Config2.FeatureFlags.atbh(323596),
							266
						},
						{
							Config2.FeatureFlags.atbh(323608),
							267
						},
						{
							Config2.FeatureFlags.atbh(323622),
							268
						},
						{
							Config2.FeatureFlags.atbh(323638),
							269
						},
						{
							Config2.FeatureFlags.atbh(323652),
							270
						},
						{
							Config2.FeatureFlags.atbh(323666),
							271
						},
						{
							Config2.FeatureFlags.atbh(323688),
							272
						},
						{
							Config2.FeatureFlags.atbh(323706),
							273
						},
						{
							Config2.FeatureFlags.atbh(323716),
							274
						},
						{
							Config2.FeatureFlags.atbh(323732),
							275
						},
						{
							Config2.FeatureFlags.atbh(323750),
							276
						},
						{
							Config2.FeatureFlags.atbh(323772),
							277
						},
						{
							Config2.FeatureFlags.atbh(323784),
							278
						},
						{
							Config2.FeatureFlags.atbh(323794),
							279
						},
						{
							Config2.FeatureFlags.atbh(323806),
							280
						},
						{
							Config2.FeatureFlags.atbh(323818),
							281
						},
						{
							Config2.FeatureFlags.atbh(323828),
							282
						},
						{
							Config2.FeatureFlags.atbh(323842),
							283
						},
						{
							Config2.FeatureFlags.atbh(323856),
							284
						},
						{
							Config2.FeatureFlags.atbh(323868),
							285
						},
						{
							Config2.FeatureFlags.atbh(323884),
							286
						},
						{
							Config2.FeatureFlags.atbh(323910),
							287
						},
						{
							Config2.FeatureFlags.atbh(323924),
							288
						},
						{
							Config2.FeatureFlags.atbh(323940),
							289
						},
						{
							Config2.FeatureFlags.atbh(323956),
							290
						},
						{
							Config2.FeatureFlags.atbh(323974),
							291
						},
						{
							Config2.FeatureFlags.atbh(323988),
							292
						},
						{
							Config2.FeatureFlags.atbh(324012),
							293
						},
						{
							Config2.FeatureFlags.atbh(324032),
							294
						},
						{
							Config2.FeatureFlags.atbh(324042),
							295
						},
						{
							Config2.FeatureFlags.atbh(324056),
							296
						},
						{
							Config2.FeatureFlags.atbh(324072),
							297
						},
						{
							Config2.FeatureFlags.atbh(324100),
							298
						},
						{
							Config2.FeatureFlags.atbh(324124),
							299
						},
						{
							Config2.FeatureFlags.atbh(324138),
							300
						},
						{
							Config2.FeatureFlags.atbh(324158),
							301
						},
						{
							Config2.FeatureFlags.atbh(324178),
							302
						},
						{
							Config2.FeatureFlags.atbh(324196),
							303
						},
						{
							Config2.FeatureFlags.atbh(324206),
							304
						},
						{
							Config2.FeatureFlags.atbh(324212),
							305
						},
						{
							Config2.FeatureFlags.atbh(324230),
							306
						},
						{
							Config2.FeatureFlags.atbh(324254),
							307
						},
						{
							Config2.FeatureFlags.atbh(324278),
							308
						},
						{
							Config2.FeatureFlags.atbh(324288),
							309
						},
						{
							Config2.FeatureFlags.atbh(324300),
							310
						},
						{
							Config2.FeatureFlags.atbh(324314),
							311
						},
						{
							Config2.FeatureFlags.atbh(324326),
							312
						},
						{
							Config2.FeatureFlags.atbh(324338),
							313
						},
						{
							Config2.FeatureFlags.atbh(324360),
							314
						},
						{
							Config2.FeatureFlags.atbh(324372),
							315
						},
						{
							Config2.FeatureFlags.atbh(324394),
							316
						},
						{
							Config2.FeatureFlags.atbh(324406),
							317
						},
						{
							Config2.FeatureFlags.atbh(324426),
							318
						},
						{
							Config2.FeatureFlags.atbh(324440),
							319
						},
						{
							Config2.FeatureFlags.atbh(324452),
							320
						},
						{
							Config2.FeatureFlags.atbh(324466),
							321
						},
						{
							Config2.FeatureFlags.atbh(324480),
							322
						},
						{
							Config2.FeatureFlags.atbh(324494),
							323
						},
						{
							Config2.FeatureFlags.atbh(324506),
							324
						},
						{
							Config2.FeatureFlags.atbh(324522),
							325
						},
						{
							Config2.FeatureFlags.atbh(324538),
							326
						},
						{
							Config2.FeatureFlags.atbh(324550),
							327
						},
						{
							Config2.FeatureFlags.atbh(324564),
							328
						},
						{
							Config2.FeatureFlags.atbh(324578),
							329
						},
						{
							Config2.FeatureFlags.atbh(324588),
							330
						},
						{
							Config2.FeatureFlags.atbh(324600),
							331
						},
						{
							Config2.FeatureFlags.atbh(324612),
							332
						},
						{
							Config2.FeatureFlags.atbh(324626),
							333
						},
						{
							Config2.FeatureFlags.atbh(324636),
							334
						},
						{
							Config2.FeatureFlags.atbh(324654),
							335
						},
						{
							Config2.FeatureFlags.atbh(324672),
							336
						},
						{
							Config2.FeatureFlags.atbh(324690),
							337
						},
						{
							Config2.FeatureFlags.atbh(324708),
							338
						},
						{
							Config2.FeatureFlags.atbh(324736),
							339
						},
						{
							Config2.FeatureFlags.atbh(324776),
							340
						},
						{
							Config2.FeatureFlags.atbh(324788),
							341
						},
						{
							Config2.FeatureFlags.atbh(324816),
							342
						},
						{
							Config2.FeatureFlags.atbh(324828),
							343
						},
						{
							Config2.FeatureFlags.atbh(324856),
							344
						},
						{
							Config2.FeatureFlags.atbh(324868),
							345
						},
						{
							Config2.FeatureFlags.atbh(324882),
							346
						},
						{
							Config2.FeatureFlags.atbh(324904),
							347
						},
						{
							Config2.FeatureFlags.atbh(324924),
							348
						},
						{
							Config2.FeatureFlags.atbh(324950),
							349
						},
						{
							Config2.FeatureFlags.atbh(324970),
							350
						},
						{
							Config2.FeatureFlags.atbh(324988),
							351
						}
					};
				}
				// A name with no entry leaves the outer if and goes to the external path, the same
				// as a null name. Because the dictionary is static, a name found here wins over
				// any function of the same name that currentTarget could supply.
				if (LookupCache2.LookupCache2.izy.TryGetValue(node.GetName(), out int key))
				{
					// Each key from 0 to 351 has a case, and each case returns. So a name found in
					// the table never reaches the external call, and control never falls out of
					// the switch.
					switch (key)
					{
					// Handlers get the node and cell untouched. Any evaluation or checking of
					// arguments happens inside the handler, not in this switch.
					case 0:
						return EvaluateAbs(node, cell);
					// Keys 1 and 2 share one handler. No extra argument is passed to tell the two
					// names apart, so only the node can.
					case 1:
					case 2:
						return EvaluateFinancialFunction(node, cell);
					case 3:
						return EvaluateAddress(node, cell);
					case 4:
						return LogicalAnd(node, cell);
					case 5:
						return ArcCosine(node, cell);
					case 6:
						return EvaluateInverseCosh(node, cell);
					case 7:
					case 8:
						// EvaluateMathFunction is reached from many scattered keys, such as 7, 8,
						// 22 to 31, 62 to 69, 229 to 236 and 345 to 347. Like every shared handler
						// here, it receives nothing but node and cell.
						return EvaluateMathFunction(node, cell);
					case 9:
						return EvaluateCountOrValue(node, cell);
					case 10:
						return ArcSine(node, cell);
					case 11:
						return EvaluateInverseSinh(node, cell);
					case 12:
						return EvaluateAtan(node, cell);
					case 13:
						return EvaluateAtan2(node, cell);
					case 14:
						return EvaluateInverseTanh(node, cell);
					case 15:
						// NamedStatistic takes four flags. Key 15 passes all false. Keys 92, 133,
						// 179, 213, 280, 299, 329 and 331 pass true, true, true, false. Keys 288,
						// 290, 330 and 332 pass false, false, true, false. Check these patterns
						// before changing any one of them.
						return NamedStatistic(node, cell, false, false, false, false);
					case 16:
					case 17:
						return Average(node, cell);
					case 18:
					case 19:
						// InvokeFunctionWithArguments is also the target of keys 59 and 295, so
						// four names in all reach it.
						return InvokeFunctionWithArguments(node, cell);
					case 20:
					case 21:
						// Three similar handlers each serve a pair of keys:
						// InvokeWithNamedArgsLegacy for 20 and 21, InvokeWithNamedArgsAlt for 60
						// and 61, and InvokeWithNamedArgs for 296 and 297.
						return InvokeWithNamedArgsLegacy(node, cell);
					case 22:
					case 23:
					case 24:
					case 25:
					case 26:
					case 27:
					case 28:
					case 29:
					case 30:
					case 31:
						return EvaluateMathFunction(node, cell);
					case 32:
						// Keys 32 and 33 go to two separate handlers with related names rather
						// than to one handler with a flag.
						return EvalSeriesWithOptionals(node, cell);
					case 33:
						return EvalSeriesWithOptionalsAlt(node, cell);
					case 34:
						return EvalQuadNumericFlag(node, cell);
					case 35:
						return EvaluateReferenceInfo(node, cell);
					case 36:
						return RoundUpToMultiple(node, cell);
					case 37:
						return ToCharacter(node, cell);
					case 38:
						return EvalPairDoubleFirst(node, cell);
					case 39:
						return EvalPairDoubleSecond(node, cell);
					case 40:
						// ComputeMatrixOperation receives 2 for keys 40 and 207 and 1 for keys 199
						// and 205. The integer is the only difference between those calls.
						return ComputeMatrixOperation(node, cell, 2);
					case 41:
						return Choose(node, cell);
					case 42:
						return ConvertToLogical(node, cell);
					case 43:
						return FirstCharacterCode(node, cell);
					case 44:
					case 45:
						// Keys 44 and 45 share EvaluateRowOrColumnNumber, and keys 46 and 47 share
						// EvaluateRowsCount. In each pair only the node separates the two names.
						return EvaluateRowOrColumnNumber(node, cell);
					case 46:
					case 47:
						return EvaluateRowsCount(node, cell);
					case 48:
						return EvaluateMathFunction(node, cell);
					case 49:
						return FormatWithSeparator(node, cell);
					case 50:
						return EvaluateConcatenate2(node, cell);
					case 51:
						return EvaluateMathFunction(node, cell);
					case 52:
						return FormatNumber(node, cell);
					case 53:
						return CompareArrays(node, cell);
					case 54:
						return Cosine(node, cell);
					case 55:
						return HyperbolicCosine(node, cell);
					case 56:
						return EvaluateSumOfNumbers(node, cell);
					case 57:
						return EvaluateCountOfNumbers(node, cell);
					case 58:
						return EvaluateIsBlankFunction(node, cell);
					case 59:
						return InvokeFunctionWithArguments(node, cell);
					case 60:
					case 61:
						return InvokeWithNamedArgsAlt(node, cell);
					case 62:
					case 63:
					case 64:
					case 65:
					case 66:
					case 67:
					case 68:
					case 69:
						return EvaluateMathFunction(node, cell);
					case 70:
						// EvaluateArrayFunction receives 2 for keys 70, 161, 282, 291 and 300 to
						// 302. It receives 1 for keys 206, 240, 317 and 351.
						return EvaluateArrayFunction(node, cell, 2);
					case 71:
						return EvaluateMathFunction(node, cell);
					case 72:
						// Only key 72 passes true to EvaluateDatabaseFunction. The eleven keys 73
						// to 83 all pass false and otherwise share the same call.
						return EvaluateDatabaseFunction(node, cell, true);
					case 73:
					case 74:
					case 75:
					case 76:
					case 77:
					case 78:
					case 79:
					case 80:
					case 81:
					case 82:
					case 83:
						return EvaluateDatabaseFunction(node, cell, false);
					case 84:
						return DateSerialValue(node, cell);
					case 85:
						return FormatByPattern(node, cell);
					case 86:
						return EvaluateArrayArguments(node, cell);
					case 87:
						// EvaluateArrayMap gets a different integer for each of its keys: 0 for
						// 87, 1 for 210, 2 for 344, 3 for 324, 4 for 325 and 5 for 326.
						return EvaluateArrayMap(node, cell, 0);
					case 88:
						return ComputeDistribution(node, cell);
					case 89:
						return SeriesValue(node, cell);
					case 90:
					case 91:
						return EvaluateMathFunction(node, cell);
					case 92:
						return NamedStatistic(node, cell, true, true, true, false);
					case 93:
						return EvaluateDistributionFunction(node, cell);
					case 94:
						return EvaluateMathFunction(node, cell);
					case 95:
					case 96:
						return FormatRoundedNumber(node, cell);
					case 97:
					case 98:
						return EvaluateMathFunction(node, cell);
					case 99:
						return EvaluateMathFunction(node, cell);
					case 100:
						// Key 100 passes the node's own name as the third argument. Key 102 uses
						// the two-argument overload. Keys 337, 338 and 339 pass strings from atbh
						// instead.
						return EvaluateDateOffset(node, cell, node.GetName());
					case 101:
						return EvaluateMathFunction(node, cell);
					case 102:
						return EvaluateDateOffset(node, cell);
					case 103:
					case 104:
						return EvaluateMathFunction(node, cell);
					case 105:
						return EvaluateTypeOf(node, cell);
					case 106:
						return EvaluateEquals(node, cell);
					case 107:
						return EvaluateExp(node, cell);
					case 108:
						return EvalTripleNumericFlag(node, cell);
					case 109:
						return EvaluateMathFunction(node, cell);
					case 110:
						return EvaluateMathFunction(node, cell);
					case 111:
						return EvaluateMathFunction(node, cell);
					case 112:
						// This key returns a boxed false straight away, so the node's arguments
						// are neither evaluated nor counted.
						return false;
					case 113:
						return EvalTripleOptionalMiddle(node, cell);
					case 114:
						return ComputeVectorStatistic(node, cell);
					case 115:
						// Keys 115 and 116 differ only in the final flag. The same false/true
						// pairing links Left at 182 and 183, Len at 184 and 185, Mid at 201 and
						// 202, Replace2 at 264 and 265, Right at 267 and 268, and Search at 274
						// and 275.
						return Find(node, cell, false);
					case 116:
						return Find(node, cell, true);
					case 117:
						return EvalTripleOptionalLast(node, cell);
					case 118:
					case 119:
						return EvaluateMathFunction(node, cell);
					case 120:
						return EvaluateRound(node, cell);
					case 121:
						return EvaluateMultipleOf(node, cell);
					case 122:
						return ComputeDistributionValue(node, cell);
					case 123:
						return EvaluateAmortization(node, cell);
					case 124:
						return EvaluateScalarWithArray(node, cell);
					case 125:
						return EvaluatePayment(node, cell);
					case 126:
						return EvalTripleNumeric(node, cell);
					case 127:
						// Keys 127 and 128 have separate labels but identical bodies, as do 181
						// and 211. All four end in StatisticByName.
						return StatisticByName(node, cell);
					case 128:
						return StatisticByName(node, cell);
					case 129:
						return InvokeNamedFunction(node, cell);
					case 130:
						return ComputeGeometricMean(node, cell);
					case 131:
						return EvaluateMathFunction(node, cell);
					case 132:
						return ComputeLogScores(node, cell);
					case 133:
						return NamedStatistic(node, cell, true, true, true, false);
					case 134:
					case 135:
					case 136:
						// EvaluateTextFunction receives 1 for keys 134 to 136, 141 to 145 and 147
						// to 154. It receives 2 only for keys 146 and 155.
						return EvaluateTextFunction(node, cell, 1);
					case 137:
						// MatchFunction.Evaluate is a static helper in another class. It receives
						// this, so it works against the same evaluator instance.
						return LookupFunctions.MatchFunction.Evaluate(this, node, cell);
					case 138:
						return FirstNonEmpty(node, cell);
					case 139:
						return EvaluateMathFunction(node, cell);
					case 140:
						return IfArray(node, cell);
					case 141:
					case 142:
					case 143:
					case 144:
					case 145:
						return EvaluateTextFunction(node, cell, 1);
					case 146:
						return EvaluateTextFunction(node, cell, 2);
					case 147:
					case 148:
					case 149:
					case 150:
					case 151:
					case 152:
					case 153:
					case 154:
						return EvaluateTextFunction(node, cell, 1);
					case 155:
						return EvaluateTextFunction(node, cell, 2);
					case 156:
					case 157:
						// Keys 156 and 157 pass the same fixed 255. Only the node separates the
						// two names.
						return EvaluateStringListFunction(node, cell, 255);
					case 158:
						return EvaluateOffset(node, cell);
					case 159:
						return EvaluateIndirect(node, cell);
					case 160:
						return EvaluateFormattedValue(node, cell);
					case 161:
						return EvaluateArrayFunction(node, cell, 2);
					case 162:
						return EvaluateMathFunction(node, cell);
					case 163:
						return EvaluateTriangularDistribution(node, cell);
					case 164:
						return EvaluateConfidenceBound(node, cell);
					case 165:
						return EvaluateIsErrorOrArray(node, cell);
					case 166:
					case 167:
						// EvaluateTypeOf serves keys 105, 166, 167, 172, 175, 178, 214 and 323,
						// each with the same call.
						return EvaluateTypeOf(node, cell);
					case 168:
						return EvaluateIsError(node, cell);
					case 169:
					case 170:
						return EvaluateIfError(node, cell);
					case 171:
						return EvaluateIsNotAvailable(node, cell);
					case 172:
						return EvaluateTypeOf(node, cell);
					case 173:
						return EvaluateIsNumber(node, cell);
					case 174:
						return EvaluatesToNull(node, cell);
					case 175:
						return EvaluateTypeOf(node, cell);
					case 176:
						return EvaluateMathFunction(node, cell);
					case 177:
						return ShouldDeferArgument(node, cell);
					case 178:
						return EvaluateTypeOf(node, cell);
					case 179:
						return NamedStatistic(node, cell, true, true, true, false);
					case 180:
						// RankedValue gets false here and true for key 283. In the same way,
						// EvaluateChangeCase gets false for 194 and true for 327.
						return RankedValue(node, cell, false);
					case 181:
						return StatisticByName(node, cell);
					case 182:
						return Left(node, cell, false);
					case 183:
						return Left(node, cell, true);
					case 184:
						return Len(node, cell, false);
					case 185:
						return Len(node, cell, true);
					case 186:
						return BuildRankedTable(node, cell);
					case 187:
						return EvaluateLn(node, cell);
					case 188:
						return EvaluateMathFunction(node, cell);
					case 189:
						return EvaluateLog10(node, cell);
					case 190:
						return LogTransformMatrix(node, cell);
					case 191:
					case 192:
						return EvaluateMathFunction(node, cell);
					case 193:
						return Lookup(node, cell);
					case 194:
						return EvaluateChangeCase(node, cell, false);
					case 195:
						return EvaluateArray(node, cell);
					case 196:
						return EvalMaxOfArguments(node, cell);
					case 197:
						return MaxA(node, cell);
					case 198:
						return TransposeMatrix(node, cell);
					case 199:
						return ComputeMatrixOperation(node, cell, 1);
					case 200:
						return EvaluateMathFunction(node, cell);
					case 201:
						return Mid(node, cell, false);
					case 202:
						return Mid(node, cell, true);
					case 203:
						return MinA(node, cell);
					case 204:
						return Min(node, cell);
					case 205:
						return ComputeMatrixOperation(node, cell, 1);
					case 206:
						return EvaluateArrayFunction(node, cell, 1);
					case 207:
						return ComputeMatrixOperation(node, cell, 2);
					case 208:
						return Mod(node, cell);
					case 209:
						return ResolveValue2(node, cell);
					case 210:
						return EvaluateArrayMap(node, cell, 1);
					case 211:
						return StatisticByName(node, cell);
					case 212:
						return MRound(node, cell);
					case 213:
						return NamedStatistic(node, cell, true, true, true, false);
					case 214:
						return EvaluateTypeOf(node, cell);
					case 215:
						// This key builds its result by casting 2 to bcm.ErrorValue, without
						// reading any argument.
						return (object)(bcm.ErrorValue)2;
					case 216:
						return EvaluateMathFunction(node, cell);
					case 217:
						return EvaluateDateSpan(node, cell);
					case 218:
					case 219:
						return EvaluateDateSpan(node, cell);
					case 220:
						return IsZeroValue(node, cell);
					case 221:
						// DateTime.Now is read anew on every evaluation, so it carries the local
						// time of day and differs between calls. Key 322 returns DateTime.Today
						// instead, which is the local date at midnight.
						return DateTime.Now;
					case 222:
						return EvaluateMathFunction(node, cell);
					case 223:
						return EvaluateProbabilityFunction(node, cell);
					case 224:
						return EvaluateSingleValueDistribution(node, cell);
					case 225:
						return EvaluateDistributionWithFlag(node, cell);
					case 226:
						return EvaluateSingleValueFunction(node, cell);
					case 227:
						return EvaluateFivePointMean(node, cell);
					case 228:
						return EvaluateNetPresentValue(node, cell);
					case 229:
					case 230:
					case 231:
					case 232:
					case 233:
					case 234:
					case 235:
					case 236:
						return EvaluateMathFunction(node, cell);
					case 237:
						return EvalSetRangeStyle(node, cell);
					case 238:
						return EvalAnyTrue(node, cell);
					case 239:
						return DotProduct(node, cell);
					case 240:
						return EvaluateArrayFunction(node, cell, 1);
					case 241:
						return CompareOperands(node, cell);
					case 242:
						return EvaluateMathFunction(node, cell);
					case 243:
						// This double literal equals Math.PI. No argument is read.
						return 3.141592653589793;
					case 244:
						return EvaluateAnnuityFunction(node, cell);
					case 245:
						return EvaluateAddition(node, cell);
					case 246:
					case 247:
					case 248:
						return EvaluateMathFunction(node, cell);
					case 249:
						return InterpolateSeries(node, cell);
					case 250:
						return ProductOfValues(node, cell);
					case 251:
						return EvalProperCase(node, cell);
					case 252:
						return EvaluateFivePointDeviation(node, cell);
					case 253:
						return EvaluateBetaDistribution(node, cell);
					case 254:
						return EvaluateFivePointFunction(node, cell);
					case 255:
						return EvaluateMathFunction(node, cell);
					case 256:
						return CombineOperands(node, cell);
					case 257:
						return EvaluateMathFunction(node, cell);
					case 258:
					{
						// One shared generator serves every evaluation. NextDouble gives a value
						// of at least 0.0 and less than 1.0.
						Random random = sharedRandomGenerator;
						// Random's instance methods are not thread-safe, and this instance is
						// static. The lock keeps concurrent evaluations from calling NextDouble at
						// the same time.
						lock (random)
						{
							return random.NextDouble();
						}
					}
					case 259:
						return EvaluateMathFunction(node, cell);
					case 260:
						return RankOfValue(node, cell);
					case 261:
						return EvaluateDistributionTail(node, cell);
					case 262:
						return EvaluateMathFunction(node, cell);
					case 263:
						return BuildCrossMatrix(node, cell);
					case 264:
						return Replace2(node, cell, false);
					case 265:
						return Replace2(node, cell, true);
					case 266:
						return EvalRepeatText(node, cell);
					case 267:
						return Right(node, cell, false);
					case 268:
						return Right(node, cell, true);
					case 269:
						return EvaluateMathFunction(node, cell);
					case 270:
						// Keys 270, 271 and 272 share EvalArrayOrOperator and pass 0, -1 and 1
						// respectively.
						return EvalArrayOrOperator(node, cell, 0);
					case 271:
						return EvalArrayOrOperator(node, cell, -1);
					case 272:
						return EvalArrayOrOperator(node, cell, 1);
					case 273:
						return SumOfSquaredDifferences(node, cell);
					case 274:
						return Search(node, cell, false);
					case 275:
						return Search(node, cell, true);
					case 276:
						return EvaluateRegression(node, cell);
					case 277:
						return EvaluateSign(node, cell);
					case 278:
						return Sine(node, cell);
					case 279:
						return HyperbolicSine(node, cell);
					case 280:
						return NamedStatistic(node, cell, true, true, true, false);
					case 281:
						return EvaluateStandardScore(node, cell);
					case 282:
						return EvaluateArrayFunction(node, cell, 2);
					case 283:
						return RankedValue(node, cell, true);
					case 284:
						return EvaluateSqrt(node, cell);
					case 285:
						return EvaluateMathFunction(node, cell);
					case 286:
						return EvaluateMathFunction(node, cell);
					case 287:
						return ComputeSampleStdDev(node, cell);
					case 288:
						return NamedStatistic(node, cell, false, false, true, false);
					case 289:
						return ComputePopulationStdDev(node, cell);
					case 290:
						return NamedStatistic(node, cell, false, false, true, false);
					case 291:
						return EvaluateArrayFunction(node, cell, 2);
					case 292:
						return Substitute(node, cell);
					case 293:
						return Aggregate(node, cell);
					case 294:
						return ComputeSumOfValues(node, cell);
					case 295:
						return InvokeFunctionWithArguments(node, cell);
					case 296:
					case 297:
						return InvokeWithNamedArgs(node, cell);
					case 298:
						return CollectSampleValues(node, cell);
					case 299:
						return NamedStatistic(node, cell, true, true, true, false);
					case 300:
					case 301:
					case 302:
						return EvaluateArrayFunction(node, cell, 2);
					case 303:
						return EvaluateLinearSeries(node, cell);
					case 304:
						return EvaluateFirstArgumentText(node, cell);
					case 305:
					case 306:
					case 307:
						return EvaluateMathFunction(node, cell);
					case 308:
						return EvaluateTangent(node, cell);
					case 309:
						return EvaluateHyperbolicTangent(node, cell);
					case 310:
						return EvalDoubleIntTriple(node, cell);
					case 311:
						return EvaluateText(node, cell);
					case 312:
						return EvaluateTime(node, cell);
					case 313:
						return DateFractionValue(node, cell);
					case 314:
						return EvalPairNumeric(node, cell);
					case 315:
						return TransposeMatrix2(node, cell);
					case 316:
						return EvaluateTrim(node, cell);
					case 317:
						return EvaluateArrayFunction(node, cell, 1);
					case 318:
						return ComputeNormalizedScores(node, cell);
					case 319:
						// This key returns a boxed true without touching the node's arguments,
						// mirroring key 112.
						return true;
					case 320:
						return EvaluateTruncate(node, cell);
					case 321:
						return ComputeTwoWayTest(node, cell);
					case 322:
						return DateTime.Today;
					case 323:
						return EvaluateTypeOf(node, cell);
					case 324:
						return EvaluateArrayMap(node, cell, 3);
					case 325:
						return EvaluateArrayMap(node, cell, 4);
					case 326:
						return EvaluateArrayMap(node, cell, 5);
					case 327:
						return EvaluateChangeCase(node, cell, true);
					case 328:
						return EvaluateArgument(node, cell);
					case 329:
						return NamedStatistic(node, cell, true, true, true, false);
					case 330:
						return NamedStatistic(node, cell, false, false, true, false);
					case 331:
						return NamedStatistic(node, cell, true, true, true, false);
					case 332:
						return NamedStatistic(node, cell, false, false, true, false);
					case 333:
						return SeriesDistribution(node, cell);
					case 334:
						// This static helper is separate from the Lookup method used by key 193.
						// The two names go down different code.
						return Lookups.LookupFunctions3.EvaluateLookup(this, node, cell);
					case 335:
						return EvaluateDateSerialArray(node, cell);
					case 336:
						return EvaluateWeekday(node, cell);
					case 337:
						// The atbh string is fetched on each evaluation of this key. Keys 338 and
						// 339 both use atbh(325020), so those two names behave the same apart from
						// the node.
						return EvaluateDateOffset(node, cell, Config2.FeatureFlags.atbh(325002));
					case 338:
					case 339:
						return EvaluateDateOffset(node, cell, Config2.FeatureFlags.atbh(325020));
					case 340:
					case 341:
						// Pairs of keys share one handler here and below: 340 and 341, 342 and
						// 343, and 348 and 349.
						return EvaluateArrayStatistic(node, cell);
					case 342:
					case 343:
						return EvaluateCashFlowRate(node, cell);
					case 344:
						return EvaluateArrayMap(node, cell, 2);
					case 345:
					case 346:
					case 347:
						return EvaluateMathFunction(node, cell);
					case 348:
					case 349:
						return EvaluateYearFraction(node, cell);
					case 350:
						return EvaluateMathFunction(node, cell);
					case 351:
						return EvaluateArrayFunction(node, cell, 1);
					}
				}
			}
			// Reached only for a null name or one not in the table. With no target set, the result
			// is the error value cast from 3, and no argument is collected.
			if (currentTarget == null)
			{
				return (object)(bcm.ErrorValue)3;
			}
			// This list becomes the second argument of CallFunction. It starts empty and gets
			// whatever CollectArguments adds.
			ArrayList arrayList = new ArrayList();
			// The context list is positional. Its entries, in order, are Context, the sheet, the
			// cell, the argument list and the rule collection, and they are told apart only by
			// position.
			ArrayList arrayList2 = new ArrayList();
			arrayList2.Add(Context);
			// The cell is dereferenced here, so this path needs a non-null cell. A null cell would
			// throw NullReferenceException before CallFunction runs.
			arrayList2.Add(cell.GetSheet().Sheet());
			arrayList2.Add(cell);
			ArrayList arguments = new ArrayList();
			App.Collections.RuleCollection arg = new App.Collections.RuleCollection();
			// The three collections start empty and are all handed to CollectArguments, which is
			// why they are created first and appended to the context list only after this call.
			CollectArguments(node, cell, arrayList, arguments, arg);
			// The same ArrayList reference is stored, not a copy, so the context list sees exactly
			// what CollectArguments put into it.
			arrayList2.Add(arguments);
			arrayList2.Add(arg);
			// The name may be null on this path, because a null name skips the table. The branches
			// below normalize only a few result types; any other type is returned as it is.
			result = currentTarget.CallFunction(node.GetName(), arrayList, arrayList2);
			// A null result skips normalization and is returned as null.
			if (result != null)
			{
				if (result is string)
				{
					bool isErrorCode = false;
					// If the string is not an error code, isErrorCode stays false, errorValue is
					// dropped and the original string is returned.
					bcm.ErrorValue errorValue = Conversion.EnumConverter.ParseErrorCode((string)result, out isErrorCode);
					if (isErrorCode)
					{
						result = errorValue;
					}
				}
				else if (result is int)
				{
					// Only a boxed int matches this branch. For example, 7 becomes 7.0. A boxed
					// long, short or float does not match and passes through unchanged.
					result = (double)(int)result;
				}
				else if (result is object[])
				{
					// Through array covariance an object[][] also counts as object[], so this
					// inner check stops jagged arrays from being wrapped again. A string[] counts
					// as object[] too, so it does get wrapped.
					if (!(result is object[][]))
					{
						// A flat result such as {1, 2, 3} becomes an outer array of length 1
						// holding it. That gives it the same jagged shape as an object[][] result
						// with one row.
						object[] array = new object[1];
						array[0] = result;
						result = array;
					}
				}
				else if (result is Ranges2.Range2)
				{
					// A range result is not returned as a range. Its worksheet and bounds are
					// handed to EvaluateFormula, and what that yields becomes the result.
					Ranges2.Range2 range = (Ranges2.Range2)result;
					Geometry3.Extent extent = range.Bounds;
					// RowStart, RowEnd, ColumnStart and ColumnEnd come straight from the range
					// bounds. The array-formula flag is false when cell is null and otherwise
					// comes from IsArrayFormulaCell. The last argument is fixed at true.
					result = EvaluateFormula(node, range.Worksheet, cell, extent.RowStart, extent.RowEnd, extent.ColumnStart, extent.ColumnEnd, cell != null && cell.IsArrayFormulaCell(), true);
				}
			}
			// Only the external path returns from here. The value is null, a normalized value, or
			// CallFunction's own object when none of the checked types matched.
			return result;
		}
	}
}
