/*
 * Rebuilds a formula tree from a compact postfix byte stream of tokens. Each node is a FormulaNode
 * bound to the workbook in _host. DecodeExpression moves a cursor through the stream and keeps an
 * ArrayList as an operand stack. Value tokens push nodes. Operator tokens pop their operands and
 * push a node that owns them. Function tokens go through FuncVar or Func, which map a function
 * number to a name and an argument count, then let the Func helpers pop and push. Optional handles
 * one extended token family, Array fills array constants from data that follows the token stream,
 * and one token makes the decoder recurse into another cell's formula bytes.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using App.Charting.Expressions;
using App.Records2;
using Codes3;
using Config2;
using Conversion;
using Errors2;
using Evaluation2;
using Links2;
using Runtime2;
using apk;
using bme;
using id;
using vk;
namespace ExpressionDecoding
{
	/// <summary>
	/// The decoder keeps state in instance fields (the guard flag and HasSpecialFunction), and
	/// nested decodes started by Optional or by the shared-formula path overwrite them. So calls on
	/// one instance are not independent of each other.
	/// </summary>
	internal class ExpressionDecoder
	{
		/// <summary>
		/// Workbook that every created node is bound to. Func also queries it for external sheets,
		/// external links and named items.
		/// </summary>
		private Workbook2 _host;

		/// <summary>
		/// Set only while DecodeExpression is decoding another cell's formula for a 0x01 token.
		/// While it is set, a further 0x01 token yields null instead of recursing again, so
		/// redirection goes at most one level deep.
		/// </summary>
		private bool _decodingSharedFormula;

		/// <summary>
		/// Reset to false at the start of every DecodeExpression call, recursive ones included.
		/// Func's user-defined branch sets it when BuiltinFunctionInfo.IsUnknownName returns true
		/// for an internal name, and it then stays true until the next reset.
		/// </summary>
		internal bool HasSpecialFunction;

		internal ExpressionDecoder(Workbook2 workbook)
		{
			_host = workbook;
		}

		/// <summary>
		/// Decodes tokens from bArr starting at ptr and returns the root node, or null when a token
		/// is unknown or cannot be built. There are three input layouts: a null bArr reads the
		/// cell's own formula bytes, ptr -1 treats bArr as length-prefixed, and any other ptr
		/// treats the whole array as tokens beginning at ptr.
		/// </summary>
		internal FormulaNode DecodeExpression(Cell cell, byte[] bArr, int ptr )
		{
			// idx is the exclusive end of the token stream. pos is where trailing array-constant
			// data starts, and Array moves it forward as constants are read.
			int	idx = 0;
			int	pos = 0;
			FormulaNode	expr	= null;
			int cce	 = 0;
			ArrayList Expression	 = null;

			// Cleared here, so a nested decode started from Optional or from a shared-formula
			// lookup also clears a value the outer call had set.
			HasSpecialFunction = false;

			if( bArr == null )
			{
				bArr = cell.GetFormulaBytes();
				// The first two bytes hold the token length cce, tokens start at offset 2, and
				// trailing data starts at 2 + cce. Example: cce 7 puts tokens in bytes 2 to 8 and
				// makes idx = pos = 9.
				cce = BitConverter.ToUInt16( bArr, 0 );
				ptr = 2;

				idx = pos = ( 2 + cce );
			}
			else if( ptr == -1 )
			{
				// Same length-prefixed layout as above, but taken from the caller's array; the
				// shared-formula path uses this mode.
				cce = BitConverter.ToUInt16( bArr, 0 );
				ptr = 2;
				
				idx = pos = ( 2 + cce );
			}
			else
			{
				// Raw mode: everything in bArr up to its end is tokens, and there is no trailing
				// data region, so pos starts at the array length. Optional uses this mode for the
				// slices it cuts out.
				cce = ( (ushort)bArr.Length );
				idx = cce;
				pos = cce;
			}
			
			// Operand stack. Operators replace or pop its top entries, and function helpers pop
			// their arguments and push one node.
			Expression = new System.Collections.ArrayList();

			// Each case advances ptr by the size of its token. Many cases return as soon as ptr
			// reaches bArr.Length. Otherwise the loop stops at idx. Either way the value returned
			// is the last node built, which for a well-formed postfix stream is the root.
			for( expr = null; ptr < idx; )
			{
				switch( bArr[ptr] )
				{
					// Tokens 0x03 to 0x11 all follow one shape. A node holding a one-byte copy of
					// the token is made, and Common_Function moves the top two stack entries under
					// it. The node is then pushed unless it was the last token of the array.
					case 0x03:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517644 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x03;
						
						Common_Function( expr, Expression );
						
						ptr++;

						// An empty stack after the pop means the two operands were the whole
						// stack. In both branches the node is still pushed unless the stream has
						// ended.
						if( Expression.Count == 0 )
						{
							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							break;
						}

						Expression.Add(expr);
					}
					break;
					
					case 0x04:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517650 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x04;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( Expression.Count == 0 )
						{
							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							break;
						}

						Expression.Add(expr);
					}
					break;

					case 0x05:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517656 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x05;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( Expression.Count == 0 )
						{
							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							break;
						}

						Expression.Add(expr);
					}
					break;

					case 0x06:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517662 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x06;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x07:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517668 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x07;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x08:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517674 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x08;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x09:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517680 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x09;
						expr.SetNodeKind( NodeKind.Operator );
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0A:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517686 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0A;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0B:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517694 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0B;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0C:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517700 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0C;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0D:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517708 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0D;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0E:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517714 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0E;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x0F:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517722 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x0F;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x10:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517728 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x10;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					case 0x11:
					{
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517734 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x11;
						
						Common_Function( expr, Expression );
						
						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add(expr);
					}
					break;

					// Token 18 builds no node and leaves the stack untouched; it only moves the
					// cursor one byte. If it ends the array, the previously built node is
					// returned.
					case 18:
					{
						ptr++;
						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;

					case 0x13:
					{
						// Tokens 0x13 to 0x15 need one operand, and an empty stack aborts the
						// whole decode with null.
						if( Expression.Count < 1 )
						{
							return null;
						}
						
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517740 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x13;
						expr.SetNodeKind( NodeKind.Operator );
						
						// The top entry is replaced in place by its new parent, so the stack depth
						// does not change.
						FormulaNode	eexpr	= (FormulaNode)(Expression[Expression.Count - 1]);
						eexpr.SetParent( expr );
						expr.SetChildren( new System.Collections.ArrayList() );
						expr.GetChildren().Add( eexpr );
						Expression[Expression.Count - 1]	 = expr;

						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;

					case 0x14:
					{
						if( Expression.Count < 1 )
						{
							return null;
						}
						
						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517746 ) );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x14;
						expr.SetNodeKind( NodeKind.Operator );
						
						FormulaNode	eexpr	= (FormulaNode)(Expression[Expression.Count - 1]);
						eexpr.SetParent( expr );
						expr.SetChildren( new System.Collections.ArrayList() );
						expr.GetChildren().Add( eexpr );
						Expression[Expression.Count - 1]	 = expr;

						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;

					case 0x15:
					{
						if( Expression.Count < 1 )
						{
							return null;
						}

						expr = new FormulaNode( this._host );
						
						expr.SetName( FeatureFlags.atbh( 517752 ) );

						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x15;
						expr.SetNodeKind( NodeKind.Operator );

						FormulaNode exx	= (FormulaNode)(Expression[Expression.Count - 1]);
						exx.SetParent( expr );
						expr.SetChildren( new System.Collections.ArrayList() );
						expr.GetChildren().Add( exx );
						Expression[Expression.Count - 1]	 = expr;

						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;

					case 0x16:
					{

						// A node of kind Missing, with no name or children, is pushed like an
						// operand.
						expr = new FormulaNode( this._host );
						
						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x16;
						expr.SetNodeKind( NodeKind.Missing );

						ptr++;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add( expr );
					}
					break;

					case 0x17:
					{
						expr = new FormulaNode( this._host );
						
						// Variable-length token. Byte ptr+1 is a count, and bit 0 of byte ptr+2
						// selects two bytes per counted unit. The 3 covers the token byte, the
						// count byte and the flag byte. Example: count 5 gives 8 bytes with the
						// bit clear and 13 with it set.
						ushort attrLen;
						if( ( bArr[ptr + 2] & 0x01 ) == 0 )
						{
							attrLen	= (ushort)(bArr[ptr + 1] + 3);
						}
						else
						{
							attrLen	= (ushort)(bArr[ptr + 1] * 2 + 3);
						}

						expr.SetData( new Byte[attrLen] );
						// The whole token, header included, is kept as the node's raw data; no
						// name or kind is set.
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, attrLen );

						ptr	+= attrLen;

						if( ptr >= bArr.Length )
						{
							return expr;
						}

						Expression.Add( expr );
					}
					break;
					
					case 0x18:
					{
						// The byte after the token picks the size of a raw copy: 0x19 takes 14
						// bytes, while 0x1D and 0x07 take 6. Any other value skips only the token
						// byte and builds no node. Here the node is pushed before ptr moves.
						if( bArr[ptr + 1] == 0x19 )
						{
							expr = new FormulaNode( this._host );
							expr.SetData( new Byte[14] );
							System.Array.Copy( bArr, ptr, expr.GetData(), 0, 14 );

							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							ptr	+= 14;
						}
						else if( bArr[ptr + 1] == 0x1D )
						{
							expr = new FormulaNode( this._host );
							expr.SetData( new Byte[6] );
							System.Array.Copy( bArr, ptr, expr.GetData(), 0, 6 );

							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							ptr += 6;
						}
						else if( bArr[ptr + 1] == 0x07 )
						{
							expr = new FormulaNode( this._host );
							expr.SetData( new Byte[6] );
							System.Array.Copy( bArr, ptr, expr.GetData(), 0, 6 );

							if( ptr >= bArr.Length )
							{
								return expr;
							}
							Expression.Add( expr);
							ptr	+= 6;
						}
						else
						{
							ptr++;
						}
					}
					break;

					case 0x19:
					{
						// Sub-types 0 to 2 are skipped as 4 bytes without building a node. Larger
						// sub-types go to Optional, which advances ptr itself through its ref
						// parameter.
						if( bArr[ptr + 1] <= 2 )
						{
							ptr += 4;

						}
						else
						{
							expr = this.Optional(bArr, ref ptr, Expression, cell);
							// A null from Optional means it only skipped bytes, so decoding
							// resumes with the stack unchanged.
							if( expr == null )
							{
								if( ptr >= bArr.Length )
								{
									return expr;
								}

								continue;
							}

							if( ptr >= bArr.Length )
							{
								if( expr.GetName() == FeatureFlags.atbh( 517774 ) )
								{
									return (FormulaNode)Expression[Expression.Count - 1];
								}
								return expr;
							}

							if( expr.GetName() == FeatureFlags.atbh( 517760 ) )
							{
								continue;
							}
							Expression.Add( expr);
						}
					}
					break;

					case 0x1c:
					{
						// Tokens 0x1C to 0x1F are fixed-size values kept as raw bytes, with no
						// name or kind. Their sizes are 2, 2, 3 and 9 bytes, counting the token
						// byte.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[2] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 2 );

						ptr	+= 2;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x1d:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[2] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 2 );

						ptr	+= 2;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x1e:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[3] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 3 );

						ptr	+= 3;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x1f:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[9] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 9 );

						ptr	+= 9;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x20:
					case 0x40:
					case 0x60:
					{
						// Array constant, in any of its three variants; the stored data byte is
						// 0x60 whichever variant was read. Array reads the values from pos, not
						// ptr, and advances pos. So several array constants in one formula consume
						// consecutive blocks of trailing data in token order.
						expr = new FormulaNode( this._host );

						expr.SetName( FeatureFlags.atbh( 517766 ) );

						expr.SetData( new Byte[1] );
						expr.GetData()[0] = 0x60;
						
						this.Array( expr, bArr, ptr, ref pos );
						
						// The token itself takes 8 bytes in the stream regardless of the size of
						// the array.
						ptr	+= 8;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x21:
					case 0x41:
					case 0x61:
					{
						// FuncVar has already popped the arguments and pushed the new node, so
						// this case does not push it again. The 3 copied bytes keep the function
						// number, with the first byte normalised to 0x21.
						expr = this.FuncVar(bArr, ptr, Expression, cell);

						expr.SetData( new Byte[3] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 3 );
						expr.GetData()[0] = 0x21;

						ptr	+= 3;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;
					
					case 0x22:
					case 0x42:
					case 0x62:
					{
						// As with FuncVar, the stack already holds the result here. The 4 copied
						// bytes are the token, the argument count and the function number, and the
						// first byte is normalised to 0x22.
						expr = this.Func(bArr, ptr, Expression, cell);

						expr.SetData( new Byte[4] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 4 );
						expr.GetData()[0] = 0x22;

						ptr	+= 4;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
					}
					break;

					case 0x23:
					case 0x43:
					case 0x63:
					{
						// 5-byte token kept raw and pushed. When it sits in the first slot of a
						// user-defined call, Func reads its bytes 1-2 as a 1-based named-item
						// index.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[5] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 5 );

						ptr	+= 5;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x26:
					case 0x46:
					case 0x66:
					{
						// Tokens 0x26 to 0x29 create no node. The first three skip 7 bytes and
						// 0x29 skips 3, with no end-of-stream return.
						ptr	+= 7;
					}
					break;

					case 0x27:
					case 0x47:
					case 0x67:
					{
						ptr	+= 7;
					}
					break;

					case 0x28:
					case 0x48:
					case 0x68:
					{
						ptr	+= 7;
					}
					break;

					case 0x29:
					case 0x49:
					case 0x69:
					{
						ptr	+= 3;
					}
					break;

					case 0x2A:
					case 0x4A:
					case 0x6A:
					{
						// 0x2A and 0x2B are pushed as 5-byte and 9-byte raw nodes with no
						// end-of-stream return. If one of them is last, the loop stops at idx and
						// the method returns it as expr.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[5] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 5 );
						ptr	+= 5;
						
						Expression.Add( expr);
					}
					break;

					case 0x2B:
					case 0x4B:
					case 0x6B:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[9] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 9 );
						ptr	+= 9;
						
						Expression.Add( expr);
					}
					break;

					case 0x2C:
					case 0x4C:
					case 0x6C:
					case 0x24:
					case 0x44:
					case 0x64:
					{
						// Six token values share the same 5-byte raw node handling.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[5] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 5 );

						ptr	+= 5;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x25:
					case 0x2D:
					case 0x45:
					case 0x4D:
					case 0x65:
					case 0x6D:
					{
						// Six token values share a 9-byte raw node.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[9] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 9 );

						ptr	+= 9;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;
					
					case 0x39:
					case 0x59:
					case 0x79:
					{
						// 0x39, 0x3A and 0x3C take 7 bytes, while 0x3B and 0x3D take 11; all are
						// pushed as raw nodes. In the first slot of a user-defined call, Func
						// reads bytes 1 to 4 of such a node as sheet and item indexes.
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[7] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 7 );

						ptr	+= 7;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x3A:
					case 0x5A:
					case 0x7A:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[7] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 7 );

						ptr	+= 7;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x3B:
					case 0x5B:
					case 0x7B:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[11] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 11 );

						ptr	+= 11;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x3C:
					case 0x5C:
					case 0x7C:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[7] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 7 );

						ptr	+= 7;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;

					case 0x3D:
					case 0x5D:
					case 0x7D:
					{
						expr = new FormulaNode( this._host );
						expr.SetData( new Byte[11] );
						System.Array.Copy( bArr, ptr, expr.GetData(), 0, 11 );

						ptr	+= 11;

						if( ptr >= bArr.Length )
						{
							return expr;
						}
						Expression.Add( expr);
					}
					break;
					
					case 0x01:				
					{
						// Redirect token: a 16-bit row at ptr+1 and a column byte at ptr+3 name
						// the cell whose formula holds the tokens to decode.
						ushort	expRow	= BitConverter.ToUInt16( bArr, ptr + 1 );
						byte	expCol	= bArr[ptr + 3];

						Cell Sheet;
						// When the named cell is the one being decoded, no lookup is needed.
						if( cell.GetRow() == expRow && cell.GetColumn() == expCol )
						{
							Sheet	= cell;
						}
						else
						{
							Sheet	= cell.GetSheet().ResolveCell( expRow, expCol, false );
						}


						// The flag allows only one level of redirection, because any 0x01 met
						// inside the nested decode returns null. The finally clears the flag even
						// if the nested decode throws. The nested call passes -1 because that data
						// is length-prefixed.
						if( Sheet.GetFormulaInfo() != null && !_decodingSharedFormula )
						{
							_decodingSharedFormula = true;
							try
							{
								return DecodeExpression( cell, Sheet.GetFormulaInfo().GetData(), -1 );
							}
							finally
							{
								_decodingSharedFormula = false;
							}
						}

						// Reached when the target has no formula info or a redirect is already in
						// progress.
						return null;
					}

					default:
					{
						// Any token value not listed aborts the decode with null, since its size
						// is unknown.
						return null;
					}
				}
			}

			// Reached when the cursor hits idx before bArr.Length; expr is then the last node
			// built.
			return expr;
		}

		/// <summary>
		/// Handles the token whose sub-type byte sits at ptr+1; from DecodeExpression it is called
		/// only for values above 2. It returns null when it only skipped bytes, or a node for the
		/// caller to push. ptr is advanced through the ref parameter.
		/// </summary>
		internal FormulaNode Optional( byte[] data, ref int ptr, System.Collections.ArrayList Expression, Cell cell)
		{
			// Allocated up front, even on the paths that return null.
			FormulaNode expr = new FormulaNode( this._host );

			byte ptgE	= data[ptr + 1];
			switch( ptgE )
			{
				case 0x08:
					ptr += 4;
					return null;
				case 0x01:
					ptr += 4;
					return null;
				// With a null or empty stack this case returns null and leaves ptr unchanged.
				case 0x02:
					if( ( Expression != null ) && ( Expression.Count != 0 ) )
					{	
						ptr += 4;
						return null;
					}
					return null;
				// Wraps the current top of stack as the first child, then adds one decoded
				// sub-formula per row as further children.
				case 0x04:
					{
						// Needs a non-empty stack, since the ArrayList indexer throws
						// ArgumentOutOfRangeException on an empty one.
						FormulaNode	expr2 = (FormulaNode)(Expression[Expression.Count - 1]);
			
						expr2.SetParent( expr );
				
						System.Collections.ArrayList	expA = new System.Collections.ArrayList();
						expA.Add( expr2 );
						expr.SetChildren( expA );

						// Removing the top entry means the new node takes its place once the
						// caller pushes it.
						Expression.RemoveAt( Expression.Count - 1 );

						expr.SetNodeKind( NodeKind.Function );
						expr.SetName( FeatureFlags.atbh( 517780 ) );

						// A 16-bit row count sits at ptr+2, followed by dwRows + 1 16-bit offsets
						// from ptr+4. Each offset is relative to ptr+4.
						int	dwRows	= BitConverter.ToUInt16( data, ptr + 2 );
						int[]	rgdwRowOffsets	= new int[dwRows + 1];
						for( int i = 0; i < (dwRows + 1); i++ )
						{
							int iOff	= ptr + 4 + 2 * i;
							rgdwRowOffsets[i]	= BitConverter.ToUInt16( data, iOff );
						}

						for( int i = 0; i < dwRows; i++ )
						{
							int	dwStart	= rgdwRowOffsets[i];
							int	dwEnd	= rgdwRowOffsets[i + 1];
							// Each slice runs from its offset to 4 bytes before the next offset.
							// Example: dwRows 2 with offsets 6, 15 and 24 gives two 5-byte slices,
							// at ptr+10 and ptr+19.
							int	iSize	= dwEnd - dwStart - 4;
							byte[]	rgifmla	= new byte[iSize];
							System.Array.Copy( data, ptr + 4 + dwStart, rgifmla, 0, iSize );

							// ptr 0 selects raw mode, so the slice is decoded as tokens up to its
							// end. This nested call also resets HasSpecialFunction.
							FormulaNode	eexpr = this.DecodeExpression( cell, rgifmla, 0 );
							expr.GetChildren().Add( eexpr );

							eexpr.SetParent( expr );
						}

						// This reads the same word as the last offset entry. In the example above,
						// 24 moves ptr forward by 32.
						int	dwCols = BitConverter.ToUInt16( data, ptr + 4 + 2 * dwRows );
						ptr	= ptr + ( dwCols + 8 );


						return expr;
					}
				// Returns a named node with no children or kind after consuming 4 bytes.
				case 0x40:
					expr.SetName( FeatureFlags.atbh( 517796 ) );
					ptr += 4;
					return expr;
				// Like 0x04, but the top of stack becomes the only child and no sub-formulas are
				// read.
				case 0x10:
					if( ( Expression != null ) && ( Expression.Count != 0 ) )
					{
						FormulaNode	expr2 = (FormulaNode)(Expression[Expression.Count - 1]);
						expr2.SetParent( expr );

						System.Collections.ArrayList	expA = new System.Collections.ArrayList();
						expA.Add( expr2 );
						expr.SetChildren( expA );

						Expression.RemoveAt( Expression.Count - 1 );

						expr.SetNodeKind( NodeKind.Function );
						expr.SetName( FeatureFlags.atbh( 517802 ) );
						ptr += 4;
						return expr;
					}
					return null;
				// Unknown sub-types are skipped as 4 bytes.
				default :
					ptr += 4;
					return null;
			}
		}

		/// <summary>
		/// Variant for user-defined functions whose first argument slot holds the name node. Only
		/// the top cArgs - 1 entries become children, but all cArgs entries are removed, which
		/// drops the name node as well. Example: stack [x, name, a, b] with cArgs 3 gives children
		/// a and b and leaves [x, node].
		/// </summary>
		private FormulaNode Func( string szFunctionName, int cArgs, System.Collections.ArrayList Expression, Cell cell )
		{
			FormulaNode expr = new FormulaNode( this._host );

			expr.SetNodeKind( NodeKind.Function );
			expr.SetName( szFunctionName );

			System.Collections.ArrayList	listOfSubexp = new System.Collections.ArrayList();

			int	iter = cArgs - 1;
			while( iter > 0 )
			{
				FormulaNode	subexpr = (FormulaNode)(Expression[Expression.Count - iter]);
				subexpr.SetParent( expr );

				listOfSubexp.Add( subexpr );
				iter--;
			}

			expr.SetChildren( listOfSubexp );

			for( int i = 0; i < cArgs; i++ )
			{
				// Each RemoveAt takes the current last entry, so cArgs calls clear exactly the
				// consumed slots.
				Expression.RemoveAt( Expression.Count - 1 );
			}

			Expression.Add( expr );

			return expr;
		}
		/// <summary>
		/// Pops cArgs entries and pushes one function node that owns them in their original
		/// left-to-right order. Example: stack [p, q, r] with cArgs 2 takes q then r as children
		/// and leaves [p, node]. With cArgs 0 the node gets an empty child list and is simply
		/// pushed.
		/// </summary>
		private FormulaNode Func( string szFunctionName, int cArgs, System.Collections.ArrayList Expression )
		{
			FormulaNode expr = new FormulaNode( this._host );

			expr.SetNodeKind( NodeKind.Function );
			expr.SetName( szFunctionName );

			System.Collections.ArrayList	listOfSubexp = new System.Collections.ArrayList();

			int	iter = cArgs;
			while( iter > 0 )
			{
				FormulaNode	subexpr = (FormulaNode)(Expression[Expression.Count - iter]);
				subexpr.SetParent( expr );

				listOfSubexp.Add( subexpr );
				iter--;
			}

			expr.SetChildren( listOfSubexp );

			for( int i = 0; i < cArgs; i++ )
			{
				Expression.RemoveAt( Expression.Count - 1 );
			}

			Expression.Add( expr );

			return expr;
		}

		/// <summary>
		/// Fixed-arity function token. The function number is the 16-bit value at Ptr+1, and the
		/// argument count comes from the table below, not from the stream.
		/// </summary>
		internal FormulaNode FuncVar( byte[] data, int Ptr, System.Collections.ArrayList Expression, Cell cell )
		{
			ushort	iftab	= BitConverter.ToUInt16( data, Ptr + 1 );
		
			switch( iftab )
			{
				case 2: return Func( FeatureFlags.atbh( 517824 ), 1, Expression );
				case 3: return Func( FeatureFlags.atbh( 517836 ), 1, Expression );
				case 10: return Func( FeatureFlags.atbh( 517854 ), 0, Expression );
				case 15: return Func( FeatureFlags.atbh( 517862 ), 1, Expression );
				case 16: return Func( FeatureFlags.atbh( 517872 ), 1, Expression );
				case 17: return Func( FeatureFlags.atbh( 517882 ), 1, Expression );
				case 18: return Func( FeatureFlags.atbh( 517892 ), 1, Expression );
				case 19: return Func( FeatureFlags.atbh( 517904 ), 0, Expression );
				case 20: return Func( FeatureFlags.atbh( 517912 ), 1, Expression );
				case 21: return Func( FeatureFlags.atbh( 517924 ), 1, Expression );
				case 22: return Func( FeatureFlags.atbh( 517934 ), 1, Expression );
				case 23: return Func( FeatureFlags.atbh( 517942 ), 1, Expression );
				case 24: return Func( FeatureFlags.atbh( 517956 ), 1, Expression );
				case 25: return Func( FeatureFlags.atbh( 517966 ), 1, Expression );
				case 26: return Func( FeatureFlags.atbh( 517976 ), 1, Expression );
				case 27: return Func( FeatureFlags.atbh( 517988 ), 2, Expression );
				case 30: return Func( FeatureFlags.atbh( 518002 ), 2, Expression );
				case 31: return Func( FeatureFlags.atbh( 518014 ), 3, Expression );
				case 32: return Func( FeatureFlags.atbh( 518024 ), 1, Expression );
				case 33: return Func( FeatureFlags.atbh( 518034 ), 1, Expression );
				case 38: return Func( FeatureFlags.atbh( 518048 ), 1, Expression );
				case 39: return Func( FeatureFlags.atbh( 518058 ), 2, Expression );
				case 48: return Func( FeatureFlags.atbh( 517812 ), 2, Expression );
				case 63: return Func( FeatureFlags.atbh( 518106 ), 0, Expression );
				case 65: return Func( FeatureFlags.atbh( 518118 ), 3, Expression );
				case 66: return Func( FeatureFlags.atbh( 518130 ), 3, Expression );
				case 67: return Func( FeatureFlags.atbh( 518142 ), 1, Expression );
				case 68: return Func( FeatureFlags.atbh( 518152 ), 1, Expression );
				case 69: return Func( FeatureFlags.atbh( 518166 ), 1, Expression );
				case 71: return Func( FeatureFlags.atbh( 518178 ), 1, Expression );
				case 72: return Func( FeatureFlags.atbh( 518190 ), 1, Expression );
				case 73: return Func( FeatureFlags.atbh( 518206 ), 1, Expression );
				case 74: return Func( FeatureFlags.atbh( 518222 ), 0, Expression );
				case 76: return Func( FeatureFlags.atbh( 518232 ), 1, Expression );
				case 77: return Func( FeatureFlags.atbh( 518244 ), 1, Expression );
				case 83: return Func( FeatureFlags.atbh( 518262 ), 1, Expression );
				case 86: return Func( FeatureFlags.atbh( 518284 ), 1, Expression );
				case 97: return Func( FeatureFlags.atbh( 518068 ), 2, Expression );
				case 98: return Func( FeatureFlags.atbh( 518082 ), 1, Expression );
				case 99: return Func( FeatureFlags.atbh( 518094 ), 1, Expression );
				case 105: return Func( FeatureFlags.atbh( 518366 ), 1, Expression );
				case 111: return Func( FeatureFlags.atbh( 518296 ), 1, Expression );
				case 113: return Func( FeatureFlags.atbh( 518308 ), 1, Expression );
				case 117: return Func( FeatureFlags.atbh( 518322 ), 2, Expression );
				case 118: return Func( FeatureFlags.atbh( 518336 ), 1, Expression );
				case 119: return Func( FeatureFlags.atbh( 518348 ), 4, Expression );
				case 126: return Func( FeatureFlags.atbh( 518466 ), 1, Expression );
				case 127: return Func( FeatureFlags.atbh( 518480 ), 1, Expression );
				case 128: return Func( FeatureFlags.atbh( 518496 ), 1, Expression );
				case 129: return Func( FeatureFlags.atbh( 518516 ), 1, Expression );
				case 140: return Func( FeatureFlags.atbh( 518402 ), 1, Expression );
				case 141: return Func( FeatureFlags.atbh( 518424 ), 1, Expression );
				case 142: return Func( FeatureFlags.atbh( 518446 ), 3, Expression );
				case 143: return Func( FeatureFlags.atbh( 518456 ), 4, Expression );
				case 190: return Func( FeatureFlags.atbh( 518380 ), 1, Expression );
				case 212: return Func( FeatureFlags.atbh( 518548 ), 2, Expression );
				case 213: return Func( FeatureFlags.atbh( 518566 ), 2, Expression );
				case 221: return Func( FeatureFlags.atbh( 518534 ), 0, Expression );
				case 229: return Func( FeatureFlags.atbh( 518976 ), 1, Expression );
				case 230: return Func( FeatureFlags.atbh( 518988 ), 1, Expression );
				case 231: return Func( FeatureFlags.atbh( 519000 ), 1, Expression );
				case 232: return Func( FeatureFlags.atbh( 519012 ), 1, Expression );
				case 233: return Func( FeatureFlags.atbh( 519026 ), 1, Expression );
				case 234: return Func( FeatureFlags.atbh( 519040 ), 1, Expression );
				case 252: return Func( FeatureFlags.atbh( 518954 ), 2, Expression );
				case 273: return Func( FeatureFlags.atbh( 518588 ), 4, Expression );
				case 274: return Func( FeatureFlags.atbh( 518610 ), 2, Expression );
				case 275: return Func( FeatureFlags.atbh( 518628 ), 2, Expression );
				case 279: return Func( FeatureFlags.atbh( 518644 ), 1, Expression );
				case 280: return Func( FeatureFlags.atbh( 518656 ), 3, Expression );
				case 281: return Func( FeatureFlags.atbh( 518678 ), 3, Expression );
				case 282: return Func( FeatureFlags.atbh( 518692 ), 3, Expression );
				case 285: return Func( FeatureFlags.atbh( 518704 ), 2, Expression );
				case 286: return Func( FeatureFlags.atbh( 518718 ), 4, Expression );
				case 287: return Func( FeatureFlags.atbh( 518740 ), 3, Expression );
				case 288: return Func( FeatureFlags.atbh( 518760 ), 2, Expression );
				case 293: return Func( FeatureFlags.atbh( 518778 ), 4, Expression );
				case 294: return Func( FeatureFlags.atbh( 518798 ), 1, Expression );
				case 295: return Func( FeatureFlags.atbh( 518820 ), 3, Expression );
				case 296: return Func( FeatureFlags.atbh( 518838 ), 1, Expression );
				case 300: return Func( FeatureFlags.atbh( 518858 ), 3, Expression );
				case 301: return Func( FeatureFlags.atbh( 518876 ), 3, Expression );
				case 307: return Func( FeatureFlags.atbh( 518890 ), 2, Expression );
				case 309: return Func( FeatureFlags.atbh( 518906 ), 3, Expression );
				case 312: return Func( FeatureFlags.atbh( 518926 ), 2, Expression );
				case 313: return Func( FeatureFlags.atbh( 518944 ), 2, Expression );
				case 325: return Func( FeatureFlags.atbh( 519066 ), 2, Expression );
				case 326: return Func( FeatureFlags.atbh( 519080 ), 2, Expression );
				case 328: return Func( FeatureFlags.atbh( 519094 ), 2, Expression );
				case 332: return Func( FeatureFlags.atbh( 519054 ), 2, Expression );
				case 337: return Func( FeatureFlags.atbh( 519334 ), 2, Expression );
				case 342: return Func( FeatureFlags.atbh( 519136 ), 1, Expression );
				case 343: return Func( FeatureFlags.atbh( 519154 ), 1, Expression );
				case 346: return Func( FeatureFlags.atbh( 519292 ), 2, Expression );
				case 347: return Func( FeatureFlags.atbh( 519310 ), 1, Expression );
				case 351: return Func( FeatureFlags.atbh( 519118 ), 3, Expression );
			}

			// Numbers outside the switch fall back to the BuiltinFunctionInfo lookup, whose amps
			// value is used as the argument count. A number unknown there throws FormulaException
			// with ErrorCode.Unsupported and the number appended to the message.
			BuiltinFunctionInfo	info	= BuiltinFunctionInfo.FindByNumber( iftab );
			if( info != null )
			{
				return Func( info.ampq, info.amps, Expression );
			}
			throw new FormulaException( ErrorCode.Unsupported, FeatureFlags.atbh( 519172 ) + iftab.ToString() );
		}

		/// <summary>
		/// Variable-argument function token: byte Ptr+1 is the argument count and the 16-bit value
		/// at Ptr+2 is the function number.
		/// </summary>
		internal FormulaNode Func( byte[] data, int Ptr, System.Collections.ArrayList Expression, Cell cell )
		{
			byte cArgs	= data[Ptr + 1];

			// Returns null and leaves the stack untouched when there is no stack or when a nonzero
			// count exceeds its depth.
			if( cArgs != 0 )
			{
				if( Expression == null )
				{
					return null;
				}
				if( Expression.Count < cArgs )
				{
					return null;
				}
			}
			
			ushort	iftab	= BitConverter.ToUInt16( data, Ptr + 2 );
		
			switch( iftab )
			{
				case 0: return Func( FeatureFlags.atbh( 519396 ), cArgs, Expression );
				case 1: return Func( FeatureFlags.atbh( 519410 ), cArgs, Expression );
				case 4: return Func( FeatureFlags.atbh( 519418 ), cArgs, Expression );
				case 5: return Func( FeatureFlags.atbh( 519428 ), cArgs, Expression );
				case 6: return Func( FeatureFlags.atbh( 519446 ), cArgs, Expression );
				case 7: return Func( FeatureFlags.atbh( 519456 ), cArgs, Expression );
				case 8: return Func( FeatureFlags.atbh( 519466 ), cArgs, Expression );
				case 9: return Func( FeatureFlags.atbh( 519476 ), cArgs, Expression );
				case 11: return Func( FeatureFlags.atbh( 519492 ), cArgs, Expression );
				case 12: return Func( FeatureFlags.atbh( 519502 ), cArgs, Expression );
				// These three function numbers map to the same name.
				case 13:
				case 184:
				case 204:
					return Func( FeatureFlags.atbh( 519994 ), cArgs, Expression );
				case 14: return Func( FeatureFlags.atbh( 519516 ), cArgs, Expression );
				case 28: return Func( FeatureFlags.atbh( 519366 ), cArgs, Expression );
				case 29: return Func( FeatureFlags.atbh( 519382 ), cArgs, Expression );
				case 36: return Func( FeatureFlags.atbh( 519348 ), cArgs, Expression );
				case 37: return Func( FeatureFlags.atbh( 519358 ), cArgs, Expression );
				case 49: return Func( FeatureFlags.atbh( 519562 ), cArgs, Expression );
				case 50: return Func( FeatureFlags.atbh( 519578 ), cArgs, Expression );
				case 51: return Func( FeatureFlags.atbh( 519592 ), cArgs, Expression );
				case 52: return Func( FeatureFlags.atbh( 519608 ), cArgs, Expression );
				case 56: return Func( FeatureFlags.atbh( 519624 ), cArgs, Expression );
				case 57: return Func( FeatureFlags.atbh( 519632 ), cArgs, Expression );
				case 58: return Func( FeatureFlags.atbh( 519640 ), cArgs, Expression );
				case 59: return Func( FeatureFlags.atbh( 519652 ), cArgs, Expression );
				case 60: return Func( FeatureFlags.atbh( 519662 ), cArgs, Expression );
				case 62: return Func( FeatureFlags.atbh( 519674 ), cArgs, Expression );
				case 64: return Func( FeatureFlags.atbh( 519684 ), cArgs, Expression );
				case 70: return Func( FeatureFlags.atbh( 519698 ), cArgs, Expression );
				case 78: return Func( FeatureFlags.atbh( 519546 ), cArgs, Expression );
				case 82: return Func( FeatureFlags.atbh( 519530 ), cArgs, Expression );
				case 100: return Func( FeatureFlags.atbh( 519766 ), cArgs, Expression );
				case 101: return Func( FeatureFlags.atbh( 519782 ), cArgs, Expression );
				case 102: return Func( FeatureFlags.atbh( 519800 ), cArgs, Expression );
				case 115: return Func( FeatureFlags.atbh( 519740 ), cArgs, Expression );
				case 116: return Func( FeatureFlags.atbh( 519752 ), cArgs, Expression );
				case 120: return Func( FeatureFlags.atbh( 519716 ), cArgs, Expression );
				case 124: return Func( FeatureFlags.atbh( 519848 ), cArgs, Expression );
				case 125: return Func( FeatureFlags.atbh( 519860 ), cArgs, Expression );
				case 144: return Func( FeatureFlags.atbh( 519838 ), cArgs, Expression );
				case 148: return Func( FeatureFlags.atbh( 519818 ), cArgs, Expression );
				case 167: return Func( FeatureFlags.atbh( 519906 ), cArgs, Expression );
				case 168: return Func( FeatureFlags.atbh( 519918 ), cArgs, Expression );
				case 169: return Func( FeatureFlags.atbh( 519930 ), cArgs, Expression );
				case 183: return Func( FeatureFlags.atbh( 519888 ), cArgs, Expression );
				case 193: return Func( FeatureFlags.atbh( 519872 ), cArgs, Expression );
				case 197: return Func( FeatureFlags.atbh( 520010 ), cArgs, Expression );
				case 216: return Func( FeatureFlags.atbh( 519946 ), cArgs, Expression );
				case 219: return Func( FeatureFlags.atbh( 519958 ), cArgs, Expression );
				case 220: return Func( FeatureFlags.atbh( 519976 ), cArgs, Expression );
				case 227: return Func( FeatureFlags.atbh( 520062 ), cArgs, Expression );
				case 228: return Func( FeatureFlags.atbh( 520078 ), cArgs, Expression );
				case 270: return Func( FeatureFlags.atbh( 520024 ), cArgs, Expression );
				case 272: return Func( FeatureFlags.atbh( 520044 ), cArgs, Expression );
				case 319: return Func( FeatureFlags.atbh( 520128 ), cArgs, Expression );
				case 336: return Func( FeatureFlags.atbh( 520102 ), cArgs, Expression );
				case 344: return Func( FeatureFlags.atbh( 520350 ), cArgs, Expression );
				case 345: return Func( FeatureFlags.atbh( 520370 ), cArgs, Expression );
				case 359: return Func( FeatureFlags.atbh( 520146 ), cArgs, Expression );
				case 361: return Func( FeatureFlags.atbh( 520288 ), cArgs, Expression );
				case 362: return Func( FeatureFlags.atbh( 520308 ), cArgs, Expression );
				case 363: return Func( FeatureFlags.atbh( 520320 ), cArgs, Expression );
				case 364: return Func( FeatureFlags.atbh( 520332 ), cArgs, Expression );
				// The first of the cArgs entries is the node naming the function, not a real
				// argument. Its raw bytes decide how the name is looked up.
				case 0xff:	// USERDEFINED
				{	
					FormulaNode	fancy	= (FormulaNode)(Expression[Expression.Count - cArgs]);
					byte[]	bArr	= fancy.GetData();

					// Any first byte other than 0x23 or 0x43 is read as an external name. Bytes
					// 1-2 index the external sheet list, which yields the link to use. Bytes 3-4
					// are a 1-based index into that link's items.
					if( bArr[0] != 0x23 && bArr[0] != 0x43 )
					{
						ushort	RefSheet	= BitConverter.ToUInt16( bArr, 1 );
						int	iXti	= BitConverter.ToUInt16( bArr, 3 );

						Int32	iSupbook = _host.ExternalSheets().GetSheetAt( RefSheet );

						EntryList2	Doc	= _host.ExternalLinks();
						// Without external links the result is null and the stack is left as it
						// was.
						if( Doc != null && Doc.Count != 0 )
						{
							LinkTarget	sb;
							sb	= Doc.GetLink( iSupbook );
							NameEntry	defName;
							defName	= (NameEntry)sb.Items[iXti - 1];

							// The name is uppercased. The cell overload drops the name slot along
							// with the arguments.
							return Func( defName.GetName().ToUpper(), cArgs, Expression, cell );
						}
						return null;
					}

					// Internal name: the name node is removed first, so only cArgs - 1 real
					// arguments remain to pop. Example: cArgs 3 leaves two arguments as children.
					Expression.RemoveAt( Expression.Count - cArgs );
				
					// 1-based index into the workbook's named items, turned 0-based here.
					int	iName	= BitConverter.ToUInt16( bArr, 1 ) - 1;

					PokemonRecord	NameRecord	= _host.GetNamedItems().GetAt( iName );

					// Checked only while the flag is still false, so one match keeps it set until
					// the next DecodeExpression call resets it.
					if( !HasSpecialFunction )
					{					
						HasSpecialFunction	= BuiltinFunctionInfo.IsUnknownName( NameRecord.GetSpeciesName() );
					}

					return Func( NameRecord.GetSpeciesName(), cArgs - 1, Expression );
				}
			}

			// Function numbers not in the switch fall back to the BuiltinFunctionInfo lookup,
			// using the argument count read from the stream. Unknown numbers throw
			// FormulaException with ErrorCode.Unsupported.
			BuiltinFunctionInfo	info	= BuiltinFunctionInfo.FindByNumber( iftab );
			if( info != null )
			{
				return Func( info.ampq, cArgs, Expression );
			}
			throw new FormulaException( ErrorCode.Unsupported, FeatureFlags.atbh( 520168 ) + iftab.ToString() );
		}
		/// <summary>
		/// Turns expr into a two-operand operator node. The second-from-top entry becomes the first
		/// child, the top entry becomes the second, and both are removed. The caller pushes expr
		/// afterwards. Fewer than two entries make the ArrayList indexer throw
		/// ArgumentOutOfRangeException. Example: stack [a, b, c] leaves [a], and expr gets children
		/// b and c.
		/// </summary>
		internal void Common_Function( FormulaNode expr, System.Collections.ArrayList Expression )
		{
			expr.SetNodeKind( NodeKind.Operator );

			System.Collections.ArrayList	children	= new System.Collections.ArrayList();

			FormulaNode	eexpr	= (FormulaNode)(Expression[Expression.Count - 2]);
			eexpr.SetParent( expr );
			children.Add( eexpr );

			eexpr	= (FormulaNode)(Expression[Expression.Count - 1]);
			eexpr.SetParent( expr );
			children.Add( eexpr );

			Expression.RemoveAt( Expression.Count - 1 );
			Expression.RemoveAt( Expression.Count - 1 );

			expr.SetChildren( children );
		}

		/// <summary>
		/// Reads one array constant from the trailing data at pos into a jagged object array,
		/// stored as expr's only child. pos is left just past the constant, ready for the next
		/// array.
		/// </summary>
		private void Array( FormulaNode expr, byte[] bArr, int ptr, ref int pos )
		{
			// The header is one byte holding the per-row entry count minus one, then a 16-bit row
			// count minus one. Example: a byte 2 then the word 1 give 2 rows of 3 entries.
			int	count1	= bArr[pos] + 1;
			int	count2	= (int)(BitConverter.ToUInt16( bArr, pos + 1 ) + 1);

			expr.SetChildren( new System.Collections.ArrayList() );
			System.Collections.ArrayList	marr2	= (System.Collections.ArrayList)expr.GetChildren();
			object[][]	arr2	= new object[count2][];
			// The child list holds the object[][] itself rather than FormulaNode entries.
			marr2.Add( arr2 );
			pos	+= 3;
			for( int i = 0; i < count2; i++ )
			{
				arr2[i]	= new object[count1];
				for( int j = 0; j < count1; j++ )
				{
					// Each entry starts with a type byte. Entries that are not given a value stay
					// null.
					switch( bArr[pos] )
					{
						// This type and unknown types store nothing and do not move pos.
						case 0x03:
							continue;
						// Error entry: the code is in the next byte, and the entry takes 9 bytes
						// in all.
						case 0x10: // bErrorVal
							arr2[i][j]	= EnumConverter.ToErrorCode( bArr[pos + 1] );
							pos	+= 9;
							continue;
						case 0x00: // bIgnore
							pos	+= 9;
							continue;
						// Double entry: the type byte, then 8 bytes of value.
						case 0x01: // bDoubleVal
							pos	+= 1;
							arr2[i][j]	= BitConverter.ToDouble( bArr, pos );
							pos	+= 8;
							continue;
						// String entry: a 16-bit character count, a flag byte, then the
						// characters. Characters take one byte each when the flag is 0 and two
						// otherwise. Example: count 3 moves pos by 7 in one-byte mode and by 10 in
						// two-byte mode, counting the type byte. An empty string takes 4 bytes and
						// leaves the entry null.
						case 0x02: // bStrVal
						{
							pos	+= 1;
							ushort aStrLength = BitConverter.ToUInt16( bArr, pos );
							if( aStrLength != 0 )
							{
								string	aStr	= null;
								if( bArr[pos + 2] == 0 )
								{
									aStr	= Encoding.ASCII.GetString( bArr, pos + 3, aStrLength );
									pos	+= 3 + aStrLength;
								}
								else
								{
									aStr	= Encoding.Unicode.GetString( bArr, pos + 3, aStrLength * 2 );
									pos	+= 3 + aStrLength * 2;
								}

								arr2[i][j]	= aStr;
								continue;
							}
							pos	+= 3;
							continue;
						}
						case 0x04: // bBoolVal
						{
							// True only when the next byte is exactly 1. The entry takes 9 bytes
							// in all.
							arr2[i][j]	= bArr[pos + 1] == 0x01;
							pos	+= 9;
							continue;
						}
						default :
						{
							continue;
						}
					}
				}
			}
		}
	}
}
