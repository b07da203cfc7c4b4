using App.Charting.Expressions;
using App.Spreadsheet;
using App.Tables;
using Errors2;
using Codes3;
using Config2;
using vk;

namespace FormulaTokens2
{
	/// <summary>
	/// List of formula tokens assembled into an expression tree
	/// </summary>
	internal class FormulaTokenList : System.Collections.CollectionBase
	{
		public FormulaNode this[int index]
		{
			get
			{
				return (FormulaNode)InnerList[index];
			}
		}

		/// <summary>
		/// Flushes pending text as an operand, then wraps the last node in a postfix UnaryOperator
		/// with Code20 data. It throws when there is nothing to wrap or the last node is
		/// Operator-kind.
		/// </summary>
		internal bool AppendText( System.Text.StringBuilder text )
		{
			FormulaNode last;
			FormulaNode node;
			if (text.Length != 0)
				FlushText( text );
			else if (Count == 0)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348856 ) );
			last = (FormulaNode)InnerList[Count - 1];
			if (last.GetNodeKind() == NodeKind.Operator)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348892 ) );
			InnerList.RemoveAt( Count - 1 );

			node = new FormulaNode();
			node.SetNodeKind( NodeKind.UnaryOperator );

			node.SetName( FeatureFlags.atbh( 348928 ) );
			node.SetData( ByteCodes.Code20 );
			node.AddChild( last );
			InnerList.Add( node );
			return true;
		}
		 

		/// <summary>
		/// index 3 marks an operator still waiting for its operand; InsertNode and FlushText reset
		/// it to 0. With an empty list, a Operator-kind last node or a waiting prefix last, the
		/// token becomes a prefix UnaryOperator with Code18 or ahun data. Otherwise it gets ahur or
		/// ahus. primary picks the first of each pair.
		/// </summary>
		internal void AppendToken( System.Text.StringBuilder text, string name, bool primary )
		{
			FormulaNode node = new FormulaNode();
			node.SetNodeKind( NodeKind.Operator );
			node.SetName( name );
			node.index = 3;
			if (text.Length != 0)
				FlushText( text );
			if (Count == 0)
			{
				node.SetNodeKind( NodeKind.UnaryOperator );
				if (primary)
					node.SetData( ByteCodes.Code18 );
				else
					node.SetData( ByteCodes.ahun );
			}
			else
			{
				FormulaNode last = (FormulaNode)InnerList[Count - 1];
				switch (last.GetNodeKind())
				{
					case NodeKind.Operator:
						node.SetNodeKind( NodeKind.UnaryOperator );
						if (primary)
							node.SetData( ByteCodes.Code18 );
						else
							node.SetData( ByteCodes.ahun );
						break;
					case NodeKind.UnaryOperator:
						if (last.index == 3)
						{
							node.SetNodeKind( NodeKind.UnaryOperator );
							if (primary)
								node.SetData( ByteCodes.Code18 );
							else
								node.SetData( ByteCodes.ahun );
							break;
						}
						else
						{
							if (primary)
								node.SetData( ByteCodes.ahur );
							else
								node.SetData( ByteCodes.ahus );
							break;
						}
					default:
						if (primary)
							node.SetData( ByteCodes.ahur );
						else
							node.SetData( ByteCodes.ahus );
						break;
				}
			}
			InnerList.Add( node );
			 
		}

		/// <summary>
		/// Needs an operand before it, so an empty list, a waiting prefix or a Operator-kind last
		/// node throws.
		/// </summary>
		internal bool AppendRawToken( System.Text.StringBuilder text, string name, int index, byte[] data )
		{
			if (text.Length != 0)
				FlushText( text );
			else if (Count == 0)
				throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348934 ) );
			FormulaNode last = (FormulaNode)InnerList[Count - 1];
			switch (last.GetNodeKind())
			{
				case NodeKind.UnaryOperator:
					if (last.index == 3)
						throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 348970 ) );
					break;
				case NodeKind.Operator:
					throw new FormulaException( ErrorCode.InvalidFormula, FeatureFlags.atbh( 349006 ) );
			}

			FormulaNode node = new FormulaNode();
			node.SetName( name );
			node.SetData( data );
			node.SetNodeKind( NodeKind.Operator );
			node.index = index;
			InnerList.Add( node );
			return true;
		}

		/// <summary>
		/// Folds the node into the trailing chain of waiting prefixes, innermost first. Two waiting
		/// prefixes followed by x end as one node, outer(inner(x)).
		/// </summary>
		internal void InsertNode( FormulaNode node )
		{
			if (Count != 0)
			{
				for (int position = Count - 1; position >= 0; position--)
				{
					FormulaNode pending = (FormulaNode)InnerList[position];
					if (pending.GetNodeKind() != NodeKind.UnaryOperator || pending.index != 3)
						break;

					pending.AddChild( node );
					node = pending;
					pending.index = 0;
					RemoveAt( position );
				}
			}

			InnerList.Add( node );
		}

		/// <summary>
		/// Empties the buffer into an operand node and folds it in as InsertNode does.
		/// </summary>
		internal void FlushText( System.Text.StringBuilder text )
		{
			FormulaNode operand = new FormulaNode();
			operand.SetName( text.ToString() );
			text.Remove( 0, text.Length );
			operand.SetNodeKind( NodeKind.Operand );

			if (Count != 0)
			{
				bool first = true;
				for (int j = Count - 1; j >= 0; j--)
				{
					FormulaNode pending = (FormulaNode)InnerList[j];
					if (pending.GetNodeKind() != NodeKind.UnaryOperator || pending.index != 3)
						break;
					if (first)
					{
						// When the innermost waiting prefix is named FeatureFlags.atbh(349042) and
						// the text is a plain number, the two merge into one childless operand. It
						// is named by another marker text followed by the number.
						if (pending.GetName() == FeatureFlags.atbh( 349042 ) && WorkbookUtilities.IsPlainNumber( operand.GetName() ))
						{
							pending.SetNodeKind( NodeKind.Operand );
							pending.SetName( FeatureFlags.atbh( 349048 ) + operand.GetName() );
							pending.SetData( null );
						}
						else
							pending.AddChild( operand );
						first = false;
					}
					else
						pending.AddChild( operand );
					pending.index = 0;
					operand = pending;
					RemoveAt( j );
				}

			}
			InnerList.Add( operand );
			 
		}
	}
}
