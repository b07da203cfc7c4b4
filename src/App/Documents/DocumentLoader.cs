/*
 * Turns a stream of parsed markup events into calls on a SheetCommandHandler that fills a
 * workbook. ExecuteCommand handles opening commands and ExecuteBlockCommand handles closing ones.
 * Together they set and clear the flags inTable, inRow, inCell, inStyle and inRangeBlock, and
 * those flags decide which engine call a later command reaches, so commands must arrive properly
 * nested. DispatchLine reads special lines: some carry inline style rules, and others name an XML
 * part, resolved through commandPrefix, whose summary, custom properties, styles, sheets and
 * picture placements are copied into the workbook. Style rules from every source pass through
 * RegisterStyles, which records each new style's index by name in the engine's style-index table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Text;

namespace App.Documents
{
    class DocumentLoader
    {
        /// <summary>
        /// Receives every translated command. Each constructor creates it with this loader as its
        /// owner, and GetEngine hands it out.
        /// </summary>
        Spreadsheet6.SheetCommandHandler engine;
        /// <summary>
        /// Holds streams opened by LoadSheets, keyed by sheet name, a backspace character and the
        /// image path. Hashtable.Add throws on a repeated key.
        /// </summary>
        Hashtable resourceStreams;
        /// <summary>
        /// Shared with the engine through SetRangeDefinitions, so entries added by LoadPartSettings
        /// and the Clear in ClearSymbols are seen on both sides.
        /// </summary>
        Hashtable rangeDefinitions;
        /// <summary>
        /// Attribute table of the current style command. The style-open command replaces it with
        /// that command's own parameter table, bold, italic and shrink commands add to it, and the
        /// style-close command passes it to the engine.
        /// </summary>
        Hashtable styleAttributes;
        /// <summary>
        /// Values collected by one opening command when its enable parameter matches; returned
        /// unchanged by GetResults.
        /// </summary>
        ArrayList results;
        /// <summary>
        /// Path of the source file. It stays null when the stream constructor receives something
        /// other than a FileStream.
        /// </summary>
        string filePath;
        /// <summary>
        /// Taken from the import options' GetSuffix. GetBaseDirectory prefers it to filePath, and
        /// LoadIncludedStyles and LoadSheets assign it after the filePath-based value, so it wins
        /// there as well.
        /// </summary>
        string basePath;
        /// <summary>
        /// Built by BuildCommandPrefix and put in front of every part file name. It is null until
        /// that command arrives, and StringBuilder.Append(null) then adds nothing.
        /// </summary>
        string commandPrefix;
        /// <summary>
        /// Set once an include element has been handled; after that DispatchLine skips inline style
        /// lines.
        /// </summary>
        bool includeLoaded = false;
        string rootName;
        /// <summary>
        /// Set by LoadSheets for a relative sheet image; GetBaseDirectory checks it first.
        /// </summary>
        String imageBasePath;
        /// <summary>
        /// True between a block-open command with a general purpose and the block-close command.
        /// While it is set, row and cell commands go to range-definition calls instead of normal
        /// cell handling.
        /// </summary>
        bool inRangeBlock = false;
        bool cellPending;
        /// <summary>
        /// inTable, inRow, inCell and inStyle are plain booleans set by opening commands and
        /// cleared by the matching closing commands, so nested elements of the same kind are not
        /// counted: the first inner close clears the flag.
        /// </summary>
        bool inTable;
        bool inRow;
        bool inCell;
        bool inStyle;
        /// <summary>
        /// Counts tables opened outside a cell and is never decreased. One closing command flushes
        /// pending values only while exactly one table has been seen.
        /// </summary>
        int tableCount;
        /// <summary>
        /// Opens referenced streams in LoadIncludedStyles and LoadSheets, so SetSource must be
        /// called before those run or the call on null throws NullReferenceException.
        /// </summary>
        aty.DocumentModel source;

        /// <summary>
        /// Stores the model and also hands it to the engine as its file resolver, so the loader and
        /// the engine open files through the same object.
        /// </summary>
        public void SetSource(aty.DocumentModel value)
        {
            source = value;
            engine.SetFileResolver(source);
        }
        /// <summary>
        /// File-path constructor. It passes no import options, so basePath stays null and base
        /// directories come from filePath alone.
        /// </summary>
        public DocumentLoader(String regfile, Metadata7.Workbook2 type)
        {
            engine = new Spreadsheet6.SheetCommandHandler(type, this);
            // The assignment inside the argument makes the loader and the engine share one
            // Hashtable instance rather than two copies.
            engine.SetRangeDefinitions(rangeDefinitions = new Hashtable());
            filePath = regfile;
            resourceStreams = new Hashtable();
            styleAttributes = new Hashtable();
            results = new ArrayList();
        }



        /// <summary>
        /// Options constructor: the engine receives the options, and their GetSuffix value becomes
        /// basePath, which takes precedence over the file's directory.
        /// </summary>
        public DocumentLoader(String regfile, Metadata7.Workbook2 type, App.Options.ParserOptions item)
        {
            engine = new Spreadsheet6.SheetCommandHandler(type, this);
            engine.SetImportOptions(item);
            basePath = item.GetSuffix();
            filePath = regfile;
                resourceStreams = new Hashtable();
                styleAttributes = new Hashtable();
                engine.SetRangeDefinitions(rangeDefinitions = new Hashtable());
                results = new ArrayList();


        }
        /// <summary>
        /// Only the name of a FileStream is kept; the stream itself is not stored or read here. Any
        /// other stream leaves filePath null, so relative paths then depend on basePath.
        /// </summary>
        public DocumentLoader(Stream regStream, Metadata7.Workbook2 type, App.Options.ParserOptions item)
        {
            engine = new Spreadsheet6.SheetCommandHandler(type, this);
            engine.SetImportOptions(item);
            basePath = item.GetSuffix();

            if (regStream is System.IO.FileStream) filePath = ((FileStream)regStream).Name;


            resourceStreams = new Hashtable();
            styleAttributes = new Hashtable();
            engine.SetRangeDefinitions(rangeDefinitions = new Hashtable());
            results = new ArrayList();

        }
        /// <summary>
        /// Handles one opening command. When the atbg check is true, or for one specific action,
        /// the command is ignored. All other actions first have their name-value list turned into a
        /// Hashtable, and the first matching action string picks the branch.
        /// </summary>
        public void ExecuteCommand(String action, ArrayList parameters)
        {
            if (Config2.FeatureFlags.atbg(3240))
                return;
            if (action == Config2.FeatureFlags.atbh(113752))
                return;
            Hashtable parametersTable;

            // NameTable keeps the first value of each non-empty name, so a repeated attribute
            // after its first occurrence is dropped.
            parametersTable = NameTable(parameters);

            if (action == Config2.FeatureFlags.atbh(113770))
            {
                engine.EnableTextOnly();
            }
            else if (action == Config2.FeatureFlags.atbh(113784))
            {
                // The entry is added only when the enable parameter is present and equals one
                // fixed value and the file value is present; otherwise the command is dropped
                // without effect.
                object enableset = ( parametersTable[ Config2.FeatureFlags.atbh(114010) ] );
                object updateFile = ( parametersTable[ Config2.FeatureFlags.atbh(114018) ] );

                if (enableset == null || enableset.Equals(Config2.FeatureFlags.atbh(114030)) == false || updateFile == null) return;

                results.Add(updateFile);
            }
            else if (action == Config2.FeatureFlags.atbh(113796))
            {
                engine.AppendCellRun(parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113806))
            {
                // The default format is applied only when that parameter is present. inTable is
                // set even inside a cell, but tableCount grows only for tables opened outside one,
                // so a table nested in a cell does not affect the single-table flush in
                // ExecuteBlockCommand.
                object copyActionId = parametersTable[ Config2.FeatureFlags.atbh(114046) ];

                if (copyActionId != null)
                    engine.ApplyDefaultFormat(parametersTable);

                inTable = true;
                if (inCell) { return; }

                tableCount++;
            }
            else if (action == Config2.FeatureFlags.atbh(113820))
            {
                // The border spec is applied for every row, but StartRow is called here only when
                // no table is open.
                inRow = true;

                engine.ApplyBorderSpec(parametersTable);

                if (inTable) { return; }
                engine.StartRow(parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113826))
            {
                // Inside a range block this command becomes a HandleNoOp call instead of starting
                // a row.
                if (inRangeBlock)
                {
                    engine.HandleNoOp(parametersTable);
                }
                else
                {
                    engine.StartRow(parametersTable);
                }
            }
            else if (action == Config2.FeatureFlags.atbh(113834))
            {
                // inCell is set before dispatch so later bold, italic and shrink commands go
                // straight to the engine. Inside a range block the cell's parameters set the row
                // range instead of creating a cell.
                inCell = true;
                if (inRangeBlock)
                {
                    engine.SetRowRange(parametersTable);
                }
                else
                {
                    engine.ProcessCellElement(parametersTable);
                }
            }
            else if (action == Config2.FeatureFlags.atbh(113842))
            {
                engine.BeginMergedCell(parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113850))
            {
                // Receives the raw list rather than the table, so the prefix keeps duplicate and
                // empty names in their original order.
                BuildCommandPrefix(parameters);
            }
            else if (action == Config2.FeatureFlags.atbh(113862))
            {
                engine.EnableRawMode();
            }
            else if (action == Config2.FeatureFlags.atbh(113876))
            {
                engine.PlaceImage(parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113882))
            {
                // Formulas stay skipped until the block-close command turns skipping off. This
                // happens before the purpose check, so a block without a purpose still skips
                // formulas but does not enter a range block.
                engine.SetSkipFormulas(true);
                String Purpose = (String)(parametersTable[ Config2.FeatureFlags.atbh(114060) ]);

                if (Purpose == null) return;

                // Inside a row with no open table, every block opens as a plain block whatever its
                // purpose.
                if (!inTable && inRow)
                {
                    engine.BeginBlock(parametersTable);
                    return;
                }

                // Two purposes are handled on their own and return before inRangeBlock is set, so
                // the cell and row commands inside them keep their normal handling.
                if (Purpose.Equals(Config2.FeatureFlags.atbh(114074)))
                {
                    engine.BeginEmptyBlock(parametersTable);
                    return;
                }
                else if (Purpose.Equals(Config2.FeatureFlags.atbh(114110)))
                {
                    engine.SuppressText(parametersTable);
                    return;
                }

                // IndexOf > -1 is a substring test: any purpose that contains the marker registers
                // a range definition against the current base directory, and all other purposes
                // apply format flags.
                inRangeBlock = true;
                if (Purpose.IndexOf(Config2.FeatureFlags.atbh(114138)) > -1)
                {
                    engine.RegisterRangeDefinition(parametersTable, GetBaseDirectory());
                }
                else
                {
                    engine.ApplyFormatFlags(parametersTable);
                }
            }
            else if (action == Config2.FeatureFlags.atbh(113894))
            {
                engine.LoadImportSource(parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113904))
            {
                // inStyle is set first so that attribute commands inside the style are recorded
                // rather than applied. In the row-without-table case the method returns before
                // styleAttributes is replaced, so the previous table keeps collecting.
                inStyle = true;
                if (!inTable && inRow)
                {
                    engine.BeginBlock(parametersTable);
                    return;
                }
                // The style's own parameters become the attribute table, and the following bold,
                // italic and shrink commands add their entries to it.
                styleAttributes = parametersTable;

                engine.SetHidden(false);
                engine.SetLocked(true);

                engine.SetAppendMode(true);
                engine.ResetTextRun();
            }
            else if (action == Config2.FeatureFlags.atbh(113916))
            {
                // Inside a cell, and not inside a style, bold is applied to the engine directly.
                // Otherwise it is recorded in styleAttributes for the style-close command.
                if (inCell && !inStyle)
                {
                    engine.SetBold();
                    return;
                }
                // Returns without change when the table already holds the checked key. Otherwise
                // Hashtable.Add inserts the bold entry and throws ArgumentException if that exact
                // key is already present.
                if (styleAttributes.ContainsKey(Config2.FeatureFlags.atbh(114156)))
                {
                    return;
                }
                styleAttributes.Add(Config2.FeatureFlags.atbh(114166), true);
            }
            else if (action == Config2.FeatureFlags.atbh(113926))
            {
                if (inCell && !inStyle)
                {
                    engine.SetItalic();
                    return;
                }
                // The indexer assignment lets a repeated italic command overwrite its entry
                // instead of throwing.
                styleAttributes[Config2.FeatureFlags.atbh(114176)] = true;
            }
            else if (action == Config2.FeatureFlags.atbh(113936))
            {
                if (inCell && !inStyle)
                {
                    engine.SetShrink();
                    return;
                }
                styleAttributes[Config2.FeatureFlags.atbh(114186)] = true;
            }
            else if (action == Config2.FeatureFlags.atbh(113942))
            {
                // Six commands share ExecuteAlignedCell and differ only in the value passed as
                // act.
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114192), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113950))
            {
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114200), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113958))
            {
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114208), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113966))
            {
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114216), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113974))
            {
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114224), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113982))
            {
                ExecuteAlignedCell(Config2.FeatureFlags.atbh(114232), parametersTable);
            }
            else if (action == Config2.FeatureFlags.atbh(113990))
            {
                // Underline, break and wrap are forwarded whatever the open flags are.
                engine.SetUnderline();
            }
            else if (action == Config2.FeatureFlags.atbh(113996))
            {
                engine.AppendBreak();
            }
            else if (action == Config2.FeatureFlags.atbh(114004))
            {
                engine.SetWrap();
            }
        }
        /// <summary>
        /// Starts a row, maps act to an alignment value through six fixed pairs, stores that value
        /// in the command's parameter table and processes the table as a cell. An act outside the
        /// six pairs stores null. This path does not set inCell.
        /// </summary>
        private void ExecuteAlignedCell(String act, Hashtable parameters)
        {
            if (Config2.FeatureFlags.atbg(3244))
                return;
            engine.StartRow(parameters);

            String action = null;
            if (act == Config2.FeatureFlags.atbh(114240))
                action = Config2.FeatureFlags.atbh(114288);
            else if (act == Config2.FeatureFlags.atbh(114248))
                action = Config2.FeatureFlags.atbh(114354);
            else if (act == Config2.FeatureFlags.atbh(114256))
                action = Config2.FeatureFlags.atbh(114420);
            else if (act == Config2.FeatureFlags.atbh(114264))
                action = Config2.FeatureFlags.atbh(114490);
            else if (act == Config2.FeatureFlags.atbh(114272))
                action = Config2.FeatureFlags.atbh(114556);
            else if (act == Config2.FeatureFlags.atbh(114280))
                action = Config2.FeatureFlags.atbh(114622);

            // Hashtable.Add throws ArgumentException if the command already carried a parameter
            // under this key. The table is the one NameTable built for this call, so the change
            // reaches no other command.
            parameters.Add(Config2.FeatureFlags.atbh(114690), action);
            engine.ProcessCellElement(parameters);
        }
        /// <summary>
        /// Handles one closing command, undoing the state set by the matching opening command. When
        /// the atbg check is true the command is ignored.
        /// </summary>
        public void ExecuteBlockCommand(String action, ArrayList parameters)
        {
            if (Config2.FeatureFlags.atbg(3248))
                return;
            if (action == Config2.FeatureFlags.atbh(114704))
            {
                engine.DisableTextOnly();
            }
            else if (action == Config2.FeatureFlags.atbh(114720) || action == Config2.FeatureFlags.atbh(114730))
            {
                // Two cell-close actions share this branch. Outside a range block the cell is
                // finished through CloseCell; inside one, only the row range set by the cell-open
                // command is cleared.
                inCell = false;
                if (inRangeBlock != true)
                {
                    CloseCell();
                    return;
                }
                engine.ClearRowRange();
            }
            else if (action == Config2.FeatureFlags.atbh(114740))
            {
                // Undoes the block-open command: formula skipping, the range-block flag and text
                // suppression are all reset, whichever purpose opened the block.
                engine.SetSkipFormulas(false);
                inRangeBlock = false;
                engine.ClearSuppressText();
            }
            else if (action == Config2.FeatureFlags.atbh(114754))
            {
                engine.DisableRawMode();
            }
            else if (action == Config2.FeatureFlags.atbh(114770))
            {
                // Counters are reset only while a range block is open.
                if (inRangeBlock != true)
                {
                    return;
                }
                engine.ResetCounters();
            }
            else if (action == Config2.FeatureFlags.atbh(114780))
            {
                // inStyle is cleared before the collected attributes are applied, so attribute
                // commands after this point go to the engine directly when inside a cell.
                inStyle = false;
                engine.ApplyStyleAttributes(styleAttributes);
                engine.SetKeepFormatting(false);
                engine.SetAutoFit(false);
            }
            else if (action == Config2.FeatureFlags.atbh(114794))
            {
                // Only the flag is cleared; tableCount keeps its value.
                inTable = false;
            }
            else if (action == Config2.FeatureFlags.atbh(114810))
            {
                // CloseRow emits any text left in the last cell, and inRow is cleared after that.
                CloseRow();
                inRow = false;
            }
            else if (action == Config2.FeatureFlags.atbh(114818))
            {
                // Runs only when exactly one table has been opened outside a cell: after two
                // tables tableCount is 2 and the flush is skipped.
                if (tableCount != 1) { return; }
                engine.FlushPendingValues();
            }
            else if (action == Config2.FeatureFlags.atbh(114832))
            {
                engine.AttachTextToLastRun();
            }
            else if (action == Config2.FeatureFlags.atbh(114840)
                || action == Config2.FeatureFlags.atbh(114850)
                || action == Config2.FeatureFlags.atbh(114860)
                || action == Config2.FeatureFlags.atbh(114870)
                || action == Config2.FeatureFlags.atbh(114880)
                || action == Config2.FeatureFlags.atbh(114890))
            {
                // Six closing actions write the pending cell text, then start a new row with no
                // parameters.
                engine.WriteCellText();
                engine.StartRow(null);
            }
        }
        /// <summary>
        /// Finishes a cell. If text runs are buffered, the raw text is written, the runs are
        /// applied to the current cell when one exists, and the runs are reset; otherwise the plain
        /// cell text is written. Span, merge mode 0, append mode and the cell-block flag are then
        /// reset for the next cell.
        /// </summary>
        private void CloseCell()
        {
            if (engine.GetRunCount() > 0)
            {
                engine.WriteRawText();
                if (engine.GetCurrentCell() != null)
                    engine.ApplyRunText();
                engine.ResetRuns();
            }
            else
                engine.WriteCellText();
            engine.SetInCellBlock(false);
            engine.AdvanceSpan();
            engine.SetMergeMode(0);
            engine.SetAppendMode(false);
            cellPending = false;

        }
        /// <summary>
        /// Flushes text the same way as CloseCell, but applies runs only when the current cell also
        /// has a value for format. Span, merge and append state are left unchanged.
        /// </summary>
        private void CloseRow()
        {
            if (engine.GetRunCount() > 0)
            {
                engine.WriteRawText();
                if (engine.GetCurrentCell() != null && engine.GetCurrentCell().GetValueForFormat() != null)
                    engine.ApplyRunText();
                engine.ResetRuns();
            }
            else
                engine.WriteCellText();
        }
        /// <summary>
        /// Character data between commands is passed to the engine unchanged.
        /// </summary>
        public void ProcessText(String description)
        {
            engine.WriteText(description);
        }
        /// <summary>
        /// Checks three prefixes in order and then a substring anywhere in the line, so the first
        /// match wins and a line matching none is ignored. A null line throws
        /// NullReferenceException at StartsWith.
        /// </summary>
        public void DispatchLine(String content)
        {

            // Inline style lines are ignored once an include element has loaded a style sheet.
            if (content.StartsWith(Config2.FeatureFlags.atbh(114900)))
            {
                if (includeLoaded)
                    return;
                LoadInlineData(content);
            }
            else if (content.StartsWith(Config2.FeatureFlags.atbh(114914)))
            {
                LoadPartSettings(content);
            }
            else if (content.StartsWith(Config2.FeatureFlags.atbh(114946)))
            {
                LoadColumnSettings(content);
            }
            else if (content.IndexOf(Config2.FeatureFlags.atbh(114980)) != -1)
                LoadDocumentSettings(content);

        }
        /// <summary>
        /// Parses style rules from the given stream and registers them when the parser returns any.
        /// The stream is not closed here.
        /// </summary>
        public void LoadStream(Stream addinStream)
        {
            ArrayList files = new ArrayList();
            global::Text.StyleSheets.StyleSheetParser adid = new global::Text.StyleSheets.StyleSheetParser();
            adid.SetSource(addinStream);

            files = adid.ReadRules();
            if (files.Count > 0)
                RegisterStyles(files);

        }
        /// <summary>
        /// Two exact values and one prefix are skipped; any other line is parsed as style-rule text
        /// and its rules are registered.
        /// </summary>
        public void LoadInlineData(String content)
        {
            if (content != Config2.FeatureFlags.atbh(114990) && content != Config2.FeatureFlags.atbh(114998) && content.StartsWith(Config2.FeatureFlags.atbh(115006)) == false)
            {
                ArrayList files = new ArrayList();
                global::Text.StyleSheets.StyleSheetParser adid = new global::Text.StyleSheets.StyleSheetParser();

                // Encoding.Default depends on the platform, so the bytes handed to the parser can
                // differ between runtimes for non-ASCII text.
                byte[] myByteArray = System.Text.Encoding.Default.GetBytes(content);

                Stream stream = new MemoryStream(myByteArray);

                adid.SetSource(stream);
                files = adid.ReadRules();
                if (files.Count > 0)
                    RegisterStyles(files);
                return;
            }





        }
        /// <summary>
        /// Creates or updates one workbook cell style per parsed rule and records its index under
        /// the rule name. Nothing happens when the engine has no style-index table. A name already
        /// in the table, or one reserved name, is skipped, so the first rule with a given name
        /// wins, including within the same list. Each element is cast to RuleParser, so any other
        /// element type throws InvalidCastException.
        /// </summary>
        void RegisterStyles(ArrayList Files)
        {
            if (Config2.FeatureFlags.atbg(3252))
                return;
            foreach (global::Text.Parsing.RuleParser itemfile in Files)
            {
                if (GetEngine().GetStyleIndexes() != null)


                    if (GetEngine().GetStyleIndexes().ContainsKey(itemfile.GetName2()) == false && itemfile.GetName2().Equals(Config2.FeatureFlags.atbh(115024)) == false)
                    {

                        // Marks the style kind: 0 means the rule changes the workbook default
                        // style, and -1 means a new style whose index AddOrMerge will supply.
                        int clrupgravars;
                        Formatting3.CellStyle itempic;
                        // This one name updates the existing default style in place; it is
                        // recorded with index 0 and is not added to the style collection.
                        if (itemfile.GetName2().Equals(Config2.FeatureFlags.atbh(115038)))
                        {
                            itempic = GetEngine().GetClock().GetDefaultStyle();
                            clrupgravars = 0; ;
                        }
                        else
                        {
                            itempic = GetEngine().GetClock().CreateStyle();
                            clrupgravars = -1;
                        }

                        ApplyStyleProperties(itemfile.GetItems(), itempic);
                        if (clrupgravars < 0)
                            clrupgravars = GetEngine().GetClock().Worksheets().Styles().AddOrMerge(itempic);
                        else
                            GetEngine().GetClock().SetDefaultStyle(itempic);

                        GetEngine().GetStyleIndexes().Add(itemfile.GetName2(), clrupgravars);
                    }
            }
        }
        /// <summary>
        /// Applies each name-value pair of a rule to the style and its font properties. Most
        /// properties are set at once. Background color, gradient and the three image-related
        /// values are only collected inside the loop and combined after it, because the result
        /// depends on which of them appear. For a repeated name the last value wins.
        /// </summary>
        void ApplyStyleProperties(ArrayList ps, Formatting3.CellStyle itempic)
        {
            if (Config2.FeatureFlags.atbg(3256))
                return;
            App.Formatting2.CellFormat epics = itempic.Properties();

            string colorString = null; string gradientcolorString = null;
            string imageName = null, mImage = null, width = null;


            foreach (NamedValues2.NameValuePair p in ps)
            {
                string name = p.GetName();
                if (name == Config2.FeatureFlags.atbh(115054))
                {
                    epics.SetColor(Styling2.CssValues.ParseColor(p.GetValue()));
                }
                else if (name == Config2.FeatureFlags.atbh(115068) || name == Config2.FeatureFlags.atbh(115092))
                {
                    // Two property names both feed the background color. One specific value is
                    // ignored so it cannot replace a color seen earlier.
                    if (p.GetValue() != Config2.FeatureFlags.atbh(115910))
                        colorString = p.GetValue();
                }
                else if (name == Config2.FeatureFlags.atbh(115128))
                {
                    Styling2.CssValues.ApplyCellFormat(itempic, p.GetValue());
                }
                else if (name == Config2.FeatureFlags.atbh(115166))
                {
                    // Wrapping is turned on only by one exact value; every other value turns it
                    // off.
                    itempic.SetWrapText(p.GetValue().Equals(Config2.FeatureFlags.atbh(115922)));
                }
                else if (name == Config2.FeatureFlags.atbh(115192))
                {
                    if (p.GetValue().EndsWith(Config2.FeatureFlags.atbh(115938)))
                    {
                        string absolutenumber = p.GetValue().Substring(0, p.GetValue().Length - 2);
                        epics.SetFontSize(Convert.ToDouble(absolutenumber));
                    }
                }
                else if (name == Config2.FeatureFlags.atbh(115214))
                {
                    rv.LineStyle aligna = Styling2.CssValues.ParseVerticalAlignment(p.GetValue());
                    itempic.SetHorizontalAlignment(aligna);
                }
                else if (name == Config2.FeatureFlags.atbh(115238))
                {
                    rv.LineStyle aligned = Styling2.CssValues.ParseFontVariant(p.GetValue());
                    itempic.SetTextAlignment(aligned);
                }
                else if (name == Config2.FeatureFlags.atbh(115270))
                {
                    global::Spreadsheet.Xml.XmlImporter.ReadFontFamily(p.GetValue(), epics);
                }
                else if (name == Config2.FeatureFlags.atbh(115296))
                {
                    epics.SetItalic(p.GetValue().Equals(Config2.FeatureFlags.atbh(115946)));
                }
                else if (name == Config2.FeatureFlags.atbh(115320))
                {
                    // Three keyword values set bold directly, the first to true and the other two
                    // to false. Any other value must be an integer and counts as bold from 700 up:
                    // "600" gives false and "700" gives true. Non-numeric text throws
                    // FormatException.
                    if (p.GetValue() == Config2.FeatureFlags.atbh(115962))
                    { epics.SetBold(true); }
                    else if (p.GetValue() == Config2.FeatureFlags.atbh(115974))
                    { epics.SetBold(false); }
                    else if (p.GetValue() == Config2.FeatureFlags.atbh(115988))
                    {
                        epics.SetBold(false);
                    }
                    else
                    { epics.SetBold(Convert.ToInt32(p.GetValue()) >= 700); }
                }
                else if (name == Config2.FeatureFlags.atbh(115346))
                {
                    Styling2.CssValues.ApplyHorizontalAlign(epics, p.GetValue());
                }
                else if (name == Config2.FeatureFlags.atbh(115390)
                    || name == Config2.FeatureFlags.atbh(115414)
                    || name == Config2.FeatureFlags.atbh(115442)
                    || name == Config2.FeatureFlags.atbh(115472)
                    || name == Config2.FeatureFlags.atbh(115498)
                    || name == Config2.FeatureFlags.atbh(115536)
                    || name == Config2.FeatureFlags.atbh(115570))
                {
                    // Seven border property names are passed on together with their original name,
                    // so that one call can tell the sides apart.
                    Formatting12.FormatParser.ApplyBorder(p.GetName(), p.GetValue(), itempic);
                }
                else if (name == Config2.FeatureFlags.atbh(115586))
                {
                    // imageName, mImage and width are applied only after the loop, and only when
                    // all three were found.
                    imageName = p.GetValue();
                }
                else if (name == Config2.FeatureFlags.atbh(115614))
                {
                    mImage = p.GetValue();
                }
                else if (name == Config2.FeatureFlags.atbh(115642))
                {
                    String item = p.GetValue();

                    // When the value contains the marker, width keeps only the text before the
                    // position that IndexOf finds for the second lookup string, and continue skips
                    // the whole-value assignment.
                    if (item.IndexOf(Config2.FeatureFlags.atbh(116004)) != -1)
                    {
                        width = p.GetValue().Substring(0, item.IndexOf(Config2.FeatureFlags.atbh(116010)));
                        continue;
                    }
                    width = p.GetValue();
                }
                else if (name == Config2.FeatureFlags.atbh(115670))
                {
                    gradientcolorString = p.GetValue();
                }
                else if (name == Config2.FeatureFlags.atbh(115696))
                {
                    // Convert.ToInt32 throws FormatException when the value is not a whole number;
                    // the indent below works the same way.
                    itempic.SetRotationAngle(Convert.ToInt32(p.GetValue()));
                }
                else if (name == Config2.FeatureFlags.atbh(115720))
                {
                    itempic.SetIndentLevel( Convert.ToInt32(p.GetValue()));
                }
                else if (name == Config2.FeatureFlags.atbh(115766))
                {
                    // Two independent substring checks that can both apply to one value. They only
                    // unlock and hide; nothing here locks or unhides.
                    if (p.GetValue().IndexOf(Config2.FeatureFlags.atbh(116016)) != -1)
                    {
                        itempic.SetLocked(false);
                    }

                    if (p.GetValue().IndexOf(Config2.FeatureFlags.atbh(116036)) != -1)
                    {
                        itempic.SetHidden(true);
                    }
                }
                else if (name == Config2.FeatureFlags.atbh(115798))
                {
                    // Only one exact value sets a number format and another exact value sets
                    // default wrapping; any other value has no effect.
                    if (p.GetValue() == Config2.FeatureFlags.atbh(116052))
                        epics.SetNumberFormat(Styling2.CssValues.ParseHorizontalAlign(p.GetValue()));

                    if (p.GetValue() == Config2.FeatureFlags.atbh(116074))
                        epics.SetDefaultWrap(true);
                }
                else if (name == Config2.FeatureFlags.atbh(115832))
                {
                    epics.SetNumberFormat(Styling2.CssValues.ParseHorizontalAlign(p.GetValue()));
                }
                else if (name == Config2.FeatureFlags.atbh(115872))
                {
                    epics.SetNumberFormat(Styling2.CssValues.ParseHorizontalAlign(p.GetValue()));
                }
            }

            // Color without gradient gives a solid fill, with the foreground copied from the
            // background. Gradient without color goes to ApplyBorderLine alone. When both are
            // present, the parsed color is handed to ApplyBorderWithColor along with the gradient.
            if (colorString != null && gradientcolorString == null)
            {
                itempic.SetBackgroundColor(Styling2.CssValues.ParseColor(colorString));
                itempic.SetForegroundColor(itempic.BackgroundColor());
                itempic.SetFillPattern(( bty.BorderStyle2.color ));
            }
            if (colorString == null && gradientcolorString != null)
                Styling2.CssValues.ApplyBorderLine(gradientcolorString, itempic);
            if (colorString != null && gradientcolorString != null)
            {
                Color color2 = Styling2.CssValues.ParseColor(colorString);
                Styling2.CssValues.ApplyBorderWithColor(gradientcolorString, itempic, color2);
            }
            if (imageName != null && width != null && mImage != null)
                Formatting12.FormatParser.ApplyBorderFlags(imageName, mImage, width, itempic);
        }
        /// <summary>
        /// Reads a document-settings part. The name runs from the marker's position to just before
        /// the trailing cut string; a line without that ending is ignored. The name gets
        /// commandPrefix and a fixed suffix, passes through ResolveDocumentFileName and is given to
        /// XmlHelper.LoadXmlFromString. Summary values, custom properties, document flags, included
        /// styles and sheets are then applied in that order, and sheet settings only when a current
        /// sheet exists afterwards.
        /// </summary>
        private void LoadDocumentSettings(String content)
        {
            if (Config2.FeatureFlags.atbg(3260))
                return;
            int attstart = content.IndexOf(Config2.FeatureFlags.atbh(116102));
            string cut = Config2.FeatureFlags.atbh(116116);
            if (content.EndsWith(cut))
            {

                // The start is the marker's own index, so the marker stays in the name. With
                // length 40, the marker at 10 and a two-character cut, Substring(10, 28) covers
                // indices 10 to 37.
                string actions = content.Substring(attstart, content.Length - cut.Length - attstart);
                String realFileName = BuildDocumentFileName(actions);
                XmlDocument xd = App.Xml.XmlHelper.LoadXmlFromString(ResolveDocumentFileName(realFileName));
                XmlNodeList ATN = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(116138));


                if (ATN.Count > 0)
                {
                    Metadata3.PropertyBag s = GetEngine().GetWorkbook().GetSummary();
                    global::Spreadsheet.Xml.XmlImporter.ApplyCellValues(ATN, s);
                }


                XmlNodeList SN = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(116182));

                if (SN.Count > 0)
                {
                    Binding.ParameterSet ss = GetEngine().GetWorkbook().GetCustomProperties();
                    global::Spreadsheet.Xml.XmlImporter.ReadCustomValues(SN, ss);
                }

                ApplyDocumentFlags(xd);
                LoadIncludedStyles(xd);

                // LoadSheets may set the engine's current sheet, so it must run before the sheet
                // check below.
                LoadSheets(xd);
                if (GetEngine().GetSheet() != null)
                    ReadSheetSettings(xd);
            }
        }
        /// <summary>
        /// Reads a part whose matching elements carry an attribute of the form
        /// name:value;name:value. When a pair's name, with units stripped, matches one fixed name,
        /// the engine moves the column by its value converted to pixels. Other pairs are ignored,
        /// and a matching pair without a colon makes MrArray[1] throw IndexOutOfRangeException.
        /// </summary>
        [Markup2.FlagAttribute(true)]
        private void LoadColumnSettings(String content)
        {
            if (Config2.FeatureFlags.atbg(3264))
                return;
            int attstart = Config2.FeatureFlags.atbh(116238).Length;
            string cut = Config2.FeatureFlags.atbh(116274);
            if (content.EndsWith(cut))
            {
                // The start is the length of a fixed prefix, so that many leading characters are
                // dropped whatever they are. With an 8-character prefix, length 30 and a
                // two-character cut, Substring(8, 20) covers indices 8 to 27.
                string actions = content.Substring(attstart, content.Length - cut.Length - attstart);
                String realFileName = BuildPartFileName(actions);
                XmlDocument xd = App.Xml.XmlHelper.LoadXmlFromString(ResolvePartFileName(realFileName));
                XmlNodeList ATN = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(116296));
                for (int i = 0; i < ATN.Count; i++)
                {
                    XmlElement Relation = (XmlElement)ATN[i];
                    XmlNodeList RelationChilds = Relation.ChildNodes;
                    for (int iii = 0; iii < RelationChilds.Count; iii++)
                    {
                        Object item = RelationChilds[iii];
                        if (!(item is XmlElement))
                            continue;
                        XmlElement E = (XmlElement)item;
                        string localName = E.LocalName;
                        if (localName == Config2.FeatureFlags.atbh(116306))
                        {
                            string strArrtibute = E.GetAttribute(Config2.FeatureFlags.atbh(116318));
                            // Split(';') yields one entry per pair. A trailing semicolon adds an
                            // empty entry whose stripped name fails the comparison unless it is
                            // empty too.
                            string[] MRS = strArrtibute.Split(';');
                            foreach (String MR in MRS)
                            {
                                String[] MrArray = MR.Split(':');
                                string cutMR = global::Spreadsheet.Xml.XmlImporter.StripUnits(MrArray[0]);


                                if (cutMR == Config2.FeatureFlags.atbh(116332))
                                    engine.MoveColumn(global::Spreadsheet.Xml.XmlImporter.ToPixels(MrArray[1]));
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Uses the same name framing and part-name building as LoadColumnSettings. Part
        /// definitions go into the shared rangeDefinitions table, resolved against the current base
        /// directory and opened through source, and custom properties then go into the workbook.
        /// </summary>
        private void LoadPartSettings(String content)
        {
            if (Config2.FeatureFlags.atbg(3268))
                return;
            int attstart = Config2.FeatureFlags.atbh(116346).Length;
            string cut = Config2.FeatureFlags.atbh(116380);
            if (content.EndsWith(cut))
            {
                string actions = content.Substring(attstart, content.Length - cut.Length - attstart);
                String realFileName = BuildPartFileName(actions);
                XmlDocument xd = App.Xml.XmlHelper.LoadXmlFromString(ResolvePartFileName(realFileName));
                XmlNodeList ATN = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(116402));
                if (ATN.Count > 0)
                {
                    string exePath = GetBaseDirectory();

                    global::Spreadsheet.Xml.XmlImporter.ReadPartDefinitions(ATN, rangeDefinitions, exePath, source);

                }
                XmlNodeList SN = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(116412));

                if (SN.Count > 0)
                {
                    Binding.ParameterSet ss = GetEngine().GetWorkbook().GetCustomProperties();
                    global::Spreadsheet.Xml.XmlImporter.ReadCustomValues(SN, ss);
                }
            }
        }
        /// <summary>
        /// Six Replace calls run in sequence, so each one also sees text produced by the calls
        /// before it.
        /// </summary>
        private String ResolveDocumentFileName(String fileName)
        {
            return fileName.Replace(Config2.FeatureFlags.atbh(116468), Config2.FeatureFlags.atbh(116474)).Replace(Config2.FeatureFlags.atbh(116488), Config2.FeatureFlags.atbh(116496)).Replace(Config2.FeatureFlags.atbh(116508), Config2.FeatureFlags.atbh(116520)).Replace(Config2.FeatureFlags.atbh(116526), Config2.FeatureFlags.atbh(116556)).Replace(Config2.FeatureFlags.atbh(116578), Config2.FeatureFlags.atbh(116616)).Replace(Config2.FeatureFlags.atbh(116638), Config2.FeatureFlags.atbh(116662));
        }
        /// <summary>
        /// Same scheme as ResolveDocumentFileName, with five replacements.
        /// </summary>
        private String ResolvePartFileName(String fileName)
        {
            return fileName.Replace(Config2.FeatureFlags.atbh(116686), Config2.FeatureFlags.atbh(116694)).Replace(Config2.FeatureFlags.atbh(116706), Config2.FeatureFlags.atbh(116718)).Replace(Config2.FeatureFlags.atbh(116724), Config2.FeatureFlags.atbh(116754)).Replace(Config2.FeatureFlags.atbh(116776), Config2.FeatureFlags.atbh(116814)).Replace(Config2.FeatureFlags.atbh(116836), Config2.FeatureFlags.atbh(116860));
        }
        /// <summary>
        /// Picks the directory that relative references resolve against. When the atbg check is
        /// true, filePath is cut at the last separator and a fixed ending is appended; this needs a
        /// non-null filePath that contains the separator, otherwise it throws. In every other case
        /// the order is imageBasePath, then basePath, then the directory of filePath, and null when
        /// all three are null.
        /// </summary>
        private String GetBaseDirectory()
        {
            String p;
            if (Config2.FeatureFlags.atbg(3272))
                return filePath.Substring(0, filePath.LastIndexOf(Config2.FeatureFlags.atbh(116890))) + Config2.FeatureFlags.atbh(116896);
            p = null;
            if (imageBasePath == null)
            {
                if (basePath == null)
                {
                    if (filePath == null)
                        return null;
                    // The cut point and the appended ending depend on which of the two separator
                    // strings the path contains.
                    if (filePath.LastIndexOf(Config2.FeatureFlags.atbh(116884)) != -1)
                        p = filePath.Substring(0, filePath.LastIndexOf(Config2.FeatureFlags.atbh(116902))) + Config2.FeatureFlags.atbh(116908);
                    else
                        p = filePath.Substring(0, filePath.LastIndexOf(Config2.FeatureFlags.atbh(116890))) + Config2.FeatureFlags.atbh(116896);
                }
                else
                    p = basePath;
            }
            else
                p = imageBasePath;
            return p;
        }
        /// <summary>
        /// Builds commandPrefix as an opening string, then name, separator, value and terminator
        /// for each pair, then a closing string. For two pairs the result is open, n1, sep, v1,
        /// term, n2, sep, v2, term, close. Each call replaces the previous prefix.
        /// </summary>
        private void BuildCommandPrefix(ArrayList parameters)
        {
            if (Config2.FeatureFlags.atbg(3276))
                return;
            StringBuilder sb = new StringBuilder();
            sb.Append(Config2.FeatureFlags.atbh(116914));
            foreach (NamedValues2.NameValuePair item in parameters)
            {
                sb.Append(item.GetName());
                sb.Append(Config2.FeatureFlags.atbh(116930));
                sb.Append(item.GetValue());
                sb.Append(Config2.FeatureFlags.atbh(116938));
            }
            sb.Append(Config2.FeatureFlags.atbh(116946));
            commandPrefix = sb.ToString();
        }

        /// <summary>
        /// Builds a name-to-value table. Empty names are dropped, and a later pair with a name
        /// already holding a non-null value is skipped. For example, (a,1), (a,2), ("",3) gives
        /// {a:1}.
        /// </summary>
        private Hashtable NameTable(ArrayList table)
        {
            Hashtable dec = new Hashtable();
            foreach (NamedValues2.NameValuePair cf in table)
                if (cf.GetName() != "" && dec[cf.GetName()] == null)
                    dec.Add(cf.GetName(), cf.GetValue());
            return dec;
        }

        /// <summary>
        /// Document part name: commandPrefix, then the name, then a fixed suffix.
        /// </summary>
        string BuildDocumentFileName(String fileName)
        {
            StringBuilder sb = new StringBuilder();
            return sb.Append(commandPrefix).Append(fileName).Append(Config2.FeatureFlags.atbh(116952)).ToString();
        }
        /// <summary>
        /// Part name for column and part settings: commandPrefix, a fixed segment, the name and a
        /// fixed suffix.
        /// </summary>
        string BuildPartFileName(String fileName)
        {
            StringBuilder sb = new StringBuilder();
            return sb.Append(commandPrefix).Append(Config2.FeatureFlags.atbh(116970)).Append(fileName).Append(Config2.FeatureFlags.atbh(116984)).ToString();
        }


        private void ApplyDocumentFlags(XmlDocument xd)
        {
            global::Spreadsheet.Xml.XmlImporter.ApplyDocumentFlags(xd, GetEngine().GetClock());
        }

        private void ReadSheetSettings(XmlDocument xd)
        {

            global::Spreadsheet.Xml.XmlImporter.ReadSheetSettings(xd, GetEngine());
        }

        /// <summary>
        /// Runs only when the atbg check is true, and only when the document has exactly one
        /// include element; zero or several do nothing. includeLoaded is set before the stream is
        /// opened, so later inline style lines are skipped even when no rules are read.
        /// </summary>
        private void LoadIncludedStyles(XmlDocument xd)
        {
            if (Config2.FeatureFlags.atbg(3280))
            {
                XmlNodeList INs = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(117014));
                if (INs.Count == 1)
                {
                    includeLoaded = true;
                    // Stays empty when the reference is relative and neither filePath nor basePath
                    // is known.
                    string include = "";
                    XmlElement addinDoc = (XmlElement)INs.Item(0);
                    string package = addinDoc.GetAttribute(Config2.FeatureFlags.atbh(117042));
                    // A reference starting with the fixed prefix is used directly after delimiter
                    // normalization. Otherwise it is joined to the file's directory, and that
                    // result is replaced by the basePath join when basePath is set.
                    if (package.StartsWith(Config2.FeatureFlags.atbh(117054)))
                        include = Styling2.CssValues.NormalizeDelimiters(package);
                    else
                    {
                        if (filePath != null)
                            include = System.IO.Path.GetDirectoryName(filePath) + Config2.FeatureFlags.atbh(117074) + Styling2.CssValues.NormalizeDelimiters(package);

                        if (basePath != null)
                            include = basePath + Config2.FeatureFlags.atbh(117080) + Styling2.CssValues.NormalizeDelimiters(package);
                    }
                    ArrayList Files = new ArrayList();
                    global::Text.StyleSheets.StyleSheetParser adfid = new global::Text.StyleSheets.StyleSheetParser();
                    // OpenStream receives package by reference together with the resolved path;
                    // rules are read only when the parser ends up with a source.
                    adfid.SetSource(source.OpenStream(ref package, include));
                    if (adfid.GetSource() != null)
                    {
                        Files = adfid.ReadRules();
                        RegisterStyles(Files);
                    }
                }
            }
        }
        /// <summary>
        /// Runs only when the atbg check is true. Any sheet elements reset the workbook's sheets
        /// once. Each element's children then set the sheet kind, open its image stream, rename it,
        /// read image sizes and add picture placements. Opened streams are stored in
        /// resourceStreams. A single sheet element, or no stored stream, makes sheet 0 the engine's
        /// current sheet and grid.
        /// </summary>
        private void LoadSheets(XmlDocument xd)
        {
            if (Config2.FeatureFlags.atbg(3284))
            {
                agc.ChunkKind OST = ( agc.ChunkKind.Windows );
                XmlNodeList BRs = xd.GetElementsByTagName(Config2.FeatureFlags.atbh(117086));
                if (BRs.Count > 0)
                    GetEngine().GetWorkbook().ResetSheets();
                for (int i = 0; i < BRs.Count; i++)
                {
                    string Image = "";
                    System.IO.Stream stream = null;
                    string originimg = null;
                    // Every sheet element works on the sheet at the workbook's active index, read
                    // again on each pass.
                    int pageid = GetEngine().GetWorkbook().GetActiveSheetIndex();
                    global::Spreadsheet3.Sheet item = GetEngine().GetWorkbook().GetSheet(pageid);

                    XmlElement B = (XmlElement)BRs[i];

                    XmlNodeList BChilds = B.ChildNodes;

                    for (int ii = 0; ii < BChilds.Count; ii++)
                    {
                        Object o = BChilds[ii];
                        if (!(o is XmlElement))
                            continue;
                        XmlElement BE = (XmlElement)o;
                        string BInnerText = BE.InnerText;
                        string localName = BE.LocalName;
                        if (localName == Config2.FeatureFlags.atbh(117122))
                        {
                            if (BInnerText.Equals(Config2.FeatureFlags.atbh(117360)))
                                OST = (( agc.ChunkKind.Linux ));
                        }
                        else if (localName == Config2.FeatureFlags.atbh(117152))
                        {
                            originimg = BE.GetAttribute(Config2.FeatureFlags.atbh(117280));
                            if (originimg.StartsWith(Config2.FeatureFlags.atbh(117292)))
                                Image = Styling2.CssValues.NormalizeDelimiters(originimg);
                            else
                            {
                                // When LastIndexOf finds no match for the first lookup string, the
                                // cut point comes from the second, and otherwise from a third.
                                // Math.Max(0, ...) turns a missing separator (-1) into 0, so a
                                // bare file name gives an empty cutstr instead of throwing.
                                String cutstr = originimg.Substring(0, Math.Max(0, (originimg.LastIndexOf(Config2.FeatureFlags.atbh(117312)) == -1 ? originimg.LastIndexOf(Config2.FeatureFlags.atbh(117324)) : originimg.LastIndexOf(Config2.FeatureFlags.atbh(117318)))));
                                if (filePath != null)
                                {
                                    Image = System.IO.Path.GetDirectoryName(filePath) + Config2.FeatureFlags.atbh(117330) + Styling2.CssValues.NormalizeDelimiters(originimg);
                                    imageBasePath = System.IO.Path.GetDirectoryName(filePath) + Config2.FeatureFlags.atbh(117336) + cutstr + Config2.FeatureFlags.atbh(117342);
                                }

                                // basePath is assigned after the filePath-based values, so when it
                                // is set it decides both Image and imageBasePath. imageBasePath
                                // then becomes the first choice of GetBaseDirectory for range
                                // definitions registered later.
                                if (basePath != null)
                                {
                                    Image = basePath + Config2.FeatureFlags.atbh(117348) + Styling2.CssValues.NormalizeDelimiters(originimg);
                                    imageBasePath = basePath + cutstr + Config2.FeatureFlags.atbh(117354);
                                }
                            }
                            // The stream is opened for absolute and relative references alike;
                            // OpenStream gets the original reference by reference plus the
                            // resolved path.
                            stream = source.OpenStream(ref originimg, Image);
                        }
                        else if (localName == Config2.FeatureFlags.atbh(117186))
                        {
                            String strRectagle = BInnerText;

                            item.Rename(strRectagle);
                        }
                        else if (localName == Config2.FeatureFlags.atbh(117198))
                        {
                            ReadSheetItems(BE.ChildNodes, item);
                        }
                        else if (localName == Config2.FeatureFlags.atbh(117234))
                        {
                            ReadPlacement(BE.ChildNodes, item);
                        }

                    }
                    // The kind is applied after all children are read, so the kind element's
                    // position among them does not matter. It is then reset so the next sheet
                    // starts from the default.
                    item.SetKind(OST);
                    OST = (( agc.ChunkKind.Windows ));
                    if (stream != null)
                    {
                        // The key uses the resolved path, or the raw reference when no path could
                        // be built. Two sheets with the same name and path make Add throw
                        // ArgumentException.
                        String TableName = Image == "" ? originimg : Image;
                        resourceStreams.Add(item.Name() + ('\b') + TableName, stream);
                    }
                }
                if (BRs.Count == 1 || resourceStreams.Count == 0)
                {
                    GetEngine().SetSheet(GetEngine().GetWorkbook().GetSheet(0));
                    GetEngine().SetGrid(GetEngine().GetSheet().SheetData());
                }
            }
        }
        /// <summary>
        /// Walks a sheet's child elements and sends the children of each matching element to
        /// ReadImages; text and comment nodes are skipped.
        /// </summary>
        private void ReadSheetItems(XmlNodeList BChilds, global::Spreadsheet3.Sheet item)
        {
            if (Config2.FeatureFlags.atbg(3288))
                return;
            for (int ii = 0; ii < BChilds.Count; ii++)
            {
                Object o = BChilds[ii];
                if (!(o is XmlElement))
                    continue;
                XmlElement Table = (XmlElement)o;
                string localName = Table.LocalName;
                if (localName == Config2.FeatureFlags.atbh(117450))
                {
                    XmlNodeList TableChilds = Table.ChildNodes;
                    ReadImages(TableChilds, item);
                }
            }
        }
        /// <summary>
        /// Walks one level further and sends the children of each matching element to
        /// ReadImageSize. This level has no atbg check of its own.
        /// </summary>
        private void ReadImages(XmlNodeList TableChilds, global::Spreadsheet3.Sheet item)
        {
            for (int ii = 0; ii < TableChilds.Count; ii++)
            {
                Object o = TableChilds[ii];
                if (!(o is XmlElement))
                    continue;
                XmlElement Image = (XmlElement)o;
                string localName = Image.LocalName;
                if (localName == Config2.FeatureFlags.atbh(117566))
                {
                    XmlNodeList PS = Image.ChildNodes;
                    ReadImageSize(PS, item);
                }

            }
        }
        /// <summary>
        /// Runs only when the atbg check is true. If width or height appears more than once, the
        /// last one wins. Both must be non-empty, and int.Parse throws FormatException on
        /// non-integers. Width "3" and height "5" become FormatCellAddress(3, 5), which is stored
        /// as the sheet's scenario name.
        /// </summary>
        void ReadImageSize(XmlNodeList PS, global::Spreadsheet3.Sheet item)
        {
            if (Config2.FeatureFlags.atbg(3292))
            {
                string width = null, height = null;
                for (int i = 0; i < PS.Count; i++)
                {
                    Object CS = PS[i];
                    if (CS is XmlElement)
                    {
                        XmlElement Element = (XmlElement)CS;
                        string cmdValue = Element.InnerText;
                        string localName = Element.LocalName;

                        if (localName == Config2.FeatureFlags.atbh(117594))
                            width = cmdValue;
                        else if (localName == Config2.FeatureFlags.atbh(117616))
                            height = cmdValue;
                    }
                }
                if (width != null && width != "" && height != null && height != "")
                    item.SetScenarioName(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(int.Parse(width), int.Parse(height)));
            }
        }
        /// <summary>
        /// Reads the name text and the alignment group of one placement. It always adds a new chart
        /// entry and attaches a picture item with the parsed alignment, even when neither child was
        /// present, in which case the alignment stays TopLeft.
        /// </summary>
        void ReadPlacement(XmlNodeList PS, global::Spreadsheet3.Sheet item)
        {
            if (Config2.FeatureFlags.atbg(3296))
                return;
            string controlName = null;
            mt.DataType alignment = ( mt.DataType.TopLeft );
            string translateX = null, translateY = null, translateAlgin = null;
            for (int i = 0; i < PS.Count; i++)
            {
                Object CS = PS[i];
                if (CS is XmlElement)
                {
                    XmlElement Element = (XmlElement)CS;
                    string cmdValue = Element.InnerText;
                    string localName = Element.LocalName;
                    if (localName == Config2.FeatureFlags.atbh(117670))
                    {
                        controlName = cmdValue;
                    }
                    else if (localName == Config2.FeatureFlags.atbh(117684))
                    {
                        XmlNodeList RPS = Element.ChildNodes;
                        ReadAlignment(RPS, out alignment, out translateX, out translateY, out translateAlgin);
                    }

                }
            }


            // The entry is added first, and the returned index fetches the same region for
            // AddExtents and the picture item.
            int lastPageIndex = item.EnsureCharts().AddEntry();
            Clipping.ClipRegion page = item.EnsureCharts().GetEntry(lastPageIndex);

            // When the atbg check in AddExtents is true, controlName must not be null, since
            // Replace is called on it.
            AddExtents(controlName, page);
            App.Spreadsheet2.CellValue uGrid = new App.Spreadsheet2.CellValue(page);
            uGrid.SetRuleKind(( aem.ItemKind.Picture ));
            uGrid.SetValueKind(alignment);
            page.AddItemRef(uGrid);
        }

        /// <summary>
        /// Runs only when the atbg check is true. A fixed string is removed, and the rest is split
        /// on spaces into name:value tokens, each parsed into an extent and added to the region's
        /// Rects. "x:1 y:2" gives (x,1) and (y,2). A token without a colon is used as both name and
        /// value, and a double space gives an empty token parsed as ("","").
        /// </summary>
        private void AddExtents(String controlName, Clipping.ClipRegion item)
        {
            if (Config2.FeatureFlags.atbg(3300))
            {
                controlName = controlName.Replace(Config2.FeatureFlags.atbh(117706), "");
                foreach (String FN in controlName.Split(' '))
                {
                    String[] NValue = FN.Split(':');
                    string fieldName = NValue[0];
                    string fieldValue = NValue[NValue.Length - 1];
                    Geometry3.Extent q = Geometry3.Extent.Parse(fieldName, fieldValue);

                    item.Rects.Add(q);
                }
            }
        }

        /// <summary>
        /// The out values are assigned before the atbg check so callers get defaults even when it
        /// returns early. A repeated child overwrites the earlier value. translateAlgin is read
        /// from an attribute, while the other three use inner text.
        /// </summary>
        void ReadAlignment(XmlNodeList RPS, out mt.DataType align, out string translateX, out string translateY, out string translateAlgin)
        {
            align = ( mt.DataType.TopLeft );
            translateX = null; translateY = null; translateAlgin = null;
            if (Config2.FeatureFlags.atbg(3304))
                return;
            for (int i = 0; i < RPS.Count; i++)
            {
                Object CS = RPS[i];
                if (CS is XmlElement)
                {
                    XmlElement Element = (XmlElement)CS;
                    string cmdValue = Element.InnerText;
                    string localName = Element.LocalName;

                    if (localName == Config2.FeatureFlags.atbh(117712))
                        align = ParseAlignment(cmdValue);
                    else if (localName == Config2.FeatureFlags.atbh(117734))
                        translateX = cmdValue;
                    else if (localName == Config2.FeatureFlags.atbh(117750))
                        translateY = cmdValue;
                    else if (localName == Config2.FeatureFlags.atbh(117766))
                        translateAlgin = Element.GetAttribute(Config2.FeatureFlags.atbh(117782));
                }
            }
        }
        /// <summary>
        /// Case-sensitive exact match against nine values. Any other string, and every string when
        /// the atbg check is true, gives TopLeft.
        /// </summary>
        mt.DataType ParseAlignment(string alignStr)
        {
            if (Config2.FeatureFlags.atbg(3308))
                return ( mt.DataType.TopLeft );
            if (alignStr == Config2.FeatureFlags.atbh(117796))
                return ( mt.DataType.BottomCenter );
            if (alignStr == Config2.FeatureFlags.atbh(117814))
                return ( mt.DataType.BottomLeft );
            if (alignStr == Config2.FeatureFlags.atbh(117828))
                return ( mt.DataType.BottomRight );
            if (alignStr == Config2.FeatureFlags.atbh(117860))
                return ( mt.DataType.MiddleBottom );
            if (alignStr == Config2.FeatureFlags.atbh(117886))
                return ( mt.DataType.MiddleLeft );
            if (alignStr == Config2.FeatureFlags.atbh(117912))
                return ( mt.DataType.MiddleRight );
            if (alignStr == Config2.FeatureFlags.atbh(117932))
                return ( mt.DataType.MiddleTop );
            if (alignStr == Config2.FeatureFlags.atbh(117956))
                return ( mt.DataType.TopCenter );
            if (alignStr == Config2.FeatureFlags.atbh(117976))
                return ( mt.DataType.TopRight );

            return ( mt.DataType.TopLeft );
        }

        /// <summary>
        /// Clears only the engine's merge regions; the open-element flags and collected tables of
        /// this loader keep their values.
        /// </summary>
        public void Refresh()
        {
            engine.ClearMergeRegions();
        }

        /// <summary>
        /// Returns the live table rather than a copy; this class never closes the streams it holds.
        /// </summary>
        public Hashtable GetResourceStreams()
        {
            return resourceStreams;
        }

        public Spreadsheet6.SheetCommandHandler GetEngine()
        {
            return engine;
        }

        public void SetRootName(string name)
        {
            rootName = name;
        }

        /// <summary>
        /// The table is shared with the engine, so the engine's range definitions are emptied as
        /// well.
        /// </summary>
        public void ClearSymbols()
        {
            rangeDefinitions.Clear();
        }

        /// <summary>
        /// Returns the live list, so later matching commands keep adding to the same instance the
        /// caller holds.
        /// </summary>
        public ArrayList GetResults()
        {
            return results;
        }

        // The same members under the names the web archive reader uses.
    }
}
