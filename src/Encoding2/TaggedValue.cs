using System;
using System.Windows.Forms;
using Microsoft.Win32;
using blv;
using Grid.Filters;
using Kinds;
using Spreadsheet.Cells;
using Spreadsheet.Sorting2;

namespace Encoding2
{
  internal class TaggedValue
  {
    internal int Ordinal;
    internal ushort Flags;
    internal CriterionOperator PrimaryKind;
    internal CriterionOperator SecondaryKind;
    internal object SecondaryValue;
    internal object PrimaryValue;

    // The flags and the first operator under the names the filter record writer reads.
    internal ushort ajis { get { return Flags; } set { Flags = value; } }
    internal CriterionOperator ajit { get { return PrimaryKind; } set { PrimaryKind = value; } }

    internal TaggedValue( int type )
    {
      PrimaryKind = CriterionOperator.None;
      SecondaryKind = CriterionOperator.None;
      Ordinal = type;
    }

    /// <summary>
    /// The AUTOFILTER record form of a filter column (the reverse of BuildNode): a top-N key sets
    /// bit 16 with its top (32) and percent (64) flags and the count in bits 7 to 15; a value list
    /// gives Equal conditions on its first one or two texts (4 and 8 mark them as simple, 1 joins two
    /// with Or), or Equal with no value for the blanks-only list; criteria give their first two
    /// operators and operands, bit 1 set when they are joined with Or.
    /// </summary>
    internal TaggedValue( ColumnFilter filter ) : this( filter == null ? 0 : filter.GetIndex() )
    {
      if ( filter == null ) return;
      object payload = filter.GetPayload();
      switch ( filter.GetKind() )
      {
        case EntryKind.Top:
          SortKey key = payload as SortKey;
          if ( key != null )
          {
            int flags = 16 | ( key.GetAscending() ? 32 : 0 ) | ( key.GetIgnoreCase() ? 64 : 0 ) | ( ( key.GetThreshold() & 511 ) << 7 );
            Flags = (ushort) flags;
            PrimaryValue = key.GetValue();
          }
          break;
        case EntryKind.Values:
          ValueFilters.ValueFilterList values = payload as ValueFilters.ValueFilterList;
          if ( values == null || values.Count == 0 )
          {
            PrimaryKind = CriterionOperator.Equal;
            break;
          }
          PrimaryKind = CriterionOperator.Equal;
          PrimaryValue = values.GetValue( 0 );
          Flags |= 4;
          if ( values.Count > 1 )
          {
            SecondaryKind = CriterionOperator.Equal;
            SecondaryValue = values.GetValue( 1 );
            Flags |= 8 | 1;
          }
          break;
        case EntryKind.Criteria:
          CriteriaLists.CriteriaList criteria = payload as CriteriaLists.CriteriaList;
          if ( criteria == null || criteria.Count == 0 ) break;
          PrimaryKind = criteria[0].Operation;
          PrimaryValue = criteria[0].Operand;
          if ( criteria.Count > 1 )
          {
            SecondaryKind = criteria[1].Operation;
            SecondaryValue = criteria[1].Operand;
          }
          if ( !criteria.MatchAll ) Flags |= 1;
          break;
      }
    }

    /// <summary>
    /// Flags layout: 32 is the first flag, 64 the second flag, and bits 7 to 15 hold the count (0
    /// to 511). For example, 0x0A30 gives firstFlag true, secondFlag false and count 20.
    /// </summary>
    internal void ReadFlags( out bool firstFlag, out bool secondFlag, out int count )
    {
      firstFlag = ( ( Flags & 32 ) != 0 );
      secondFlag = ( ( Flags & 64 ) != 0 );
      count = ( Flags & 65408 ) >> 7;
    }

    internal bool IsActive()
    {
      return ( ( Flags & 1 ) == 0 );
    }

    internal bool HasPrimary()
    {
      return ( ( Flags & 4 ) != 0 );
    }

    internal bool HasSecondary()
    {
      return ( ( Flags & 8 ) != 0 );
    }

    /// <summary>
    /// HasExtra (16) takes precedence and builds a TopN payload. Otherwise PrimaryValue decides,
    /// and the Empty and Default kinds are only looked at when it is null.
    /// </summary>
    internal ColumnFilter BuildNode( CellCollection cells )
    {
      ColumnFilter oref = new ColumnFilter( cells, Ordinal );
      if ( this.HasExtra() )
      {
        bool firstFlag;
        bool secondFlag;
        int count;
        ReadFlags( out firstFlag, out secondFlag, out count );
        SortKey key = new SortKey( firstFlag, secondFlag, count );
        oref.SetKind( EntryKind.TopN );
        oref.SetPayload( key );
        key.SetValue( PrimaryValue );
        return oref;
      }
      else if ( PrimaryValue != null )
      {
        if ( SecondaryKind == CriterionOperator.None )
        {
          if ( HasPrimary() )
            oref.SetTextFilter( PrimaryValue.ToString() );
          else
            oref.SetSortCriteria( PrimaryKind, PrimaryValue, false, CriterionOperator.None, null );
        }
        else if ( HasPrimary() && HasSecondary() )
        {
          oref.SetTextFilter( PrimaryValue.ToString() );
          if ( SecondaryValue != null ) oref.SetTextFilter( SecondaryValue.ToString() );
        }
        else
        {
          // Only this two-condition path passes IsActive. A set 1 bit means inactive.
          oref.SetSortCriteria( PrimaryKind, PrimaryValue, IsActive(), SecondaryKind, SecondaryValue );
        }
      }
      else if ( PrimaryKind == CriterionOperator.Empty )
      {
        oref.SetEmptyFilter();
      }
      else if ( PrimaryKind == CriterionOperator.Default )
      {
        oref.SetDefaultSort();
      }
      return oref;
    }

    internal bool HasExtra()
    {
      return ( ( Flags & 16 ) != 0 );
    }
  }
}
