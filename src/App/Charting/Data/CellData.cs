/*
 * Holds one setting's value in two forms, an object and an encoded byte array, and converts
 * between them on demand. GetValue decodes the bytes through ResolveValue when no object is held,
 * and GetBytes encodes the object through LoadBytes when no bytes are held. GetText and SetText
 * convert to and from text by decoding or evaluating at the owner cell's row and column. cachedMin
 * and cachedMax start at double.MinValue and double.MaxValue as markers that
 * RendererBase.ComputeValue replaces with derived limits. CopyFrom carries a value into another
 * workbook, applying row and column offsets to the bytes.
 */
using System;

namespace App.Charting.Data
{
    using Serialization2 = global::Serialization2;
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CellData
    {
        /// <summary>
        /// Starts with no value and no bytes. cachedMin and cachedMax begin at their sentinel
        /// extremes, which ComputeValue reads as not yet computed.
        /// </summary>
        internal CellData(App.Spreadsheet2.CellValue owner)
        {
            this.cachedMin = double.MinValue;
            this.cachedMax = double.MaxValue;
            this.enabled = true;
            this.owner = owner;
        }
        /// <summary>
        /// Sets the value through SetValue, which also clears the bytes. It then assigns kind
        /// directly rather than through SetKind, so a value passed together with kind 1 or 2 is
        /// kept.
        /// </summary>
        internal CellData(App.Spreadsheet2.CellValue owner, btf.BtfKind kind, object value)
        {
            this.cachedMin = double.MinValue;
            this.cachedMax = double.MaxValue;
            this.enabled = true;
            this.owner = owner;
            this.SetValue(value);
            this.kind = kind;
        }
        /// <summary>
        /// Copies value, enabled and kind as they are, but rewrites the byte form for the target
        /// workbook with the row and column offsets applied. cachedMin and cachedMax are not
        /// copied, so the copy recomputes its limits on first use. When the source has no bytes,
        /// this instance's bytes are left as they were.
        /// </summary>
        internal void CopyFrom(CellData source, Runtime2.Workbook2 sourceBook, Runtime2.Workbook2 targetBook, Display2.DisplayState state, int rowOffset, int columnOffset)
        {
            this.value = source.value;
            this.enabled = source.enabled;
            this.kind = source.kind;
            if (source.valueBytes != null)
            {
                this.valueBytes = FormulaEvaluation.CellFormulaService.ConvertValue(sourceBook, targetBook, source.valueBytes, (int)-1, rowOffset, columnOffset);
                // The converted bytes go through WriteHashtable only when the state exists, is not
                // shared and holds a cache.
                if (state != null && !state.shared && state.cache != null)
                {
                    Serialization2.PayloadCodec.WriteHashtable(this.valueBytes, (int)-1, this.valueBytes.Length, state.cache, targetBook);
                }
            }
        }
        /// <summary>
        /// Encoded form of value. Null means the bytes have not been produced yet or were dropped
        /// by SetValue.
        /// </summary>
        private byte[] valueBytes;
        /// <summary>
        /// double.MinValue and double.MaxValue mark these as empty. Once ComputeValue stores a
        /// derived limit here, later calls reuse it instead of re-evaluating the extent.
        /// </summary>
        internal double cachedMin;
        internal double cachedMax;
        private object value;
        private btf.BtfKind kind;
        private bool enabled;
        private App.Spreadsheet2.CellValue owner;
        [System.Runtime.CompilerServices.SpecialName]
        public object GetValue()
        {
            if (this.value != null)
            {
                return this.value;
            }
            this.ResolveValue();
            return this.value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetValue(object value)
        {
            this.value = value;
            this.valueBytes = null;
        }
        /// <summary>
        /// Unlike SetValue, this leaves the bytes as they were.
        /// </summary>
        internal void SetNumber(double number)
        {
            this.value = number;
        }
        /// <summary>
        /// Does nothing unless atbg(13640) is true. A null value leaves the bytes null, so GetBytes
        /// then returns null.
        /// </summary>
        internal void LoadBytes()
        {
            if (Config2.FeatureFlags.atbg(13640))
            {
                if (this.value == null)
                {
                    return;
                }
                // Strings starting with this prefix are evaluated as formula text at the owner's
                // position, where position[0] is the row and position[1] the column. If there is
                // no position, nothing is stored.
                if (this.value is string && ((string)this.value).StartsWith(Config2.FeatureFlags.atbh(272198)))
                {
                    string formula = (string)this.value;
                    int[] position = this.owner.Location.GetBounds();
                    if (position == null)
                    {
                        return;
                    }
                    int row = position[0];
                    int column = position[1];
                    this.valueBytes = this.owner.GetFormulaContext().GetFormulaService().EvaluateToBytes(formula, row, column, (ayp.ArgumentClass)0, (cet.BorderStyle2)1, true, true);
                    return;
                }
                // Any other value, including a string without the prefix, is serialized as a
                // payload.
                this.valueBytes = Serialization2.PayloadCodec.SerializeObject(this.owner.GetFormulaContext(), this.value);
            }
        }
        internal void ResolveValue()
        {
            // When atbg(13644) is true, nothing is decoded and value stays as it is.
            if (Config2.FeatureFlags.atbg(13644))
            {
            }
            else
            {
                if (this.valueBytes == null)
                {
                    return;
                }
                // A byte array of length 4 in the modern layout, or of length 2 otherwise, is not
                // decoded, so value stays null.
                if (this.owner.GetFormulaContext().GetWorkbook().IsModernLayout())
                {
                    if (this.valueBytes.Length == 4)
                    {
                        return;
                    }
                }
                else if (this.valueBytes.Length == 2)
                {
                    return;
                }
                this.value = Serialization2.PayloadCodec.DeserializeObject(this.owner.GetFormulaContext(), this.valueBytes, (int)-1);
                // If the payload does not deserialize to an object, the bytes are decoded into
                // formula text at the owner's position instead. If there is no position, value
                // stays null.
                if (this.value == null)
                {
                    int[] position = this.owner.Location.GetBounds();
                    if (position == null)
                    {
                        return;
                    }
                    int row = position[0];
                    int column = position[1];
                    this.value = this.owner.GetFormulaContext().GetFormulaDecoder().Decode((int)-1, this.valueBytes, row, column, true);
                }
            }
        }
        /// <summary>
        /// Without bytes, the object itself is turned into text. With bytes, they are decoded at
        /// the owner's position and the first character of the result is removed.
        /// </summary>
        internal string GetText()
        {
            string text;
            int[] position = null;
            // When atbg(13648) is true, position stays null, so the bytes are decoded at row 0,
            // column 0.
            if (Config2.FeatureFlags.atbg(13648))
            {
            }
            else
            {
                if (this.valueBytes == null)
                {
                    if (this.value == null)
                    {
                        return null;
                    }
                    if (this.value is string)
                    {
                        text = (string)this.value;
                        // A string carrying the prefix loses its first character, just as the
                        // decoded path below drops the first character.
                        if (text.StartsWith(Config2.FeatureFlags.atbh(272204)))
                        {
                            return text.Substring((int)1);
                        }
                        return text;
                    }
                    return this.value.ToString();
                }
                position = this.owner.Location.GetBounds();
            }
            if (position == null)
            {
                position = new int[2];
            }
            int row = position[0];
            int column = position[1];
            string formula = this.owner.GetFormulaContext().GetFormulaDecoder().Decode((int)-1, this.valueBytes, row, column, true);
            return formula.Substring((int)1);
        }
        /// <summary>
        /// Adds the prefix and evaluates the text at the owner's position, or at row 0, column 0
        /// when there is none. The bytes are stored through SetBytes, so value is refreshed as
        /// well.
        /// </summary>
        internal void SetText(string text)
        {
            string formula = Config2.FeatureFlags.atbh(272210) + text;
            int[] position = this.owner.Location.GetBounds();
            if (position == null)
            {
                position = new int[2];
            }
            int row = position[0];
            int column = position[1];
            this.SetBytes(this.owner.GetFormulaContext().GetFormulaService().EvaluateToBytes(formula, row, column, (ayp.ArgumentClass)0, (cet.BorderStyle2)1, true, true));
        }
        /// <summary>
        /// Reads the field directly, so a value still held only as bytes yields 0. Strings and
        /// other types also yield 0, and dates are converted using the workbook's 1904 date system
        /// setting.
        /// </summary>
        internal double GetNumber()
        {
            if (this.value == null)
            {
                return 0;
            }
            if (this.value is int)
            {
                return (int)this.value;
            }
            if (this.value is double)
            {
                return (double)this.value;
            }
            if (this.value is System.DateTime)
            {
                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)this.value, this.owner.GetFormulaContext().GetWorkbook().GetSettings().Is1904DateSystem());
            }
            return 0;
        }
        /// <summary>
        /// Without bytes, only a string that starts with the atbh(272216) prefix counts as blank;
        /// null and non-string values do not. With bytes, the result is the negation of
        /// WriteFlagAt.
        /// </summary>
        internal bool IsBlank()
        {
            if (this.valueBytes == null)
            {
                if (this.value != null && this.value is string)
                {
                    return ((string)this.value).StartsWith(Config2.FeatureFlags.atbh(272216));
                }
                return false;
            }
            return (!Serialization2.PayloadCodec.WriteFlagAt(this.owner.GetFormulaContext(), this.valueBytes, (int)-1, false));
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal byte[] GetBytes()
        {
            if (this.valueBytes == null)
            {
                this.LoadBytes();
            }
            return this.valueBytes;
        }
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBytes(byte[] bytes)
        {
            this.valueBytes = bytes;
            this.value = Serialization2.PayloadCodec.DeserializeObject(this.owner.GetFormulaContext(), bytes, (int)-1);
        }
        /// <summary>
        /// Shifts references inside the bytes only; value is not rebuilt. With no bytes, nothing
        /// changes.
        /// </summary>
        internal void ApplyTransform(bool flag, int rowOffset, int columnOffset)
        {
            if (this.valueBytes != null)
            {
                this.valueBytes = bfy.ByteTransform.MoveReferences(flag, this.valueBytes, (int)-1, rowOffset, columnOffset, true);
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public btf.BtfKind GetKind()
        {
            return this.kind;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetKind(btf.BtfKind kind)
        {
            this.kind = kind;
            if (kind == (btf.BtfKind)1 || kind == (btf.BtfKind)2)
            {
                this.value = null;
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEnabled()
        {
            return this.enabled;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
        }
    }
}
