/*
 * Compiles a parsed formula tree into a byte token stream. Encode makes two passes over the tree.
 * MeasureNode asks EncodeNode to fill each node's token bytes and to report the operand classes
 * its arguments need, and it sums the sizes. WriteTokens then copies those bytes into one buffer
 * in postfix order, with arguments before the call or operator that uses them. EncodeNode checks
 * argument counts against a built-in name table and turns literals, cell, area and sheet
 * references and names into fixed-layout tokens, written relative to baseRow and baseColumn when
 * that flag is on. Begin sets this per-formula state, and array-constant data queued during
 * encoding is appended after the tokens.
 */
using System;
using System.Text;
using System.Globalization;
using Runtime2;
using apk;
using App.Charting.Expressions;
using App.Formulas;
using App.Formulas3;
using App.Spreadsheet;
using App.Spreadsheet3;
using ayp;
using Errors2;
using bjd;
using bme;
using bvo;
using cdo;
using cet;
using Conversion;
using Evaluation2;
using Codes3;
using id;
using Links2;
using Spreadsheet;
using vk;
namespace Formulas {
    /// <summary>
    /// Holds per-formula state (base cell, flags, queued array data and a pending prefix flag)
    /// between Begin and Encode, so one instance encodes one formula at a time. The keyword,
    /// function and array-element tables it fills on first use live in static fields of
    /// cdo.LookupCache2, so every instance shares them once they are built.
    /// </summary>
    internal class FormulaCompiler {
        /// <summary>
        /// Changes only the cell whose sheet position scopes name, table-column and reference
        /// lookups. Unlike Begin, it leaves the base row and column, the flags and any queued array
        /// data as they are, so it can be called between formulas that share the same origin.
        /// </summary>
        public void SetCurrentCell(Cell cell) => currentCell = cell;
        /// <summary>
        /// Starts with an empty array-data list and a zero length, so the first Encode can queue
        /// array constants even before Begin runs. The workbook is kept for the life of the
        /// compiler and is consulted for sheets, external links, named items and the calculation
        /// source.
        /// </summary>
        internal FormulaCompiler(Workbook2 workbook) {
            this.workbook = workbook;
            this.extraDataLength = 0;
            this.extraData = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Resets everything one formula depends on. Row and column become the origin for relative
        /// offsets. Only the low eight bits of options survive the cast to the flags byte: bit
        /// value 1 turns relative addressing on, and bit value 16 is the recalculation mark. A new
        /// array-data list replaces the one that Encode may have set to null after the previous
        /// formula.
        /// </summary>
        internal void Begin(Cell cell, int row, int column, int options) {
            this.currentCell = cell;
            this.baseRow = row;
            this.baseColumn = column;
            this.flags = (byte)options;
            this.extraDataLength = 0;
            this.extraData = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Reads bit value 1 of flags. When it is set, non-absolute rows and columns are written as
        /// offsets from baseRow and baseColumn, and fixed-argument function tokens always use the
        /// reference-class code 33 whatever class was asked for.
        /// </summary>
        internal bool IsRelativeAddressing() => !((this.flags & 1) == 0);
        /// <summary>
        /// Reads bit value 16 of flags. Inside this class it is set only after a bracketed
        /// table-column reference reports, through ArrayFormulaReader, that the formula needs
        /// recalculation.
        /// </summary>
        internal bool NeedsRecalc() => !((this.flags & 16) == 0);
        internal void SetNeedsRecalc(bool value) {
            if(value) {
                this.flags |= 16;
                return;
            }
            // 239 is every bit except 16, so clearing the mark leaves the relative-addressing bit
            // and any other bits copied in by Begin untouched.
            this.flags &= 239;
        }
        /// <summary>
        /// Produces the full token stream for one tree. operandClass is the class wanted from the
        /// root, and argumentClass steers how far the array class spreads down to children. When
        /// withLength is true, the result starts with two bytes holding the token size. That size
        /// counts the optional prefix token but not the array-constant data appended at the end.
        /// Example: sin over two single cells measures 5 + 5 + 1 = 11 token bytes, so with a length
        /// prefix the buffer is 13 bytes long.
        /// </summary>
        internal byte[] Encode(FormulaNode root, BorderStyle2 operandClass, ArgumentClass argumentClass, bool withLength) {
            byte[] script = null;
            // MeasureNode has to run first. It encodes every node's bytes, may append default
            // child nodes, may switch node kinds to NamedFunction and may set
            // needsVolatileAttribute. The size, the prefix test and WriteTokens all rely on those
            // changes.
            int size = this.MeasureNode(root, operandClass, argumentClass, false);
            // The prefix token takes four bytes, and they are counted into size so that a length
            // prefix covers them as well.
            if(this.needsVolatileAttribute) size += 4;
            script = new byte[size + (withLength ? 2 : 0)];
            int offset = 0;
            if(withLength) {
                // BitConverter gives the int's four bytes; only the first two are kept, which on a
                // little-endian machine are the low sixteen bits of size.
                System.Array.Copy(System.BitConverter.GetBytes(size), 0, script, 0, 2);
                offset = 2;
            }
            // Writes the four-byte prefix as 25 and 1 followed by two bytes that are already zero
            // in the fresh array, so only the offset moves past them. The flag is cleared here so
            // the next formula encoded by this instance does not inherit it.
            if(this.needsVolatileAttribute) {
                script[offset++] = 25;
                script[offset++] = 1;
                offset += 2;
                this.needsVolatileAttribute = false;
            }
            // WriteTokens fills exactly the bytes MeasureNode counted, starting after any length
            // prefix and prefix token. The offset it returns is not checked against the buffer
            // length.
            offset = this.WriteTokens(root, script, offset);
            // Array-constant blocks queued by EncodeNode follow the tokens in the order they were
            // queued. Array constants are leaves in both passes and are reached left to right each
            // time, so the blocks line up with the array tokens in the stream.
            if(this.extraDataLength != 0) {
                byte[] result = new byte[script.Length + this.extraDataLength];
                System.Array.Copy(script, 0, result, 0, script.Length);
                int position = script.Length;
                for(int i = 0; i < this.extraData.Count; i++) {
                    byte[] chunk = (byte[])this.extraData[i];
                    System.Array.Copy(chunk, 0, result, position, chunk.Length);
                    position += chunk.Length;
                }
                // Dropping the list means Begin has to run again before another formula carrying
                // array constants is encoded, because EncodeNode adds to this list without
                // recreating it.
                this.extraData = null;
                this.extraDataLength = 0;
                return result;
            }
            return script;
        }
        /// <summary>
        /// Returns the byte size of node and its subtree. As a side effect, it encodes each node
        /// through EncodeNode. A parent is encoded before its children, so the classes it chooses
        /// flow down to them. forceArray tells the node that some ancestor forced array evaluation.
        /// </summary>
        private int MeasureNode(FormulaNode node, BorderStyle2 operandClass, ArgumentClass argumentClass, bool forceArray) {
            int size = 0;
            BorderStyle2[] childClasses = this.EncodeNode(node, operandClass, argumentClass);
            // Promotes value-class tokens to their array-class forms when array evaluation is
            // forced. Each listed first byte plus 32 is the array-class code, matching the 65/97,
            // 66/98, 68/100 and 90/122 pairs written elsewhere in this class. Nodes already asked
            // for the array class are left alone, and any first byte not listed is not touched.
            if(operandClass != BorderStyle2.Array) {
                if(forceArray) {
                    switch(node.GetData()[0]) {
                        case 65:
                        case 66:
                        case 67:
                        case 68:
                        case 69:
                        case 70:
                        case 71:
                        case 72:
                        case 73:
                        case 90:
                        case 91:
                        case 92:
                        case 93:
                        node.GetData()[0] += (byte)32;
                        break;
                    }
                }
            }
            // Array constants keep their rows in children[0] rather than as subnodes, so their
            // children are never walked. Their token size is already in their own data, and their
            // values were queued as extra data.
            if(node.GetNodeKind() != NodeKind.ArrayConstant && node.GetChildren() != null && node.GetChildren().Count > 0) {
                for(int i = 0; i < node.GetChildren().Count; i++) {
                    FormulaNode child = (FormulaNode)node.GetChildren()[i];
                    BorderStyle2 childClass;
                    // Picks each child's class from the list EncodeNode returned. The class is
                    // taken by position, and the last entry is repeated for extra arguments, so a
                    // three-entry list serves a seven-argument call. When no list or an empty one
                    // was returned, the child gets Reference.
                    if(childClasses != null && childClasses.Length != 0)
                        if(i >= childClasses.Length) childClass = childClasses[childClasses.Length - 1];
                        else childClass = childClasses[i];
                    else childClass = BorderStyle2.Reference;
                    bool childForceArray;
                    // A forced ancestor forces every descendant. Otherwise, a reference-argument
                    // context forces only children that need arrays, while value or array contexts
                    // also force children that take references. Any other argumentClass forces
                    // nothing.
                    if(!(childForceArray = forceArray)) {
                        switch(argumentClass) {
                            case ArgumentClass.Reference:
                            childForceArray = childClass == BorderStyle2.Array;
                            break;
                            case ArgumentClass.Value:
                            case ArgumentClass.Array:
                            childForceArray = childClass == BorderStyle2.Array || childClass == BorderStyle2.Reference;
                            break;
                        }
                    }
                    // argumentClass is passed down unchanged. Only the operand class and the force
                    // flag vary from child to child.
                    size += this.MeasureNode(child, childClass, argumentClass, childForceArray);
                }
            }
            // Besides each node's own bytes, some kinds get bytes in WriteTokens that belong to no
            // node. An 'and' function reserves four bytes per argument for its jump tokens, a
            // named function reserves four for the trailing call token, and a union reserves one
            // separator byte per argument after the first. The kind tested here is the one left
            // after EncodeNode, which may have changed it to NamedFunction.
            int total = size + node.GetData().Length;
            if(node.GetNodeKind() == NodeKind.Function) {
                string name = node.GetName();
                if (name != null && name == "and")
                    total += node.GetChildren().Count * 4;
            } else if(node.GetNodeKind() == NodeKind.NamedFunction) {
                total += 4;
            } else if(node.GetNodeKind() == NodeKind.Union) {
                total += node.GetChildren().Count - 1;
            }
            return total;
        }
        /// <summary>
        /// Second pass: copies each node's bytes into buffer at offset in postfix order and returns
        /// the next free offset. The buffer must come from MeasureNode's total for the same tree,
        /// because the extra jump, call and separator bytes written here are the ones MeasureNode
        /// reserved, and nothing else checks the space.
        /// </summary>
        internal int WriteTokens(FormulaNode node, byte[] buffer, int offset) {
            switch(node.GetNodeKind()) {
                // Only the fixed eight-byte placeholder token is written here. The element values
                // were queued as extra data and are added by Encode after the last token.
                case NodeKind.ArrayConstant:
                    Array.Copy(node.GetData(), 0, buffer, offset, node.GetData().Length);
                    offset += node.GetData().Length;
                    return offset;
                case NodeKind.Function:
                    if(node.GetChildren() != null && node.GetChildren().Count > 0) {
                        string text = node.GetName();
                        // 'and' is written with jump tokens placed between its arguments. After
                        // the first argument comes a token 25, 2 whose last two bytes are a
                        // placeholder. jumpStart marks the byte right after that token, and the
                        // placeholder is later patched with the distance from jumpStart to the end
                        // of the next jump token.
                        if(text != null && text == "and")
                        {
                            int jumpStart = 0;
                            for(int i = 0; i < node.GetChildren().Count; i++)
                            {
                                FormulaNode child = (FormulaNode)node.GetChildren()[i];
                                offset = this.WriteTokens(child, buffer, offset);
                                switch (i)
                                {
                                // The two placeholder bytes stay zero for now and are patched once
                                // the second argument's length is known.
                                case 0:
                                    buffer[offset] = 25;
                                    buffer[offset + 1] = 2;
                                    offset += 4;
                                    jumpStart = offset;
                                    break;
                                case 1:
                                    buffer[offset] = 25;
                                    buffer[offset + 1] = 8;
                                    // With exactly two arguments, the second jump token holds the
                                    // sixteen-bit value 3 and closes the chain. Example: a 5-byte
                                    // first argument ends at 5, the jump token fills bytes 5 to 8
                                    // and jumpStart is 9. A 5-byte second argument fills 9 to 13,
                                    // this token fills 14 to 17, and offset becomes 18. Then 18 -
                                    // 9 = 9 is written into bytes 7 and 8.
                                    if (node.GetChildren().Count <= 2)
                                    {
                                        buffer[offset + 2] = 3;
                                        buffer[offset + 3] = 0;
                                        offset += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                    }
                                    else
                                    {
                                        // With more than two arguments, the first placeholder is
                                        // patched now. This token's own last two bytes stay zero,
                                        // and jumpStart moves past it so the third argument's
                                        // length can be measured.
                                        offset += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart)), 0, buffer, jumpStart - 2, 2);
                                        jumpStart = offset;
                                    }
                                    break;
                                // After the third argument, the closing token also holds 3. The
                                // patch into the second token's last two bytes is the measured
                                // distance plus 3.
                                case 2:
                                    buffer[offset] = 25;
                                    buffer[offset + 1] = 8;
                                    buffer[offset + 2] = 3;
                                    buffer[offset + 3] = 0;
                                    offset += 4;
                                    Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpStart + 3)), 0, buffer, jumpStart - 2, 2);
                                    break;
                                }
                            }
                        }
                        else {
                            // Postfix order: every argument's tokens come before the function
                            // token, and each recursive call continues from the offset the
                            // previous one returned.
                            for(int j = 0; j < node.GetChildren().Count; j++) {
                                FormulaNode child = (FormulaNode)node.GetChildren()[j];
                                offset = this.WriteTokens(child, buffer, offset);
                            }
                        }
                    }
                    // Runs for every function node, including 'and' and calls without arguments,
                    // so the function's own token always ends its span of bytes.
                    Array.Copy(node.GetData(), 0, buffer, offset, node.GetData().Length);
                    offset += node.GetData().Length;
                    return offset;
                // The name token is written before the arguments and a four-byte call token after
                // them, so the name is carried like one more argument.
                case NodeKind.NamedFunction:
                    Array.Copy(node.GetData(), 0, buffer, offset, node.GetData().Length);
                    offset += node.GetData().Length;
                    if(node.GetChildren() != null && node.GetChildren().Count > 0) {
                        for(int i = 0; i < node.GetChildren().Count; i++) {
                            FormulaNode child = (FormulaNode)node.GetChildren()[i];
                            offset = this.WriteTokens(child, buffer, offset);
                        }
                    }
                    // A name token whose first byte is 99 (the array-class code that EncodeName
                    // and EncodeUserFunctionName use for a local name) gets the array-class call
                    // code 98. Every other name, external names included, gets 66.
                    if(node.GetData()[0] == 99) {
                        buffer[offset] = 98;
                    }
                    else {
                        buffer[offset] = 66;
                    }

                    // The count byte includes the name token itself: a named function with two
                    // arguments records 3, and one with no child list records 1. The third byte is
                    // 255 and the fourth stays zero, which gives the four bytes MeasureNode
                    // reserved.
                    if(node.GetChildren() == null) {
                        buffer[offset + 1] = 1;
                    }
                    else {
                        buffer[offset + 1] = (byte)(node.GetChildren().Count + 1);
                    }

                    buffer[offset + 2] = byte.MaxValue;
                    offset += 4;
                    return offset;
                // Each argument after the first is followed by separator byte 16, and the whole
                // union ends with byte 21. Example with three references r1, r2 and r3: r1 r2 16
                // r3 16 21. MeasureNode's count-minus-one term covers the two separators.
                case NodeKind.Union:
                    if(node.GetChildren() != null && node.GetChildren().Count > 0) {
                        for(int i = 0; i < node.GetChildren().Count; i++) {
                            FormulaNode child = (FormulaNode)node.GetChildren()[i];
                            offset = this.WriteTokens(child, buffer, offset);
                            if(i != 0)
                                buffer[offset++] = 16;
                        }
                    }
                    buffer[offset++] = 21;
                    return offset;
                // Operators, operands and every other kind: children first, then the node's own
                // bytes, so a binary operator's token follows both operands.
                default:
                    if(node.GetChildren() != null && node.GetChildren().Count > 0) {
                        for(int i = 0; i < node.GetChildren().Count; i++) {
                            FormulaNode child = (FormulaNode)node.GetChildren()[i];
                            offset = this.WriteTokens(child, buffer, offset);
                        }
                    }
                    Array.Copy(node.GetData(), 0, buffer, offset, node.GetData().Length);
                    offset += node.GetData().Length;
                    return offset;
            }
        }
        /// <summary>
        /// Fills node's token bytes according to its kind and name, and returns the operand classes
        /// its arguments should use; MeasureNode reads that list by position. The order of checks
        /// is: special kinds, the operand keyword table, the case-sensitive function table, then
        /// operand or named-function encoding. A wrong argument count throws FormulaException with
        /// symbolErrorMessage, which stops the whole Encode.
        /// </summary>
        private BorderStyle2[] EncodeNode(FormulaNode node, BorderStyle2 operandClass, ArgumentClass argumentClass) {
            if(node.GetNodeKind() == NodeKind.MacroFunction) {
                // A macro call can take up to 254 arguments, because the count byte stores count +
                // 1 and 254 arguments already give 255.
                int count = (node.GetChildren() == null) ? 0 : node.GetChildren().Count;
                if(count > 254)
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // The operand class chooses 34, 66 or 98 as the first byte, and any other class
                // leaves it zero. The third byte is 255 and the fourth stays zero.
                node.SetData(new byte[4]);
                switch (operandClass)
                {
                case BorderStyle2.Reference:
                    node.GetData()[0] = 34;
                    break;
                case BorderStyle2.Value:
                    node.GetData()[0] = 66;
                    break;
                case BorderStyle2.Array:
                    node.GetData()[0] = 98;
                    break;
                }
                node.GetData()[1] = (byte)(count + 1);
                node.GetData()[2] = 255;
                return BuiltinFunctionInfo.ampw;
            }
            // An array constant's first child is either null for an empty array or a grid of
            // element nodes, one inner array per row.
            if(node.GetNodeKind() == NodeKind.ArrayConstant)
            {
                if (node.GetChildren() != null && node.GetChildren().Count != 0)
                {
                    object first = node.GetChildren()[0];
                    // A null first child means an empty array. The eight-byte token gets 96 as its
                    // first byte, and a three-byte header of zeros is queued as extra data with no
                    // element values after it.
                    if (first == null)
                    {
                        node.SetData(new byte[8]);
                        node.GetData()[0] = 96;
                        this.extraDataLength += 3;
                        this.extraData.Add(new byte[3]);
                        return BuiltinFunctionInfo.ampx;
                    }
                    // For a grid of rows, every element is encoded by EncodeArrayElement and
                    // queued after a three-byte header. The header holds the column count minus
                    // one in one byte, then the row count minus one in two bytes. Example: two
                    // rows of two numbers give header 1, 1, 0 and four 9-byte values, 39 bytes in
                    // all. The column count is taken from the first row only.
                    if (first is FormulaNode[][])
                    {
                        FormulaNode[][] rows = (FormulaNode[][])first;
                        node.SetData(new byte[8]);
                        // Value class gets 64 and every other class gets 96. The other seven bytes
                        // of the token stay zero.
                        if (operandClass == BorderStyle2.Value)
                            node.GetData()[0] = 64;
                        else
                            node.GetData()[0] = 96;
                        System.Collections.ArrayList values = new System.Collections.ArrayList();
                        int length = 3;
                        for (int i = 0; i < rows.Length; i++)
                        {
                            for (int j = 0; j < rows[i].Length; j++)
                            {
                                FormulaNode element = rows[i][j];
                                this.EncodeArrayElement(element);
                                values.Add(element.GetData());
                                length += element.GetData().Length;
                            }
                        }
                        byte[] block = new byte[length];
                        this.extraData.Add(block);
                        this.extraDataLength += length;
                        block[0] = (byte)(rows[0].Length - 1);
                        System.Array.Copy(System.BitConverter.GetBytes((ushort)(rows.Length - 1)), 0, block, 1, 2);
                        int position = 3;
                        for (int k = 0; k < values.Count; k++)
                        {
                            byte[] value = (byte[])values[k];
                            System.Array.Copy(value, 0, block, position, value.Length);
                            position += value.Length;
                        }
                    }
                    return BuiltinFunctionInfo.ampx;
                }
                // An array constant with no children, or a null child list, is rejected.
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }

            string text = node.GetName();
            // A node without a name becomes the one-byte token 22 and hands the shared ampw list
            // to its arguments.
            if(text == null) {
                node.SetData(new byte[1]);
                node.GetData()[0] = 22;
                return BuiltinFunctionInfo.ampw;
            }
            // Operands are matched case-insensitively, after lowercasing with the invariant
            // culture, against a small keyword table built on first use.
            if(node.GetNodeKind() == NodeKind.Operand) {
                string key;
                if((key = text.ToLowerInvariant()) != null) {
                    // The table is created once and kept in a static field, so later compilers
                    // reuse it instead of rebuilding it.
                    if(cdo.LookupCache2.izo == null) {
                        cdo.LookupCache2.izo = new System.Collections.Generic.Dictionary<string, int>(12) {
                            {
                                "",
                                0
                            },
                            {
                                "true",
                                1
                            },
                            {
                                "on",
                                2
                            },
                            {
                                "yes",
                                3
                            },
                            {
                                "intorignt",
                                4
                            },
                            {
                                "mid",
                                5
                            },
                            {
                                "bit",
                                6
                            },
                            {
                                "extorignt",
                                7
                            },
                            {
                                "chr",
                                8
                            },
                            {
                                "hex",
                                9
                            },
                            {
                                "str",
                                10
                            },
                            {
                                "enum",
                                11
                            }
                        };
                    }
                    int constantIndex;
                    // Keywords map to literal tokens instead of references. The empty name and
                    // 'true' become the three-byte token 23 with zero length, the same bytes
                    // EncodeOperand makes for an empty quoted string. The seven keywords from 'on'
                    // to 'chr' become token 28 with a second byte out of 0, 7, 15, 23, 29, 36 and
                    // 42, the same values the array-element table writes. 'hex' and 'str' become
                    // token 29 with 0 and 1.
                    if(cdo.LookupCache2.izo.TryGetValue(key, out constantIndex)) {
                        switch(constantIndex) {
                            case 0:
                            case 1:
                            node.SetData(new byte[3]);
                            node.GetData()[0] = 23;
                            return BuiltinFunctionInfo.ampv;
                            case 2:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 0;
                            return BuiltinFunctionInfo.ampv;
                            case 3:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 7;
                            return BuiltinFunctionInfo.ampv;
                            case 4:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 15;
                            return BuiltinFunctionInfo.ampv;
                            case 5:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 23;
                            return BuiltinFunctionInfo.ampv;
                            case 6:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 29;
                            return BuiltinFunctionInfo.ampv;
                            case 7:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 36;
                            return BuiltinFunctionInfo.ampv;
                            case 8:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 28;
                            node.GetData()[1] = 42;
                            return BuiltinFunctionInfo.ampv;
                            case 9:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 29;
                            node.GetData()[1] = 0;
                            return BuiltinFunctionInfo.ampw;
                            case 10:
                            node.SetData(new byte[2]);
                            node.GetData()[0] = 29;
                            node.GetData()[1] = 1;
                            return BuiltinFunctionInfo.ampw;
                            // 'enum' writes the single byte 21 and hands its own class down to all
                            // its arguments, unlike the other keywords, which return shared lists.
                            case 11:
                            node.SetData(new byte[1]);
                            node.GetData()[0] = 21;
                            return new BorderStyle2[] {
                                operandClass
                            };
                        }
                    }
                }
                // Any other operand is a string, number or reference, and EncodeOperand decides
                // which.
                this.EncodeOperand(node, operandClass);
                return BuiltinFunctionInfo.ampw;
            }
            // Function names are looked up exactly as written, with no case folding. 'SIN'
            // therefore misses the table and falls through to the code after it, and mixed-case
            // entries such as 'setFont' or 'cosiS' only match with that exact case.
            string key2;
            if((key2 = text) != null) {
                if(cdo.LookupCache2.izp == null) {
                    // Built once and shared like the operand table. Each of the 259 names maps to
                    // the case number that the switch below handles.
                    cdo.LookupCache2.izp = new System.Collections.Generic.Dictionary<string, int>(259) {
                        {
                            "sin",
                            0
                        },
                        {
                            "cos",
                            1
                        },
                        {
                            "exp",
                            2
                        },
                        {
                            "log",
                            3
                        },
                        {
                            "pow",
                            4
                        },
                        {
                            "abs",
                            5
                        },
                        {
                            "dec",
                            6
                        },
                        {
                            "knots",
                            7
                        },
                        {
                            "sum",
                            8
                        },
                        {
                            "sqrt",
                            9
                        },
                        {
                            "dchar",
                            10
                        },
                        {
                            "nogap",
                            11
                        },
                        {
                            "getipi",
                            12
                        },
                        {
                            "getisi",
                            13
                        },
                        {
                            "count",
                            14
                        },
                        {
                            "getms",
                            15
                        },
                        {
                            "getmn",
                            16
                        },
                        {
                            "nounits",
                            17
                        },
                        {
                            "isnum",
                            18
                        },
                        {
                            "inum",
                            19
                        },
                        {
                            "roman",
                            20
                        },
                        {
                            "getfs",
                            21
                        },
                        {
                            "keychar",
                            22
                        },
                        {
                            "getclip",
                            23
                        },
                        {
                            "bin",
                            24
                        },
                        {
                            "diacom",
                            25
                        },
                        {
                            "decom",
                            26
                        },
                        {
                            "twunit",
                            27
                        },
                        {
                            "fix",
                            28
                        },
                        {
                            "int",
                            29
                        },
                        {
                            "off",
                            30
                        },
                        {
                            "misschr",
                            31
                        },
                        {
                            "nostr",
                            32
                        },
                        {
                            "nons",
                            33
                        },
                        {
                            "nossl",
                            34
                        },
                        {
                            "nosp",
                            35
                        },
                        {
                            "sumall",
                            36
                        },
                        {
                            "nosst",
                            37
                        },
                        {
                            "getdecd",
                            38
                        },
                        {
                            "nocrv",
                            39
                        },
                        {
                            "lob",
                            40
                        },
                        {
                            "lobrcost",
                            41
                        },
                        {
                            "getlept",
                            42
                        },
                        {
                            "getband",
                            43
                        },
                        {
                            "noph",
                            44
                        },
                        {
                            "gettinc",
                            45
                        },
                        {
                            "gethacc",
                            46
                        },
                        {
                            "noadjbr",
                            47
                        },
                        {
                            "modv",
                            48
                        },
                        {
                            "getvtac",
                            49
                        },
                        {
                            "getbtac",
                            50
                        },
                        {
                            "getmoob",
                            51
                        },
                        {
                            "getmx",
                            52
                        },
                        {
                            "getmy",
                            53
                        },
                        {
                            "strcmp",
                            54
                        },
                        {
                            "iscrv",
                            55
                        },
                        {
                            "arrown",
                            56
                        },
                        {
                            "arrownlen",
                            57
                        },
                        {
                            "arrnsh",
                            58
                        },
                        {
                            "arrnshlen",
                            59
                        },
                        {
                            "arrowhead",
                            60
                        },
                        {
                            "fixposl",
                            61
                        },
                        {
                            "fixbindl",
                            62
                        },
                        {
                            "cosiS",
                            63
                        },
                        {
                            "sinnp",
                            64
                        },
                        {
                            "sinpn",
                            65
                        },
                        {
                            "cosnn",
                            66
                        },
                        {
                            "cosinp",
                            67
                        },
                        {
                            "cosnip",
                            68
                        },
                        {
                            "cosipn",
                            69
                        },
                        {
                            "cosnpn",
                            70
                        },
                        {
                            "sinnpp",
                            71
                        },
                        {
                            "cosSiS",
                            72
                        },
                        {
                            "scosiS",
                            73
                        },
                        {
                            "setFont",
                            74
                        },
                        {
                            "sqrtS",
                            75
                        },
                        {
                            "rband",
                            76
                        },
                        {
                            "rphon",
                            77
                        },
                        {
                            "asin",
                            78
                        },
                        {
                            "acos",
                            79
                        },
                        {
                            "atan",
                            80
                        },
                        {
                            "tan",
                            81
                        },
                        {
                            "mod",
                            82
                        },
                        {
                            "tuning",
                            83
                        },
                        {
                            "tuningchark",
                            84
                        },
                        {
                            "timeIO",
                            85
                        },
                        {
                            "timeIODM",
                            86
                        },
                        {
                            "timeIO1",
                            87
                        },
                        {
                            "timeIO1DM",
                            88
                        },
                        {
                            "timeIO2",
                            89
                        },
                        {
                            "timeIO2DM",
                            90
                        },
                        {
                            "beatfrac",
                            91
                        },
                        {
                            "wac",
                            92
                        },
                        {
                            "maxIO",
                            93
                        },
                        {
                            "minIO",
                            94
                        },
                        {
                            "clipIO",
                            95
                        },
                        {
                            "maxIO1",
                            96
                        },
                        {
                            "minIO1",
                            97
                        },
                        {
                            "clipIO1",
                            98
                        },
                        {
                            "maxIO2",
                            99
                        },
                        {
                            "minIO2",
                            100
                        },
                        {
                            "clipIO2",
                            101
                        },
                        {
                            "last",
                            102
                        },
                        {
                            "lastn",
                            103
                        },
                        {
                            "lastIO",
                            104
                        },
                        {
                            "lastnIO",
                            105
                        },
                        {
                            "lastIO1",
                            106
                        },
                        {
                            "lastn1IO",
                            107
                        },
                        {
                            "lastIO2",
                            108
                        },
                        {
                            "lastn2IO",
                            109
                        },
                        {
                            "acc",
                            110
                        },
                        {
                            "appr",
                            111
                        },
                        {
                            "mmov",
                            112
                        },
                        {
                            "movslast",
                            113
                        },
                        {
                            "marked",
                            114
                        },
                        {
                            "amark",
                            115
                        },
                        {
                            "amarkchark",
                            116
                        },
                        {
                            "pmark",
                            117
                        },
                        {
                            "pmarkchark",
                            118
                        },
                        {
                            "phmark",
                            119
                        },
                        {
                            "phmarkchark",
                            120
                        },
                        {
                            "arpeg",
                            121
                        },
                        {
                            "beam",
                            122
                        },
                        {
                            "beamsafter",
                            123
                        },
                        {
                            "beamsbefore",
                            124
                        },
                        {
                            "beambnas",
                            125
                        },
                        {
                            "staffl",
                            126
                        },
                        {
                            "staffli",
                            127
                        },
                        {
                            "fermataabove",
                            128
                        },
                        {
                            "fermatabelow",
                            129
                        },
                        {
                            "tenuto",
                            130
                        },
                        {
                            "hairpin",
                            131
                        },
                        {
                            "trillm",
                            132
                        },
                        {
                            "penta",
                            133
                        },
                        {
                            "bpenta",
                            134
                        },
                        {
                            "iembed",
                            135
                        },
                        {
                            "iembedu",
                            136
                        },
                        {
                            "dotright",
                            137
                        },
                        {
                            "dotleft",
                            138
                        },
                        {
                            "clefvar",
                            139
                        },
                        {
                            "clefshow",
                            140
                        },
                        {
                            "clefhide",
                            141
                        },
                        {
                            "clefvis",
                            142
                        },
                        {
                            "shide",
                            143
                        },
                        {
                            "hkeep",
                            144
                        },
                        {
                            "sysequals",
                            145
                        },
                        {
                            "nosysupper",
                            146
                        },
                        {
                            "hidebarlines",
                            147
                        },
                        {
                            "hidemnums",
                            148
                        },
                        {
                            "showmnums",
                            149
                        },
                        {
                            "hidetabs",
                            150
                        },
                        {
                            "showtabs",
                            151
                        },
                        {
                            "fontvar",
                            152
                        },
                        {
                            "dfontvar",
                            153
                        },
                        {
                            "pfontvar",
                            154
                        },
                        {
                            "mfontvar",
                            155
                        },
                        {
                            "chfontvar",
                            156
                        },
                        {
                            "schfontvar",
                            157
                        },
                        {
                            "glfontvar",
                            158
                        },
                        {
                            "glofontvar",
                            159
                        },
                        {
                            "beampos",
                            160
                        },
                        {
                            "beamhair",
                            161
                        },
                        {
                            "rule",
                            162
                        },
                        {
                            "hrule",
                            163
                        },
                        {
                            "lyrlineon",
                            164
                        },
                        {
                            "midivel",
                            165
                        },
                        {
                            "rgbcolor",
                            166
                        },
                        {
                            "rgbcolour",
                            167
                        },
                        {
                            "rphonvar",
                            168
                        },
                        {
                            "barvar",
                            169
                        },
                        {
                            "barnumvar",
                            170
                        },
                        {
                            "beampbefore",
                            171
                        },
                        {
                            "eninvishide",
                            172
                        },
                        {
                            "rbphon",
                            173
                        },
                        {
                            "caesurashort",
                            174
                        },
                        {
                            "mrepton",
                            175
                        },
                        {
                            "cbreak",
                            176
                        },
                        {
                            "cbreaksys",
                            177
                        },
                        {
                            "piecemargins",
                            178
                        },
                        {
                            "ottavanodash",
                            179
                        },
                        {
                            "ottavat",
                            180
                        },
                        {
                            "showtimesig",
                            181
                        },
                        {
                            "showkeysig",
                            182
                        },
                        {
                            "slur",
                            183
                        },
                        {
                            "bmark",
                            184
                        },
                        {
                            "lyrsep",
                            185
                        },
                        {
                            "hidekeysig",
                            186
                        },
                        {
                            "hidetimesig",
                            187
                        },
                        {
                            "pdash",
                            188
                        },
                        {
                            "rphonrepeat",
                            189
                        },
                        {
                            "griff",
                            190
                        },
                        {
                            "dim",
                            191
                        },
                        {
                            "rfrac",
                            192
                        },
                        {
                            "upstem",
                            193
                        },
                        {
                            "dwstem",
                            194
                        },
                        {
                            "cadd",
                            195
                        },
                        {
                            "caddall",
                            196
                        },
                        {
                            "ctranspose",
                            197
                        },
                        {
                            "cshow",
                            198
                        },
                        {
                            "xshow",
                            199
                        },
                        {
                            "cignget",
                            200
                        },
                        {
                            "cignstop",
                            201
                        },
                        {
                            "cignore",
                            202
                        },
                        {
                            "pvar",
                            203
                        },
                        {
                            "rvar",
                            204
                        },
                        {
                            "dvar",
                            205
                        },
                        {
                            "decoroff",
                            206
                        },
                        {
                            "decoron",
                            207
                        },
                        {
                            "pvarlet",
                            208
                        },
                        {
                            "pvarlen",
                            209
                        },
                        {
                            "pshow",
                            210
                        },
                        {
                            "phide",
                            211
                        },
                        {
                            "pvarset",
                            212
                        },
                        {
                            "xstem",
                            213
                        },
                        {
                            "gstem",
                            214
                        },
                        {
                            "igtook",
                            215
                        },
                        {
                            "head",
                            216
                        },
                        {
                            "hshape",
                            217
                        },
                        {
                            "hstyle",
                            218
                        },
                        {
                            "xit",
                            219
                        },
                        {
                            "hwait",
                            220
                        },
                        {
                            "nozero",
                            221
                        },
                        {
                            "nohe",
                            222
                        },
                        {
                            "nogr",
                            223
                        },
                        {
                            "notacend",
                            224
                        },
                        {
                            "jump",
                            225
                        },
                        {
                            "jumpequals",
                            226
                        },
                        {
                            "mc",
                            227
                        },
                        {
                            "mt",
                            228
                        },
                        {
                            "me",
                            229
                        },
                        {
                            "dk",
                            230
                        },
                        {
                            "rcap",
                            231
                        },
                        {
                            "nocombine",
                            232
                        },
                        {
                            "top",
                            233
                        },
                        {
                            "bot",
                            234
                        },
                        {
                            "raw",
                            235
                        },
                        {
                            "composite",
                            236
                        },
                        {
                            "ignore",
                            237
                        },
                        {
                            "unknown",
                            238
                        },
                        {
                            "terminator",
                            239
                        },
                        {
                            "gnote",
                            240
                        },
                        {
                            "graceadjust",
                            241
                        },
                        {
                            "gbright",
                            242
                        },
                        {
                            "gright",
                            243
                        },
                        {
                            "gleft",
                            244
                        },
                        {
                            "ggright",
                            245
                        },
                        {
                            "ggleft",
                            246
                        },
                        {
                            "cross",
                            247
                        },
                        {
                            "noteshead",
                            248
                        },
                        {
                            "noteshape",
                            249
                        },
                        {
                            "notestyle",
                            250
                        },
                        {
                            "adjabove",
                            251
                        },
                        {
                            "spiky",
                            252
                        },
                        {
                            "tonguel",
                            253
                        },
                        {
                            "nobetweens",
                            254
                        },
                        {
                            "alignabove",
                            255
                        },
                        {
                            "alignbelow",
                            256
                        },
                        {
                            "hideclefs",
                            257
                        },
                        {
                            "showclefs",
                            258
                        }
                    };
                }
                int functionIndex;
                // Each case checks the argument count its name allows and throws FormulaException
                // with symbolErrorMessage otherwise. Most cases then emit either a three-byte
                // fixed-argument token through EncodeFixedFunction, for an exact count, or a
                // four-byte token with a count byte through EncodeVariableFunction, when the count
                // may vary. The first cases emit one-byte operator tokens instead.
                if (cdo.LookupCache2.izp.TryGetValue(key2, out functionIndex)) { switch (functionIndex)
                {
                case 0:
                    // 'sin' accepts exactly two arguments and becomes the one-byte token 15. Like
                    // a few other one-byte cases, it returns ampw rather than ampv as its argument
                    // classes.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 15;
                        return BuiltinFunctionInfo.ampw;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 1:
                    // One argument gives token 18 and two give token 3, so the same name yields
                    // different operators by arity. Zero arguments, more than two, or a null list
                    // throw.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0) && (node.GetChildren().Count <= 2))
                    {
                        node.SetData(new byte[1]);
                        if (node.GetChildren().Count == 1)
                            node.GetData()[0] = 18;
                        if (node.GetChildren().Count == 2)
                            node.GetData()[0] = 3;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 2:
                    // Same arity split as 'cos': 19 for one argument and 4 for two.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0) && (node.GetChildren().Count <= 2))
                    {
                        node.SetData(new byte[1]);
                        if (node.GetChildren().Count == 1)
                            node.GetData()[0] = 19;
                        if (node.GetChildren().Count == 2)
                            node.GetData()[0] = 4;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 3:
                    // 'log', 'pow', 'abs' and 'dec' each need exactly two arguments and map
                    // one-to-one to tokens 5 through 8.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 5;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 4:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 6;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 5:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 7;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 6:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 8;
                        return BuiltinFunctionInfo.ampv;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'knots' has no argument check at all. Any count, even a null list, gives the
                // one-byte token 16.
                case 7:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 16;
                    return BuiltinFunctionInfo.ampw;
                // 'sum' here is the two-argument operator token 17. It is not a call token, so it
                // carries no count.
                case 8:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                    {
                        node.SetData(new byte[1]);
                        node.GetData()[0] = 17;
                        return BuiltinFunctionInfo.ampw;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // From here to case 16, the one-byte tokens are written without any argument
                // check.
                case 9:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 20;
                    return BuiltinFunctionInfo.ampv;
                // Like the 'enum' keyword, 'dchar' passes its own operand class to every argument
                // instead of a shared list.
                case 10:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 21;
                    return new BorderStyle2[] {
                        operandClass
                    };
                case 11:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 9;
                    return BuiltinFunctionInfo.ampv;
                case 12:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 11;
                    return BuiltinFunctionInfo.ampv;
                case 13:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 10;
                    return BuiltinFunctionInfo.ampv;
                case 14:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 12;
                    return BuiltinFunctionInfo.ampv;
                case 15:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 13;
                    return BuiltinFunctionInfo.ampv;
                case 16:
                    node.SetData(new byte[1]);
                    node.GetData()[0] = 14;
                    return BuiltinFunctionInfo.ampv;
                // 'nounits' needs one argument and becomes fixed function 24. A fixed token
                // carries no count byte, so the exact count is enforced here rather than recorded
                // in the stream.
                case 17:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 24, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 18:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 99, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 19:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 233, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'roman' is the one variable-count function with no argument check. With a null
                // or empty list its count byte stays zero.
                case 20:
                    return this.EncodeVariableFunction(node, 219, operandClass, argumentClass);
                case 21:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 214, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 22:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 98, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 23:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 232, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // The 'Count > 0' cases accept any count from one up, and the count byte records
                // how many arguments there were.
                case 24:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 36, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 25:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeVariableFunction(node, 18, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 26:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 18, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 27:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 97, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 28:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 234, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 29:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 269, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // Example: 'off' with two value-class arguments becomes 66, 2, 5, 0, which is the
                // class code, the count, and index 5 in two bytes.
                case 30:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 5, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 31:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 361, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 32:
                    // Ranges such as three to five arguments are checked in full before the
                    // variable token is written, so counts outside the range never reach the
                    // stream.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 270, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 33:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 272, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'nossl' takes exactly four arguments and becomes fixed index 273, which is
                // written as bytes 17 and 1 after the class byte.
                case 34:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 273, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 35:
                    // One or two arguments only; the count byte tells the reader which form was
                    // used.
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 125, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 36:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 288, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 37:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 111, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 38:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 274, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 39:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 275, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 40:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 306, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 41:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1))
                        return this.EncodeVariableFunction(node, 100, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 42:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 162, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 43:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 121, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'noph' inverts the usual check. More than one argument throws, while none or one
                // is accepted, including a null list, which leaves the count byte zero.
                case 44:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 1))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 9, operandClass, argumentClass);
                case 45:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 77, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 46:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 276, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 47:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1))
                        return this.EncodeVariableFunction(node, 336, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 48:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 277, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 49:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 307, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 50:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 16, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 51:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 230, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // Index 0 is a valid function index: 'getmx' with two value-class arguments gives
                // 66, 2, 0, 0.
                case 52:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 0, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 53:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 169, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 54:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 347, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 55:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 346, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 56:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 308, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 57:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 278, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 58:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 65, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 59:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 351, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 60:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 352, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 61:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 140, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 62:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 42, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 63:
                    // 'cosiS' accepts two or three arguments. Because the table match is
                    // case-sensitive, 'cosis' would not reach this case.
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 220, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 64:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 40, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 65:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 199, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 66:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 67, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 67:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 4 || node.GetChildren().Count == 5)))
                        return this.EncodeVariableFunction(node, 247, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 68:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 4 || node.GetChildren().Count == 5)))
                        return this.EncodeVariableFunction(node, 144, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 69:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 235, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 70:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 343, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // Only a missing child list is rejected here. An empty list passes and gives a
                // count byte of zero.
                case 71:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 318, operandClass, argumentClass);
                case 72:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 44, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 73:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 43, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 74:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 204, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 75:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 189, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 76:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 45, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 77:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 195, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 78:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 41, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 79:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 47, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 80:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 196, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 81:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 261, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 82:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 279, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 83:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 117, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 84:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 21, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 85:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 280, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 86:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 184, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'timeIO1' must have no arguments. A non-empty list throws, while a null or empty
                // one gives fixed function 35.
                case 87:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 35, operandClass, argumentClass);
                case 88:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 281, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 89:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 282, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 90:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 124, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 91:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 205, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 92:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1) && (node.GetChildren().Count <= 3))
                        return this.EncodeVariableFunction(node, 14, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 93:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 285, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 94:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 309, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 95:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 252, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 96:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 310, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 97:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 57, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 98:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 286, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 99:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 287, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 100:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 271, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 101:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 319, operandClass, argumentClass);
                case 102:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2))
                        return this.EncodeVariableFunction(node, 358, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 103:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 320, operandClass, argumentClass);
                case 104:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 101, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 105:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 71, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 106:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 1)))
                        return this.EncodeVariableFunction(node, 359, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 107:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 289, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 108:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 1, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 109:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 29, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'acc' is the only case that sets needsVolatileAttribute, which makes Encode put
                // the four-byte 25, 1 token in front of the whole formula. The flag is set during
                // MeasureNode, which runs before Encode tests it.
                case 110:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                    {
                        BorderStyle2[] classes = this.EncodeVariableFunction(node, 148, operandClass, argumentClass);
                        this.needsVolatileAttribute = true;
                        return classes;
                    }
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 111:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeVariableFunction(node, 244, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 112:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 25, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 113:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 311, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 114:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 4) && (node.GetChildren().Count <= 6))
                        return this.EncodeVariableFunction(node, 167, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 115:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 62, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 116:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 129, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 117:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 126, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 118:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 198, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 119:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 3, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 120:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 2, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 121:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 190, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 122:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 128, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 123:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 350, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 124:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 105, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 125:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 127, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 126:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 322, operandClass, argumentClass);
                case 127:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 325, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 128:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 115, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 129:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 208, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 130:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 32, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 131:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 211, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 132:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 49, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'penta' has no argument check and always becomes fixed function 22, whatever the
                // count.
                case 133:
                    return this.EncodeFixedFunction(node, 22, operandClass, argumentClass);
                case 134:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1) && (node.GetChildren().Count <= 2))
                        return this.EncodeVariableFunction(node, 109, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 135:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 23, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 136:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 290, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 137:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 291, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 138:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count <= 4) && (node.GetChildren().Count >= 1))
                        return this.EncodeVariableFunction(node, 51, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 139:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 292, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 140:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 28, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 141:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 112, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 142:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 64, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 143:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 7, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 144:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 362, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 145:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 227, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 146:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeVariableFunction(node, 163, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 147:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeVariableFunction(node, 164, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 148:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 31, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 149:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 210, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 150:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 6, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 151:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 363, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 152:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 72, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 153:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 61, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 154:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 165, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 155:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 39, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 156:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 330, operandClass, argumentClass);
                case 157:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 68, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'glofontvar' and 'beampos' also skip the argument check and always give fixed
                // functions 131 and 10.
                case 158:
                    return this.EncodeFixedFunction(node, 131, operandClass, argumentClass);
                case 159:
                    return this.EncodeFixedFunction(node, 10, operandClass, argumentClass);
                case 160:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 293, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 161:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 294, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 162:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 295, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 163:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 296, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 164:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 38, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 165:
                    if((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 74, operandClass, argumentClass);
                // The two spellings 'rgbcolor' and 'rgbcolour' are separate entries with different
                // rules: two arguments to fixed 353 here, three to five arguments to variable 58
                // in the next case.
                case 166:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 353, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 167:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 58, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 168:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2))
                        return this.EncodeVariableFunction(node, 11, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 169:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 298, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 170:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 78, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 171:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 37, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 172:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 312, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 173:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 328, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 174:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2) && (node.GetChildren().Count <= 3))
                        return this.EncodeVariableFunction(node, 329, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 175:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 299, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 176:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 360, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 177:
                    if((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 19, operandClass, argumentClass);
                case 178:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 59, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 179:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 300, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 180:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 337, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 181:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 4) && (node.GetChildren().Count <= 6))
                        return this.EncodeVariableFunction(node, 168, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 182:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 317, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 183:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1))
                        return this.EncodeVariableFunction(node, 183, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 184:
                    // 'bmark' throws only for a non-null list whose count is not one, so a null
                    // list also gets fixed function 114.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count != 1))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 114, operandClass, argumentClass);
                case 185:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 5))
                        return this.EncodeVariableFunction(node, 56, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 186:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 327, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 187:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 342, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 188:
                    if((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 63, operandClass, argumentClass);
                case 189:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 216, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 190:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 6))
                        return this.EncodeVariableFunction(node, 60, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 191:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 119, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 192:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 207, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 193:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 30, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 194:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 116, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 195:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 209, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 196:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 354, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 197:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    // With one argument, a second Operand child named 'terminator' is appended to
                    // the tree. MeasureNode walks the children after this call returns, so the
                    // added child is measured and written like any other; it is later encoded
                    // through the operand path, where that name is not a keyword. A tree encoded
                    // again keeps the added child.
                    if (node.GetChildren().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.SetName("terminator");
                        defaultArgument.SetNodeKind(NodeKind.Operand);
                        node.AddChild(defaultArgument);
                    }
                    // Zero arguments, or three or more, still fail at this check.
                    if (node.GetChildren().Count != 2)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 27, operandClass, argumentClass);
                case 198:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    // Same defaulting, with 'gnote' as the filled-in second argument.
                    if (node.GetChildren().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.SetName("gnote");
                        defaultArgument.SetNodeKind(NodeKind.Operand);
                        node.AddChild(defaultArgument);
                    }
                    if (node.GetChildren().Count != 2)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 213, operandClass, argumentClass);
                case 199:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    // Same defaulting again, with 'graceadjust' as the filled-in second argument,
                    // before fixed function 212.
                    if (node.GetChildren().Count == 1)
                    {
                        FormulaNode defaultArgument = new FormulaNode();
                        defaultArgument.SetName("graceadjust");
                        defaultArgument.SetNodeKind(NodeKind.Operand);
                        node.AddChild(defaultArgument);
                    }
                    if (node.GetChildren().Count != 2)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 212, operandClass, argumentClass);
                case 200:
                    // 'cignget' accepts no arguments or one. A null list is accepted too and
                    // leaves the count byte zero.
                    if((node.GetChildren() != null) && (node.GetChildren().Count > 1))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 8, operandClass, argumentClass);
                case 201:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 76, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 202:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 313, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 203:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 82, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 204:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 206, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 205:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 73, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 206:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 26, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 207:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 15, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 208:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 229, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 209:
                    if (node.GetChildren() == null)
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 323, operandClass, argumentClass);
                case 210:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 142, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 211:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 326, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 212:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 20, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 213:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 297, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 214:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 12, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 215:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 366, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 216:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 193, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 217:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 364, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 218:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 314, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 219:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 3 || node.GetChildren().Count == 4)))
                        return this.EncodeVariableFunction(node, 120, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 220:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2))
                        return this.EncodeVariableFunction(node, 344, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'nozero' goes through EncodeSum, which writes a set index into a variable-count
                // token instead of taking one from this switch.
                case 221:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeSum(node, operandClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 222:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 228, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 223:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 2 || node.GetChildren().Count == 3)))
                        return this.EncodeVariableFunction(node, 345, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 224:
                    // 'notacend' accepts up to 30 arguments, including none or a null list.
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 30))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeVariableFunction(node, 321, operandClass, argumentClass);
                case 225:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 304, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 226:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 305, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 227:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 303, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 228:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 143, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 229:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 130, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 230:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 17, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 231:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 231, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 232:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 301, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 233:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 48, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 234:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 3))
                        return this.EncodeFixedFunction(node, 66, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 235:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 141, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 236:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 332, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 237:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 221, operandClass, argumentClass);
                case 238:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 83, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 239:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 1) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 50, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 240:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 118, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 241:
                    if ((node.GetChildren() != null && node.GetChildren().Count == 2))
                        return this.EncodeFixedFunction(node, 331, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 242:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    return this.EncodeFixedFunction(node, 34, operandClass, argumentClass);
                case 243:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 197, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 244:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeFixedFunction(node, 316, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 245:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 86, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 246:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 113, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 247:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 33, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 248:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 46, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 249:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 367, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 250:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 194, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 251:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 365, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 252:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count > 0))
                        return this.EncodeVariableFunction(node, 222, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 253:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 3) && (node.GetChildren().Count <= 4))
                        return this.EncodeVariableFunction(node, 102, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 254:
                    if ((node.GetChildren() != null) && ((node.GetChildren().Count == 1 || node.GetChildren().Count == 2)))
                        return this.EncodeVariableFunction(node, 70, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                // 'alignabove' requires exactly four arguments yet uses the variable token, so its
                // count byte is always 4.
                case 255:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 4))
                        return this.EncodeVariableFunction(node, 302, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 256:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 215, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 257:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count == 1))
                        return this.EncodeFixedFunction(node, 69, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                case 258:
                    if ((node.GetChildren() != null) && (node.GetChildren().Count >= 2) && (node.GetChildren().Count <= 3))
                        return this.EncodeVariableFunction(node, 324, operandClass, argumentClass);
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                }
                }
            }
            // Reached only when the name is not in the function table. Any node that is not a call
            // is encoded as an operand and returns ampv; operand-kind nodes were already handled
            // above.
            if(node.GetNodeKind() != NodeKind.Function && node.GetNodeKind() != NodeKind.MacroFunction) {
                this.EncodeOperand(node, operandClass);
                return BuiltinFunctionInfo.ampv;
            }

            // Remaining calls are resolved by name against the built-in function list, add-ins or
            // workbook names.
            return this.EncodeNamedFunction(node, operandClass, argumentClass);
        }
        /// <summary>
        /// Encodes one array-constant element as a value record: a type byte, then the payload.
        /// Strings give 2 with a length and UTF-16 text. Valid enum names give 16 with a code.
        /// Numbers give 1 with eight bytes. The two hairpin words give 4 with a flag. A missing or
        /// empty name gives nine zero bytes.
        /// </summary>
        private void EncodeArrayElement(FormulaNode node) {
            string text = node.GetName();
            if(text != null && text.Length != 0)
            {
                // Quotes are stripped by dropping only the first and last characters; doubled
                // quotes inside are kept as written. An empty quoted string becomes the four-byte
                // string record with zero length.
                if (text[0] == '"')
                {
                    text = text.Substring(1, text.Length - 2);
                    if (text.Length == 0)
                    {
                        node.SetData(new byte[4]);
                        node.GetData()[0] = 2;
                        return;
                    }
                }
                else
                {
                    // Names accepted by EnumConverter.IsValidName become a nine-byte record 16,
                    // whose second byte comes from a small table matched with case. A valid name
                    // missing from that table keeps 0 there. This check runs before the number
                    // check.
                    if (EnumConverter.IsValidName(text))
                    {
                        node.SetData(new byte[9]);
                        node.GetData()[0] = 16;
                        string key;
                        if((key = text) != null) {
                            if (cdo.LookupCache2.izq == null)
                            {
                                cdo.LookupCache2.izq = new System.Collections.Generic.Dictionary<string, int>(7)
                                {
                                    {
                                        "t",
                                        0
                                    },
                                    {
                                        "om",
                                        1
                                    },
                                    {
                                        "ho",
                                        2
                                    },
                                    {
                                        "im",
                                        3
                                    },
                                    {
                                        "bd",
                                        4
                                    },
                                    {
                                        "mrb",
                                        5
                                    },
                                    {
                                        "bk",
                                        6
                                    }
                                };
                            }
                            int errorIndex;
                            if(cdo.LookupCache2.izq.TryGetValue(key, out errorIndex)) {
                                switch(errorIndex) {
                                    case 0:
                                    node.GetData()[1] = 7;
                                    break;
                                    case 1:
                                    node.GetData()[1] = 0;
                                    break;
                                    case 2:
                                    node.GetData()[1] = 42;
                                    break;
                                    case 3:
                                    node.GetData()[1] = 29;
                                    break;
                                    case 4:
                                    node.GetData()[1] = 36;
                                    break;
                                    case 5:
                                    node.GetData()[1] = 23;
                                    break;
                                    case 6:
                                    node.GetData()[1] = 15;
                                    break;
                                }
                            }
                        }
                        return;
                    }
                    else
                    {
                        // Plain numbers are parsed with the invariant culture, so '1.5' reads the
                        // same on every machine, and are stored as the eight-byte double after
                        // type 1.
                        if (WorkbookUtilities.IsPlainNumber(text))
                        {
                            double value = double.Parse(text, CultureInfo.InvariantCulture);
                            node.SetData(new byte[9]);
                            node.GetData()[0] = 1;
                            Array.Copy(BitConverter.GetBytes(value), 0, node.GetData(), 1, 8);
                            return;
                        }
                        // The hairpin words are compared after ToUpper, which uses the current
                        // culture. CRESC_HAIRPIN gets flag 1, and DIM_HAIRPIN leaves it 0.
                        if (text.ToUpper().Equals("CRESC\u005FHAIRPIN"))
                        {
                            node.SetData(new byte[9]);
                            node.GetData()[0] = 4;
                            node.GetData()[1] = 1;
                            return;
                        }
                        if (text.ToUpper().Equals("DIM\u005FHAIRPIN"))
                        {
                            node.SetData(new byte[9]);
                            node.GetData()[0] = 4;
                            return;
                        }
                    }
                }
                // Any other text, quoted or not, becomes a string record: type 2, the character
                // count in two bytes, flag 1, then two bytes per character. Example: ab gives 2,
                // 2, 0, 1, then 'a', 0, 'b', 0, eight bytes in all.
                node.SetData(new byte[4 + text.Length * 2]);
                node.GetData()[0] = 2;
                Array.Copy(BitConverter.GetBytes(text.Length), 0, node.GetData(), 1, 2);
                node.GetData()[3] = 1;
                Array.Copy(System.Text.Encoding.Unicode.GetBytes(text), 0, node.GetData(), 4, text.Length * 2);
                return;
            }
            // Null or empty names give nine zero bytes, a record whose type byte is 0.
            node.SetData(new byte[9]);
        }
        /// <summary>
        /// Chooses how an operand's text is stored: a quoted string literal, an integer or double
        /// literal, an external reference, a bracketed table-column reference, a single cell or
        /// range, or a comma-separated list of references. The result goes into node's data. On the
        /// way, the node's name may be rewritten, for example stripped of quotes or replaced by
        /// list parts.
        /// </summary>
        private void EncodeOperand(FormulaNode node, BorderStyle2 operandClass) {
            // The text must not be empty, since its first character is read unguarded. Literals
            // longer than 255 characters between the quotes are rejected, because the length byte
            // cannot hold more.
            if(node.GetName()[0] == '"' && node.GetName()[node.GetName().Length - 1] == '"') {
                if(node.GetName().Length - 2 > 255)
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                if(node.GetName() == "\u0027\u0027") {
                    node.SetData(new byte[3]);
                    node.GetData()[0] = 23;
                    return;
                }
                // Strips the outer quotes, then turns each pair of apostrophes into one double
                // quote. The length byte below counts the characters after this replacement.
                node.SetName(node.GetName().Substring(1, node.GetName().Length - 2));
                node.SetName(node.GetName().Replace("\u0027\u0027", "\u0022"));
                // One byte per character is used when ToAsciiBytes keeps the character count, with
                // flag byte 0. Otherwise the text is UTF-16 with flag 1. Example: abc gives 23, 3,
                // 0, 'a', 'b', 'c'.
                byte[] bytes = WorkbookUtilities.ToAsciiBytes(node.GetName());
                if(bytes.Length == node.GetName().Length)
                    node.SetData(new byte[bytes.Length + 3]);
                else {
                    bytes = Encoding.Unicode.GetBytes(node.GetName());
                    node.SetData(new byte[bytes.Length + 3]);
                    node.GetData()[2] = 1;
                }
                node.GetData()[1] = (byte)node.GetName().Length;
                Array.Copy(bytes, 0, node.GetData(), 3, bytes.Length);
                node.GetData()[0] = 23;
                return;
            }
            // Integers from 0 to 65535 get the three-byte token 30. Everything else, including
            // negatives, fractions and larger values, gets the nine-byte double token 31. Example:
            // 42 gives 30, 42, 0, while 42.5, -1 and 70000 each take nine bytes.
            if(WorkbookUtilities.IsPlainNumber(node.GetName())) {
                double number = double.Parse(node.GetName(), CultureInfo.InvariantCulture);
                if(!(number < 0.0) && !(number > 65535.0) && number - (double)((ushort)number) <= double.Epsilon) {
                    ushort value = (ushort)number;
                    node.SetData(new byte[3]);
                    node.GetData()[0] = 30;
                    Array.Copy(BitConverter.GetBytes(value), 0, node.GetData(), 1, 2);
                    return;
                }
                node.SetData(new byte[9]);
                node.GetData()[0] = 31;
                Array.Copy(BitConverter.GetBytes(number), 0, node.GetData(), 1, 8);
                return;
            }
            // Without a comma, the text is treated as one reference.
            if(node.GetName().IndexOf(',') == -1) {
                // A '|' marks an external reference. ResolveDdeReference returns two indexes,
                // which are stored as sixteen-bit values in the seven-byte token; its last two
                // bytes stay zero.
                if(this.IsExternalReference(node.GetName())) {
                    int[] indexes = EntryList2.ResolveDdeReference(this.workbook, node.GetName());
                    node.SetData(new byte[7]);
                    switch(operandClass) {
                        case BorderStyle2.Reference:
                        node.GetData()[0] = 57;
                        break;
                        case BorderStyle2.Value:
                        node.GetData()[0] = 89;
                        break;
                        case BorderStyle2.Array:
                        node.GetData()[0] = 121;
                        break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)indexes[0]), 0, node.GetData(), 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)indexes[1]), 0, node.GetData(), 3, 2);
                    return;
                }
                bool needsRecalc;
                // Bracketed text is a table-column reference, and ArrayFormulaReader encodes it
                // only when the workbook has no calculation source. The sheet position is -1 when
                // there is no current cell. If the reader reports that the formula needs
                // recalculation, flag bit 16 is set.
                if(this.workbook.GetCalculationSource() == null && this.IsArrayReference(node.GetName())) {
                    node.SetData(ArrayFormulaReader.EncodeTableColumnReference(this.workbook, (this.currentCell == null) ? -1 : this.currentCell.GetSheet().Sheet().Position(), this.baseRow, this.baseColumn, node.GetName(), operandClass, out needsRecalc));
                    if(needsRecalc)
                        this.SetNeedsRecalc(true);
                    return;
                }
                // IsSingleReference decides by whichever of ':' and '!' appears last. Ranges go to
                // EncodeRangeReference and single cells to EncodeReference.
                if(!this.IsSingleReference(node.GetName()))
                    node.SetData(this.EncodeRangeReference(node, operandClass));
                else
                    node.SetData(this.EncodeReference(node, node.GetName(), operandClass));
                return;
            }
            else {
                // A comma list with more than one part becomes one list token 41 that holds every
                // part.
                string[] parts = FormulaHelpers.SplitCommaList(node.GetName());
                if(parts != null && parts.Length != 1) {
                    System.Collections.ArrayList encodedParts = new System.Collections.ArrayList();
                    // Each part adds its own bytes plus one. Starting from 2, this totals the
                    // three-byte header plus one separator per part after the first. Example: two
                    // five-byte references give 2 + 6 + 6 = 14.
                    int length = 2;
                    for(int i = 0; i < parts.Length; i++) {
                        // Each part is encoded through the same node, so the node's name ends up
                        // as the last part, and its data is replaced by the list token below.
                        node.SetName(parts[i]);
                        node.SetData(null);
                        if(!this.IsSingleReference(node.GetName()))
                            node.SetData(this.EncodeRangeReference(node, operandClass));
                        else
                            node.SetData(this.EncodeReference(node, node.GetName(), operandClass));
                        if(node.GetData() != null) {
                            encodedParts.Add(node.GetData());
                            length += node.GetData().Length + 1;
                        }
                    }
                    node.SetData(new byte[length]);
                    node.GetData()[0] = 41;
                    // The two length bytes hold the size after the header: 14 - 3 = 11 in the
                    // example, which is the two parts plus one separator.
                    Array.Copy(BitConverter.GetBytes((ushort)(length - 3)), 0, node.GetData(), 1, 2);
                    int position = 3;
                    for(int j = 0; j < encodedParts.Count; j++) {
                        byte[] part = (byte[])encodedParts[j];
                        Array.Copy(part, 0, node.GetData(), position, part.Length);
                        position += part.Length;
                        // Separator 16 follows each part after the first, the same pattern
                        // WriteTokens uses for unions.
                        if(j > 0) {
                            node.GetData()[position] = 16;
                            position++;
                        }
                    }
                    return;
                }
                // A single part, or no parts from SplitCommaList, gets the same handling as text
                // without a comma.
                if(this.IsExternalReference(node.GetName())) {
                    int[] indexes = EntryList2.ResolveDdeReference(this.workbook, node.GetName());
                    node.SetData(new byte[7]);
                    switch(operandClass) {
                        case BorderStyle2.Reference:
                        node.GetData()[0] = 57;
                        break;
                        case BorderStyle2.Value:
                        node.GetData()[0] = 89;
                        break;
                        case BorderStyle2.Array:
                        node.GetData()[0] = 121;
                        break;
                    }
                    Array.Copy(BitConverter.GetBytes((ushort)indexes[0]), 0, node.GetData(), 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)indexes[1]), 0, node.GetData(), 3, 2);
                    return;
                }
                bool needsRecalc2;
                if(this.workbook.GetCalculationSource() == null && this.IsArrayReference(node.GetName())) {
                    node.SetData(ArrayFormulaReader.EncodeTableColumnReference(this.workbook, (this.currentCell == null) ? -1 : this.currentCell.GetSheet().Sheet().Position(), this.baseRow, this.baseColumn, node.GetName(), operandClass, out needsRecalc2));
                    if(needsRecalc2)
                        this.SetNeedsRecalc(true);
                    return;
                }
                if(!this.IsSingleReference(node.GetName()))
                    node.SetData(this.EncodeRangeReference(node, operandClass));
                else
                    node.SetData(this.EncodeReference(node, node.GetName(), operandClass));
                return;
            }
        }
        /// <summary>
        /// Encodes one cell reference, optionally with a sheet prefix. It falls back to a defined
        /// name whenever the text does not parse as a cell, the sheet is unknown or anything
        /// throws. Local cells give a five-byte token and sheet-qualified cells a seven-byte token.
        /// </summary>
        internal byte[] EncodeReference(FormulaNode node, string reference, BorderStyle2 operandClass) {
            // The index GetBookIndex returns is discarded here.
            if(this.workbook != null && this.workbook.ExternalLinks() != null && this.workbook.ExternalLinks().Count != 0)
                this.workbook.GetBookIndex();
            int row = 0;
            int column = 0;
            bool columnAbsolute = false;
            bool rowAbsolute = false;
            try {
                // The last '!' separates the sheet from the cell, unless '!' is the final
                // character; in that case the first '!' is used.
                int separator = reference.LastIndexOf('!');
                if(separator == reference.Length - 1)
                    separator = reference.IndexOf('!');
                if(separator == -1) {
                    bool wholeRow = false;
                    bool wholeColumn = false;
                    reference = reference.ToUpper();
                    // allowWhole is false, so whole rows or columns such as 3 or C are not
                    // accepted as cells here and go to EncodeName.
                    if(!TryParseCellReference(reference, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
                        return this.EncodeName(node, reference, operandClass);
                    byte[] array = new byte[5];
                    // With relative addressing and a relative row, the row is stored as an offset
                    // from baseRow, wrapped into sixteen bits when negative. Example: baseRow 10
                    // and row 7 give 65535 - 10 + 7 + 1 = 65533, which is -3 as a sixteen-bit
                    // value. Otherwise the row itself is stored.
                    if(this.IsRelativeAddressing() && !rowAbsolute)
                        if(row >= this.baseRow)
                            Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 1, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 1, 2);
                    else
                        Array.Copy(BitConverter.GetBytes(row), 0, array, 1, 2);
                    // Columns wrap the same way in eight bits: baseColumn 5 and column 2 give 255
                    // - 5 + 2 + 1 = 253, which is -3 as a byte.
                    if(this.IsRelativeAddressing() && !columnAbsolute)
                        if(column >= this.baseColumn)
                            array[3] = (byte)(column - this.baseColumn);
                        else
                            array[3] = (byte)(255 - this.baseColumn + column + 1);
                    else
                        array[3] = (byte)column;
                    // In the flag byte, 64 marks a relative column and 128 a relative row; both
                    // stay clear for a reference with both parts absolute.
                    if(!columnAbsolute)
                        array[4] |= 64;
                    if(!rowAbsolute)
                        array[4] |= 128;
                    // The codes 44, 76 and 108 are used when relative addressing is on and either
                    // part is relative; otherwise 36, 68 and 100 are used. Each set lists
                    // reference, value and array class in that order.
                    if(this.IsRelativeAddressing() && (!columnAbsolute || !rowAbsolute))
                        switch(operandClass) {
                            case BorderStyle2.Reference:
                            array[0] = 44;
                            break;
                            case BorderStyle2.Value:
                            array[0] = 76;
                            break;
                            case BorderStyle2.Array:
                            array[0] = 108;
                            break;
                        }
                    else
                        switch(operandClass) {
                            case BorderStyle2.Reference:
                            array[0] = 36;
                            break;
                            case BorderStyle2.Value:
                            array[0] = 68;
                            break;
                            case BorderStyle2.Array:
                            array[0] = 100;
                            break;
                        }
                    return array;
                }
                else {
                    // For a sheet-qualified reference, the sheet name is unquoted and resolved to
                    // a reference index, a link index and a sheet index. An unknown sheet makes
                    // the whole text a name.
                    string sheetName = reference.Substring(0, separator);
                    sheetName = this.UnquoteSheetName(sheetName);
                    string cellText = reference.Substring(separator + 1).ToUpper();
                    int linkIndex = -1;
                    int[] resolved = FormulaHelpers.ResolveReference(this.workbook, sheetName);
                    int referenceIndex = resolved[0];
                    linkIndex = resolved[1];
                    int sheetIndex = resolved[2];
                    if(referenceIndex == -1)
                        return this.EncodeName(node, reference, operandClass);
                    bool wholeRow = false;
                    bool wholeColumn = false;
                    if(!TryParseCellReference(cellText, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn)) {
                        // A cell part equal to 'azimuth' in any case gives a seven-byte token 60,
                        // 92 or 124 that carries only the reference index.
                        if(cellText.ToLowerInvariant() == "azimuth") {
                            byte[] errorToken = new byte[7];
                            switch(operandClass) {
                                case BorderStyle2.Reference:
                                errorToken[0] = 60;
                                break;
                                case BorderStyle2.Value:
                                errorToken[0] = 92;
                                break;
                                case BorderStyle2.Array:
                                errorToken[0] = 124;
                                break;
                            }
                            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, errorToken, 1, 2);
                            return errorToken;
                        }
                        // Any other non-cell text after the sheet is treated as a name scoped to
                        // that sheet or link.
                        return EncodeLocalNameRef(this.workbook, linkIndex, referenceIndex, sheetIndex, cellText, node.GetNodeKind(), operandClass);
                    }
                    else {
                        // Sheet cells always get 58, 90 or 122 by class, whatever the addressing
                        // mode. The reference index goes in bytes 1 and 2 and the address from
                        // WriteCellAddress in bytes 3 to 6.
                        byte[] token = new byte[7];
                        this.WriteCellAddress(token, 3, row, column, rowAbsolute, columnAbsolute);
                        switch(operandClass) {
                            case BorderStyle2.Reference:
                            token[0] = 58;
                            break;
                            case BorderStyle2.Value:
                            token[0] = 90;
                            break;
                            case BorderStyle2.Array:
                            token[0] = 122;
                            break;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, token, 1, 2);
                        return token;
                    }
                }
            } catch(Exception) {
                // Any exception, for example int.Parse failing on a malformed row after a '$',
                // turns the text into a name reference instead of failing.
                return this.EncodeName(node, reference, operandClass);
            }
        }
        /// <summary>
        /// Writes a four-byte cell address at offset: row in two bytes, column in one, flags in
        /// one, with the same relative wrapping as EncodeReference. The flag byte is combined with
        /// OR, so it must be zero beforehand, as it is in a fresh token array.
        /// </summary>
        internal void WriteCellAddress(byte[] buffer, int offset, int row, int column, bool rowAbsolute, bool columnAbsolute) {
            if(this.IsRelativeAddressing() && !rowAbsolute)
                if(row >= this.baseRow)
                    Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, buffer, offset, 2);
                else
                    Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, buffer, offset, 2);
            else
                Array.Copy(BitConverter.GetBytes(row), 0, buffer, offset, 2);
            if(this.IsRelativeAddressing() && !columnAbsolute)
                if(column >= this.baseColumn)
                    buffer[offset + 2] = (byte)(column - this.baseColumn);
                else
                    buffer[offset + 2] = (byte)(255 - this.baseColumn + column + 1);
            else
                buffer[offset + 2] = (byte)column;
            if(!columnAbsolute)
                buffer[offset + 3] |= 64;
            if(!rowAbsolute)
                buffer[offset + 3] |= 128;
        }
        /// <summary>
        /// Splits a range at its colons and dispatches it. One colon leads to a plain or
        /// sheet-qualified area. Several colons without '!' lead to a chain of areas. Several
        /// colons with '!' lead to a range across sheets. Text without a colon is a single
        /// reference.
        /// </summary>
        private byte[] EncodeRangeReference(FormulaNode node, BorderStyle2 operandClass) {
            int colon = node.GetName().IndexOf(':');
            if(colon == -1)
                return this.EncodeReference(node, node.GetName(), operandClass);
            int lastColon = node.GetName().LastIndexOf(':');
            // A backslash right after the first colon makes the last colon the split point, so the
            // text goes down the one-colon path.
            if(colon != node.GetName().Length - 1 && node.GetName()[colon + 1] == '\\')
                colon = lastColon;
            int separator = node.GetName().LastIndexOf('!');
            if(colon == lastColon) {
                string first = node.GetName().Substring(0, colon);
                // TrimEnd with an empty array removes trailing whitespace from the second
                // endpoint.
                string last = node.GetName().Substring(colon + 1).TrimEnd(new char[0]);
                if(first != null && last != null) {
                    separator = first.LastIndexOf('!');
                    // Only the first endpoint decides whether the area is sheet-qualified, and the
                    // separator passed on is the position of '!' inside first.
                    if(separator == -1)
                        return this.EncodeAreaReference(node, first, last, operandClass);
                    return this.EncodeSheetAreaReference(node, first, last, separator, operandClass);
                }
                else
                    return null;
            }
            else if(separator == -1) {
                // Parts are taken in pairs as areas, and an odd last part is a single reference.
                // Each piece after the first is followed by byte 17. Example: A1:B2:C3 gives the
                // nine-byte area A1:B2, the five-byte C3, then 17, fifteen bytes in all.
                string[] parts = node.GetName().Split(new char[]{
                    ':'
                });
                System.Collections.ArrayList encodedParts = new System.Collections.ArrayList();
                int length = 0;
                for(int i = 0; i < parts.Length; i += 2) {
                    byte[] part = null;
                    if(i + 1 >= parts.Length)
                        part = this.EncodeReference(node, parts[i], operandClass);
                    else
                        part = this.EncodeAreaReference(node, parts[i], parts[i + 1], operandClass);
                    encodedParts.Add(part);
                    length += part.Length;
                    if(i != 0)
                        length++;
                }
                byte[] result = new byte[length];
                int position = 0;
                for(int j = 0; j < encodedParts.Count; j++) {
                    byte[] part = (byte[])encodedParts[j];
                    Array.Copy(part, 0, result, position, part.Length);
                    position += part.Length;
                    if(j != 0)
                        result[position++] = 17;
                }
                return result;
            }
            else {
                // Handles text such as S1:S3!A1:B2. The first colon ends the first sheet, the '!'
                // ends the last sheet, and the last colon splits the two cells.
                string firstSheet = node.GetName().Substring(0, colon);
                string lastSheet = node.GetName().Substring(colon + 1, separator - colon - 1);
                string first = node.GetName().Substring(separator + 1, lastColon - separator - 1);
                string last = node.GetName().Substring(lastColon + 1);
                return this.EncodeSheetRangeReference(node, firstSheet, lastSheet, first, last, operandClass);
            }
        }
        /// <summary>
        /// Encodes first:last on the current sheet as a nine-byte token. The first row goes in
        /// bytes 1-2 and the last row in 3-4; the first column goes in 5 with its flags in 6, and
        /// the last column in 7 with its flags in 8. Whole rows and whole columns are allowed, but
        /// both ends must be the same kind; otherwise the ends are encoded separately and joined.
        /// </summary>
        internal byte[] EncodeAreaReference(FormulaNode node, string first, string last, BorderStyle2 operandClass) {
            byte[] array = new byte[9];
            bool rowAbsolute1 = false;
            bool columnAbsolute1 = false;
            bool wholeRow1 = false;
            bool wholeColumn1 = false;
            bool rowAbsolute2 = false;
            bool columnAbsolute2 = false;
            bool wholeRow2 = false;
            bool wholeColumn2 = false;
            try {
                int row1;
                int column1;
                bool firstValid = TryParseCellReference(first, out row1, out column1, true, ref rowAbsolute1, ref columnAbsolute1, ref wholeRow1, ref wholeColumn1);
                int row2;
                int column2;
                bool lastValid = TryParseCellReference(last, out row2, out column2, true, ref rowAbsolute2, ref columnAbsolute2, ref wholeRow2, ref wholeColumn2);
                // The area is valid only if both endpoints parse and agree on being whole rows,
                // whole columns or plain cells.
                if(firstValid && lastValid && wholeRow1 == wholeRow2 && wholeColumn1 == wholeColumn2) {
                    if(wholeRow1) {
                        if(this.IsRelativeAddressing() && !rowAbsolute1)
                            if(row1 >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row1 - this.baseRow), 0, array, 1, 2);
                            else
                                Array.Copy(BitConverter.GetBytes((ushort)(+ushort.MaxValue - this.baseRow + row1 + 1)), 0, array, 1, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row1), 0, array, 1, 2);
                        // A whole row spans all columns: the first column stays 0 and the
                        // last-column byte is 255. Example: 1:3 stores rows 0 and 2 and columns 0
                        // and 255.
                        array[7] = 255;
                        if(!rowAbsolute1)
                            array[6] |= 128;
                    }
                    else if(wholeColumn1) {
                        // A whole column spans all rows: both last-row bytes are 255, giving
                        // 65535, while the first row stays 0. Example: A:C stores rows 0 and
                        // 65535.
                        array[3] = 255;
                        array[4] = 255;
                        if(this.IsRelativeAddressing() && !columnAbsolute1)
                            if(column1 >= this.baseColumn)
                                array[5] = (byte)(column1 - this.baseColumn);
                            else
                                array[5] = (byte)(255 - this.baseColumn + column1 + 1);
                        else
                            array[5] = (byte)column1;
                        if(!columnAbsolute1)
                            array[6] |= 64;
                    }
                    else {
                        if(this.IsRelativeAddressing() && !rowAbsolute1)
                            if(row1 >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row1 - this.baseRow), 0, array, 1, 2);
                            else
                                Array.Copy(BitConverter.GetBytes((ushort)(+ushort.MaxValue - this.baseRow + row1 + 1)), 0, array, 1, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row1), 0, array, 1, 2);
                        if(this.IsRelativeAddressing() && !columnAbsolute1)
                            if(column1 >= this.baseColumn)
                                array[5] = (byte)(column1 - this.baseColumn);
                            else
                                array[5] = (byte)(255 - this.baseColumn + column1 + 1);
                        else
                            array[5] = (byte)column1;
                        if(!rowAbsolute1)
                            array[6] |= 128;
                        if(!columnAbsolute1)
                            array[6] |= 64;
                    }
                    // The second endpoint fills the last-row and last-column slots in the same
                    // way. A whole-row end leaves the 255 column byte in place, and a whole-column
                    // end leaves the 65535 row.
                    if(wholeRow2) {
                        if(this.IsRelativeAddressing() && !rowAbsolute2)
                            if(row2 >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row2 - this.baseRow), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes((ushort)(+ushort.MaxValue - this.baseRow + row2 + 1)), 0, array, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row2), 0, array, 3, 2);
                        if(!rowAbsolute2)
                            array[8] |= 128;
                    }
                    else if(wholeColumn2) {
                        if(this.IsRelativeAddressing() && !columnAbsolute2)
                            if(column2 >= this.baseColumn)
                                array[7] = (byte)(column2 - this.baseColumn);
                            else
                                array[7] = (byte)(255 - this.baseColumn + column2 + 1);
                        else
                            array[7] = (byte)column2;
                        if(!columnAbsolute2)
                            array[8] |= 64;
                    }
                    else {
                        if(this.IsRelativeAddressing() && !rowAbsolute2)
                            if(row2 >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row2 - this.baseRow), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes((ushort)(+ushort.MaxValue - this.baseRow + row2 + 1)), 0, array, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row2), 0, array, 3, 2);
                        if(this.IsRelativeAddressing() && !columnAbsolute2)
                            if(column2 >= this.baseColumn)
                                array[7] = (byte)(column2 - this.baseColumn);
                            else
                                array[7] = (byte)(255 - this.baseColumn + column2 + 1);
                        else
                            array[7] = (byte)column2;
                        if(!rowAbsolute2)
                            array[8] |= 128;
                        if(!columnAbsolute2)
                            array[8] |= 64;
                    }
                }
                else {
                    // Fallback for mismatched or unparsable endpoints: each end is encoded as its
                    // own reference, with value class changed to reference class, and the pair is
                    // followed by byte 17. The node's name is overwritten with each endpoint in
                    // turn.
                    if(operandClass != BorderStyle2.Array)
                        operandClass = BorderStyle2.Reference;
                    node.SetName(first);
                    node.SetData(null);
                    byte[] firstBytes = this.EncodeReference(node, node.GetName(), operandClass);
                    node.SetName(last);
                    node.SetData(null);
                    byte[] lastBytes = this.EncodeReference(node, node.GetName(), operandClass);
                    array = new byte[firstBytes.Length + lastBytes.Length + 1];
                    Array.Copy(firstBytes, 0, array, 0, firstBytes.Length);
                    Array.Copy(lastBytes, 0, array, firstBytes.Length, lastBytes.Length);
                    array[array.Length - 1] = 17;
                    return array;
                }
            } catch(Exception) {
                // Any failure while parsing or in the fallback becomes a FormulaException with
                // symbolErrorMessage.
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }
            // With relative addressing, a relative part in the second endpoint selects 45 for
            // every class. Otherwise the class picks 37, 69 or 101. Only the second endpoint's
            // flags are consulted for this choice.
            if(this.IsRelativeAddressing() && (!columnAbsolute2 || !rowAbsolute2))
                array[0] = 45;
            else
                switch(operandClass) {
                    case BorderStyle2.Reference:
                    array[0] = 37;
                    break;
                    case BorderStyle2.Value:
                    array[0] = 69;
                    break;
                    case BorderStyle2.Array:
                    array[0] = 101;
                    break;
                }
            return array;
        }
        /// <summary>
        /// Removes surrounding apostrophes and turns doubled apostrophes back into single ones, so
        /// 'My''Sheet' becomes My'Sheet. Names without both quotes pass through unchanged. Empty
        /// text or a lone apostrophe throws, and every caller runs this inside a try block.
        /// </summary>
        private string UnquoteSheetName(string name) {
            if(name[0] == '\'' && name[name.Length - 1] == '\'') {
                name = name.Substring(1, name.Length - 2);
                name = name.Replace("''", "'");
            }
            return name;
        }
        /// <summary>
        /// Encodes a range across several sheets, such as S1:S3!A1:B2, as an eleven-byte token 59
        /// whatever the class. The reference index goes in bytes 1-2, the rows in 3-4 and 5-6, the
        /// columns in 7 and 9, and the flags in 8 and 10. The sheet span is looked up in the
        /// external-sheet list and appended if it is missing.
        /// </summary>
        private byte[] EncodeSheetRangeReference(FormulaNode node, string firstSheet, string lastSheet, string first, string last, BorderStyle2 operandClass) {
            int linkIndex = 0;
            // Uses the first external link whose IsKindOne is true, or link 0 when there is none.
            if(this.workbook.ExternalLinks() != null && this.workbook.ExternalLinks().Count != 0) {
                for(int i = 0; i < this.workbook.ExternalLinks().Count; i++) {
                    LinkTarget link = this.workbook.ExternalLinks().GetLink(i);
                    if(link.IsKindOne) {
                        linkIndex = i;
                        break;
                    }
                }
            }
            try {
                string text = firstSheet;
                text = this.UnquoteSheetName(text).ToUpper();
                bool found = false;
                int firstIndex = 0;
                int j;
                // Sheet names are compared after ToUpper on both sides, and the first match wins.
                for(j = 0; j < this.workbook.Count; j++)
                    if(this.workbook.GetSheet(j).Name().ToUpper() == text) {
                        found = true;
                        firstIndex = j;
                        break;
                    }
                // This message does not reach callers, because the outer catch rethrows every
                // exception, this one included, with symbolErrorMessage.
                if(!found)
                    throw new FormulaException(ErrorCode.InvalidFormula, "Invalid Staff Reference: " + node.GetName());
                text = lastSheet;
                text = this.UnquoteSheetName(text).ToUpper();
                found = false;
                int lastIndex = 0;
                for(j = 0; j < this.workbook.Count; j++)
                    if(this.workbook.GetSheet(j).Name().ToUpper() == text) {
                        lastIndex = j;
                        found = true;
                        break;
                    }
                // The last sheet must exist and must not come before the first; otherwise the
                // exception after this block is thrown.
                if(found && lastIndex >= firstIndex) {
                    // Reuses an existing span entry for this link and sheet pair, or appends one
                    // and uses its new index.
                    int referenceIndex = this.workbook.ExternalSheets().IndexOfSpan(linkIndex, firstIndex, lastIndex);
                    if(referenceIndex == -1)
                        referenceIndex = this.workbook.ExternalSheets().AppendSpan((ushort)linkIndex, (ushort)firstIndex, (ushort)lastIndex);
                    byte[] array = new byte[11];
                    Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                    bool rowAbsolute = false;
                    bool columnAbsolute = false;
                    bool wholeRow = false;
                    bool wholeColumn = false;
                    try {
                        int row;
                        int column;
                        // The first endpoint fills the first-row and first-column slots under the
                        // same whole-row, whole-column and wrap rules as EncodeAreaReference, two
                        // bytes further on because of the reference index.
                        TryParseCellReference(first, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                        if(wholeRow) {
                            if(this.IsRelativeAddressing() && !rowAbsolute)
                                if(row >= this.baseRow)
                                    Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 3, 2);
                                else
                                    Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(row), 0, array, 3, 2);
                            array[9] = 255;
                            if(!rowAbsolute)
                                array[8] |= 128;
                        }
                        else if(wholeColumn) {
                            array[5] = 255;
                            array[6] = 255;
                            if(this.IsRelativeAddressing() && !columnAbsolute)
                                if(column >= this.baseColumn)
                                    array[7] = (byte)(column - this.baseColumn);
                                else
                                    array[7] = (byte)(255 - this.baseColumn + column + 1);
                            else
                                array[7] = (byte)column;
                            if(!columnAbsolute)
                                array[8] |= 64;
                        }
                        else {
                            if(this.IsRelativeAddressing() && !rowAbsolute)
                                if(row >= this.baseRow)
                                    Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 3, 2);
                                else
                                    Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(row), 0, array, 3, 2);
                            if(this.IsRelativeAddressing() && !columnAbsolute)
                                if(column >= this.baseColumn)
                                    array[7] = (byte)(column - this.baseColumn);
                                else
                                    array[7] = (byte)(255 - this.baseColumn + column + 1);
                            else
                                array[7] = (byte)column;
                            if(!rowAbsolute)
                                array[8] |= 128;
                            if(!columnAbsolute)
                                array[8] |= 64;
                        }
                        bool firstWholeRow = wholeRow;
                        bool firstWholeColumn = wholeColumn;
                        rowAbsolute = false;
                        columnAbsolute = false;
                        wholeRow = false;
                        wholeColumn = false;
                        TryParseCellReference(last, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                        // Both endpoints must be the same kind, whole row, whole column or cell,
                        // just as in a single-sheet area.
                        if(firstWholeRow != wholeRow || firstWholeColumn != wholeColumn) {
                            throw new FormulaException(ErrorCode.InvalidFormula, "Fix label bindings differ");
                        }
                        if(wholeRow) {
                            if(this.IsRelativeAddressing() && !rowAbsolute)
                                if(row >= this.baseRow)
                                    Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 5, 2);
                                else
                                    Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 5, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(row), 0, array, 5, 2);
                            if(!rowAbsolute)
                                array[10] |= 128;
                        }
                        else if(wholeColumn) {
                            if(this.IsRelativeAddressing() && !columnAbsolute)
                                if(column >= this.baseColumn)
                                    array[9] = (byte)(column - this.baseColumn);
                                else
                                    array[9] = (byte)(255 - this.baseColumn + column + 1);
                            else
                                array[9] = (byte)column;
                            if(!columnAbsolute)
                                array[10] |= 64;
                        }
                        else {
                            if(this.IsRelativeAddressing() && !rowAbsolute)
                                if(row >= this.baseRow)
                                    Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 5, 2);
                                else
                                    Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 5, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(row), 0, array, 5, 2);
                            if(this.IsRelativeAddressing() && !columnAbsolute)
                                if(column >= this.baseColumn)
                                    array[9] = (byte)(column - this.baseColumn);
                                else
                                    array[9] = (byte)(255 - this.baseColumn + column + 1);
                            else
                                array[9] = (byte)column;
                            if(!rowAbsolute)
                                array[10] |= 128;
                            if(!columnAbsolute)
                                array[10] |= 64;
                        }
                    } catch(Exception) {
                        throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                    }
                    // Unlike the other reference tokens, this code does not change with the
                    // operand class.
                    array[0] = 59;
                    return array;
                }
                // Reached when the last sheet is missing or comes before the first; the outer
                // catch replaces this message too.
                throw new FormulaException(ErrorCode.InvalidFormula, "Slur pair reference problem: " + this.currentCell);
            } catch(Exception) {
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }
        }
        /// <summary>
        /// Encodes Sheet!A1:B2 as an eleven-byte token with the same layout as a cross-sheet range,
        /// coded 59, 91 or 123 by class. separator is the position of '!' inside first. The sheet
        /// before it is resolved, and when it is unknown, a single-sheet entry is found or added
        /// for the chosen link.
        /// </summary>
        private byte[] EncodeSheetAreaReference(FormulaNode node, string first, string last, int separator, BorderStyle2 operandClass) {
            // A second endpoint containing '..' is not parsed as a cell. Both ends are encoded as
            // separate reference-class references and joined with byte 17.
            if(last.IndexOf("..") != -1) {
                byte[] firstBytes = this.EncodeReference(node, first, BorderStyle2.Reference);
                byte[] lastBytes = this.EncodeReference(node, last, BorderStyle2.Reference);
                byte[] combined = new byte[firstBytes.Length + lastBytes.Length + 1];
                Array.Copy(firstBytes, combined, firstBytes.Length);
                Array.Copy(lastBytes, 0, combined, firstBytes.Length, lastBytes.Length);
                combined[combined.Length - 1] = 17;
                return combined;
            }
            int linkIndex = 0;
            if(this.workbook.ExternalLinks() != null && this.workbook.ExternalLinks().Count != 0) {
                for(int i = 0; i < this.workbook.ExternalLinks().Count; i++) {
                    LinkTarget link = this.workbook.ExternalLinks().GetLink(i);
                    if(link.IsKindOne) {
                        linkIndex = i;
                        break;
                    }
                }
            }
            try {
                string sheetName = first.Substring(0, separator);
                sheetName = this.UnquoteSheetName(sheetName);
                int[] resolved = FormulaHelpers.ResolveReference(this.workbook, sheetName);
                int referenceIndex = resolved[0];
                // FindOrAddSingle is called with -1 as the sheet, so an unknown sheet still gets a
                // reference index instead of an error.
                if(referenceIndex == -1)
                    referenceIndex = this.workbook.ExternalSheets().FindOrAddSingle(linkIndex, -1);
                byte[] array = new byte[11];
                Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                // From here on, first holds only the cell part after the '!'.
                first = first.Substring(separator + 1);
                bool rowAbsolute = false;
                bool columnAbsolute = false;
                bool wholeRow = false;
                bool wholeColumn = false;
                try {
                    int row;
                    int column;
                    TryParseCellReference(first, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                    if(wholeRow) {
                        if(this.IsRelativeAddressing() && !rowAbsolute)
                            if(row >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row), 0, array, 3, 2);
                        array[9] = 255;
                        if(!rowAbsolute)
                            array[8] |= 128;
                    }
                    else if(wholeColumn) {
                        array[5] = 255;
                        array[6] = 255;
                        if(this.IsRelativeAddressing() && !columnAbsolute)
                            if(column >= this.baseColumn)
                                array[7] = (byte)(column - this.baseColumn);
                            else
                                array[7] = (byte)(255 - this.baseColumn + column + 1);
                        else
                            array[7] = (byte)column;
                        if(!columnAbsolute)
                            array[8] |= 64;
                    }
                    else {
                        if(this.IsRelativeAddressing() && !rowAbsolute)
                            if(row >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 3, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 3, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row), 0, array, 3, 2);
                        if(this.IsRelativeAddressing() && !columnAbsolute)
                            if(column >= this.baseColumn)
                                array[7] = (byte)(column - this.baseColumn);
                            else
                                array[7] = (byte)(255 - this.baseColumn + column + 1);
                        else
                            array[7] = (byte)column;
                        if(!rowAbsolute)
                            array[8] |= 128;
                        if(!columnAbsolute)
                            array[8] |= 64;
                    }
                    // The second endpoint must be the same kind as the first, or the range is
                    // rejected.
                    bool firstWholeRow = wholeRow;
                    bool firstWholeColumn = wholeColumn;
                    rowAbsolute = false;
                    columnAbsolute = false;
                    wholeRow = false;
                    wholeColumn = false;
                    TryParseCellReference(last, out row, out column, true, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn);
                    if(firstWholeRow != wholeRow || firstWholeColumn != wholeColumn) {
                        throw new FormulaException(ErrorCode.InvalidFormula, "Fix label bindings differ");
                    }
                    if(wholeRow) {
                        if(this.IsRelativeAddressing() && !rowAbsolute)
                            if(row >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 5, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 5, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row), 0, array, 5, 2);
                        if(!rowAbsolute)
                            array[10] |= 128;
                    }
                    else if(wholeColumn) {
                        if(this.IsRelativeAddressing() && !columnAbsolute)
                            if(column >= this.baseColumn)
                                array[9] = (byte)(column - this.baseColumn);
                            else
                                array[9] = (byte)(255 - this.baseColumn + column + 1);
                        else
                            array[9] = (byte)column;
                        if(!columnAbsolute)
                            array[10] |= 64;
                    }
                    else {
                        if(this.IsRelativeAddressing() && !rowAbsolute)
                            if(row >= this.baseRow)
                                Array.Copy(BitConverter.GetBytes(row - this.baseRow), 0, array, 5, 2);
                            else
                                Array.Copy(BitConverter.GetBytes(+ushort.MaxValue - this.baseRow + row + 1), 0, array, 5, 2);
                        else
                            Array.Copy(BitConverter.GetBytes(row), 0, array, 5, 2);
                        if(this.IsRelativeAddressing() && !columnAbsolute)
                            if(column >= this.baseColumn)
                                array[9] = (byte)(column - this.baseColumn);
                            else
                                array[9] = (byte)(255 - this.baseColumn + column + 1);
                        else
                            array[9] = (byte)column;
                        if(!rowAbsolute)
                            array[10] |= 128;
                        if(!columnAbsolute)
                            array[10] |= 64;
                    }
                } catch(Exception) {
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                }
                // Any other class leaves the first byte zero.
                switch(operandClass) {
                    case BorderStyle2.Reference:
                    array[0] = 59;
                    break;
                    case BorderStyle2.Value:
                    array[0] = 91;
                    break;
                    case BorderStyle2.Array:
                    array[0] = 123;
                    break;
                }
                return array;
            } catch(Exception) {
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }
        }
        /// <summary>
        /// Encodes 'nozero' as a variable-count token with the set function index 4, so bytes 2 and
        /// 3 are 4 and 0. Reference and value class both use 66, and only the array class uses 98.
        /// Up to 255 arguments fit the count byte.
        /// </summary>
        private BorderStyle2[] EncodeSum(FormulaNode node, BorderStyle2 operandClass) {
            if(node.GetChildren() != null && node.GetChildren().Count != 0) {
                if(node.GetChildren().Count > 255)
                    throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
                node.SetData(new byte[4]);
                BorderStyle2 valueClass = operandClass;
                if(valueClass != BorderStyle2.Array) {
                    node.GetData()[0] = 66;
                } else {
                    node.GetData()[0] = 98;
                }
                node.GetData()[1] = (byte)node.GetChildren().Count;
                node.GetData()[2] = 4;
            } else {
                // With no arguments, the four bytes are 25, 16, 0 and 0 instead.
                node.SetData(new byte[4]);
                node.GetData()[0] = 25;
                node.GetData()[1] = 16;
            }
            return BuiltinFunctionInfo.ampw;
        }
        /// <summary>
        /// Writes a four-byte token for a function whose argument count varies: class code 34, 66
        /// or 98, the argument count, then the function index in two bytes. Example: index 36 with
        /// three value-class arguments gives 66, 3, 36, 0. Returns the argument classes that
        /// FormulaHelpers.GetCodeSequence lists for the index.
        /// </summary>
        private BorderStyle2[] EncodeVariableFunction(FormulaNode node, ushort functionIndex, BorderStyle2 operandClass, ArgumentClass argumentClass) {
            node.SetData(new byte[4]);
            switch(operandClass) {
                case BorderStyle2.Reference:
                node.GetData()[0] = 34;
                break;
                case BorderStyle2.Value:
                node.GetData()[0] = 66;
                break;
                case BorderStyle2.Array:
                node.GetData()[0] = 98;
                break;
            }
            // A null or empty child list leaves the count byte zero.
            if(node.GetChildren() != null && node.GetChildren().Count != 0)
                node.GetData()[1] = (byte)node.GetChildren().Count;
            Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.GetData(), 2, 2);
            return FormulaHelpers.GetCodeSequence(functionIndex, argumentClass);
        }
        /// <summary>
        /// Writes a three-byte token for a function with a fixed argument count: the class code,
        /// then the function index in two bytes. Example: index 273 in value class without relative
        /// addressing gives 65, 17, 1.
        /// </summary>
        private BorderStyle2[] EncodeFixedFunction(FormulaNode node, ushort functionIndex, BorderStyle2 operandClass, ArgumentClass argumentClass) {
            node.SetData(new byte[3]);

            // Under relative addressing, the reference-class code 33 is used for every class.
            if(this.IsRelativeAddressing()) {
                node.GetData()[0] = 33;
            } else {
                switch(operandClass) {
                    case BorderStyle2.Reference:
                        node.GetData()[0] = 33;
                    break;
                    case BorderStyle2.Value:
                    // A value-class call to a function whose MapCodeToType result is the array
                    // class is written as array class 97 when the node has a parent; at the root
                    // it stays 65.
                    if(FormulaHelpers.MapCodeToType(functionIndex, argumentClass) == BorderStyle2.Array && node.GetParent() != null) {
                        node.GetData()[0] = 97;
                    } else {
                        node.GetData()[0] = 65;
                    }
                    break;
                    case BorderStyle2.Array:
                    node.GetData()[0] = 97;
                    break;
                }
            }

            Array.Copy(BitConverter.GetBytes(functionIndex), 0, node.GetData(), 1, 2);
            return FormulaHelpers.GetCodeSequence(functionIndex, argumentClass);
        }
        /// <summary>
        /// Turns an add-in function name into a seven-byte name token (57, 89 or 121 by class) that
        /// points into the first add-in link. The reference index goes in bytes 1-2 and the
        /// one-based name index in bytes 3-4. The link, its sheet span and the name are created
        /// when missing, so the workbook's link lists grow as a side effect.
        /// </summary>
        private void EncodeAddInFunction(FormulaNode node, string name, BorderStyle2 operandClass) {
            string functionName = name;
            int linkIndex = -1;
            int referenceIndex = -1;
            int nameIndex = -1;
            EntryList2 links = this.workbook.ExternalLinks();
            bool linkFound = false;
            bool nameFound = false;
            LinkTarget link = null;
            int i;
            // Finds the first link whose IsKindTwo is true.
            for(i = 0; i < links.Count; i++) {
                link = links.GetLink(i);
                if(link.IsKindTwo) {
                    linkIndex = i;
                    linkFound = true;
                    break;
                }
            }
            // No add-in link exists yet, so a new one holding just this name is added; the name
            // index is therefore 1. A span that uses 65534 for both sheets is appended for the new
            // link.
            if(!linkFound) {
                link = new LinkTarget();
                link.Kind = NameScope.AddIn;
                NameEntry entry = new NameEntry(link);
                entry.SetName(functionName, false);
                link.Items.Add(entry);
                nameIndex = 1;
                this.workbook.ExternalLinks().Add(link);
                referenceIndex = this.workbook.ExternalSheets().AppendSpan((ushort)(this.workbook.ExternalLinks().Count - 1), 65534, 65534);
            } else {
                // For an existing link, its 65534 span is looked up and the name is matched
                // case-insensitively. A match gives its position plus one, and a new name is
                // appended and gets the new count, which is also one-based.
                referenceIndex = this.workbook.ExternalSheets().IndexOfSpan(linkIndex, 65534, 65534);
                linkFound = true;
                for(i = 0; i < link.Items.Count; i++) {
                    NameEntry existing = (NameEntry)link.Items[i];
                    if(existing.GetName().ToUpper() == functionName.ToUpper()) {
                        nameIndex = i + 1;
                        nameFound = true;
                        break;
                    }
                }
                if(!nameFound) {
                    NameEntry entry = new NameEntry(link);
                    entry.SetName(functionName, false);
                    link.Items.Add(entry);
                    nameIndex = link.Items.Count;
                }
            }
            byte[] array = new byte[7];
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, array, 3, 2);
            switch(operandClass) {
                case BorderStyle2.Reference:
                array[0] = 57;
                break;
                case BorderStyle2.Value:
                array[0] = 89;
                break;
                case BorderStyle2.Array:
                array[0] = 121;
                break;
            }
            // Marks the node NamedFunction, so WriteTokens writes this token before the arguments
            // and adds the four-byte call token after them.
            node.SetNodeKind(NodeKind.NamedFunction);
            node.SetData(array);
        }
        /// <summary>
        /// Resolves a call whose name is not in this class's own table. An optional ApplySym(
        /// prefix is dropped before the lookup in BuiltinFunctionInfo. Unknown names, and the entry
        /// with index 480, become calls to user-defined names. Index 255 marks an add-in, and other
        /// entries get a fixed or variable token like the table cases. Returns the entry's argument
        /// classes, or ampw for user names.
        /// </summary>
        private BorderStyle2[] EncodeNamedFunction(FormulaNode node, BorderStyle2 operandClass, ArgumentClass argumentClass) {
            string text = node.GetName();
            if(text.StartsWith("ApplySym(")) text = text.Substring("ApplySym(".Length);

            BuiltinFunctionInfo info = BuiltinFunctionInfo.FindByName(text, argumentClass);
            if(info != null) {
                ushort functionIndex = info.ampp;
                // An entry with index 480 is treated as if the name were unknown.
                if(functionIndex == 480) info = null;
            }

            if(info == null) {
                node.SetNodeKind(NodeKind.NamedFunction);
                // The name token is built from displayName, not from the stripped text used for
                // the lookup.
                node.SetData(this.EncodeUserFunctionName(node, node.displayName, operandClass));
                return BuiltinFunctionInfo.ampw;
            }
            // Add-ins keep info, so the entry's ampt classes are still returned after the add-in
            // token is set.
            if(info.ampp == 255) {
                node.SetNodeKind(NodeKind.NamedFunction);
                this.EncodeAddInFunction(node, node.displayName, operandClass);
            } else if(info.ampr != info.amps) {
                node.SetData(new byte[4]);
                switch(operandClass) {
                    case BorderStyle2.Reference:
                    node.GetData()[0] = 34;
                    break;
                    case BorderStyle2.Value:
                    node.GetData()[0] = 66;
                    break;
                    case BorderStyle2.Array:
                    node.GetData()[0] = 98;
                    break;
                }
                if(node.GetChildren() != null && node.GetChildren().Count != 0) {
                    node.GetData()[1] = (byte)node.GetChildren().Count;
                }
                Array.Copy(BitConverter.GetBytes((int)info.ampp), 0, node.GetData(), 2, 2);
            } else {
                node.SetData(new byte[3]);
                if(this.IsRelativeAddressing()) {
                    node.GetData()[0] = 33;
                } else {
                    switch(operandClass) {
                        case BorderStyle2.Reference:
                        node.GetData()[0] = 33;
                        break;
                        case BorderStyle2.Value:
                        // As in EncodeFixedFunction, value class becomes array class 97 when the
                        // entry's ampu is the array class and the node has a parent.
                        if(info.ampu == BorderStyle2.Array && node.GetParent() != null) {
                            node.GetData()[0] = 97;
                            break;
                        }
                        node.GetData()[0] = 65;
                        break;
                        case BorderStyle2.Array:
                        node.GetData()[0] = 97;
                        break;
                    }
                }
                Array.Copy(BitConverter.GetBytes(info.ampp), 0, node.GetData(), 1, 2);
            }
            return info.ampt;
        }
        /// <summary>
        /// Encodes text that is not a cell as a name. With a data table or formula as the
        /// calculation source, the name must be one of its headers or operands and becomes a
        /// six-byte token 24, 29 followed by the four-byte index. Otherwise the workbook's named
        /// items resolve it to a reference index and a name index, giving a seven-byte
        /// external-name token or a five-byte local one. Both store the name index plus one.
        /// </summary>
        private byte[] EncodeName(FormulaNode node, string name, BorderStyle2 operandClass) {
            this.workbook.GetBookIndex();

            try {
                DataTable2 table;
                int headerIndex;
                byte[] token;
                if(this.workbook.GetCalculationSource() != null) {
                    if(this.workbook.GetCalculationSource() is DataTable2) {
                        table = (DataTable2)this.workbook.GetCalculationSource();
                        headerIndex = -1;
                        // FindHeader returns -1 for an unknown header. The UnknownName exception
                        // thrown then is caught below and rethrown as InvalidFormula with
                        // symbolErrorMessage.
                        headerIndex = table.FindHeader(name);
                        if(headerIndex != -1) {
                            token = new byte[6];
                            token[0] = 24;
                            token[1] = 29;
                            Array.Copy(BitConverter.GetBytes(headerIndex), 0, token, 2, 4);
                            return token;
                        }
                        throw new FormulaException(ErrorCode.UnknownName, "Unknown Frame Label Name");
                    }
                    if(this.workbook.GetCalculationSource() is App.Formulas.Formula) {
                        App.Formulas.Formula formula = (App.Formulas.Formula)this.workbook.GetCalculationSource();
                        int operandIndex = -1;
                        operandIndex = formula.FindOperandIndex(name);
                        if(operandIndex != -1) {
                            token = new byte[6];
                            token[0] = 24;
                            token[1] = 29;
                            Array.Copy(BitConverter.GetBytes(operandIndex), 0, token, 2, 4);
                            return token;
                        }
                        throw new FormulaException(ErrorCode.UnknownName, "Unknown Page Label name");
                    }
                }
                // A function call that reaches this point is switched to NamedFunction, so
                // WriteTokens places the name before its arguments and adds the call token.
                if(node.GetNodeKind() == NodeKind.Function)
                    node.SetNodeKind(NodeKind.NamedFunction);

                // The sheet position of the current cell, or -1 when there is none, scopes the
                // lookup. The third argument tells the lookup whether a function name is wanted.
                int[] lookup = this.workbook.GetNamedItems().ResolveReference((this.currentCell == null) ? -1 : this.currentCell.GetSheet().Sheet().Position(), name, node.GetNodeKind() == NodeKind.NamedFunction, true);
                int referenceIndex = lookup[0];
                int nameIndex = lookup[1];

                byte[] array;
                if(referenceIndex != -1) {
                    array = new byte[7];
                    Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                    // Name indexes are stored one-based, so index 0 is written as 1.
                    Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
                    switch(operandClass) {
                        case BorderStyle2.Reference:
                        array[0] = 57;
                        break;
                        case BorderStyle2.Value:
                        array[0] = 89;
                        break;
                        case BorderStyle2.Array:
                        array[0] = 121;
                        break;
                    }
                    return array;
                }
                // No reference index means a name in this workbook's own list, written as a
                // five-byte token 35, 67 or 99.
                array = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
                switch(operandClass) {
                    case BorderStyle2.Reference:
                    array[0] = 35;
                    break;
                    case BorderStyle2.Value:
                    array[0] = 67;
                    break;
                    case BorderStyle2.Array:
                    array[0] = 99;
                    break;
                }
                return array;
            } catch(Exception) {
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }
        }
        /// <summary>
        /// Uses the same lookup and token shapes as EncodeName, but always looks for a function
        /// name and skips the calculation-source checks.
        /// </summary>
        private byte[] EncodeUserFunctionName(FormulaNode node, string name, BorderStyle2 operandClass) {
            node.SetNodeKind(NodeKind.NamedFunction);
            this.workbook.GetBookIndex();

            try {
                int[] lookup = this.workbook.GetNamedItems().ResolveReference((this.currentCell == null) ? -1 : this.currentCell.GetSheet().Sheet().Position(), name, true, true);
                int referenceIndex = lookup[0];
                int nameIndex = lookup[1];
                byte[] array;
                if(referenceIndex != -1) {
                    array = new byte[7];
                    Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);

                    switch(operandClass) {
                        case BorderStyle2.Reference:
                        array[0] = 57;
                        break;
                        case BorderStyle2.Value:
                        array[0] = 89;
                        break;
                        case BorderStyle2.Array:
                        array[0] = 121;
                        break;
                    }
                    return array;
                }
                array = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);

                switch(operandClass) {
                    case BorderStyle2.Reference:
                    array[0] = 35;
                    break;
                    case BorderStyle2.Value:
                    // The node kind was set to NamedFunction at the top, so value class always
                    // writes 35 here, the same as reference class.
                    if(node.GetNodeKind() == NodeKind.NamedFunction) {
                        array[0] = 35;
                        break;
                    }
                    array[0] = 67;
                    break;
                    case BorderStyle2.Array:
                    array[0] = 99;
                    break;
                }
                return array;
            } catch(Exception) {
                throw new FormulaException(ErrorCode.InvalidFormula, symbolErrorMessage);
            }
        }
        /// <summary>
        /// Bracketed text such as [Column] is a table-column reference; empty text is not.
        /// </summary>
        private bool IsArrayReference(string text) {
            if(text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']')
                return true;
            return false;
        }
        /// <summary>
        /// Text containing '|' counts as external unless it starts with an apostrophe; empty text
        /// is not external.
        /// </summary>
        private bool IsExternalReference(string text) {
            if(text.Length > 0 && text[0] != '\'' && text.IndexOf('|') != -1)
                return true;
            return false;
        }
        /// <summary>
        /// Scans from the end: a ':' met before any '!' means a range in the cell part, so S!A1:B2
        /// is not single, while S1:S2!A1 is, because its colon lies in the sheet part. Text with
        /// neither character is single.
        /// </summary>
        private bool IsSingleReference(string text) {
            for(int i = text.Length - 1; i >= 0; i--) {
                if(text[i] == ':') {
                    return false;
                }
                if(text[i] == '!') {
                    return true;
                }
            }
            return true;
        }
        /// <summary>
        /// Builds a seven-byte name token (57, 89 or 121 by class) for a name qualified by a sheet
        /// or link. The reference index goes in bytes 1-2 and the one-based name index in bytes
        /// 3-4. For this workbook's own link, the name is found or added among its named items for
        /// sheetIndex; for other links, it is matched in, or appended to, the link's item list.
        /// </summary>
        internal static byte[] EncodeLocalNameRef(Workbook2 workbook, int linkIndex, int referenceIndex, int sheetIndex, string name, NodeKind kind, BorderStyle2 operandClass) {
            int localLink = workbook.GetBookIndex();
            byte[] array = null;
            int nameIndex = -1;
            if(linkIndex == localLink) {
                nameIndex = workbook.GetNamedItems().AddOrFindItemExact(sheetIndex, name);
            } else {
                // Surrounding apostrophes are dropped by removing the first and last characters,
                // and the name is uppercased, so an entry added below is stored in upper case.
                if(name.Length > 2 && name[0] == '\'') {
                    name = name.Substring(1, name.Length - 2);
                }
                name = name.ToUpper();
                LinkTarget link = workbook.ExternalLinks().GetLink(linkIndex);
                if(link.Items.Count > 0) {
                    // The loop does not stop at a match, so when several items match, the last one
                    // is used.
                    for(int i = 0; i < link.Items.Count; i++) {
                        NameEntry entry = (NameEntry)link.Items[i];
                        if(entry.GetName().ToUpper() == name)
                            nameIndex = i;
                    }
                }
                if(nameIndex == -1) {
                    NameEntry entry = new NameEntry(link);
                    entry.SetName(name);
                    // The value returned by Add becomes the index, and one is added to it when it
                    // is written below.
                    nameIndex = link.Items.Add(entry);
                }
            }
            array = new byte[7];
            switch(operandClass) {
                case BorderStyle2.Reference:
                array[0] = 57;
                break;
                case BorderStyle2.Value:
                array[0] = 89;
                break;
                case BorderStyle2.Array:
                array[0] = 121;
                break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, array, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
            return array;
        }
        /// <summary>
        /// Parses cell text such as B3, $B$3, 12 or C into a row, a column, and absolute, whole-row
        /// and whole-column flags. Rows come back as the digits minus one, and columns come from
        /// SpreadsheetUtils.ParseColumnLetters. Whole rows and columns return allowWhole, and cells
        /// return whether the column is at most 255. Malformed digits can throw from int.Parse and
        /// empty text throws. The flags are only ever set, so callers pass them in as false.
        /// </summary>
        internal static bool TryParseCellReference(string text, out int row, out int column, bool allowWhole, ref bool rowAbsolute, ref bool columnAbsolute, ref bool wholeRow, ref bool wholeColumn) {
            row = 0;
            column = 0;
            int digitStart = 0;
            // A leading '$' followed by a digit is an absolute whole row: $5 gives row 4.
            if(text[0] == '$') {
                if(char.IsDigit(text, 1)) {
                    rowAbsolute = true;
                    wholeRow = true;
                    row = int.Parse(text.Substring(1)) - 1;
                    return allowWhole;
                }
                // Otherwise the '$' makes the column absolute, and the search for the first digit
                // starts at index 2, since index 1 has to be a letter.
                columnAbsolute = true;
                for(int i = 2; i < text.Length; i++) {
                    if(char.IsDigit(text, i)) {
                        digitStart = i;
                        break;
                    }
                }
                // No digits means an absolute whole column such as $C. At most three letters are
                // allowed, and a lone '$' is rejected.
                if(digitStart == 0) {
                    if(text.Length > 4 || text.Length == 1) {
                        return false;
                    }
                    wholeColumn = true;
                    column = SpreadsheetUtils.ParseColumnLetters(text.Substring(1));
                    return allowWhole;
                }
                string letters;
                // A '$' just before the digits also makes the row absolute: $B$3 gives letters B
                // and row 2, with both flags set.
                if(text[digitStart - 1] == '$') {
                    letters = text.Substring(1, digitStart - 2);
                    rowAbsolute = true;
                } else {
                    letters = text.Substring(1, digitStart - 1);
                }
                row = int.Parse(text.Substring(digitStart)) - 1;
                column = SpreadsheetUtils.ParseColumnLetters(letters);
                return column <= 255;
            } else {
                // A leading digit means a relative whole row: 12 gives row 11.
                if(char.IsDigit(text, 0)) {
                    wholeRow = true;
                    row = int.Parse(text) - 1;
                    return allowWhole;
                }
                for(int j = 1; j < text.Length; j++) {
                    if(char.IsDigit(text, j)) {
                        digitStart = j;
                        break;
                    }
                }
                // No digits: one to three letters form a whole column, and anything longer fails.
                if(digitStart == 0) {
                    if(text.Length <= 3 && text.Length != 0) {
                        wholeColumn = true;
                        column = SpreadsheetUtils.ParseColumnLetters(text);
                        return allowWhole;
                    }
                    return false;
                } else {
                    string letters;
                    if(text[digitStart - 1] == '$') {
                        letters = text.Substring(0, digitStart - 1);
                        rowAbsolute = true;
                    } else {
                        letters = text.Substring(0, digitStart);
                    }
                    // More than three letters, or any non-digit after the first digit, fails
                    // without throwing; B3 gives row 2.
                    if(letters.Length > 3) return false;
                    string digits = text.Substring(digitStart);
                    for(int k = 0; k < digits.Length; k++) {
                        if(!char.IsDigit(digits, k)) {
                            return false;
                        }
                    }
                    row = int.Parse(digits) - 1;
                    column = SpreadsheetUtils.ParseColumnLetters(letters);
                    return column <= 255;
                }
            }
        }

        /// <summary>
        /// Holds the eleven operator and parenthesis characters, filled by the static constructor.
        /// </summary>
        private static char[] operatorChars;
        /// <summary>
        /// Message for almost every InvalidFormula raised here, including failures that catch
        /// blocks rethrow; set once by the static constructor.
        /// </summary>
        private static string symbolErrorMessage;
        /// <summary>
        /// Total bytes of the blocks in extraData, added to the token size when Encode builds the
        /// final array.
        /// </summary>
        private int extraDataLength;
        /// <summary>
        /// Array-constant blocks queued by EncodeNode. Encode appends them after the tokens and
        /// sets the list to null, and Begin creates a new one.
        /// </summary>
        private System.Collections.ArrayList extraData;
        /// <summary>
        /// Cell whose sheet position scopes name and table-column lookups; null stands for position
        /// -1.
        /// </summary>
        private Cell currentCell;
        /// <summary>
        /// Row and column that relative offsets are measured from when relative addressing is on;
        /// rows wrap in sixteen bits and columns in eight.
        /// </summary>
        private int baseRow;
        private int baseColumn;
        private Workbook2 workbook;
        /// <summary>
        /// Bit value 1 turns relative addressing on, and bit value 16 marks that recalculation is
        /// needed.
        /// </summary>
        private byte flags;
        /// <summary>
        /// Set while encoding an 'acc' call, then consumed and cleared by Encode after it writes
        /// the prefix token.
        /// </summary>
        private bool needsVolatileAttribute;

        /// <summary>
        /// Runs once before the class is first used and fills the two static fields.
        /// </summary>
        static FormulaCompiler() {
            operatorChars = new char[]{
                '+',
                '-',
                '*',
                '/',
                '<',
                '>',
                '=',
                '^',
                '&',
                '(',
                ')'
            };
            symbolErrorMessage = "Can't Save: Problem with this symbol and variant combination. There may be a problem with this symbol that only occurs in some contexts and it will not be possible to use it. Expert Users can may be able to edit the symbol by adding an alternative variant with different arguments or simpler replacements symbols.";
        }
    }
}
