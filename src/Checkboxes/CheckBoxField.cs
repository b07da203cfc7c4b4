using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Checkboxes
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class CheckBoxField : bwf.DrawingObject	
	{
		/// <summary>
		/// Holds the state even when the box is linked to a cell; the Raw accessors work on it
		/// directly.
		/// </summary>
		private asl.EquipSlot _checkValue;
		private bool _checkBoxState;

        internal CheckBoxField(gl.ItemList drawingDoc)
           : base(drawingDoc, (bwq.ItemKind)11, drawingDoc)
        {
            ((bwf.DrawingObject)this).ktj = new Shapes2.TextContent(this);
        }

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsChecked()
		{
			// Undetermined counts as not checked.
			return _checkValue == asl.EquipSlot.Checked;
		}

		[System.Runtime.CompilerServices.SpecialName]
        public void SetChecked(bool bValue)
        {
			SetCheckState(bValue ? asl.EquipSlot.Checked : asl.EquipSlot.Unchecked);
        }

		[Obsolete("Use CheckBox.CheckValueType property instead.")]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public asl.EquipSlot CheckState
		{
			get
			{
				return _checkValue;
			}
			set
			{
				SetCheckState(value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public asl.EquipSlot GetCheckState()
		{
			// Only a linked box calls UpdateFromLinkedCell() before reading; an unlinked one returns the stored
			// state as is.
			if( kti != null )
				UpdateFromLinkedCell();

			return _checkValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetCheckState(asl.EquipSlot value)
		{
			// The state is stored before the cell write, so it changes even when ResolveLinkedCell() returns no
			// cell.
			_checkValue = value;

			if( kti != null )
			{
				Evaluation2.Cell cell = ResolveLinkedCell();
				if( cell != null )
				{
					// Checked writes true and Undetermined writes the flag text; every other state
					// writes false.
					if( value == asl.EquipSlot.Checked )
						cell.SetBoolValue( true );
					else if( value == asl.EquipSlot.Undetermined )
						cell.SetText( Config2.FeatureFlags.atbh( 249128 ) );
					else
						cell.SetBoolValue( false );
				}
			}
		}

		/// <summary>
		/// Changes only the field and leaves the linked cell untouched.
		/// </summary>
		internal void SetCheckStateRaw(asl.EquipSlot value)
		{
			_checkValue = value;
		}	
	
		internal asl.EquipSlot GetCheckStateRaw()
		{
			return _checkValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsLocked()
		{
			return _checkBoxState;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public void SetLocked(bool value)
		{
			_checkBoxState = value;
		}


		//copy over the distinctive properties in this derived class
		internal void CopyFrom(CheckBoxField cb, Display2.DisplayState rt)
		{
			// Both fields are copied before CopyBaseFrom runs.
			_checkBoxState = cb._checkBoxState;
			_checkValue = cb._checkValue;
			CopyBaseFrom(cb, rt);
		}

	}
}
