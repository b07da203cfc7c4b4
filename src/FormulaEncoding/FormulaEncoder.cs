/*
 * Compiles a parsed formula tree of FormulaNode objects into a flat byte token stream for the
 * workbook. The work runs in two passes over the same tree. First, MeasureBlock walks the tree and
 * calls EncodeNode on every node; EncodeNode picks a token layout from the node's kind and name,
 * stores the bytes on the node and returns the argument types its children must be measured with.
 * Second, WriteTokens copies the stored bytes, writing arguments before their function, and adds
 * jump and trailer bytes. References, ranges, names and add-in functions are resolved against the
 * workbook's named items, external links and sheet lists, and some of these encoders add entries
 * there. Initialize sets the per-formula state that all these calls share: the base row and
 * column, the mode bits, the array-constant blocks collected while measuring, and the needsPrefix
 * request that EncodeFormula consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using apk;
using App.Charting.Expressions;
using App.Formulas;
using App.Formulas3;
using App.Records2;
using App.Spreadsheet;
using App.Tables;
using ayp;
using bjd;
using bme;
using bvo;
using cet;
using Codes3;
using Config2;
using Conversion;
using Converters2;
using Debugging;
using Errors2;
using Evaluation2;
using id;
using Links2;
using Runtime2;
using Spreadsheet;
using vk;

namespace FormulaEncoding
{
    /// <summary>
    /// Each instance holds per-formula state that the recursive calls read and write, so one
    /// instance should encode one formula at a time, with Initialize run between formulas.
    /// </summary>
    internal class FormulaEncoder // Kompiláló
    {
        /// <summary>
        /// Used as the upper bound in RequireArguments when a function takes any number of
        /// arguments from its minimum upward; int.MaxValue means the count check never fails on the
        /// high side.
        /// </summary>
        private const int AnyCount = int.MaxValue;

        /// <summary>
        /// Ids of the error names. GetErrorNames maps each looked-up string to its position in this
        /// array, and that position indexes ErrorValues, so the two arrays must keep the same
        /// length and order.
        /// </summary>
        private static readonly int[] ErrorNameIds = { 383654, 383672, 383688, 383700, 383716, 383730, 383744 };
        /// <summary>
        /// Byte stored after the 0x04 tag of an array-constant element when EncodeArrayItem finds
        /// the element's text in the error-name lookup, indexed by that lookup's result.
        /// </summary>
        private static readonly byte[] ErrorValues = { 0x07, 0x00, 0x2a, 0x1d, 0x24, 0x17, 0x0f };

        /// <summary>
        /// Ids of the named constants. GetConstantNames seeds its lookup with the empty string at
        /// index 0, so these entries take indices 1 to 11, and the Constant switch in EncodeNode is
        /// written against those shifted indices.
        /// </summary>
        private static readonly int[] ConstantNameIds =
        {
            383788, 383796, 383812, 383830, 383848, 383862, 383878, 383892, 383904, 383918, 383930
        };
        /// <summary>
        /// Indexed by constantIndex - 2 for constant indices 2 to 8, which EncodeNode encodes as a
        /// 0x1c token followed by the byte found here; the seven entries cover exactly those seven
        /// indices.
        /// </summary>
        private static readonly byte[] ConstantErrorValues = { 0x00, 0x07, 0x0f, 0x17, 0x1d, 0x24, 0x2a };

        /// <summary>
        /// Ids of the function names that the big switch in EncodeNode recognizes. An entry's
        /// position in this array is the case number it reaches, so inserting or reordering an
        /// entry shifts every case after it.
        /// </summary>
        private static readonly int[] FunctionNameIds =
        {
            383938, 383944, 383950, 383956, 383962, 383968, 383974, 383980, 383986, 383992,
            383998, 384006, 384012, 384018, 384026, 384034, 384040, 384048, 384058, 384070,
            384084, 384102, 384112, 384124, 384138, 384148, 384164, 384176, 384190, 384204,
            384220, 384238, 384258, 384278, 384296, 384318, 384330, 384348, 384360, 384378,
            384394, 384412, 384428, 384442, 384454, 384470, 384488, 384504, 384530, 384554,
            384570, 384580, 384592, 384606, 384622, 384646, 384664, 384678, 384700, 384712,
            384730, 384754, 384776, 384796, 384814, 384830, 384848, 384858, 384866, 384876,
            384888, 384906, 384920, 384932, 384944, 384960, 384980, 384996, 385014, 385026,
            385038, 385052, 385076, 385088, 385102, 385112, 385134, 385146, 385160, 385174,
            385186, 385198, 385212, 385226, 385240, 385260, 385282, 385296, 385304, 385326,
            385346, 385364, 385382, 385410, 385428, 385446, 385458, 385480, 385506, 385514,
            385528, 385548, 385560, 385570, 385592, 385604, 385614, 385632, 385646, 385668,
            385686, 385698, 385720, 385740, 385754, 385768, 385784, 385796, 385810, 385822,
            385836, 385846, 385858, 385874, 385882, 385892, 385906, 385932, 385948, 385964,
            385992, 386008, 386022, 386036, 386046, 386058, 386074, 386092, 386112, 386122,
            386134, 386144, 386156, 386172, 386184, 386198, 386208, 386220, 386234, 386240,
            386248, 386268, 386290, 386308, 386328, 386338, 386348, 386376, 386388, 386398,
            386408, 386424, 386432, 386450, 386474, 386500, 386516, 386536, 386544, 386554,
            386572, 386586, 386598, 386610, 386628, 386644, 386652, 386672, 386690, 386702,
            386714, 386726, 386744, 386764, 386776, 386790, 386806, 386820, 386834, 386856,
            386874, 386884, 386896, 386906, 386922, 386940, 386956, 386968, 386978, 386990,
            387002, 387012, 387026, 387038, 387064, 387078, 387096, 387126, 387142, 387158,
            387176, 387206, 387224, 387238, 387262, 387282, 387292, 387316, 387330, 387344,
            387364, 387384, 387402, 387412, 387418, 387428, 387440, 387454, 387466, 387478,
            387500, 387512, 387526, 387548, 387562, 387574, 387594, 387606, 387620, 387634,
            387646, 387660, 387674, 387684, 387696, 387708, 387722, 387732, 387750, 387768,
            387786, 387806, 387818
        };

        /// <summary>
        /// Name-to-index lookups shared by all instances; each is built on first use by its Get
        /// accessor and then reused.
        /// </summary>
        private static Dictionary<string, int> errorNames;
        private static Dictionary<string, int> constantNames;
        private static Dictionary<string, int> functionNames;

        static private char[] operatorChars; // Speciális karakterek tömbje
        /// <summary>
        /// Message text attached to most InvalidFormula exceptions this class throws.
        /// </summary>
        static private string errorText; // Konstans hibaszöveg tároló
        /// <summary>
        /// Must always equal the summed lengths of the arrays in extraBlocks; both are updated
        /// together in EncodeNode's Array branch and reset together by Initialize and
        /// EncodeFormula.
        /// </summary>
        int extraLength; // Kiegészítő byte-sorozatok összhossza
        /// <summary>
        /// Byte blocks for array constants, added in the order MeasureBlock encounters them;
        /// EncodeFormula appends them after the token stream of a name part.
        /// </summary>
        ArrayList extraBlocks; // Kiegészítő byte-sorozatok tömbje
        /// <summary>
        /// When set, its sheet position is passed to name and table-column resolution; when null,
        /// -1 is passed instead.
        /// </summary>
        Cell currentCell = null; // Kompilált cella referencia
        /// <summary>
        /// Passed together with every encoded row, along with the absolute flag and the
        /// relative-mode bit, to the DebugHelpers offset writers.
        /// </summary>
        int baseRow; // Kompilált cella sor
        /// <summary>
        /// Passed the same way as baseRow, for every encoded column.
        /// </summary>
        int baseColumn; // Kompilált cella oszlop
        Workbook2 workbook = null; // Munkafüzet
        /// <summary>
        /// Bit 0x01 selects relative mode, read by IsRelativeMode; bit 0x10 is the skip flag,
        /// raised when a table-column reference reports an error. Only the low byte of the compiler
        /// mode is kept.
        /// </summary>
        private byte modeFlags; // Kompilálási mód jelzők
        /// <summary>
        /// Set while measuring, by two function cases in EncodeNode and by EncodeName when a
        /// referenced name's stored data carries 0x19 0x01 at bytes 4 and 5. EncodeFormula then
        /// reserves four bytes at the front for a 0x19 0x01 token and clears the flag.
        /// </summary>
        bool needsPrefix; // 4 byte-os előtag elhelyezés igény

        /// <summary>
        /// Runs once for the type and fills the shared character table and the error message text.
        /// </summary>
        static FormulaEncoder()
        {
            operatorChars = new char[] { '+', '-', '*', '/', '<', '>', '=', '^', '&', '(', ')', };
            errorText = FeatureFlags.atbh(388326);
        }

        // inicializálás
        internal FormulaEncoder(Workbook2 wb)
        {
            // The workbook supplies the named items, external links, external sheets, settings and
            // calculation source used while encoding names and references.
            workbook = wb;

            // Starting with zero length and an empty list keeps extraLength equal to the summed
            // block sizes.
            extraLength = 0;
            extraBlocks = new ArrayList();
        }

        internal void SetCurrentCell(Cell cell)
        {
            // Changes only the cell used for sheet-position lookups; base row, column and mode
            // keep their previous values.
            currentCell = cell;
        }

        // kezdeti inicializálás
        internal void Initialize
        (
            Cell cell, // Compiled cell reference
            int compiledRow,
            int compiledCol,
            int compilerMode
        )
        {
            // Call before encoding each formula. Besides setting the base position and mode, this
            // recreates the extra-block list that EncodeFormula sets to null after appending
            // blocks to a name part.
            currentCell = cell;
            baseRow = compiledRow;
            baseColumn = compiledCol;
            // The cast keeps only the low byte; bits 0x01 and 0x10 are the ones this class tests.
            modeFlags = (byte)compilerMode;

            extraLength = 0;
            extraBlocks = new ArrayList();
        }

        internal bool IsRelativeMode()
        {
            // Relative mode switches single-cell and cell-range references to the 0x2c and 0x2d
            // type families instead of 0x24 and 0x25, and forces 3-byte function tokens to the
            // 0x21 type byte.
            return (modeFlags & 0x01) != 0;
        }

        internal bool HasSkipFlag()
        {
            // True after a table-column reference reported an error in EncodeOperand; callers test
            // this to decide what to do with the result.
            return (modeFlags & 0x10) != 0;
        }

        internal void SetSkipFlag(bool value)
        {
            // 0x10 sets only the skip bit, and 0xef clears only that bit, so relative mode and the
            // other bits are left untouched.
            if (value == true) modeFlags |= 0x10;
            else modeFlags &= 0xef;
        }

        /// <summary>
        /// Runs both passes and frames the result. With isNamePart the layout is: 4-byte token
        /// length, the tokens, a 4-byte extra length, then the array-constant blocks. Without it,
        /// only the tokens are returned, possibly prefixed, and the collected extra blocks and
        /// their length are kept for the caller.
        /// </summary>
        internal byte[] EncodeFormula(FormulaNode node, BorderStyle2 refType, ArgumentClass argClass, bool isNamePart)
        {
            int byteCnt;
            byte[] byteArray = null;
            int CombinedByteCnt = 0;
            int NameLengthPos = 0;

            // kiszámolja mekkora byte tömb kell
            byteCnt = MeasureBlock(node, refType, argClass, false);
            // The prefix token is four bytes: 0x19, 0x01 and two zero bytes. The stored length
            // below includes it.
            if (needsPrefix == true) byteCnt += 4;

            // byte tömb létrehozása
            byteArray = new byte[byteCnt + (isNamePart ? 8 + extraLength : 0)];

            CombinedByteCnt = 0;
            // NameLengthPos ends up just past the tokens, where the extra length is written.
            NameLengthPos = byteCnt;

            if (isNamePart)
            {
                // hossz elhelyezése az első 4 byte-on
                Array.Copy(BitConverter.GetBytes(byteCnt), 0, byteArray, 0, 4);
                // The tokens start after the 4-byte length field.
                CombinedByteCnt = 4;
                NameLengthPos += 4;
            }

            if (needsPrefix == true)
            {
                // The two bytes after 0x19 0x01 stay zero from the array allocation. Clearing
                // needsPrefix here keeps the request from carrying into the next formula.
                byteArray[CombinedByteCnt++] = 0x19;
                byteArray[CombinedByteCnt++] = 0x01;
                CombinedByteCnt += 2;
                needsPrefix = false;
            }

            // rekurzív compile
            CombinedByteCnt = WriteTokens(node, byteArray, CombinedByteCnt);

            // When there are no extra blocks, the four extra-length bytes stay zero.
            if (isNamePart && extraLength != 0)
            {
                // a kiegészítő részek hossza
                Array.Copy(BitConverter.GetBytes(extraLength), 0, byteArray, NameLengthPos, 4);
                NameLengthPos += 4;

                // Blocks are copied in the order they were added while measuring.
                for (int I = 0; I < extraBlocks.Count; I++)
                {
                    byte[] NexByteArray = (byte[])extraBlocks[I];
                    Array.Copy(NexByteArray, 0, byteArray, NameLengthPos, NexByteArray.Length);
                    NameLengthPos += NexByteArray.Length;
                }

                // a köztes tároló kiürítése
                extraBlocks = null;
                // From here extraBlocks is null, so Initialize must run before another formula
                // adds an array block.
                extraLength = 0;
            }

            return byteArray;
        }

        /// <summary>
        /// Returns the byte size of a subtree and, as a side effect, encodes every node that has no
        /// data yet. refType is the argument type the parent assigned to this node; rel says
        /// whether an enclosing argument already requires array-style encoding.
        /// </summary>
        private int MeasureBlock
        (
            FormulaNode fg,
            BorderStyle2 refType, /*Reference type*/
            ArgumentClass argClass, /*Actual mode*/
            bool rel
        )
        {
            int blockLength = 0;

            // A node that already has data is not encoded again. With no type list available, its
            // children are measured as Value, or as Array when rel is set.
            if (fg.GetData() != null)
            {
                BorderStyle2 childType = BorderStyle2.Value;
                if (rel) childType = BorderStyle2.Array;

                for (int R = 0; R < fg.GetChildren().Count; R++)
                {
                    FormulaNode child = (FormulaNode)fg.GetChildren()[R];
                    blockLength += MeasureBlock(child, childType, argClass, rel);
                }
            }
            else
            {
                // EncodeNode sets this node's data and returns the types its arguments expect,
                // position by position.
                BorderStyle2[] argTypes = EncodeNode(fg, refType, argClass);

                // Array nodes keep their elements in an extra block, so their children add no
                // token bytes here.
                if (fg.GetNodeKind() != NodeKind.Array && fg.GetChildren() != null && fg.GetChildren().Count > 0)
                {
                    for (int E = 0; E < fg.GetChildren().Count; E++)
                    {
                        FormulaNode child = (FormulaNode)fg.GetChildren()[E];

                        BorderStyle2 argType;
                        if (argTypes != null && argTypes.Length > 0)
                        {
                            // Argument positions past the end of the list reuse the last type. For
                            // example, a list {Value, Reference} gives a fifth argument the type
                            // Reference.
                            if (E >= argTypes.Length) argType = argTypes[argTypes.Length - 1];
                            else argType = argTypes[E];
                        }
                        else
                        {
                            // With no type list, every argument is measured as Reference.
                            argType = BorderStyle2.Reference;
                        }

                        bool relPar = rel;
                        if (!relPar)
                        {
                            // Outside rel mode, the caller's ArgumentClass decides whether the
                            // child enters rel mode: for Cell only Array arguments do, for Name
                            // and Validation Array or Reference arguments do, and any other class
                            // leaves rel false.
                            switch (argClass)
                            {
                                case ArgumentClass.Cell: relPar = (argType == BorderStyle2.Array); break;
                                case ArgumentClass.Name: relPar = (argType == BorderStyle2.Array || argType == BorderStyle2.Reference); break;
                                case ArgumentClass.Validation: relPar = (argType == BorderStyle2.Array || argType == BorderStyle2.Reference); break;
                            }
                        }
                        else if (argType == BorderStyle2.Value)
                        {
                            // Inside rel mode, Value arguments are promoted to Array, so the whole
                            // subtree is encoded in array form.
                            argType = BorderStyle2.Array;
                        }

                        blockLength += MeasureBlock(child, argType, argClass, relPar);
                    }
                }
            }

            // Saját hozzáadása
            blockLength += fg.GetData().Length;

            // The kind is read after EncodeNode has run. A function that EncodeFunction,
            // EncodeName or EncodeAddInName turned into a Name is therefore counted with the Name
            // trailer.
            switch (fg.GetNodeKind())
            {
                case NodeKind.Function:
                    string name = fg.GetName();
                    // A function whose name equals the string for this id reserves four extra
                    // bytes per argument; for example, three arguments add 12 bytes to its own
                    // data.
                    if (name != null && name == FeatureFlags.atbh(383638))
                        blockLength += fg.GetChildren().Count * 4;
                    break;

                case NodeKind.Name:
                    // Four bytes for the trailer that WriteTokens appends after a Name node and
                    // its arguments.
                    blockLength += 4;
                    break;

                case NodeKind.Union:
                    // One byte per separator between union members; three members add two bytes.
                    blockLength += fg.GetChildren().Count - 1;
                    break;
            }

            return blockLength;
        }

        /// <summary>
        /// Writes a subtree into bu starting at byCt and returns the offset just after it.
        /// Arguments are written before their function or operator data, except for Name nodes,
        /// whose own token comes first.
        /// </summary>
        internal int WriteTokens // Byte block
        (
            FormulaNode fg,
            byte[] bu,
            int byCt
        )
        {
            int I;
            FormulaNode REXY;

            switch (fg.GetNodeKind())
            {
                case NodeKind.Array:
                    // Only the array node's own token is written; the element bytes live in the
                    // extra block.
                    Array.Copy(fg.GetData(), 0, bu, byCt, fg.GetData().Length);
                    byCt += fg.GetData().Length;
                    break;

                case NodeKind.Function:
                    if (fg.GetChildren() != null && fg.GetChildren().Count > 0)
                    {
                        string name = fg.GetName();
                        // For this one function name, a four-byte token follows each of the first
                        // three arguments: 0x19 0x02 after the first, and 0x19 0x08 after the
                        // second and third. Each token's distance field, just before the recorded
                        // jumpPos, is patched once the end of the next token is known.
                        if (name != null && name == FeatureFlags.atbh(383646))
                        {
                            int jumpPos = 0;
                            for (I = 0; I < fg.GetChildren().Count; I++)
                            {
                                REXY = (FormulaNode)fg.GetChildren()[I];
                                byCt = WriteTokens(REXY, bu, byCt);

                                switch (I)
                                {
                                    case 0:
                                        bu[byCt] = 0x19;
                                        bu[byCt + 1] = 0x02;
                                        byCt += 4;
                                        // jumpPos marks the end of the first token; its last two
                                        // bytes, at jumpPos - 2, receive the distance written
                                        // later.
                                        jumpPos = byCt;
                                        break;

                                    case 1:
                                        bu[byCt] = 0x19;
                                        bu[byCt + 1] = 0x08;
                                        if (fg.GetChildren().Count > 2)
                                        {
                                            byCt += 4;
                                            // Stores the distance from the end of the first token
                                            // to the end of the second. Example: the first token
                                            // ends at 9 and the second argument is 3 bytes, so the
                                            // second token runs from 12 to 15, byCt becomes 16,
                                            // and 7 is stored at offsets 7 and 8.
                                            Array.Copy(BitConverter.GetBytes((ushort)(byCt - jumpPos)), 0, bu, jumpPos - 2, 2);
                                            jumpPos = byCt;
                                        }
                                        else
                                        {
                                            // With exactly two arguments, the second token's own
                                            // field holds 3, and the first token's distance is
                                            // patched to the end of the second token.
                                            bu[byCt + 2] = 0x03;
                                            bu[byCt + 3] = 0x00;
                                            byCt += 4;
                                            Array.Copy(BitConverter.GetBytes((ushort)(byCt - jumpPos)), 0, bu, jumpPos - 2, 2);
                                        }
                                        break;

                                    case 2:
                                        bu[byCt] = 0x19;
                                        bu[byCt + 1] = 0x08;
                                        bu[byCt + 2] = 0x03;
                                        bu[byCt + 3] = 0x00;
                                        byCt += 4;
                                        // The second token's field gets the distance to the end of
                                        // the third token plus 3. Continuing the example, a 9-byte
                                        // third argument puts this token at 25 to 28, byCt becomes
                                        // 29, and 29 - 16 + 3 = 16 is stored at offsets 14 and 15.
                                        // Arguments after the third get no token.
                                        Array.Copy(BitConverter.GetBytes((ushort)(byCt - jumpPos + 3)), 0, bu, jumpPos - 2, 2);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Every other function writes its arguments in order before its own
                            // token.
                            for (I = 0; I < fg.GetChildren().Count; I++)
                            {
                                REXY = (FormulaNode)fg.GetChildren()[I];
                                byCt = WriteTokens(REXY, bu, byCt);
                            }
                        }
                    }

                    // saját hozzáadása
                    Array.Copy(fg.GetData(), 0, bu, byCt, fg.GetData().Length);
                    byCt += fg.GetData().Length;
                    break;

                case NodeKind.Name:
                    // saját hozzáadása
                    Array.Copy(fg.GetData(), 0, bu, byCt, fg.GetData().Length);
                    byCt += fg.GetData().Length;
                    // A Name node writes its own token first, then its arguments, then a four-byte
                    // trailer.
                    if (fg.GetChildren() != null && fg.GetChildren().Count > 0)
                    {
                        for (I = 0; I < fg.GetChildren().Count; I++)
                        {
                            REXY = (FormulaNode)fg.GetChildren()[I];
                            byCt = WriteTokens(REXY, bu, byCt);
                        }
                    }

                    // 98 and 66 equal 0x62 and 0x42, the Array and Value type bytes that
                    // EncodeVariableFunction writes. 99 is 0x63, the Array byte that EncodeName
                    // writes for its 5-byte name token, so an Array-typed name gets an Array-typed
                    // trailer.
                    if (fg.GetData()[0] == 99) bu[byCt] = 98;
                    else bu[byCt] = 66;
                    // The second trailer byte is the argument count plus one, matching the Macro
                    // token in EncodeNode. The fourth byte stays zero.
                    if (fg.GetChildren() == null) bu[byCt + 1] = 1;
                    else bu[byCt + 1] = (byte)(fg.GetChildren().Count + 1);
                    // 255 is the same value as the 0xff that EncodeNode writes into Macro tokens.
                    bu[byCt + 2] = 255;

                    byCt += 4;
                    break;

                case NodeKind.Union:
                    if (fg.GetChildren() != null && fg.GetChildren().Count > 0)
                    {
                        for (I = 0; I < fg.GetChildren().Count; I++)
                        {
                            REXY = (FormulaNode)fg.GetChildren()[I];
                            byCt = WriteTokens(REXY, bu, byCt);
                            // A 0x10 byte follows each member after the first, so the members are
                            // joined pairwise; a final 0x15 closes the union.
                            if (I != 0) bu[byCt++] = 0x10;
                        }
                    }
                    bu[byCt++] = 0x15;
                    break;

                default:
                    // Operators, constants, references and fixed functions: arguments first, then
                    // the node's own data.
                    if (fg.GetChildren() != null && fg.GetChildren().Count > 0)
                    {
                        for (I = 0; I < fg.GetChildren().Count; I++)
                        {
                            REXY = (FormulaNode)fg.GetChildren()[I];
                            byCt = WriteTokens(REXY, bu, byCt);
                        }
                    }

                    // saját hozzáadása
                    Array.Copy(fg.GetData(), 0, bu, byCt, fg.GetData().Length);
                    byCt += fg.GetData().Length;
                    break;
            }

            return byCt;
        }

        private void EncodeArrayItem /*Item*/
        (
            FormulaNode fg
        )
        {
            // Encodes one element of an array constant into the node's own data, using a one-byte
            // type tag: 0x01 text, 0x04 error, 0x00 number, and 0x02 with 1 or 0 for two specific
            // strings. These bytes go into the extra block, not into the token stream.
            string text = fg.GetName();

            if (text != null && text.Length != 0)
            {
                if (text[0] == '"')
                { /* idézőjelek között van (szöveg) */
                    // Drops the first and last characters. Non-empty quoted text then skips the
                    // name, number and keyword tests and falls through to the text encoding at the
                    // end.
                    text = text.Substring(1, text.Length - 2);
                    if (text.Length == 0)
                    { /* üres (szöveg) */
                        fg.SetData(new byte[3]);
                        fg.GetData()[0] = 0x01;
                        return;
                    }
                }
                else if (EnumConverter.IsValidName(text))
                {
                    // Five bytes: the tag, the error byte and three zero bytes. Text that
                    // EnumConverter.IsValidName accepts but that is not in the error lookup keeps
                    // error byte 0.
                    fg.SetData(new byte[5]);
                    fg.GetData()[0] = 0x04;

                    int errorIndex;
                    if (GetErrorNames().TryGetValue(text, out errorIndex))
                        fg.GetData()[1] = ErrorValues[errorIndex];
                    return;
                }
                else if (WorkbookUtilities.IsPlainNumber(text)) // Value
                {
                    // Nine bytes: tag 0x00 and the double's eight bytes as BitConverter produces
                    // them. For example, 2.5 becomes 0x00 followed by the bytes of 2.5.
                    double R = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    fg.SetData(new byte[1 + 8]);
                    fg.GetData()[0] = 0x00;

                    Array.Copy(BitConverter.GetBytes(R), 0, fg.GetData(), 1, 8);
                    return;
                }
                else if (text.ToUpper().Equals(FeatureFlags.atbh(383762)))
                {
                    fg.SetData(new byte[2]);
                    fg.GetData()[0] = 0x02;
                    fg.GetData()[1] = 0x01;
                    return;
                }
                else if (text.ToUpper().Equals(FeatureFlags.atbh(383774)))
                {
                    fg.SetData(new byte[2]);
                    fg.GetData()[0] = 0x02;
                    return;
                }

                // Unquoted text that matched nothing, and non-empty quoted text, become 0x01, a
                // 2-byte length and UTF-16 characters; three characters give 3 + 6 = 9 bytes.
                fg.SetData(new byte[3 + (text.Length * 2)]);
                fg.GetData()[0] = 0x01;

                // szöveg hossza 2 byte-on
                Array.Copy(BitConverter.GetBytes(text.Length), 0, fg.GetData(), 1, 2);
                // Encoding.Unicode yields two bytes per UTF-16 code unit, matching the text.Length
                // * 2 bytes reserved.
                Array.Copy(System.Text.Encoding.Unicode.GetBytes(text), 0, fg.GetData(), 3, text.Length * 2);
            }
            else
            { /* üres (szöveg) */
                // Null or empty text becomes a zero-length text element.
                fg.SetData(new byte[3]);
                fg.GetData()[0] = 0x01;
            }
        }

        private BorderStyle2[] EncodeNode
        (
            FormulaNode node,
            BorderStyle2 refType,
            ArgumentClass argClass
        )
        {
            // Chooses the encoding for one node, stores the bytes with SetData and returns the
            // argument types for its children. Macro, Array and Constant kinds are decided by
            // kind. All other nodes are looked up by exact name in the function table, then fall
            // back to EncodeFunction or EncodeOperand.
            string fcnLbl = node.GetName();

            if (fcnLbl == null)
            {
                // A node without a name gets the fixed ByteCodes.Code22 bytes.
                node.SetData(ByteCodes.Code22);
                return BuiltinFunctionInfo.ampw;
            }

            BorderStyle2[] types;

            switch (node.GetNodeKind())
            {
                case NodeKind.Macro:
                    int argumentCount = node.GetChildren() == null ? 0 : node.GetChildren().Count;
                    // The count byte holds the argument count plus one, so 254 is the largest
                    // count whose value plus one still fits in a byte.
                    if (argumentCount > 254)
                        throw new FormulaException(ErrorCode.InvalidFormula, errorText);

                    node.SetData(new byte[4]);
                    // The type byte follows the caller's refType and uses the same 0x22, 0x42 and
                    // 0x62 values as EncodeVariableFunction.
                    switch (refType)
                    {
                        case BorderStyle2.Reference: node.GetData()[0] = 0x22; break;
                        case BorderStyle2.Value: node.GetData()[0] = 0x42; break;
                        case BorderStyle2.Array: node.GetData()[0] = 0x62; break;
                    }
                    node.GetData()[1] = (byte)(argumentCount + 1);
                    node.GetData()[2] = 0xff;
                    return BuiltinFunctionInfo.ampw;

                case NodeKind.Array:
                    // An array constant needs at least one child, because the first child carries
                    // the whole grid.
                    if (node.GetChildren() == null || node.GetChildren().Count == 0)
                        throw new FormulaException(ErrorCode.InvalidFormula, errorText);

                    object first = node.GetChildren()[0];
                    if (first == null)
                    {
                        // A null grid still produces the 15-byte token and an 8-byte zero-filled
                        // extra block, so extraLength stays in step with the block list.
                        node.SetData(new byte[15]);
                        node.GetData()[0] = 0x60;
                        extraLength += 8;
                        extraBlocks.Add(new byte[8]);
                        return BuiltinFunctionInfo.ampx;
                    }

                    FormulaNode[][] rows = first as FormulaNode[][];
                    if (rows != null)
                    {
                        node.SetData(new byte[15]);
                        // Only a Value context gets 0x40; Reference and Array both get 0x60.
                        node.GetData()[0] = (byte)(refType == BorderStyle2.Value ? 0x40 : 0x60);

                        ArrayList items = new ArrayList();
                        // Eight header bytes for the column and row counts, plus each element's
                        // encoded size. Example: a 2-by-3 grid of numbers gives 8 + 6 * 9 = 62
                        // bytes.
                        int blockSize = 8;
                        for (int r = 0; r < rows.Length; r++)
                        {
                            // Elements are visited row by row, which is also the order they are
                            // copied into the block below.
                            for (int c = 0; c < rows[r].Length; c++)
                            {
                                FormulaNode item = rows[r][c];
                                EncodeArrayItem(item);
                                items.Add(item.GetData());
                                blockSize += item.GetData().Length;
                            }
                        }

                        // The block is registered before it is filled. The list holds a reference
                        // to the array, so the bytes written next are the ones EncodeFormula later
                        // appends.
                        byte[] block = new byte[blockSize];
                        extraBlocks.Add(block);
                        extraLength += blockSize;

                        // oszlopok és sorok száma
                        Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, block, 0, 4);
                        // The row count goes at offset 4, and the column count at offset 0 is
                        // taken from the first row.
                        Array.Copy(BitConverter.GetBytes(rows.Length), 0, block, 4, 4);

                        int offset = 8;
                        for (int i = 0; i < items.Count; i++)
                        {
                            byte[] itemBytes = (byte[])items[i];
                            Array.Copy(itemBytes, 0, block, offset, itemBytes.Length);
                            offset += itemBytes.Length;
                        }
                    }
                    return BuiltinFunctionInfo.ampx;

                case NodeKind.Constant:
                    int constantIndex;
                    // Constants are matched upper-cased, unlike function names, which are matched
                    // exactly as written.
                    if (GetConstantNames().TryGetValue(fcnLbl.ToUpper(), out constantIndex))
                    {
                        switch (constantIndex)
                        {
                            // Index 0 is the empty-string key seeded by GetConstantNames. Both it
                            // and the first listed constant become a 3-byte 0x17 token with zero
                            // length, the same bytes EncodeOperand writes for empty quoted text.
                            case 0:
                            case 1:
                                node.SetData(new byte[3]);
                                node.GetData()[0] = 0x17;
                                return BuiltinFunctionInfo.ampv;

                            // Indices 9 and 10 share tag 0x1d and differ only in the second byte,
                            // 0 or 1.
                            case 9:
                                node.SetData(new byte[2]);
                                node.GetData()[0] = 0x1d;
                                return BuiltinFunctionInfo.ampw;

                            case 10:
                                node.SetData(new byte[2]);
                                node.GetData()[0] = 0x1d;
                                node.GetData()[1] = 0x01;
                                return BuiltinFunctionInfo.ampw;

                            case 11:
                                // A one-byte 0x15 token. Its returned type list passes the
                                // caller's refType on to every child.
                                node.SetData(new byte[1]);
                                node.GetData()[0] = 0x15;
                                return new BorderStyle2[] { refType };

                            default:
                                // Indices 2 to 8 become 0x1c plus ConstantErrorValues[index - 2];
                                // for example, index 4 writes 0x1c 0x0f.
                                node.SetData(new byte[2]);
                                node.GetData()[0] = 0x1c;
                                node.GetData()[1] = ConstantErrorValues[constantIndex - 2];
                                return BuiltinFunctionInfo.ampv;
                        }
                    }

                    // Any other constant name is encoded as an operand: text, number or reference.
                    EncodeOperand(node, refType);
                    return BuiltinFunctionInfo.ampw;
            }

            int index;
            // Function names are matched exactly as written, and the index is the name's position
            // in FunctionNameIds.
            if (GetFunctionNames().TryGetValue(fcnLbl, out index)) // Fgv. neve
            {
                switch (index)
                {
                    case 0:
                        // Cases 0 to 16 store ready-made ByteCodes sequences instead of building a
                        // function token. Cases 1 and 2 choose between two sequences by argument
                        // count.
                        RequireArguments(node, 2, 2);
                        node.SetData(ByteCodes.Code15);
                        return BuiltinFunctionInfo.ampw;

                    case 1:
                        RequireArguments(node, 1, 2);
                        if (node.GetChildren().Count == 1) node.SetData(ByteCodes.Code18);
                        if (node.GetChildren().Count == 2) node.SetData(ByteCodes.ahur);
                        return BuiltinFunctionInfo.ampv;

                    case 2:
                        RequireArguments(node, 1, 2);
                        if (node.GetChildren().Count == 1) node.SetData(ByteCodes.ahun);
                        if (node.GetChildren().Count == 2) node.SetData(ByteCodes.ahus);
                        return BuiltinFunctionInfo.ampv;

                    case 3: RequireArguments(node, 2, 2); node.SetData(ByteCodes.ahut); return BuiltinFunctionInfo.ampv;
                    case 4: RequireArguments(node, 2, 2); node.SetData(ByteCodes.Code6); return BuiltinFunctionInfo.ampv;
                    case 5: RequireArguments(node, 2, 2); node.SetData(ByteCodes.Code7); return BuiltinFunctionInfo.ampv;
                    case 6: RequireArguments(node, 2, 2); node.SetData(ByteCodes.Code8); return BuiltinFunctionInfo.ampv;
                    // Cases without an argument check, such as this one, accept any argument
                    // count, including none.
                    case 7: node.SetData(ByteCodes.Code16); return BuiltinFunctionInfo.ampw;
                    case 8: RequireArguments(node, 2, 2); node.SetData(ByteCodes.Code17); return BuiltinFunctionInfo.ampw;
                    case 9: node.SetData(ByteCodes.Code20); return BuiltinFunctionInfo.ampv;
                    case 10: node.SetData(ByteCodes.Code21); return new BorderStyle2[] { refType };
                    case 11: node.SetData(ByteCodes.Code9); return BuiltinFunctionInfo.ampv;
                    case 12: node.SetData(ByteCodes.Code11); return BuiltinFunctionInfo.ampv;
                    case 13: node.SetData(ByteCodes.Code10); return BuiltinFunctionInfo.ampv;
                    case 14: node.SetData(ByteCodes.Code12); return BuiltinFunctionInfo.ampv;
                    case 15: node.SetData(ByteCodes.Code13); return BuiltinFunctionInfo.ampv;
                    case 16: node.SetData(ByteCodes.Code14); return BuiltinFunctionInfo.ampv;

                    // From here on, each case passes a function code that is written little-endian
                    // into the token. EncodeFixedFunction builds a 3-byte token with no count
                    // byte; EncodeVariableFunction builds a 4-byte token with a count byte.
                    case 17: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 24, refType, argClass);
                    case 18: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 99, refType, argClass);
                    case 19: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 233, refType, argClass);
                    // No argument check, so a call with no children also reaches
                    // EncodeVariableFunction, whose count byte then stays 0.
                    case 20: return EncodeVariableFunction(node, 219, refType, argClass);
                    case 21: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 214, refType, argClass);
                    case 22: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 98, refType, argClass);
                    case 23: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 232, refType, argClass);
                    case 24: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 36, refType, argClass);
                    case 25: RequireArguments(node, 1, 1); return EncodeVariableFunction(node, 18, refType, argClass);
                    case 26: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 18, refType, argClass);
                    case 27: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 97, refType, argClass);
                    case 28: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 234, refType, argClass);
                    case 29: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 269, refType, argClass);
                    case 30: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 5, refType, argClass);
                    case 31: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 361, refType, argClass);
                    case 32: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 270, refType, argClass);
                    case 33: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 272, refType, argClass);
                    case 34: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 273, refType, argClass);
                    case 35: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 125, refType, argClass);
                    case 36: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 288, refType, argClass);
                    case 37: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 111, refType, argClass);
                    case 38: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 274, refType, argClass);
                    case 39: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 275, refType, argClass);
                    case 40: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 306, refType, argClass);
                    case 41: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 100, refType, argClass);
                    case 42: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 162, refType, argClass);
                    case 43: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 121, refType, argClass);
                    // RequireOptionalArguments lets a node with a null child list through, whereas
                    // RequireArguments rejects it.
                    case 44: RequireOptionalArguments(node, 0, 1); return EncodeVariableFunction(node, 9, refType, argClass);
                    case 45: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 77, refType, argClass);
                    case 46: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 276, refType, argClass);
                    case 47: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 336, refType, argClass);
                    case 48: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 277, refType, argClass);
                    case 49: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 307, refType, argClass);
                    case 50: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 16, refType, argClass);
                    case 51: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 230, refType, argClass);
                    case 52: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 0, refType, argClass);
                    case 53: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 169, refType, argClass);
                    case 54: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 347, refType, argClass);
                    case 55: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 346, refType, argClass);
                    case 56: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 308, refType, argClass);
                    case 57: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 278, refType, argClass);
                    case 58: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 65, refType, argClass);
                    case 59: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 351, refType, argClass);
                    case 60: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 352, refType, argClass);
                    case 61: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 140, refType, argClass);
                    case 62: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 42, refType, argClass);
                    case 63: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 220, refType, argClass);
                    case 64: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 40, refType, argClass);
                    case 65: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 199, refType, argClass);
                    case 66: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 67, refType, argClass);
                    case 67: RequireArguments(node, 4, 5); return EncodeVariableFunction(node, 247, refType, argClass);
                    case 68: RequireArguments(node, 4, 5); return EncodeVariableFunction(node, 144, refType, argClass);
                    case 69: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 235, refType, argClass);
                    case 70: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 343, refType, argClass);
                    case 71: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 318, refType, argClass);
                    case 72: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 44, refType, argClass);
                    case 73: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 43, refType, argClass);
                    case 74: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 204, refType, argClass);
                    case 75: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 189, refType, argClass);
                    case 76: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 45, refType, argClass);
                    case 77: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 195, refType, argClass);
                    case 78: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 41, refType, argClass);
                    case 79: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 47, refType, argClass);
                    case 80: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 196, refType, argClass);
                    case 81: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 261, refType, argClass);
                    case 82: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 279, refType, argClass);
                    case 83: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 117, refType, argClass);
                    case 84: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 21, refType, argClass);
                    case 85: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 280, refType, argClass);
                    case 86: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 184, refType, argClass);
                    case 87: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 35, refType, argClass);
                    case 88: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 281, refType, argClass);
                    case 89: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 282, refType, argClass);
                    case 90: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 124, refType, argClass);
                    case 91: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 205, refType, argClass);
                    case 92: RequireArguments(node, 1, 3); return EncodeVariableFunction(node, 14, refType, argClass);
                    case 93: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 285, refType, argClass);
                    case 94: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 309, refType, argClass);
                    case 95: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 252, refType, argClass);
                    case 96: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 310, refType, argClass);
                    case 97: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 57, refType, argClass);
                    case 98: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 286, refType, argClass);
                    case 99: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 287, refType, argClass);
                    case 100: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 271, refType, argClass);
                    case 101: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 319, refType, argClass);
                    case 102: RequireArguments(node, 2, AnyCount); return EncodeVariableFunction(node, 358, refType, argClass);
                    case 103: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 320, refType, argClass);
                    case 104: RequireArguments(node, 3, 4); return EncodeVariableFunction(node, 101, refType, argClass);
                    case 105: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 71, refType, argClass);
                    case 106: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 359, refType, argClass);
                    case 107: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 289, refType, argClass);
                    case 108: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 1, refType, argClass);
                    case 109: RequireArguments(node, 2, 4); return EncodeVariableFunction(node, 29, refType, argClass);

                    case 110:
                        RequireArguments(node, 1, 2);
                        types = EncodeVariableFunction(node, 148, refType, argClass);
                        // This case and case 170 also set needsPrefix, so EncodeFormula puts the
                        // four-byte 0x19 0x01 token at the very start of the formula.
                        needsPrefix = true;
                        return types;

                    case 111: RequireArguments(node, 1, 1); return EncodeVariableFunction(node, 244, refType, argClass);
                    case 112: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 25, refType, argClass);
                    case 113: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 311, refType, argClass);
                    case 114: RequireArguments(node, 4, 6); return EncodeVariableFunction(node, 167, refType, argClass);
                    case 115: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 62, refType, argClass);
                    case 116: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 129, refType, argClass);
                    case 117: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 126, refType, argClass);
                    case 118: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 198, refType, argClass);
                    case 119: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 3, refType, argClass);
                    case 120: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 2, refType, argClass);
                    case 121: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 190, refType, argClass);
                    case 122: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 128, refType, argClass);
                    case 123: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 350, refType, argClass);
                    case 124: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 105, refType, argClass);
                    case 125: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 127, refType, argClass);
                    case 126: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 322, refType, argClass);
                    case 127: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 325, refType, argClass);
                    case 128: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 115, refType, argClass);
                    case 129: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 208, refType, argClass);
                    case 130: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 32, refType, argClass);
                    case 131: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 211, refType, argClass);
                    case 132: RequireArguments(node, 1, 4); return EncodeVariableFunction(node, 49, refType, argClass);
                    case 133: return EncodeFixedFunction(node, 22, refType, argClass);
                    case 134: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 109, refType, argClass);
                    case 135: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 23, refType, argClass);
                    case 136: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 290, refType, argClass);
                    case 137: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 291, refType, argClass);
                    case 138: RequireArguments(node, 1, 4); return EncodeVariableFunction(node, 51, refType, argClass);
                    case 139: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 292, refType, argClass);
                    case 140: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 28, refType, argClass);
                    case 141: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 112, refType, argClass);
                    case 142: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 64, refType, argClass);
                    case 143: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 7, refType, argClass);
                    case 144: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 362, refType, argClass);
                    case 145: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 227, refType, argClass);
                    case 146: RequireArguments(node, 1, 1); return EncodeVariableFunction(node, 163, refType, argClass);
                    case 147: RequireArguments(node, 1, 1); return EncodeVariableFunction(node, 164, refType, argClass);
                    case 148: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 31, refType, argClass);
                    case 149: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 210, refType, argClass);
                    case 150: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 6, refType, argClass);
                    case 151: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 363, refType, argClass);
                    case 152: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 72, refType, argClass);
                    case 153: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 61, refType, argClass);
                    case 154: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 165, refType, argClass);
                    case 155: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 39, refType, argClass);
                    case 156: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 330, refType, argClass);
                    case 157: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 68, refType, argClass);
                    case 158: return EncodeFixedFunction(node, 131, refType, argClass);
                    case 159: return EncodeFixedFunction(node, 10, refType, argClass);
                    case 160: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 293, refType, argClass);
                    case 161: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 294, refType, argClass);
                    case 162: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 295, refType, argClass);
                    case 163: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 296, refType, argClass);
                    case 164: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 38, refType, argClass);
                    case 165: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 74, refType, argClass);
                    case 166: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 353, refType, argClass);
                    case 167: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 58, refType, argClass);
                    case 168: RequireArguments(node, 2, AnyCount); return EncodeVariableFunction(node, 11, refType, argClass);
                    case 169: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 298, refType, argClass);

                    case 170:
                        RequireArguments(node, 3, 5);
                        types = EncodeVariableFunction(node, 78, refType, argClass);
                        needsPrefix = true;
                        return types;

                    case 171: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 37, refType, argClass);
                    case 172: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 312, refType, argClass);
                    case 173: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 328, refType, argClass);
                    case 174: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 329, refType, argClass);
                    case 175: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 299, refType, argClass);
                    case 176: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 360, refType, argClass);
                    case 177: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 19, refType, argClass);
                    case 178: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 59, refType, argClass);
                    case 179: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 300, refType, argClass);
                    case 180: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 337, refType, argClass);
                    case 181: RequireArguments(node, 4, 6); return EncodeVariableFunction(node, 168, refType, argClass);
                    case 182: RequireArguments(node, 3, 4); return EncodeVariableFunction(node, 317, refType, argClass);
                    case 183: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 183, refType, argClass);
                    case 184: RequireOptionalArguments(node, 1, 1); return EncodeFixedFunction(node, 114, refType, argClass);
                    case 185: RequireArguments(node, 3, 5); return EncodeVariableFunction(node, 56, refType, argClass);
                    case 186: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 327, refType, argClass);
                    case 187: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 342, refType, argClass);
                    case 188: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 63, refType, argClass);
                    case 189: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 216, refType, argClass);
                    case 190: RequireArguments(node, 3, 6); return EncodeVariableFunction(node, 60, refType, argClass);
                    case 191: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 119, refType, argClass);
                    case 192: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 207, refType, argClass);
                    case 193: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 30, refType, argClass);
                    case 194: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 116, refType, argClass);
                    case 195: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 209, refType, argClass);
                    case 196: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 354, refType, argClass);

                    case 197:
                        // Cases 197 to 199 append a constant second argument when only one was
                        // given, then demand exactly two, so zero or three arguments fail.
                        // MeasureBlock later measures the appended child and encodes it through
                        // the Constant branch.
                        AddDefaultArgument(node, 387832);
                        RequireArguments(node, 2, 2);
                        return EncodeFixedFunction(node, 27, refType, argClass);

                    case 198:
                        AddDefaultArgument(node, 387838);
                        RequireArguments(node, 2, 2);
                        return EncodeFixedFunction(node, 213, refType, argClass);

                    case 199:
                        AddDefaultArgument(node, 387844);
                        RequireArguments(node, 2, 2);
                        return EncodeFixedFunction(node, 212, refType, argClass);

                    case 200: RequireOptionalArguments(node, 0, 1); return EncodeVariableFunction(node, 8, refType, argClass);
                    case 201: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 76, refType, argClass);
                    case 202: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 313, refType, argClass);
                    case 203: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 82, refType, argClass);
                    case 204: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 206, refType, argClass);
                    case 205: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 73, refType, argClass);
                    case 206: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 26, refType, argClass);
                    case 207: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 15, refType, argClass);
                    case 208: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 229, refType, argClass);
                    case 209: RequireArguments(node, 0, AnyCount); return EncodeVariableFunction(node, 323, refType, argClass);
                    case 210: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 142, refType, argClass);
                    case 211: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 326, refType, argClass);
                    case 212: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 20, refType, argClass);
                    case 213: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 297, refType, argClass);

                    case 214:
                    case 215:
                    case 216:
                        // Three names share one function code; cases 218 to 220 do the same with
                        // another code.
                        RequireArguments(node, 1, AnyCount);
                        return EncodeVariableFunction(node, 12, refType, argClass);

                    case 217: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 366, refType, argClass);

                    case 218:
                    case 219:
                    case 220:
                        RequireArguments(node, 1, AnyCount);
                        return EncodeVariableFunction(node, 193, refType, argClass);

                    case 221: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 364, refType, argClass);
                    case 222: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 314, refType, argClass);
                    case 223: RequireArguments(node, 3, 4); return EncodeVariableFunction(node, 120, refType, argClass);
                    case 224: RequireArguments(node, 2, AnyCount); return EncodeVariableFunction(node, 344, refType, argClass);
                    // Goes to EncodeSum instead of the generic builder; the argument class is not
                    // used.
                    case 225: RequireArguments(node, 1, AnyCount); return EncodeSum(node, refType);
                    case 226: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 228, refType, argClass);
                    case 227: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 345, refType, argClass);
                    // Accepts up to 30 arguments, or a null child list.
                    case 228: RequireOptionalArguments(node, 0, 30); return EncodeVariableFunction(node, 321, refType, argClass);
                    case 229: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 304, refType, argClass);
                    case 230: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 305, refType, argClass);
                    case 231: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 303, refType, argClass);
                    case 232: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 143, refType, argClass);
                    case 233: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 130, refType, argClass);
                    case 234: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 17, refType, argClass);
                    case 235: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 231, refType, argClass);
                    case 236: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 301, refType, argClass);
                    case 237: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 48, refType, argClass);
                    case 238: RequireArguments(node, 3, 3); return EncodeFixedFunction(node, 66, refType, argClass);
                    case 239: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 141, refType, argClass);
                    case 240: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 332, refType, argClass);
                    case 241: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 221, refType, argClass);
                    case 242: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 83, refType, argClass);
                    case 243: RequireArguments(node, 1, 4); return EncodeVariableFunction(node, 50, refType, argClass);
                    case 244: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 118, refType, argClass);
                    case 245: RequireArguments(node, 2, 2); return EncodeFixedFunction(node, 331, refType, argClass);
                    case 246: RequireOptionalArguments(node, 0, 0); return EncodeFixedFunction(node, 34, refType, argClass);
                    case 247: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 197, refType, argClass);
                    case 248: RequireArguments(node, 4, 4); return EncodeFixedFunction(node, 316, refType, argClass);
                    case 249: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 86, refType, argClass);
                    case 250: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 113, refType, argClass);
                    case 251: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 33, refType, argClass);
                    case 252: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 46, refType, argClass);
                    case 253: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 367, refType, argClass);
                    case 254: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 194, refType, argClass);
                    case 255: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 365, refType, argClass);
                    case 256: RequireArguments(node, 1, AnyCount); return EncodeVariableFunction(node, 222, refType, argClass);
                    case 257: RequireArguments(node, 3, 4); return EncodeVariableFunction(node, 102, refType, argClass);
                    case 258: RequireArguments(node, 1, 2); return EncodeVariableFunction(node, 70, refType, argClass);
                    case 259: RequireArguments(node, 4, 4); return EncodeVariableFunction(node, 302, refType, argClass);
                    case 260: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 215, refType, argClass);
                    case 261: RequireArguments(node, 1, 1); return EncodeFixedFunction(node, 69, refType, argClass);
                    case 262: RequireArguments(node, 2, 3); return EncodeVariableFunction(node, 324, refType, argClass);
                }
            }

            // Names not found in the table: functions go to EncodeFunction, and anything else is
            // encoded as an operand with the ampv type list.
            if (node.GetNodeKind() == NodeKind.Function || node.GetNodeKind() == NodeKind.Macro)
                return EncodeFunction(node, refType, argClass);

            EncodeOperand(node, refType);
            return BuiltinFunctionInfo.ampv;
        }

        private void RequireArguments(FormulaNode node, int min, int max)
        {
            // Fails with InvalidFormula when the node has no child list or the count is outside
            // min..max inclusive. Example: min 2 and max 3 accept two or three children and reject
            // one or four.
            if (node.GetChildren() == null || node.GetChildren().Count < min || node.GetChildren().Count > max)
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
        }

        private void RequireOptionalArguments(FormulaNode node, int min, int max)
        {
            // The same inclusive range check, except that a node with a null child list passes.
            if (node.GetChildren() != null && (node.GetChildren().Count < min || node.GetChildren().Count > max))
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
        }

        private static void AddDefaultArgument(FormulaNode node, int nameId)
        {
            // Appends a Constant child, named by the string for the given id, only when exactly
            // one argument is present; any other count is left for RequireArguments to reject.
            if (node.GetChildren() != null && node.GetChildren().Count == 1)
            {
                FormulaNode argument = new FormulaNode();
                argument.SetName(FeatureFlags.atbh(nameId));
                argument.SetNodeKind(NodeKind.Constant);
                node.AddChild(argument);
            }
        }

        private static Dictionary<string, int> BuildLookup(string firstName, int[] nameIds)
        {
            // Indices follow insertion order: an optional first key takes 0 and the ids follow.
            // Dictionary.Add throws on a duplicate key, so every id must yield a distinct string
            // that also differs from firstName.
            Dictionary<string, int> lookup = new Dictionary<string, int>(nameIds.Length + 1);
            if (firstName != null) lookup.Add(firstName, lookup.Count);
            for (int i = 0; i < nameIds.Length; i++)
                lookup.Add(FeatureFlags.atbh(nameIds[i]), lookup.Count);
            return lookup;
        }

        private static Dictionary<string, int> GetErrorNames()
        {
            // Built on the first call and cached for every later encoder.
            if (errorNames == null) errorNames = BuildLookup(null, ErrorNameIds);
            return errorNames;
        }

        private static Dictionary<string, int> GetConstantNames()
        {
            // Seeded with the empty string so that the listed constants start at index 1.
            if (constantNames == null) constantNames = BuildLookup("", ConstantNameIds);
            return constantNames;
        }

        private static Dictionary<string, int> GetFunctionNames()
        {
            if (functionNames == null) functionNames = BuildLookup(null, FunctionNameIds);
            return functionNames;
        }

        private void EncodeOperand // Argument/constant
        (
            FormulaNode fg,
            BorderStyle2 Typ
        )
        {
            // Tries the name as quoted text, a number, a '|' list reference, a table-column
            // reference ending in ']', a single reference and a range, in that order. The first
            // character is read directly, so the name must be non-empty.
            string text = fg.GetName();

            // ( "" )
            if (text[0] == '"' && text[text.Length - 1] == '"')
            {
                // Every failure inside this block, including the 255-character check, is reported
                // as an InvalidFormula carrying the message for the id in the catch, not
                // errorText.
                try
                {
                    // The length excludes the two quotes; at most 255 characters are allowed.
                    int length = text.Length - 2;

                    if (length > 255)
                        throw new FormulaException(ErrorCode.InvalidFormula, errorText);

                    // Üres szöveg
                    if (length == 0)
                    {
                        // Empty text: tag 0x17 and a zero 2-byte length.
                        fg.SetData(new byte[3]);
                        fg.GetData()[0] = 0x17;
                        return;
                    }

                    if (workbook.GetWorkbook().GetSettings().IsLoadingProject)
                    {
                        // While a project is loading, the quoted text goes through
                        // EnumTextMapper.DecodeName and the length is recomputed from the result,
                        // again minus two for the quotes.
                        text = EnumTextMapper.DecodeName(text);
                        length = text.Length - 2;
                    }

                    // The whole text, quotes included, is encoded. Copying from byte 2 skips the
                    // opening quote, and length * 2 bytes stop before the closing one. Example:
                    // quoted ab has length 2 and encodes to 8 bytes, and bytes 2 to 5 hold a and
                    // b.
                    byte[] byAr = System.Text.Encoding.Unicode.GetBytes(text);
                    fg.SetData(new byte[3 + (length * 2)]);
                    fg.GetData()[0] = 0x17;

                    // szöveg hossza 2 byte-on
                    Array.Copy(BitConverter.GetBytes(length), 0, fg.GetData(), 1, 2);
                    Array.Copy(byAr, 2, fg.GetData(), 3, length + length);
                }
                catch
                {
                    throw new FormulaException(ErrorCode.InvalidFormula, FeatureFlags.atbh(387850));
                }

                return;
            }

            // Szám
            if (WorkbookUtilities.IsPlainNumber(text))
            {
                double d = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

                // Whole numbers from 0 to 65535 use the 3-byte 0x1e token with a ushort. Anything
                // else, such as 2.5 or 70000, uses the 9-byte 0x1f token with the double. Example:
                // 12 becomes 0x1e 0x0c 0x00.
                if (!(d < 0) && !(d > 65535) && d - (ushort)d <= double.Epsilon)
                { // It is an unsigned integer
                    ushort ui = (ushort)d;

                    fg.SetData(new byte[3]);
                    fg.GetData()[0] = 0x1e;
                    Array.Copy(BitConverter.GetBytes(ui), 0, fg.GetData(), 1, 2);

                    return;
                }

                fg.SetData(new byte[1 + 8]);
                fg.GetData()[0] = 0x1f;
                Array.Copy(BitConverter.GetBytes(d), 0, fg.GetData(), 1, 8);

                return;
            }

            if (IsListReference(fg.GetName()))
            {
                // EntryList2.ResolveDdeReference returns two indexes, written as ushorts at
                // offsets 1 and 3 of a 7-byte token in the 0x39 family used for name tokens; the
                // last two bytes stay zero.
                int[] CXY = EntryList2.ResolveDdeReference(workbook, fg.GetName());

                fg.SetData(new byte[3 + 4]);
                switch (Typ)
                {
                    case BorderStyle2.Reference: fg.GetData()[0] = 0x39; break;
                    case BorderStyle2.Value: fg.GetData()[0] = 0x59; break;
                    case BorderStyle2.Array: fg.GetData()[0] = 0x79; break;
                }

                // Sor
                Array.Copy(BitConverter.GetBytes((ushort)CXY[0]), 0, fg.GetData(), 1, 2);
                // Oszlop
                Array.Copy(BitConverter.GetBytes((ushort)CXY[1]), 0, fg.GetData(), 3, 2);

                return;
            }

            // References ending in ']' are handled here only when the workbook has no calculation
            // source; otherwise they continue to the reference checks below.
            if (workbook.GetCalculationSource() == null && IsArrayReference(fg.GetName()))
            {
                bool ErrorFound;
                fg.SetData(ArrayFormulaReader.EncodeTableColumnReference(workbook, currentCell == null ? -1 : currentCell.GetSheet().Sheet().Position(), baseRow, baseColumn, fg.GetName(), Typ, out ErrorFound));

                // A failed table-column encoding does not throw. It raises the skip flag, which
                // callers read through HasSkipFlag, and the returned data is still stored.
                if (ErrorFound) SetSkipFlag(true);

                return;
            }

            // Hivatkozás lévén megvizsgáljuk mi az:
            if (IsSingleReference(fg.GetName()) == false)
            {
                // A text with an unquoted ':' to the right of the last unquoted '!', or with no
                // '!' at all, goes to EncodeRange; anything else goes to EncodeReference.
                fg.SetData(EncodeRange(fg, Typ));
            }
            else
            {
                fg.SetData(EncodeReference(fg, fg.GetName(), Typ));
            }
        }

        internal byte[] EncodeReference
        (
            FormulaNode fg,
            string A,
            BorderStyle2 Typ
        )
        {
            // Encodes a single cell, a sheet-qualified cell or a defined name. Text that does not
            // parse as a cell address, and any exception, is handed to EncodeName.
            int row = 0;
            int column = 0;
            bool columnAbsolute = false;
            bool rowAbsolute = false;
            bool rowOnly = false;
            bool columnOnly = false;

            try
            {
                // bang is the position FormulaHelpers.LastUnquotedIndexOf reports, or -1.
                int bang = FormulaHelpers.LastUnquotedIndexOf(A, '!');
                byte[] Tmp;

                // A reference ending in '!' becomes the 2-byte 0x1c 0x17 token.
                if (bang == A.Length - 1)
                {
                    Tmp = new byte[2];
                    Tmp[0] = 0x1c;
                    Tmp[1] = 0x17;
                    return Tmp;
                }

                if (bang == -1)
                {
                    // Without a sheet part, only full cell addresses qualify, because allowPartial
                    // is false. Column-only or row-only text, and plain words, are encoded as
                    // names.
                    if (!TryParseCellAddress(A, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref rowOnly, ref columnOnly))
                        return EncodeName(fg, A, Typ);

                    Tmp = new byte[7];
                    // Layout: type byte, row as 4 bytes at offset 1, column as 2 bytes at offset
                    // 5. The flags are ORed into byte 6 only after the column has been written
                    // there.
                    DebugHelpers.WriteInt32Offset(Tmp, 1, row, baseRow, rowAbsolute, IsRelativeMode());
                    DebugHelpers.WriteCompactOffset(Tmp, 5, column, baseColumn, columnAbsolute, IsRelativeMode());
                    // 0x40 is set when the column has no '$' and 0x80 when the row has none; for
                    // example, B$3 sets only 0x40.
                    if (!columnAbsolute) Tmp[6] |= 0x40;
                    if (!rowAbsolute) Tmp[6] |= 0x80;

                    // Relative mode picks the 0x2c family instead of 0x24. In both families Value
                    // adds 0x20 and Array adds 0x40 to the Reference byte.
                    if (IsRelativeMode())
                    {
                        switch (Typ)
                        {
                            case BorderStyle2.Reference: Tmp[0] = 0x2c; break;
                            case BorderStyle2.Value: Tmp[0] = 0x4c; break;
                            case BorderStyle2.Array: Tmp[0] = 0x6c; break;
                        }
                    }
                    else
                    {
                        switch (Typ)
                        {
                            case BorderStyle2.Reference: Tmp[0] = 0x24; break;
                            case BorderStyle2.Value: Tmp[0] = 0x44; break;
                            case BorderStyle2.Array: Tmp[0] = 0x64; break;
                        }
                    }

                    return Tmp;
                }

                string sheetName = "";
                // bang 0 gives an empty sheet part, as in !A1.
                if (bang != 0) sheetName = A.Substring(0, bang);

                // FormulaHelpers.ResolveReference returns a sheet index, a book index and a
                // defined-name index. A sheet index of -1 sends the whole text to EncodeName.
                int[] PP = FormulaHelpers.ResolveReference(workbook, sheetName);
                int LIndex = PP[0];
                int LBook = PP[1];
                int LDefined = PP[2];
                string cellPart = A.Substring(bang + 1);

                if (LIndex == -1) return EncodeName(fg, A, Typ);

                if (!TryParseCellAddress(cellPart, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref rowOnly, ref columnOnly))
                {
                    // One specific cell-part string gives a 9-byte token in the 0x3c family that
                    // carries only the sheet index. Other text that does not parse is encoded as a
                    // defined name of that book and sheet.
                    if (cellPart == FeatureFlags.atbh(387884))
                    {
                        Tmp = new byte[9];
                        switch (Typ)
                        {
                            case BorderStyle2.Reference: Tmp[0] = 0x3c; break;
                            case BorderStyle2.Value: Tmp[0] = 0x5c; break;
                            case BorderStyle2.Array: Tmp[0] = 0x7c; break;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)LIndex), 0, Tmp, 1, 2);
                        return Tmp;
                    }

                    return EncodeDefinedName(workbook, LBook, LIndex, LDefined, cellPart, fg.GetNodeKind(), Typ);
                }

                // Sheet-qualified cell: type byte, sheet index at 1, row at 3, column at 7, flags
                // in byte 8. There is no separate relative-mode family here.
                Tmp = new byte[9];
                DebugHelpers.WriteInt32Offset(Tmp, 3, row, baseRow, rowAbsolute, IsRelativeMode());
                DebugHelpers.WriteCompactOffset(Tmp, 7, column, baseColumn, columnAbsolute, IsRelativeMode());
                if (!columnAbsolute) Tmp[8] |= 0x40;
                if (!rowAbsolute) Tmp[8] |= 0x80;

                switch (Typ)
                {
                    case BorderStyle2.Reference: Tmp[0] = 0x3a; break;
                    case BorderStyle2.Value: Tmp[0] = 0x5a; break;
                    case BorderStyle2.Array: Tmp[0] = 0x7a; break;
                }

                Array.Copy(BitConverter.GetBytes((ushort)LIndex), 0, Tmp, 1, 2);
                return Tmp;
            }
            catch (Exception)
            {
                // An exception anywhere above, including from the resolvers, falls back to
                // encoding the text as a name.
                return EncodeName(fg, A, Typ);
            }
        }

        // Cella tartomány meghatározása
        private byte[] EncodeRange
        (
            FormulaNode fg,
            BorderStyle2 Typ
        )
        {
            // Splits a text that contains colons into the right area encoder.
            string text = fg.GetName();
            int colon = text.IndexOf(':');
            if (colon == -1) return EncodeReference(fg, text, Typ);

            int lastColon = text.LastIndexOf(':');
            // A backslash right after the first colon switches to the last colon as the split
            // point.
            if (colon != text.Length - 1 && text[colon + 1] == '\\') colon = lastColon;

            int bang = text.LastIndexOf('!');
            string A1, A3;

            // With a single separating colon, the left part may carry the sheet, and trailing
            // spaces are trimmed from the right part.
            if (colon == lastColon)
            {
                A1 = text.Substring(0, colon);
                A3 = text.Substring(colon + 1).TrimEnd();

                bang = A1.LastIndexOf('!');
                if (bang == -1) return EncodeCellRange(fg, A1, A3, Typ);
                return EncodeExternalArea(fg, A1, A3, bang, Typ);
            }

            // Several colons and a '!': everything before the last '!' is the sheet, and the cell
            // parts are the texts on either side of the last colon.
            if (bang != -1)
            {
                string sheet = text.Substring(0, bang);
                A1 = text.Substring(bang + 1, lastColon - bang - 1);
                A3 = text.Substring(lastColon + 1);
                return EncodeSheetArea(fg, sheet, A1, A3, Typ);
            }

            // Several colons and no '!': parts are paired left to right, each pair becoming a cell
            // range and an odd last part a single reference. Each piece after the first is
            // followed by 0x11. Example: A1:B2:C3 gives a 13-byte range, a 7-byte reference and
            // one 0x11, 21 bytes in total.
            string[] parts = text.Split(':');
            ArrayList pieces = new ArrayList();
            int total = 0;

            for (int i = 0; i < parts.Length; i += 2)
            {
                byte[] piece;
                if (i + 1 < parts.Length) piece = EncodeCellRange(fg, parts[i], parts[i + 1], Typ);
                else piece = EncodeReference(fg, parts[i], Typ);

                pieces.Add(piece);
                total += piece.Length;
                // One extra byte for the 0x11 that follows each piece after the first.
                if (i != 0) total++;
            }

            byte[] result = new byte[total];
            int pos = 0;
            for (int j = 0; j < pieces.Count; j++)
            {
                byte[] piece = (byte[])pieces[j];
                Array.Copy(piece, 0, result, pos, piece.Length);
                pos += piece.Length;
                if (j != 0) result[pos++] = 0x11;
            }

            return result;
        }

        internal byte[] EncodeCellRange
        (
            FormulaNode DDT,
            string A1,
            string A3,
            BorderStyle2 Typ
        )
        {
            // Encodes two cell texts as one 13-byte area token when both parse and are of the same
            // kind: both full, both row-only or both column-only. Otherwise the two ends are
            // encoded as separate references followed by 0x11.
            byte[] pBytes = new byte[13];
            // Q1 to Q4 receive the row-absolute, column-absolute, row-only and column-only results
            // for the first address, and Q5 to Q8 the same for the second.
            bool Q1 = false, Q2 = false, Q3 = false, Q4 = false, Q5 = false, Q6 = false, Q7 = false, Q8 = false;

            try
            {
                // Sor és oszlop elhelyezése:
                int V1, K1;
                bool firstOk = TryParseCellAddress(A1, out V1, out K1, true, ref Q1, ref Q2, ref Q3, ref Q4);
                int V2, K2;
                bool secondOk = TryParseCellAddress(A3, out V2, out K2, true, ref Q5, ref Q6, ref Q7, ref Q8);

                if (firstOk && secondOk && Q3 == Q7 && Q4 == Q8)
                {
                    if (Q3)
                    {
                        // Row-only, as in 1:3: rows at 1 and 5, first column left 0 and last
                        // column 16383 at offset 11, and only row flags set.
                        DebugHelpers.WriteInt32Offset(pBytes, 1, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 5, V2, baseRow, Q5, IsRelativeMode());
                        Array.Copy(BitConverter.GetBytes(16383), 0, pBytes, 11, 2);
                        if (!Q1) pBytes[10] |= 0x80;
                        if (!Q5) pBytes[12] |= 0x80;
                    }
                    else if (Q4)
                    {
                        // Column-only, as in A:C: first row left 0, last row 1048575 at offset 5,
                        // columns at 9 and 11, and only column flags set.
                        Array.Copy(BitConverter.GetBytes(1048575), 0, pBytes, 5, 4);
                        DebugHelpers.WriteCompactOffset(pBytes, 9, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q2) pBytes[10] |= 0x40;
                        if (!Q6) pBytes[12] |= 0x40;
                    }
                    else
                    {
                        // Full addresses: rows at 1 and 5, columns at 9 and 11, and each end's
                        // flags in the second byte of its column, bytes 10 and 12.
                        DebugHelpers.WriteInt32Offset(pBytes, 1, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 5, V2, baseRow, Q5, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 9, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q1) pBytes[10] |= 0x80;
                        if (!Q2) pBytes[10] |= 0x40;
                        if (!Q5) pBytes[12] |= 0x80;
                        if (!Q6) pBytes[12] |= 0x40;
                    }

                    if (IsRelativeMode())
                    {
                        switch (Typ)
                        {
                            case BorderStyle2.Reference: pBytes[0] = 0x2d; break;
                            case BorderStyle2.Value: pBytes[0] = 0x4d; break;
                            case BorderStyle2.Array: pBytes[0] = 0x6d; break;
                        }
                    }
                    else
                    {
                        switch (Typ)
                        {
                            case BorderStyle2.Reference: pBytes[0] = 0x25; break;
                            case BorderStyle2.Value: pBytes[0] = 0x45; break;
                            case BorderStyle2.Array: pBytes[0] = 0x65; break;
                        }
                    }

                    return pBytes;
                }

                // The fallback never uses the Value type: Array is kept and anything else becomes
                // Reference.
                if (Typ != BorderStyle2.Array) Typ = BorderStyle2.Reference;

                // The node's name is overwritten with each end in turn and its data cleared, so
                // afterwards the node no longer holds the original range text.
                DDT.SetName(A1);
                DDT.SetData(null);
                byte[] Id1 = EncodeReference(DDT, DDT.GetName(), Typ);

                DDT.SetName(A3);
                DDT.SetData(null);
                byte[] Id3 = EncodeReference(DDT, DDT.GetName(), Typ);

                pBytes = new byte[Id1.Length + Id3.Length + 1];
                Array.Copy(Id1, 0, pBytes, 0, Id1.Length);
                Array.Copy(Id3, 0, pBytes, Id1.Length, Id3.Length);
                pBytes[pBytes.Length - 1] = 0x11;
                return pBytes;
            }
            catch (Exception)
            {
                // Every failure, including one raised by EncodeName through the nested
                // EncodeReference calls, becomes an InvalidFormula with errorText.
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
            }
        }

        private static string UnquoteSheetName(string A)
        {
            // Strips surrounding single quotes, then replaces each occurrence of the string for
            // the first id with the string for the second. Unquoted names are returned unchanged.
            if (A[0] == '\'' && A[A.Length - 1] == '\'')
            {
                A = A.Substring(1, A.Length - 2);
                A = A.Replace(FeatureFlags.atbh(387898), FeatureFlags.atbh(387906));
            }

            return A;
        }

        private byte[] EncodeSheetArea
        (
            FormulaNode DDT,
            string A1,
            string A3,
            string A4,
            BorderStyle2 Typ
        )
        {
            try
            {
                A1 = UnquoteSheetName(A1);
                // Only the first element, the sheet index, is used; the ushort cast below stores
                // -1 as 0xFFFF.
                int[] PP = FormulaHelpers.ResolveReference(workbook, A1);
                int idx = PP[0];

                // Same rules as EncodeCellRange, but the sheet index at offsets 1 and 2 shifts
                // every field by two: rows at 3 and 7, columns at 11 and 13, flags in bytes 12 and
                // 14, and type bytes in the 0x3b family with no relative-mode family.
                byte[] pBytes = new byte[15];
                Array.Copy(BitConverter.GetBytes((ushort)idx), 0, pBytes, 1, 2);

                // Sor és oszlop elhelyezése:
                bool Q1 = false, Q2 = false, Q3 = false, Q4 = false, Q5 = false, Q6 = false, Q7 = false, Q8 = false;
                int V1, K1;
                bool firstOk = TryParseCellAddress(A3, out V1, out K1, true, ref Q1, ref Q2, ref Q3, ref Q4);
                int V2, K2;
                bool secondOk = TryParseCellAddress(A4, out V2, out K2, true, ref Q5, ref Q6, ref Q7, ref Q8);

                if (firstOk && secondOk && Q3 == Q7 && Q4 == Q8)
                {
                    if (Q3)
                    {
                        DebugHelpers.WriteInt32Offset(pBytes, 3, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 7, V2, baseRow, Q5, IsRelativeMode());
                        Array.Copy(BitConverter.GetBytes(16383), 0, pBytes, 13, 2);
                        if (!Q1) pBytes[12] |= 0x80;
                        if (!Q5) pBytes[14] |= 0x80;
                    }
                    else if (Q4)
                    {
                        Array.Copy(BitConverter.GetBytes(1048575), 0, pBytes, 7, 4);
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 13, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q2) pBytes[12] |= 0x40;
                        if (!Q6) pBytes[14] |= 0x40;
                    }
                    else
                    {
                        DebugHelpers.WriteInt32Offset(pBytes, 3, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 7, V2, baseRow, Q5, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 13, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q1) pBytes[12] |= 0x80;
                        if (!Q2) pBytes[12] |= 0x40;
                        if (!Q5) pBytes[14] |= 0x80;
                        if (!Q6) pBytes[14] |= 0x40;
                    }

                    switch (Typ)
                    {
                        case BorderStyle2.Reference: pBytes[0] = 0x3b; break;
                        case BorderStyle2.Value: pBytes[0] = 0x5b; break;
                        case BorderStyle2.Array: pBytes[0] = 0x7b; break;
                    }

                    return pBytes;
                }

                // Fallback as in EncodeCellRange: two references joined by 0x11, built by renaming
                // the node.
                if (Typ != BorderStyle2.Array) Typ = BorderStyle2.Reference;

                DDT.SetName(A3);
                DDT.SetData(null);
                byte[] Id1 = EncodeReference(DDT, DDT.GetName(), Typ);

                DDT.SetName(A4);
                DDT.SetData(null);
                byte[] Id3 = EncodeReference(DDT, DDT.GetName(), Typ);

                pBytes = new byte[Id1.Length + Id3.Length + 1];
                Array.Copy(Id1, 0, pBytes, 0, Id1.Length);
                Array.Copy(Id3, 0, pBytes, Id1.Length, Id3.Length);
                pBytes[pBytes.Length - 1] = 0x11;
                return pBytes;
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
            }
        }

        private byte[] EncodeExternalArea
        (
            FormulaNode XD,
            string A1,
            string A3,
            int AA,
            BorderStyle2 Typ
        )
        {
            // Handles areas whose left part carries the sheet, AA being the position of its '!'.
            // If the right part contains the string for this id, both parts are encoded separately
            // as Reference tokens and joined with 0x11, and the sheet handling is skipped.
            if (A3.IndexOf(FeatureFlags.atbh(387912)) != -1)
            {
                byte[] ByteArr1 = EncodeReference(XD, A1, BorderStyle2.Reference);
                byte[] ByteArr2 = EncodeReference(XD, A3, BorderStyle2.Reference);

                byte[] ByteArr = new byte[ByteArr1.Length + ByteArr2.Length + 1];
                Array.Copy(ByteArr1, ByteArr, ByteArr1.Length);
                Array.Copy(ByteArr2, 0, ByteArr, ByteArr1.Length, ByteArr2.Length);
                ByteArr[ByteArr.Length - 1] = 0x11;

                return ByteArr;
            }

            int arrayIdx = 0;

            // arrayIdx becomes the index of the first external link with IsKindOne, or stays 0
            // when there is none.
            if (workbook.ExternalLinks() != null && workbook.ExternalLinks().Count != 0)
            {
                for (int i = 0; i < workbook.ExternalLinks().Count; i++)
                {
                    LinkTarget link = workbook.ExternalLinks().GetLink(i);
                    if (link.IsKindOne)
                    {
                        arrayIdx = i;
                        break;
                    }
                }
            }

            try
            {
                // Értelmezzük az első cím-szintet:
                string AS = A1.Substring(0, AA);
                AS = UnquoteSheetName(AS);
                int[] PP = FormulaHelpers.ResolveReference(workbook, AS);
                int S1 = PP[0];

                // A sheet the workbook cannot resolve gets its index from
                // ExternalSheets().FindOrAddSingle for that link instead of failing.
                if (S1 == -1)
                    S1 = workbook.ExternalSheets().FindOrAddSingle(arrayIdx, -1);

                byte[] pBytes = new byte[15];
                Array.Copy(BitConverter.GetBytes((ushort)S1), 0, pBytes, 1, 2);

                // A második címszint:
                A1 = A1.Substring(AA + 1);

                // Sor és oszlop elhelyezése:
                bool Q1 = false, Q2 = false, Q3 = false, Q4 = false, Q5 = false, Q6 = false, Q7 = false, Q8 = false;
                int V1, K1;
                bool firstOk = TryParseCellAddress(A1, out V1, out K1, true, ref Q1, ref Q2, ref Q3, ref Q4);
                int V2, K2;
                bool secondOk = TryParseCellAddress(A3, out V2, out K2, true, ref Q5, ref Q6, ref Q7, ref Q8);

                // From here on, the layout and the fallback match EncodeSheetArea.
                if (firstOk && secondOk && Q3 == Q7 && Q4 == Q8)
                {
                    if (Q3)
                    {
                        DebugHelpers.WriteInt32Offset(pBytes, 3, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 7, V2, baseRow, Q5, IsRelativeMode());
                        Array.Copy(BitConverter.GetBytes(16383), 0, pBytes, 13, 2);
                        if (!Q1) pBytes[12] |= 0x80;
                        if (!Q5) pBytes[14] |= 0x80;
                    }
                    else if (Q4)
                    {
                        Array.Copy(BitConverter.GetBytes(1048575), 0, pBytes, 7, 4);
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 13, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q2) pBytes[12] |= 0x40;
                        if (!Q6) pBytes[14] |= 0x40;
                    }
                    else
                    {
                        DebugHelpers.WriteInt32Offset(pBytes, 3, V1, baseRow, Q1, IsRelativeMode());
                        DebugHelpers.WriteInt32Offset(pBytes, 7, V2, baseRow, Q5, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 11, K1, baseColumn, Q2, IsRelativeMode());
                        DebugHelpers.WriteCompactOffset(pBytes, 13, K2, baseColumn, Q6, IsRelativeMode());
                        if (!Q1) pBytes[12] |= 0x80;
                        if (!Q2) pBytes[12] |= 0x40;
                        if (!Q5) pBytes[14] |= 0x80;
                        if (!Q6) pBytes[14] |= 0x40;
                    }

                    switch (Typ)
                    {
                        case BorderStyle2.Reference: pBytes[0] = 0x3b; break;
                        case BorderStyle2.Value: pBytes[0] = 0x5b; break;
                        case BorderStyle2.Array: pBytes[0] = 0x7b; break;
                    }

                    return pBytes;
                }

                if (Typ != BorderStyle2.Array) Typ = BorderStyle2.Reference;

                XD.SetName(A1);
                XD.SetData(null);
                byte[] Idto = EncodeReference(XD, XD.GetName(), Typ);

                XD.SetName(A3);
                XD.SetData(null);
                byte[] Idtt = EncodeReference(XD, XD.GetName(), Typ);

                pBytes = new byte[Idto.Length + Idtt.Length + 1];
                Array.Copy(Idto, 0, pBytes, 0, Idto.Length);
                Array.Copy(Idtt, 0, pBytes, Idto.Length, Idtt.Length);
                pBytes[pBytes.Length - 1] = 0x11;
                return pBytes;
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
            }
        }

        private BorderStyle2[] EncodeSum // Lista
        (
            FormulaNode XD,
            BorderStyle2 Typ
        )
        {
            // For 1 to 255 arguments, builds the same 4-byte layout as EncodeVariableFunction with
            // function code 4 stored little-endian at bytes 2 and 3. The type byte is 0x62 for
            // Array and 0x42 otherwise, so Reference is written as Value.
            if (XD.GetChildren() != null && XD.GetChildren().Count != 0)
            {
                // The count has to fit the one-byte count field.
                if (XD.GetChildren().Count > 255)
                    throw new FormulaException(ErrorCode.InvalidFormula, errorText);

                XD.SetData(new byte[4]);
                if (Typ == BorderStyle2.Array)
                {
                    XD.GetData()[0] = 0x62;
                }
                else
                {
                    XD.GetData()[0] = 0x42;
                }

                XD.GetData()[1] = (byte)XD.GetChildren().Count;
                XD.GetData()[2] = 4;
                return BuiltinFunctionInfo.ampw;
            }

            // Without arguments, a 0x19 0x10 token is written instead.
            XD.SetData(new byte[4]);
            XD.GetData()[0] = 0x19;
            XD.GetData()[1] = 0x10;

            return BuiltinFunctionInfo.ampw;
        }

        private BorderStyle2[] EncodeVariableFunction
        (
            FormulaNode XD,
            ushort FuncCode,
            BorderStyle2 Typ,
            ArgumentClass TypDef
        )
        {
            // Token layout: type byte for refType, argument count, then the function code
            // little-endian at bytes 2 and 3. Example: code 269 with three Value arguments gives
            // 0x42 0x03 0x0d 0x01.
            XD.SetData(new byte[4]);

            switch (Typ)
            {
                case BorderStyle2.Reference:
                    XD.GetData()[0] = 0x22;
                    break;
                case BorderStyle2.Value:
                    XD.GetData()[0] = 0x42;
                    break;
                case BorderStyle2.Array:
                    XD.GetData()[0] = 0x62;
                    break;
            }

            // A null or empty child list leaves the count byte at 0.
            if (XD.GetChildren() != null && XD.GetChildren().Count != 0)
                XD.GetData()[1] = (byte)XD.GetChildren().Count;

            // Function Code
            Array.Copy(BitConverter.GetBytes(FuncCode), 0, XD.GetData(), 2, 2);

            // FormulaHelpers.GetCodeSequence gives the argument types for this code and argument
            // class, and MeasureBlock uses them to type each argument.
            return FormulaHelpers.GetCodeSequence(FuncCode, TypDef);
        }

        private BorderStyle2[] EncodeFixedFunction
        (
            FormulaNode XD,
            ushort FuncCode,
            BorderStyle2 Typ,
            ArgumentClass TypDef
        )
        {
            // Three bytes: type byte and function code, with no count. Example: code 24 as
            // Reference writes 0x21 0x18 0x00.
            XD.SetData(new byte[3]);
            // Relative mode always uses 0x21, whatever refType is.
            if (IsRelativeMode())
                XD.GetData()[0] = 0x21;
            else
            {
                switch (Typ)
                {
                    case BorderStyle2.Array:
                        XD.GetData()[0] = 0x61;
                        break;

                    case BorderStyle2.Reference:
                        XD.GetData()[0] = 0x21;
                        break;

                    case BorderStyle2.Value:
                        // A Value request becomes 0x61 only when FormulaHelpers.MapCodeToType
                        // reports Array for this code and the node has a parent; a top-level node
                        // stays 0x41.
                        if (FormulaHelpers.MapCodeToType(FuncCode, TypDef) == BorderStyle2.Array && XD.GetParent() != null)
                        {
                            XD.GetData()[0] = 0x61;
                        }
                        else
                        {
                            XD.GetData()[0] = 0x41;
                        }
                        break;
                }
            }

            // Function Code
            Array.Copy(BitConverter.GetBytes(FuncCode), 0, XD.GetData(), 1, 2);

            return FormulaHelpers.GetCodeSequence(FuncCode, TypDef);
        }

        private void EncodeAddInName
        (
            FormulaNode XD,
            string A,
            BorderStyle2 Typ
        )
        {
            // Registers the name under the first external link with IsKindTwo, creating an AddIn
            // link and its 0xFFFE, 0xFFFE sheet span if there is none. It then writes a 7-byte
            // token with the span index at 1 and the entry's 1-based index at 3.
            string alpha = A;

            int idxL = -1;
            int refIndex = -1;
            int idxC = -1;

            EntryList2 CNPs = workbook.ExternalLinks();
            bool found1 = false, found2 = false;
            LinkTarget CRgObj = null;

            // The loop stops at the first IsKindTwo link, so when found1 is true, CRgObj is that
            // link.
            for (int VVs = 0; VVs < CNPs.Count; VVs++)
            {
                CRgObj = CNPs.GetLink(VVs);
                if (CRgObj.IsKindTwo)
                {
                    idxL = VVs;
                    found1 = true;
                    break;
                }
            }

            NameEntry QryTbl;
            if (found1 == false)
            {
                CRgObj = new LinkTarget();
                CRgObj.Kind = NameScope.AddIn;

                QryTbl = new NameEntry(CRgObj);
                QryTbl.SetName(alpha, true);
                CRgObj.Items.Add(QryTbl);
                // The new link holds a single entry, so its 1-based index is 1.
                idxC = 1;

                workbook.ExternalLinks().Add(CRgObj);
                // The span points at the link just added, which is last in the list.
                refIndex = workbook.ExternalSheets().AppendSpan((ushort)(workbook.ExternalLinks().Count - 1), 0xFFFE, 0xFFFE);
            }
            else
            {
                refIndex = workbook.ExternalSheets().IndexOfSpan(idxL, 0xFFFE, 0xFFFE);

                for (int x = 0; x < CRgObj.Items.Count; x++)
                {
                    QryTbl = (NameEntry)CRgObj.Items[x];
                    // Names are compared upper-cased, so an existing entry matches regardless of
                    // case.
                    if (QryTbl.GetName().ToUpper() == alpha.ToUpper())
                    {
                        idxC = x + 1;
                        found2 = true;
                        break;
                    }
                }

                if (found2 == false)
                { // Nem volt... adjunk hozzá
                    QryTbl = new NameEntry(CRgObj);
                    QryTbl.SetName(alpha, true);
                    CRgObj.Items.Add(QryTbl);

                    // After Add the new entry is last, so the item count equals its 1-based index.
                    idxC = CRgObj.Items.Count;
                }
            }

            byte[] pBytes = new byte[7];
            Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, pBytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)idxC), 0, pBytes, 3, 2);

            switch (Typ)
            {
                case BorderStyle2.Reference: pBytes[0] = 0x39; break;
                case BorderStyle2.Value: pBytes[0] = 0x59; break;
                case BorderStyle2.Array: pBytes[0] = 0x79; break;
            }

            // The kind change matters to MeasureBlock's size switch, which runs after EncodeNode
            // returns and adds the 4-byte Name trailer.
            XD.SetNodeKind(NodeKind.Name);
            XD.SetData(pBytes);
        }

        private BorderStyle2[] EncodeFunction // Function
        (
            FormulaNode fg,
            BorderStyle2 Typ,
            ArgumentClass argClass
        )
        {
            // Encodes a function not in the fixed table, after possibly stripping one of two
            // prefixes. Names unknown to BuiltinFunctionInfo, or flagged by IsUnknownNumber, become names:
            // the second prefix marks an add-in name, and all others are looked up as defined
            // names. Known functions with code 255 become add-in names. The rest get the 4-byte
            // token when ampr and amps differ, and the 3-byte token otherwise.
            string tmpTxt = fg.GetName();
            bool sysaddin = false;
            bool hasPrefix = false;

            // hasPrefix and sysaddin record which prefix was found. The number of characters
            // removed is the length of the string for the next id.
            if (tmpTxt.StartsWith(FeatureFlags.atbh(387918)))
            {
                tmpTxt = tmpTxt.Substring(FeatureFlags.atbh(387934).Length);
                hasPrefix = true;
            }
            else if (tmpTxt.StartsWith(FeatureFlags.atbh(387950)))
            {
                tmpTxt = tmpTxt.Substring(FeatureFlags.atbh(387964).Length);
                sysaddin = true;
            }

            // BuiltinFunctionInfo.FindByName is queried with the stripped name and the caller's
            // argument class.
            BuiltinFunctionInfo exnam = BuiltinFunctionInfo.FindByName(tmpTxt, argClass);

            if (exnam != null && BuiltinFunctionInfo.IsUnknownNumber(exnam.ampp))
            {
                // Without the first prefix, the display name gets the string for this id in front.
                // The lookup result is then dropped, so the node is encoded as a name.
                if (!hasPrefix) fg.displayName = FeatureFlags.atbh(387978) + fg.displayName;
                exnam = null;
            }

            if (exnam == null)
            {
                if (sysaddin)
                {
                    fg.SetNodeKind(NodeKind.Name);
                    // The add-in entry uses the display name, not tmpTxt, shortened by the length
                    // of the string for this id.
                    fg.displayName = fg.displayName.Substring(FeatureFlags.atbh(387994).Length);
                    EncodeAddInName(fg, fg.displayName, Typ);

                    return BuiltinFunctionInfo.ampw;
                }

                fg.SetNodeKind(NodeKind.Name);
                fg.SetData(EncodeUserFunctionName(fg, fg.displayName, Typ));

                // For this one name the argument types alternate Reference, Value, Reference and
                // so on; four arguments give Reference, Value, Reference, Value.
                if (tmpTxt == FeatureFlags.atbh(388008))
                {
                    BorderStyle2[] Result = new BorderStyle2[fg.GetChildren().Count];
                    for (int i = 0; i < Result.Length; i++)
                        Result[i] = i % 2 == 0 ? BorderStyle2.Reference : BorderStyle2.Value;
                    return Result;
                }

                return BuiltinFunctionInfo.ampw;
            }

            if (exnam.ampp == 255)
            { /* User Function Name */
                fg.SetNodeKind(NodeKind.Name);
                EncodeAddInName(fg, fg.displayName, Typ);
            }
            else if (exnam.ampr != exnam.amps)
            {
                fg.SetData(new byte[4]);
                switch (Typ)
                {
                    case BorderStyle2.Reference: fg.GetData()[0] = 0x22; break;
                    case BorderStyle2.Value: fg.GetData()[0] = 0x42; break;
                    case BorderStyle2.Array: fg.GetData()[0] = 0x62; break;
                }

                if (fg.GetChildren() != null && fg.GetChildren().Count != 0) fg.GetData()[1] = (byte)fg.GetChildren().Count;
                Array.Copy(BitConverter.GetBytes(exnam.ampp), 0, fg.GetData(), 2, 2);
            }
            else
            {
                fg.SetData(new byte[3]);
                if (IsRelativeMode()) fg.GetData()[0] = 0x21;
                else
                {
                    switch (Typ)
                    {
                        case BorderStyle2.Reference:
                            fg.GetData()[0] = 0x21; break;

                        case BorderStyle2.Value:
                            if (exnam.ampu == BorderStyle2.Array && fg.GetParent() != null) fg.GetData()[0] = 0x61;
                            else fg.GetData()[0] = 0x41;
                            break;

                        case BorderStyle2.Array: fg.GetData()[0] = 0x61; break;
                    }
                }

                Array.Copy(BitConverter.GetBytes(exnam.ampp), 0, fg.GetData(), 1, 2);
            }
            // ampt gives the children's argument types, also when the node has become an add-in
            // name.
            return exnam.ampt;
        }

        private byte[] EncodeName
        (
            FormulaNode fg,
            string a,
            BorderStyle2 Typ
        )
        {
            // Resolves the name in one of three places: a column header of a DataTable2
            // calculation source, an operand of a Formula calculation source, or the workbook's
            // named items.
            workbook.GetBookIndex(); // Biztos, hogy munkalapja van
            // The upper-cased copy is used only for the named-item lookup; header and operand
            // lookups use the text as written.
            string A = a.ToUpper();

            try
            {
                if (workbook.GetCalculationSource() != null)
                {
                    if (workbook.GetCalculationSource() is DataTable2)
                    {
                        DataTable2 table = (DataTable2)workbook.GetCalculationSource();

                        int LAddress = table.FindHeader(a);
                        if (LAddress != -1)
                        {
                            byte[] bytes = new byte[6];
                            // A 6-byte token: 0x18, 0x1d and the header index as a 4-byte int. The
                            // Formula branch below uses the same layout.
                            bytes[0] = 0x18;
                            bytes[1] = 0x1d;
                            Array.Copy(BitConverter.GetBytes(LAddress), 0, bytes, 2, 4);
                            return bytes;
                        }

                        // With either kind of calculation source, an unresolved name throws; the
                        // catch below turns this into an InvalidFormula with errorText.
                        throw new FormulaException(ErrorCode.NameNotFound, FeatureFlags.atbh(388028));
                    }

                    if (workbook.GetCalculationSource() is App.Formulas.Formula)
                    {
                        App.Formulas.Formula formula = (App.Formulas.Formula)workbook.GetCalculationSource();

                        int LAddress = formula.FindOperandIndex(a);
                        if (LAddress != -1)
                        {
                            byte[] bytes = new byte[6];
                            bytes[0] = 0x18;
                            bytes[1] = 0x1d;
                            Array.Copy(BitConverter.GetBytes(LAddress), 0, bytes, 2, 4);
                            return bytes;
                        }

                        throw new FormulaException(ErrorCode.NameNotFound, FeatureFlags.atbh(388178));
                    }
                }

                // A function being encoded as a name changes kind, which also makes MeasureBlock
                // add the Name trailer.
                if (fg.GetNodeKind() == NodeKind.Function)
                    fg.SetNodeKind(NodeKind.Name);

                // PP[0] is a sheet-level index or -1, and PP[1] is the position in the named
                // items. Tokens store the position plus one, so the first item is stored as 1.
                int[] PP = workbook.GetNamedItems().ResolveReference(currentCell == null ? -1 : currentCell.GetSheet().Sheet().Position(), A, fg.GetNodeKind() == NodeKind.Name, true);
                int FuncIndex = PP[0];
                int FuncAddress = PP[1];

                byte[] pBytes;

                if (FuncIndex != -1)
                {
                    // With a sheet index, the token is 7 bytes in the 0x39 family; without one it
                    // is 5 bytes in the 0x23 family.
                    pBytes = new byte[7];
                    Array.Copy(BitConverter.GetBytes((ushort)FuncIndex), 0, pBytes, 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)(FuncAddress + 1)), 0, pBytes, 3, 2);

                    switch (Typ)
                    {
                        case BorderStyle2.Reference: pBytes[0] = 0x39; break;
                        case BorderStyle2.Value: pBytes[0] = 0x59; break;
                        case BorderStyle2.Array: pBytes[0] = 0x79; break;
                    }
                }
                else
                {
                    pBytes = new byte[5];
                    Array.Copy(BitConverter.GetBytes((ushort)(FuncAddress + 1)), 0, pBytes, 1, 2);

                    switch (Typ)
                    {
                        case BorderStyle2.Reference: pBytes[0] = 0x23; break;
                        case BorderStyle2.Value: pBytes[0] = 0x43; break;
                        case BorderStyle2.Array: pBytes[0] = 0x63; break;
                    }
                }

                // A referenced name whose stored data has 0x19 0x01 at bytes 4 and 5, where
                // EncodeFormula puts its prefix after the length field of a name part, passes the
                // needsPrefix request on to the formula that uses it.
                if (needsPrefix == false)
                {
                    PokemonRecord RR = workbook.GetNamedItems().GetAt(FuncAddress);
                    byte[] RsD = RR.GetRawData();

                    if (RsD != null && RsD.Length > 8 && RsD[4] == 0x19 && RsD[5] == 0x01)
                        needsPrefix = true;
                }

                return pBytes;
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
            }
        }

        private byte[] EncodeUserFunctionName
        (
            FormulaNode fg,
            string A,
            BorderStyle2 t0t
        )
        {
            // Works like the named-item path of EncodeName, but always as a name lookup and
            // without calculation sources or the prefix check. Because the node is made a Name
            // first, a Value request gets 0x23 below, the same as Reference.
            fg.SetNodeKind(NodeKind.Name);
            workbook.GetBookIndex();

            try
            {
                int[] found = workbook.GetNamedItems().ResolveReference(currentCell == null ? -1 : currentCell.GetSheet().Sheet().Position(), A, true, true);
                int tableIndex = found[0];
                int nameIndex = found[1];

                byte[] aBt;
                if (tableIndex != -1)
                {
                    aBt = new byte[7];
                    Array.Copy(BitConverter.GetBytes((ushort)tableIndex), 0, aBt, 1, 2);
                    Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, aBt, 3, 2);

                    switch (t0t)
                    {
                        case BorderStyle2.Reference: aBt[0] = 0x39; break;
                        case BorderStyle2.Value: aBt[0] = 0x59; break;
                        case BorderStyle2.Array: aBt[0] = 0x79; break;
                    }
                    return aBt;
                }

                aBt = new byte[5];
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, aBt, 1, 2);

                switch (t0t)
                {
                    case BorderStyle2.Reference:
                        aBt[0] = 0x23;
                        break;

                    case BorderStyle2.Value:
                        if (fg.GetNodeKind() == NodeKind.Name) aBt[0] = 0x23; else aBt[0] = 0x43;
                        break;

                    case BorderStyle2.Array:
                        aBt[0] = 0x63;
                        break;
                }

                return aBt;
            }
            catch (Exception)
            {
                throw new FormulaException(ErrorCode.InvalidFormula, errorText);
            }
        }

        private bool IsArrayReference(string A)
        {
            // Only the last character is checked.
            return (A.Length > 0 && A[A.Length - 1] == ']');
        }

        private bool IsListReference(string A)
        {
            // Ebben benne kell lennie egy '|'-nak!
            if (A.Length > 0 && A[0] != '\'' && A.IndexOf('|') != -1) return true;
            return false;
        }

        private bool IsSingleReference(string A)
        {
            // Scans from the end and skips quoted runs; whichever of ':' or '!' comes first from
            // the right decides the result. Examples: Sheet1!A1:B2 gives false, 'a:b'!A1 gives
            // true, A1 gives true.
            int i = A.Length - 1;
            while (i >= 0)
            {
                switch (A[i])
                {
                    case '"':
                    case '\'':
                        char quote = A[i];
                        i--;
                        while (i >= 0 && A[i] != quote) i--;
                        break;

                    case ':': return false;
                    case '!': return true;
                }

                i--;
            }

            return true;
        }

        /// <summary>
        /// For the workbook's own book the index comes from GetNamedItems().AddOrFindItemExact. For another book its name
        /// list is searched ignoring case, and the upper-cased name is added if it is missing. The
        /// 7-byte token holds SheetIndex at 1-2 and the 1-based name index at 3-4.
        /// </summary>
        internal static byte[] EncodeDefinedName
        (
            Workbook2 wb,
            int BooknameIndex,
            int SheetIndex,
            int IndexToDef,
            string N,
            NodeKind Crt,
            BorderStyle2 Typ
        )
        {
            // S stays -1 until an index is found; the token stores S + 1.
            int S = -1;

            if (BooknameIndex == wb.GetBookIndex()) S = wb.GetNamedItems().AddOrFindItemExact(IndexToDef, N);
            else
            {
                // For another book, a name longer than two characters that starts with a quote
                // loses its first and last characters.
                if ((N.Length > 2) && (N[0] == '\'')) N = N.Substring(1, N.Length - 2);
                N = N.ToUpper();

                LinkTarget List = wb.ExternalLinks().GetLink(BooknameIndex);
                for (int i = 0; i < List.Items.Count; i++)
                {
                    NameEntry tbl = (NameEntry)List.Items[i];
                    // There is no break, so when names are duplicated the last match wins.
                    if (tbl.GetName().ToUpper() == N) S = i;
                }

                if (S == -1)
                {
                    NameEntry tbl = new NameEntry(List);
                    tbl.SetName(N);
                    // ArrayList.Add returns the new entry's index.
                    S = List.Items.Add(tbl);
                }
            }

            byte[] pBytes = new byte[7];

            switch (Typ)
            {
                case BorderStyle2.Reference: pBytes[0] = 0x39; break;
                case BorderStyle2.Value: pBytes[0] = 0x59; break;
                case BorderStyle2.Array: pBytes[0] = 0x79; break;
            }

            Array.Copy(BitConverter.GetBytes((ushort)SheetIndex), 0, pBytes, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(S + 1)), 0, pBytes, 3, 2);

            return pBytes;
        }

        internal static bool TryParseCellAddress
        (
            string A,
            out int row,
            out int col,
            bool allowPartial,
            ref bool rowAbsolute,
            ref bool columnAbsolute,
            ref bool rowOnly,
            ref bool columnOnly
        )
        {
            // Parses an A1-style address into a zero-based row and column, where a '$' marks the
            // following part as absolute. With allowPartial, letters alone set columnOnly and
            // digits alone set rowOnly. Example: $B$12 gives row 11 and column 1, both absolute.
            // The part that is missing stays -1.
            row = -1;
            col = -1;

            // Empty text never parses.
            if (A.Length == 0) return false;
            char[] CC = A.ToUpper().ToCharArray();

            for (int i = 0; i < CC.Length; i++)
            {
                switch (CC[i])
                {
                    // A row must start with a digit from 1 to 9, so a leading 0 hits the default
                    // branch and fails.
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        // Digits before any letter mean a row-only address, which only
                        // allowPartial accepts.
                        if (col == -1)
                        {
                            if (!allowPartial) return false;
                            rowOnly = true;
                        }

                        // A '$' counts only when it sits directly before the first digit.
                        if (i != 0 && CC[i - 1] == '$') rowAbsolute = true;
                        row = CC[i] - '0';

                        // The row runs to the end of the text, and any non-digit after it fails
                        // the parse, so 5A is rejected.
                        for (i++; i < CC.Length; i++)
                        {
                            if (!char.IsDigit(CC[i])) return false;
                            row = row * 10 + CC[i] - '0';
                        }

                        row -= 1;
                        // The largest row accepted is 1048576 as written, which is 1048575 after
                        // subtracting one.
                        if (row > 1048575) return false;
                        break;

                    case 'A':
                    case 'B':
                    case 'C':
                    case 'D':
                    case 'E':
                    case 'F':
                    case 'G':
                    case 'H':
                    case 'I':
                    case 'J':
                    case 'K':
                    case 'L':
                    case 'M':
                    case 'N':
                    case 'O':
                    case 'P':
                    case 'Q':
                    case 'R':
                    case 'S':
                    case 'T':
                    case 'U':
                    case 'V':
                    case 'W':
                    case 'X':
                    case 'Y':
                    case 'Z':
                        // A second letter run fails here, as in A$B.
                        if (col != -1) return false;

                        int r;
                        // r ends up at the first character after the letter run.
                        for (r = i + 1; r < CC.Length; r++)
                        {
                            if (!char.IsLetter(CC[r])) break;
                        }

                        // A letter run that reaches the end of the text is a column-only address.
                        if (r == CC.Length)
                        {
                            if (!allowPartial) return false;
                            columnOnly = true;
                        }

                        // At most three letters are allowed.
                        if (r - i > 3) return false;
                        if (i != 0 && CC[i - 1] == '$') columnAbsolute = true;
                        col = CC[i] - 'A' + 1;

                        // Base 26 with A counting as 1: AB gives 1 * 26 + 2 = 28, which is 27
                        // after subtracting one. XFD gives 16384, which is 16383 after subtracting
                        // one, the largest column allowed.
                        for (i++; i < r; i++) col = col * 26 + CC[i] - 'A' + 1;

                        // Steps back so that the outer loop's i++ lands on the first character
                        // after the letters.
                        i--;
                        col -= 1;

                        if (col > 16383) return false;
                        break;

                    case '$':
                        break;

                    default:
                        return false;
                }
            }

            return true;
        }
    }
}
