/*
 * Lays out a table on the active worksheet from a Designer.ProjectDocument and turns clicked cells
 * and table contents into selection items and chart series. The constructor stores the document
 * and sheet, then ClassifyWires derives layout flags such as isEmpty, flatLayout, showHeaders,
 * columnSpan and the filter flags. HandleWireDrop works out which zone of the table a cell (iCol,
 * iLigne) falls in, builds a SelectionItem whose CellOptions encode that zone and its offsets, and
 * passes it to ApplyRegionStyle. BuildReport and Regenerate run the same rebuild chain
 * (ComputeDataIndexes, CollectMatchingRows, BuildAxes, BuildLayoutKeys, ComputeLayoutBounds)
 * before writing series through FillReportEntries or reapplying borders. The descriptor lists
 * leftGroups, rowGroups, bottomGroups and columnItems are shared state that must be rebuilt before
 * they are indexed.
 */
using System; 
using System.Collections; // ArrayList and HashTable

namespace Spreadsheet.Borders
{
	using Cells = global::Cells;
	internal partial class BorderPainter
	{
		/// <summary>
		/// Source of every dimension, item list, range and cell collection read below; set once in
		/// the constructor and never replaced in this code.
		/// </summary>
		private Designer.ProjectDocument document;
		/// <summary>
		/// Sheet that is active when the painter is built; it is read once and not refreshed
		/// afterwards.
		/// </summary>
		private Spreadsheet5.Worksheet2 worksheet;

		private PivotNodes.PivotNode primaryNode;
		private PivotNodes.PivotNode secondaryNode;

		internal System.Collections.ArrayList PendingWires;

		/// <summary>
		/// Result of ComputeDataIndexes(-1); it is recomputed at the start of each rebuild chain.
		/// </summary>
		private int[][] dataIndexes;
		private bool[] rowFlags;
		/// <summary>
		/// Kind of document.CurrentItem at construction, or the enum default when there was none.
		/// The unj and unk values switch off the last-row and corner question zones in
		/// HandleWireDrop and choose the axis flag passed to FilterMatchingRows.
		/// </summary>
		private Axes2.AxisKind currentAxis;
		private int currentImageIndex;
		/// <summary>
		/// Set only by ClassifyWires, and only when the model has calculated items.
		/// </summary>
		private bool hasFilter;
		private bool[] columnFlags;
		private bool[] blockedTracks;
		private bool columnsFiltered;
		private bool rowsFiltered;
		/// <summary>
		/// False only in one case: exactly one row that is document.Item(), more than one header,
		/// and a border style other than ssa. Every other non-empty layout, and an empty one, sets
		/// it true.
		/// </summary>
		internal bool flatLayout;
		/// <summary>
		/// True only when rows, columns and headers are all empty. In that case ClassifyWires
		/// returns before currentAxis or columnSpan are touched.
		/// </summary>
		internal bool isEmpty;
		internal bool showHeaders;
		/// <summary>
		/// Starts at 1 in the constructor before ClassifyWires adds to it, so the base value
		/// matters for the count.
		/// </summary>
		private int columnSpan;
		private int columnOffset;
		private int rowOffset;
		private System.Collections.Hashtable cellValues;
		private System.Collections.ArrayList routes;
		private System.Collections.Hashtable columnHeaderLabels;
		internal static int DefaultStyle;
		internal bool refreshPending;
		internal int refreshCount;
		private int leftBoundary;
		private bool boundaryFlag;
		private int rowCount;
		private int columnCount;
		private System.Collections.Hashtable[,] cellBorderTables;
		private System.Collections.Hashtable[,] extraCellProps;
		private System.Collections.ArrayList topWires;
		private System.Collections.ArrayList rightWires;
		private System.Collections.ArrayList bottomWires;
		private System.Collections.ArrayList bottomGroups;
		/// <summary>
		/// Read at the link position j in FillReportEntries, so it is expected to line up with
		/// document.Links.
		/// </summary>
		private System.Collections.ArrayList columnItems;
		/// <summary>
		/// Descriptors for the data columns, indexed by iCol - BaseIndex in HandleWireDrop.
		/// </summary>
		private System.Collections.ArrayList leftGroups;
		/// <summary>
		/// Descriptors for the data rows, indexed by iLigne - ogs in HandleWireDrop.
		/// </summary>
		private System.Collections.ArrayList rowGroups;
		private int[][] rowIndexes;
		private int[][] columnIndexes;

		// The other pieces of this class name the fields above by their first names.
		private Designer.ProjectDocument aitf { get { return document; } set { document = value; } }
		/// <summary>
		/// Each of these properties reads and writes its backing field directly, so code that goes
		/// through either name sees the same value.
		/// </summary>
		private Spreadsheet5.Worksheet2 aitg { get { return worksheet; } set { worksheet = value; } }
		private PivotNodes.PivotNode aith { get { return primaryNode; } set { primaryNode = value; } }
		private PivotNodes.PivotNode aiti { get { return secondaryNode; } set { secondaryNode = value; } }
		private int[][] aitk { get { return dataIndexes; } set { dataIndexes = value; } }
		private bool[] aitl { get { return rowFlags; } set { rowFlags = value; } }
		private Axes2.AxisKind aitm { get { return currentAxis; } set { currentAxis = value; } }
		private int aitn { get { return currentImageIndex; } set { currentImageIndex = value; } }
		private bool aito { get { return hasFilter; } set { hasFilter = value; } }
		private bool[] aitp { get { return columnFlags; } set { columnFlags = value; } }
		private bool aitr { get { return columnsFiltered; } set { columnsFiltered = value; } }
		private bool aits { get { return rowsFiltered; } set { rowsFiltered = value; } }
		private bool aitt { get { return flatLayout; } set { flatLayout = value; } }
		private bool aitu { get { return isEmpty; } set { isEmpty = value; } }
		private bool aitv { get { return showHeaders; } set { showHeaders = value; } }
		private int aitw { get { return columnSpan; } set { columnSpan = value; } }
		private int aitx { get { return columnOffset; } set { columnOffset = value; } }
		private int aity { get { return rowOffset; } set { rowOffset = value; } }
		private bool aiud { get { return refreshPending; } set { refreshPending = value; } }
		private int aiue { get { return refreshCount; } set { refreshCount = value; } }
		private bool aiug { get { return boundaryFlag; } set { boundaryFlag = value; } }
		private System.Collections.ArrayList aiul { get { return topWires; } set { topWires = value; } }
		private System.Collections.ArrayList aiun { get { return bottomWires; } set { bottomWires = value; } }
		private System.Collections.ArrayList aiur { get { return rowGroups; } set { rowGroups = value; } }
		private int[][] aius { get { return rowIndexes; } set { rowIndexes = value; } }
		private int[][] aiut { get { return columnIndexes; } set { columnIndexes = value; } }
	
		#region cf.doc 1.1.1 Ouverture d'une feuille de calcul
		/// <summary>
		/// Derives the layout flags from the document's row, column and header counts. It runs
		/// once, from the constructor, after columnSpan has been set to 1.
		/// </summary>
		private void ClassifyWires()
		{
			// When this flag check is true, no field is set, so columnSpan stays 1 and every other
			// flag keeps its default.
			if (Config2.FeatureFlags.atbg(16676))
				return;

			// When all three collections are empty, the table is marked empty and flat. Nothing
			// after this point runs, including the axis capture and the column count.
			if (document.Rows().GetCount() == 0 && document.Columns().GetCount() == 0 && document.Headers().GetCount() == 0)
			{
				isEmpty = true;
				flatLayout = true;
				return;
			}
			else
			{
				// Headers are hidden only when there are none and GetUseStyle is false.
				showHeaders = true;
				if(document.Headers().GetCount() == 0 && !document.GetUseStyle())
					showHeaders = false;
				// Example: one row that equals Item() with two headers and a non-ssa style gives
				// false. The same row with a single header gives true.
				if(document.GetBorderStyle() == States.AssemblyKind.ssa)
					flatLayout = true;
				else if (document.Rows().GetCount() == 0)
					flatLayout = true;
				else if (document.Rows().GetCount() == 1)
					if (document.Headers().GetCount() > 1 && document.Item() == document.Rows().GetAt(0))
						flatLayout = false;
					else
						flatLayout = true;
				else 
					flatLayout = true;
			}
			// Without a current item, currentAxis and currentImageIndex keep their defaults.
			if (document.CurrentItem != null)
			{
				currentAxis = document.CurrentItem.Kind;
				currentImageIndex = document.CurrentItem.ImageIndex();
			}

			// With calculated items present, columns and then rows are scanned for any child whose
			// Visible() is true.
			if (document.Model.CalculatedItems != null && document.Model.CalculatedItems.Count != 0)
			{
				
				// The break leaves only the inner loop, so every column is still visited. The
				// flags only ever move from false to true.
				for(int i =0; i< document.Columns().GetCount(); i++)
				{
					Sessions.TreeItem question = document.Columns().GetAt(i);
					for (int j = 0; j < question.Children().Count(); j++)
					{
						Cells.Cell reponse = question.Children().ItemAt(j);
						if (reponse.Visible())
						{
							hasFilter = true;
							columnsFiltered = true;
							break;
						}
					}
				}

				for(int i =0; i< document.Rows().GetCount(); i++)
				{
					Sessions.TreeItem question = document.Rows().GetAt(i);
					for (int j = 0; j < question.Children().Count(); j++)
					{
						Cells.Cell reponse = question.Children().ItemAt(j);
						if (reponse.Visible())
						{
							hasFilter = true;
							rowsFiltered = true;
							break;
						}
					}
				}
				// Whether or not a visible child was found, hasFilter ends true whenever
				// calculated items exist.
				hasFilter = true;
			}

			// Counts columns, other than the last, that are not both Bold and Refreshing. Example:
			// four columns where only column 1 is bold and refreshing gives 1 + 2 (columns 0 and
			// 2) = 3.
			for (int i = 0; i < document.Columns().GetCount(); i++)
			{
				Sessions.TreeItem question = document.Columns().GetAt(i);
				if (!question.Bold() || !question.Refreshing())
					if (i != document.Columns().GetCount() - 1)
						columnSpan++;
			}
			// A span still at 1 (nothing counted) drops to 0 when the document is not dirty, the
			// algorithm is not xzw and there are no headers.
			if (!document.IsDirty() && document.Host.opd.BookName().GetAlgorithm() != cnu.AlgorithmKind.xzw && columnSpan == 1 && document.Headers().GetCount() == 0)
				columnSpan = 0;
		}
		#endregion

		#region cf.doc 1.1.2 (Fonctions de base) Construction d'une cellule d'un tableau 
		/// <summary>
		/// The order matters. columnSpan must hold 1 and document must be set before ClassifyWires
		/// reads them, and the collections are created before any later method fills them.
		/// </summary>
		internal BorderPainter(Designer.ProjectDocument conf)
		{
			this.columnSpan = 1;
			this.cellValues = new Hashtable();
			this.routes = new ArrayList();
			this.columnHeaderLabels = new Hashtable();
			document = conf;
			worksheet = conf.Host.opd.GetActiveSheet();
			ClassifyWires(); 
		}

		#region cf.doc 4.2.3 (Validation des données) Evénement validation des données(objet ColCST ou LigneCST)
		/// <summary>
		/// Adds a selection item for the cell style args with bits 9 and 10 cleared and high nibble
		/// 3, carrying no zone data. The item is added to document.Cells before its options are
		/// filled, and ApplyRegionStyle receives it last.
		/// </summary>
		internal void AddBlankSymbol(Formatting3.CellStyle args)
		{ 
			App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
			document.Cells.Add(msgCant);
			msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
			
			App.Options3.CellOptions GMT = new App.Options3.CellOptions();
			msgCant.items = GMT;
			GMT.SetBit9(false);
			GMT.SetBit10(false);
			GMT.SetHighNibble(3);
			ApplyRegionStyle(msgCant);
		}
		#endregion


		#region cf.doc 7.3.4 (Constitution des items de sélection) Détection des cellules de sélection
		/// <summary>
		/// Works out which table zone a cell falls into and records one SelectionItem for it.
		/// Branches are tested in order and the first match returns; a cell that matches nothing
		/// adds no item. Label zones set bit 10, and data cells set bit 9 instead.
		/// </summary>
		internal void HandleWireDrop(int iCol, int iLigne, Formatting3.CellStyle args)
		{
			// Unlike the other gated methods, this one proceeds only when the flag check is true.
			if (!Config2.FeatureFlags.atbg(16680))
				return;
			// nomZone marks a cell inside the table or its footer strip. optional marks the footer
			// strip itself.
			bool nomZone = false;
			bool optional = false;
			
			if (iCol >= document.OriginX && iCol <= document.EndX && iLigne >= document.OriginY && iLigne <= document.EndY) 
				nomZone = true;
			if (document.Footers().GetCount() > 0)
			{
				// The footer strip spans columns OriginX-F-1 to OriginX-2 and the first two table
				// rows, where F is the footer count. Example: OriginX 10 and 3 footers give
				// columns 6 to 8, leaving column 9 outside.
				int HIntermMin = document.OriginX - document.Footers().GetCount() - 1;
				int HIntermMax = document.OriginX - 2;
				int VIntermMin = document.OriginY; 
				int VIntermMax = document.OriginY + 1;

				if (iCol >= HIntermMin && iCol <= HIntermMax && iLigne >= VIntermMin && iLigne <= VIntermMax)  
				{	
					optional = true;
					nomZone = true;
				}
			}

			if (!nomZone) 
				return;

			// si le tableau de reponse est null, on le recree
			if (leftGroups == null || rowGroups == null)
			{
				// Only the first four rebuild steps run here. ComputeLayoutBounds is not called,
				// because only the descriptor lists are needed for indexing.
				dataIndexes = ComputeDataIndexes(-1);
				CollectMatchingRows();
				BuildAxes();
				BuildLayoutKeys();
			}

			// In the footer strip, the top row selects a footer question and the second row
			// selects its response. Both cases return.
			if (optional)
			{
				// la zone nom
				if (iLigne == document.OriginY)
				{
					#region 7.3.4.1 Choix d'une question facultative
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);	
					
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					// The footer index is the column offset from the strip start. Example: OriginX
					// 10 with 3 footers puts the start at 6, so iCol 8 gives Level 2. The byte
					// cast assumes fewer than 256 footers.
					GMT.Level = (byte) (iCol - (document.OriginX - 1 - document.Footers().GetCount()));
					GMT.SetLowBits(4);
					GMT.SetBit9(false);
					GMT.SetBit10(true);
					// The footer's RootItemId is truncated to a byte here, while the response
					// branch keeps it as ushort.
					GMT.Priority = (byte) document.Footers().GetAt(GMT.Level).RootItemId();
					GMT.SetHighNibble(5);

					ApplyRegionStyle(msgCant);
					#endregion
				}

				#region 7.3.4.2 Choix d'une réponse facultative
				else
				{
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
										
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(false);
					GMT.SetBit10(true);

					App.Control.ControlState msgCell = new App.Control.ControlState();
					GMT.Items.Add(msgCell);
					msgCell.SetOptions(1);
					// Uses the same column offset as the question branch to pick the footer, and
					// stores its id as the status code.
					msgCell.SetStatusCode((ushort) document.Footers().GetAt(iCol - (document.OriginX - 1 - document.Footers().GetCount())).RootItemId());

					ApplyRegionStyle(msgCant);
					#endregion
				}
				return;
			}

			if (document.Rows().GetCount() > 0)
			{
				#region 7.3.4.3 Choix d'une réponse de type caractère
				// When columns exist, column BaseIndex-1 is left out here because the
				// column-question branch below handles it.
				int lastColumnIndex = document.BaseIndex - 2;
				if (document.Columns().GetCount() == 0)
					lastColumnIndex = document.BaseIndex - 1;
				// Header block above ogs. Style and Mode get the column offset, Pattern and Weight
				// the row offset. Example: OriginX 2 and OriginY 1 with cell (4,2) give 2 and 1.
				if(iCol >= document.OriginX && iCol <= lastColumnIndex && iLigne >= document.OriginY && iLigne <= document.ogs - 1)
				{
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
										
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(false);
					GMT.SetBit10(true);
					GMT.SetHighNibble(4);
					GMT.SetBit8(true);
					byte tmp1;
					GMT.Style = tmp1 = (byte) (iCol - document.OriginX);
					GMT.Mode = tmp1;
					GMT.Pattern = tmp1 = (byte) (iLigne - document.OriginY);
					GMT.Weight = tmp1;

					ApplyRegionStyle(msgCant);
					return;
				}
				#endregion 7.3.4.3

				#region 7.3.4.4 Choix d'une question de type texte dans la première colonne
				// Row questions sit in the first column from row ogs down, one per row item. Level
				// is the row offset and picks that item.
				if (iCol == document.OriginX && iLigne >= document.ogs && iLigne <= document.ogs + document.Rows().GetCount() - 1)
				{
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
										
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(false);
					GMT.SetBit10(true);
					GMT.SetHighNibble(5);
					GMT.Level = (byte) (iLigne - document.ogs);
					GMT.SetLowBits(2);
					GMT.Priority = (byte) document.Rows().GetAt(GMT.Level).RootItemId();

					ApplyRegionStyle(msgCant);	
					return;
				}
				#endregion 7.3.4.4

				#region 7.3.4.5 Choix d'une réponse de type caractère dans la première colonne
				// First-column cells below the row questions, down to EndY. Example: ogs 5 with 2
				// rows puts iLigne 9 at Pattern = Weight 2, with Style and Mode 0.
				if (iCol == document.OriginX && iLigne >= document.ogs + document.Rows().GetCount() && iLigne <= document.EndY)
				{
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
										
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(false);
					GMT.SetBit10(true);
					GMT.SetHighNibble(6);
					GMT.SetBit8(true);
					byte tmp3;
					GMT.Mode = 0;
					GMT.Style = tmp3 = 0;
					GMT.Pattern = tmp3 = (byte) (iLigne - document.ogs - document.Rows().GetCount());
					GMT.Weight = tmp3;

					ApplyRegionStyle(msgCant);
					return;
				}
				#endregion 7.3.4.5

				#region 7.3.4.6 Choix d'une réponse caractère
				// Row label cells between the first column and BaseIndex. When iLigne - ogs is
				// past rowGroups.Count, nothing is added and control falls through to the later
				// branches.
				if (iCol > document.OriginX && iCol < document.BaseIndex && iLigne >= document.ogs)
				{
					int indice = iLigne - document.ogs;
					if (indice < rowGroups.Count) 
					{
						App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
						document.Cells.Add(msgCant);
						msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
						App.Options3.CellOptions GMT = new App.Options3.CellOptions();
						msgCant.items = GMT;
						GMT.SetBit9(false);
						GMT.SetBit10(true);
						GMT.SetBit14(false);

						Fields2.FieldDescriptor cstTemoin = (Fields2.FieldDescriptor) rowGroups[indice];
						// For skh descriptors, bit 12 is set, Pattern and Weight hold 0xff, and
						// Style and Mode hold the depth past ajat.
						if (cstTemoin.Kind == FieldKinds.ItemKind.skh)
						{
							GMT.SetBit12(true);
							GMT.SetBit8(true);
							byte tmp51;
							byte tmp52;
							GMT.Weight = tmp51 = (byte) 0xff;
							GMT.Pattern = tmp52 = (byte) 0xff;
							GMT.Style = tmp52 = (byte) (iCol - document.OriginX - 1 - cstTemoin.ajat);
							GMT.Mode = tmp52;
							ApplyRegionStyle(msgCant);
						}
						else
						{
							// When the clicked depth (iCol - OriginX - 1) reaches ajat, one
							// ControlState is written per level up to min(depth, Level-1).
							// Example: depth 3 and Level 2 write levels 0 and 1.
							if (iCol - document.OriginX - 1 >= cstTemoin.ajat)
							{
								bool isCds = false;
								
								int iop = Math.Min(iCol - document.OriginX - 1, cstTemoin.Level - 1);
								for (int l7 = 0; l7 <= iop; l7++)
								{
									App.Control.ControlState msgCell = new App.Control.ControlState();	
									GMT.Items.Add(msgCell);
									msgCell.SetStatusCode((ushort) document.Rows().GetAt(l7).RootItemId());
									msgCell.SetShiftedExtendedBits((byte) l7);
									msgCell.SetExtendedBits(2);
									msgCell.SetStatusFlag(true);

									// Only the descriptor's last level gets the GetPinKindMask
									// bits. Earlier levels, and kinds 0, skj and skh, get option
									// 1. isCds records that a mask was used.
									if (l7 == cstTemoin.Level - 1)
										if ((int) cstTemoin.Kind != 0 && cstTemoin.Kind != FieldKinds.ItemKind.skj && cstTemoin.Kind != FieldKinds.ItemKind.skh)
										{
											isCds = true;
											msgCell.SetOptions(GetPinKindMask(cstTemoin.Kind));
										}
										else
											msgCell.SetOptions(1);
									else
										msgCell.SetOptions(1);

									// ajax holds one child index per level; FillReportEntries
									// passes the same entries to Children().ItemAt.
									msgCell.Items.Add(cstTemoin.ajax[l7]);
								}
								if (isCds)
								{
									GMT.SetBit8(true);
									byte tmp53;
									byte tmp54;
									GMT.Weight = tmp53 = (byte) 0xff;
									GMT.Pattern = tmp54 = (byte) 0xff;
									GMT.Style = tmp54 = (byte) (iCol - document.OriginX - 1 - cstTemoin.ajat);
									GMT.Mode = tmp54;
								}
							}
							else
							{
								// use response repetition solution
								int sizeR = iCol - document.OriginX - 1;
								// A depth shallower than ajat borrows an earlier row descriptor
								// found by FindPreviousIndex. Pattern and Weight then hold how
								// many rows back it is, and Style and Mode hold 0xff.
								int minIndR = FindPreviousIndex(indice, sizeR, Axes2.AxisKind.unk);
								cstTemoin = (Fields2.FieldDescriptor) rowGroups[minIndR];
								for (int l6 = 0; l6 <= sizeR; l6++)
								{
									App.Control.ControlState msgCell = new App.Control.ControlState();	
									GMT.Items.Add(msgCell);
									msgCell.SetStatusCode((ushort) document.Rows().GetAt(l6).RootItemId());
									msgCell.SetShiftedExtendedBits((byte) l6);
									msgCell.SetExtendedBits(2);
									msgCell.SetStatusFlag(true);		
								
									msgCell.SetOptions(1);
									msgCell.Items.Add(cstTemoin.ajax[l6]);
								}
								// This means, that we do not generate the SGN for the
								// main cell the response contnet (we miss the chance to
								// use it to express invalid data for example) - we could
								// but the repetition solution does not need this anyway...
								GMT.SetBit8(true);
								byte tmp55;
								GMT.Pattern = tmp55 = (byte) (indice - minIndR);
								GMT.Weight = tmp55;
								byte tmp56;
								byte tmp57;
								GMT.Style = tmp57 = (byte) 0xff;
								GMT.Mode = tmp56 = (byte) 0xff;
							}

							ApplyRegionStyle(msgCant);
						}
						// Returns only when the row index was in range.
						return;
					}
				}
				#endregion	
			}

			#region 7.3.4.7 Choix d'une question horizontale dans la dernière ligne
			// With columns but no rows, and an axis other than unj, column BaseIndex-1 from ogs
			// down selects a question by row offset, with low bits 8.
			if (document.Rows().GetCount() == 0 && document.Columns().GetCount() > 0 && currentAxis != Axes2.AxisKind.unj && iCol == document.BaseIndex - 1 && iLigne >= document.ogs)
			{
				App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
				document.Cells.Add(msgCant);
				msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
				
				App.Options3.CellOptions GMT = new App.Options3.CellOptions();
				msgCant.items = GMT;
				GMT.SetBit9(false);
				GMT.SetLowBits(8);
				GMT.Level = (byte) (iLigne - document.ogs);
							
				ApplyRegionStyle(msgCant);
				return;
			}
			#endregion

			if (document.Columns().GetCount() > 0)
			{
				#region 7.3.4.8 Choix d'une question horizontale dans la première ligne
				// Column questions sit in column BaseIndex-1 above ogs. Level is the row offset
				// from OriginY and picks the column item.
				if (iCol == document.BaseIndex - 1 && iLigne < document.ogs)
				{
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
										
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(false);
					GMT.SetBit10(true);
					GMT.SetHighNibble(5);
					GMT.Level = (byte) (iLigne - document.OriginY);
					GMT.SetLowBits(1);
					GMT.Priority = (byte) document.Columns().GetAt(GMT.Level).RootItemId();
 
					ApplyRegionStyle(msgCant);
					return;
				}	
				#endregion 7.3.4.8

				#region 7.3.4.9 Choix d'une question horizontale
				// Column label cells. Unlike the row branch, this returns even when the index is
				// past leftGroups.Count, without adding an item.
				if (iCol >= document.BaseIndex && iLigne < document.ogs)
				{
					int indice = iCol - document.BaseIndex;
					if (indice < leftGroups.Count) 
					{
						App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
						document.Cells.Add(msgCant);
						msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
						
						App.Options3.CellOptions GMT = new App.Options3.CellOptions();
						msgCant.items = GMT;
						GMT.SetBit9(false);					
						GMT.SetBit10(true);

						Fields2.FieldDescriptor cstTemoin = (Fields2.FieldDescriptor) leftGroups[indice];
						// iShift is compared with the row depth iLigne - OriginY to choose direct
						// encoding or the repetition lookup.
						int iShift = CountVisibleBefore(cstTemoin.ajat);
						// For skh descriptors, bit 11 is set and the row offset minus iShift goes
						// to Pattern and Weight.
						if (cstTemoin.Kind == FieldKinds.ItemKind.skh)
						{
							GMT.SetBit11(true);
							GMT.SetBit8(true);
							byte tmp58;
							GMT.Pattern = tmp58 = (byte) (iLigne - document.OriginY - iShift);
							GMT.Weight = tmp58;
							byte tmp59;
							byte tmp60;
							GMT.Style = tmp60 = (byte) 0xff;
							GMT.Mode = tmp59 = (byte) 0xff;
							ApplyRegionStyle(msgCant);
							return;
						}
						if (iLigne - document.OriginY >= iShift)
						{
							// Writes levels 0 to min(Level-1, row depth). Column entries use
							// extended bits 1 where rows use 2.
							int iop = Math.Min(cstTemoin.Level - 1, iLigne - document.OriginY);
							bool isCds = false;
							for (int l8 = 0; l8 <= iop; l8++)
							{
								App.Control.ControlState msgCell = new App.Control.ControlState();	
								GMT.Items.Add(msgCell);
								msgCell.SetStatusCode((ushort) document.Columns().GetAt(l8).RootItemId());
								msgCell.SetShiftedExtendedBits((byte) l8);
								msgCell.SetExtendedBits(1);
								msgCell.SetStatusFlag(true);
								if (l8 == cstTemoin.Level - 1)
								{
									if ((int)cstTemoin.Kind != 0
										&& cstTemoin.Kind != FieldKinds.ItemKind.skj && cstTemoin.Kind != FieldKinds.ItemKind.skh)
									{
										isCds = true;
										msgCell.SetOptions(GetPinKindMask(cstTemoin.Kind));
									}
									else
										msgCell.SetOptions(1);
									
								}
								else
									msgCell.SetOptions(1);

								msgCell.Items.Add(cstTemoin.ajax[l8]);
							}
							// The row offset is also stored when the deepest written level is not
							// the last column and that column is Bold.
							if (isCds || (iop < document.Columns().GetCount() - 1 && document.Columns().GetAt(iop).Bold()))
							{
								GMT.SetBit8(true);
								byte tmp61;
								byte tmp62;
								GMT.Pattern = tmp62 = (byte) (iLigne - document.OriginY - iShift);
								GMT.Weight = tmp62;
								GMT.Style = tmp61 = (byte) 0xff;
								GMT.Mode = tmp61 = (byte) 0xff;
							}
						}
						else
						{
							// use response repetition solution by deleting prceeding 
							// non relevants columns
							int indCST = iLigne - document.OriginY;
							// FindPinIndex turns the row depth into a column index.
							// FindPreviousIndex then finds the earlier leftGroups descriptor whose
							// levels are written in full, and Style and Mode hold the distance
							// back.
							int sizeRCST = FindPinIndex(indCST);
							int minIndH = FindPreviousIndex(indice, sizeRCST, Axes2.AxisKind.unj);
							cstTemoin = (Fields2.FieldDescriptor) leftGroups[minIndH];
							for (int l7 = 0; l7 < cstTemoin.Level; l7++)
							{
								App.Control.ControlState msgCell = new App.Control.ControlState();	
								GMT.Items.Add(msgCell);
								msgCell.SetStatusCode((ushort) document.Columns().GetAt(l7).RootItemId());
								msgCell.SetShiftedExtendedBits((byte) l7);
								msgCell.SetExtendedBits(1);
								msgCell.SetStatusFlag(true);		
							
								msgCell.SetOptions(1);
								msgCell.Items.Add(cstTemoin.ajax[l7]);
							}
							
							// This means, that we do not generate the SGN for the
							// main cell the response contnet (we miss the chance to
							// use it to express invalid data for example) - we could
							// but the repetition solution does not need this anyway...
							GMT.SetBit8(true);
							GMT.Pattern = 0xff;
							GMT.Weight = 0xff;
							byte tmp63;
							GMT.Style = tmp63 = (byte) (indice - minIndH);
							GMT.Mode = tmp63;
						}
						ApplyRegionStyle(msgCant);
					}
					return;
				}
				#endregion
			}

			// With rows but no columns, and an axis other than unk, the single cell at (BaseIndex,
			// ogs-1) gets Level 0 with low bits 8.
			if (document.Columns().GetCount()==0 && document.Rows().GetCount() > 0 && currentAxis != Axes2.AxisKind.unk && iCol == document.BaseIndex && iLigne == document.ogs - 1)
			{
				App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
				document.Cells.Add(msgCant);
				msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
				
				App.Options3.CellOptions GMT = new App.Options3.CellOptions();
				msgCant.items = GMT;
				GMT.SetBit9(false);
				GMT.SetBit10(true);
				GMT.SetLowBits(8);
				GMT.Level = 0;

				ApplyRegionStyle(msgCant);
				return;
			}

			if (document.Columns().GetCount() > 0 || document.Rows().GetCount() > 0)
			{
				#region 7.3.4.10 Choix d'une réponse numérique
				// Data cells. Bit 9 is set and bit 10 cleared, and each axis whose index is in
				// range adds its level entries. An axis out of range simply contributes nothing.
				if (iCol >= document.BaseIndex && iLigne >= document.ogs)
				{
					int iCQ = iCol - document.BaseIndex;
					int iQD = iLigne - document.ogs;
					App.Selection.SelectionItem msgCant = new App.Selection.SelectionItem(document.Cells);
					document.Cells.Add(msgCant);
					msgCant.selectedIndex = document.Host.opd.Book().GetDifferentialFormats().GetOrAddIndex(args);
					
					App.Options3.CellOptions GMT = new App.Options3.CellOptions();
					msgCant.items = GMT;
					GMT.SetBit9(true);
					GMT.SetBit10(false);

					if (iCQ < leftGroups.Count && document.Columns().GetCount() > 0)
					{
						Fields2.FieldDescriptor cstTemoinQ = (Fields2.FieldDescriptor) leftGroups[iCQ];
						if (cstTemoinQ.Kind == FieldKinds.ItemKind.skh)
							GMT.SetBit11(true);
						else
						{
							for (int l6 = 0; l6 < cstTemoinQ.Level; l6++)
							{
								App.Control.ControlState msgCell = new App.Control.ControlState();	
								GMT.Items.Add(msgCell);
								msgCell.SetStatusCode((ushort) document.Columns().GetAt(l6).RootItemId());
								msgCell.SetShiftedExtendedBits((byte) l6);
								msgCell.SetExtendedBits(1);
								if (l6 == cstTemoinQ.Level - 1)
								{
									if ((int) cstTemoinQ.Kind != 0
										&& cstTemoinQ.Kind != FieldKinds.ItemKind.skj && cstTemoinQ.Kind != FieldKinds.ItemKind.skh)
										msgCell.SetOptions(GetPinKindMask(cstTemoinQ.Kind));
									else
									{
										// A column descriptor whose kind gives no mask marks the
										// whole item hidden.
										GMT.IsHidden = true;
										msgCell.SetOptions(1);
									}
								}
								else
									msgCell.SetOptions(1);

								msgCell.Items.Add(cstTemoinQ.ajax[l6]);
							}
						}
					}
					// Row entries follow the column entries in the same Items list, told apart by
					// extended bits 2.
					if (iQD < rowGroups.Count && document.Rows().GetCount() > 0) 
					{
						Fields2.FieldDescriptor cstTemoinC = (Fields2.FieldDescriptor) rowGroups[iQD];
						if (cstTemoinC.Kind == FieldKinds.ItemKind.skh)
							GMT.SetBit12(true);
						else
						{
							for (int l6 = 0; l6 < cstTemoinC.Level; l6++)
							{
								App.Control.ControlState msgCell = new App.Control.ControlState();	
								GMT.Items.Add(msgCell);
								msgCell.SetStatusCode((ushort) document.Rows().GetAt(l6).RootItemId());
								msgCell.SetShiftedExtendedBits((byte) l6);
								msgCell.SetExtendedBits(2);
								if (l6 == cstTemoinC.Level - 1)
								{
									if ((int)cstTemoinC.Kind != 0
										&& cstTemoinC.Kind != FieldKinds.ItemKind.skj && cstTemoinC.Kind != FieldKinds.ItemKind.skh)
										msgCell.SetOptions(GetPinKindMask(cstTemoinC.Kind));
									else
										msgCell.SetOptions(1);
								}
								else
									msgCell.SetOptions(1);

								msgCell.Items.Add(cstTemoinC.ajax[l6]);
							}
						}
					}
					ApplyRegionStyle(msgCant);
				}
				#endregion
			}
		}	
		#endregion

		#region cf.doc 7.3.3.5 (Visualisation de données) Construction de cellules d'un CST par défaut
		/// <summary>
		/// Returns the column whose count of non-(Bold and Refreshing) columns, excluding the last,
		/// first exceeds iLigne. Example: four plain columns with iLigne 1 count 1 at index 0 and 2
		/// at index 1, so it returns 1. A larger iLigne returns Count-1, and no columns at all
		/// returns -1.
		/// </summary>
		private int FindPinIndex(int iLigne)
		{
			int iTmp = 0;
			int l9;
			for (l9 = 0; l9 < document.Columns().GetCount() - 1; l9++)
			{
				if (!document.Columns().GetAt(l9).Bold() || !document.Columns().GetAt(l9).Refreshing())
				{
					iTmp++;
					if (iTmp > iLigne)
						break;
				}
			}
			if (l9 >= document.Columns().GetCount() - 1)
				return document.Columns().GetCount() - 1;
			return l9;
		}
		#endregion

		#region 7.3.3.6 (Constitution des templates de zone de sélections) Type de valeurs des cellules
		/// <summary>
		/// Maps each listed kind to its own single bit. Unlisted kinds give 1, the same value
		/// non-final levels receive.
		/// </summary>
		private ushort GetPinKindMask(FieldKinds.ItemKind kind)
		{
			ushort result = 1;
			switch (kind)
			{
				case FieldKinds.ItemKind.skl:
					result = 2;
					break;
				case FieldKinds.ItemKind.skm:
					result = 4;
					break;
				case FieldKinds.ItemKind.skn:
					result = 8;
					break;
				case FieldKinds.ItemKind.sko:
					result = 0x100;
					break;
				case FieldKinds.ItemKind.skp:
					result = 0x10;
					break;
				case FieldKinds.ItemKind.skq:
					result = 0x20;
					break;
				case FieldKinds.ItemKind.skr:
					result = 0x40;
					break;
				case FieldKinds.ItemKind.sks:
					result = 0x80;
					break;
				case FieldKinds.ItemKind.skt:
					result = 0x200;
					break;
				case FieldKinds.ItemKind.sku:
					result = 0x400;
					break;
				case FieldKinds.ItemKind.skv:
					result = 0x800;
					break;
				case FieldKinds.ItemKind.skw:
					result = 0x1000;
					break;
			}
			return result;
		}
		#endregion

		#region 7.3.3.7 Gestion des valeurs observables
		/// <summary>
		/// Does nothing when mcu is null. Otherwise it runs the full rebuild chain so
		/// FillReportEntries sees current descriptor lists and layout bounds.
		/// </summary>
		internal void BuildReport(bpr.ChartModel2 shtContainer, string forLang)
		{
			if (document.Model.mcu == null)
				return;
			
			dataIndexes = ComputeDataIndexes(-1);
			CollectMatchingRows();
			BuildAxes();
			BuildLayoutKeys();
			ComputeLayoutBounds();
			FillReportEntries(shtContainer, forLang);
		}
		#endregion

		#region 7.3.3.7 (standard section was Gestion des valeurs observables) Construction des localisations externes
		/// <summary>
		/// Rewrites the chart's series collection to mirror the table. Series are reused by
		/// position, added when missing and trimmed when surplus. Formulas come from
		/// FormatLabelKey, with forLang as the sheet part.
		/// </summary>
		internal void FillReportEntries(bpr.ChartModel2 shtContainer, string forLang)
		{
			// This gate returns when the flag check is true, the reverse of HandleWireDrop's gate.
			if (Config2.FeatureFlags.atbg(16684))
				return;

			if (document.Rows().GetCount() == 0 || document.Columns().GetCount() == 0)
			{
				// le cas Bloc reponses seul a ete traite
				if (document.Headers().GetCount() == 0)
				{
					shtContainer.GetSeriesCollection().Clear();
					return;
				}
				// Nom definis dans un bloc nom seul
				if (document.Rows().GetCount() == 0 && document.Columns().GetCount() == 0)
				{
					if (shtContainer.GetSeriesCollection().Count > 1)
						shtContainer.GetSeriesCollection().RemoveCellRange(1, shtContainer.GetSeriesCollection().Count - 1);
					ae.Cell msPropriete = null;
					Geometry3.Extent QBCourant = document.CombinedRange();
					string msl = FormatLabelKey(true, forLang, QBCourant.RowStart, QBCourant.ColumnStart, QBCourant.RowEnd, QBCourant.ColumnEnd);
					// An empty collection gets a parsed new series. Otherwise series 0 is reused
					// and only its values formula is reset.
					if (shtContainer.GetSeriesCollection().Count < 1)
					{
						shtContainer.GetSeriesCollection().ParseAndAdd(msl, true);
						msPropriete = shtContainer.GetSeriesCollection().Get(0);
					}
					else
					{
						msPropriete = shtContainer.GetSeriesCollection().Get(0);
						msPropriete.SetValuesFormula(msl);
					}
					msPropriete.SetCategoriesFormula(FormatLabelKey(true, forLang, QBCourant.RowStart - 1, QBCourant.ColumnStart, QBCourant.RowStart - 1, QBCourant.ColumnEnd));
					msPropriete.SetName(FormatLabelKey(false, forLang, QBCourant.RowStart - 1, QBCourant.ColumnStart, QBCourant.RowStart - 1, QBCourant.ColumnEnd));
					return;
				}
				// Nom et réponses standard seul
				if (document.Rows().GetCount() == 0)
				{
					// le cas template de nom seul a ete traite
					if (shtContainer.GetSeriesCollection().Count > 1)
						shtContainer.GetSeriesCollection().RemoveCellRange(1, shtContainer.GetSeriesCollection().Count - 1);
					Geometry3.Extent QBCourant = document.CombinedRange();
					Geometry3.Extent QBNom = document.SecondaryRange();
					string msl = FormatLabelKey(true, forLang, QBCourant.RowStart, QBCourant.ColumnStart, QBCourant.RowEnd, QBCourant.ColumnEnd);
					ae.Cell msPropriete = null;
					if (shtContainer.GetSeriesCollection().Count < 1)
					{
						shtContainer.GetSeriesCollection().ParseAndAdd(msl, true);
						msPropriete = shtContainer.GetSeriesCollection().Get(0);
					}
					else
					{
						msPropriete = shtContainer.GetSeriesCollection().Get(0);
						msPropriete.SetValuesFormula(msl);
					}
					msPropriete.SetCategoriesFormula(FormatLabelKey(true, forLang, QBCourant.RowStart, QBNom.ColumnStart, QBCourant.RowEnd, QBNom.ColumnEnd));
					msPropriete.SetName(FormatLabelKey(false, forLang, QBCourant.RowStart - 1, QBCourant.ColumnStart, QBCourant.RowStart - 1, QBCourant.ColumnEnd));
					System.Collections.ArrayList picl1ListTu = new System.Collections.ArrayList();
					System.Collections.ArrayList picl1ListTE = new System.Collections.ArrayList();
					System.Collections.ArrayList picl1ListTSize = new System.Collections.ArrayList();
					// Label pieces for segments that are not visible measures, not hidden and not
					// skh accumulate in picl1ListTu. A segment starting at the last column flushes
					// them. Example: pending [A, sep] followed by B give JoinReversed "B" + sep +
					// "A".
					for (int i = 0; i < document.Segments.Count; i++)
					{
						Fields2.FieldDescriptor cstTemoin = new Fields2.FieldDescriptor((int[]) document.Segments[i]);
						if (!cstTemoin.IsVisibleMeasure() && !cstTemoin.IsHidden() && cstTemoin.Kind != FieldKinds.ItemKind.skh)
						{
							for (int l3 = cstTemoin.ajat; l3 < cstTemoin.Level; l3++)
							{
								int iCbmp = cstTemoin.ajax[l3];
								Cells.Cell cbmTemoin = document.Columns().GetAt(l3).Children().ItemAt(iCbmp);
								if (cbmTemoin.Value() != null)
								{
									if (cstTemoin.ajat + 1 == document.Columns().GetCount())
									{
										// add up the rest
										picl1ListTu.Add(cbmTemoin.Value().ToString());
										picl1ListTE.Add(JoinReversed(picl1ListTu));
										picl1ListTu = new System.Collections.ArrayList();
									}
									else
									{
										picl1ListTu.Add(cbmTemoin.Value().ToString());
										picl1ListTu.Add(Config2.FeatureFlags.atbh(368236));
									}
								}
							}
						}
					}					
					msPropriete.GetCategories().imethod_3(picl1ListTE);
					// One value per bottomGroups entry spanning all columns, other than skj and
					// skh. Entries whose GetSummaryField is null add nothing, so this list can be
					// shorter than the category list.
					for (int k = 0; k < bottomGroups.Count; k++)
					{
						Fields2.FieldDescriptor msCST = (Fields2.FieldDescriptor) bottomGroups[k];
						if (msCST.Kind != FieldKinds.ItemKind.skj && msCST.Level == document.Columns().GetCount() && msCST.Kind != FieldKinds.ItemKind.skh)
						{
							Sessions.TreeItem qns2 = GetSummaryField(msCST, null);
							System.Collections.ArrayList msGA = FilterMatchingRows(msCST.Members, msCST, currentAxis == Axes2.AxisKind.unj, document.Columns());
							if (qns2 != null)
							{
								object msObj2 = ComputeCellValue(null, null, msGA, true, qns2, 0, null);
								msObj2 = NormalizeCellValue(msObj2);
								picl1ListTSize.Add(msObj2);
							}
						}
					}
					msPropriete.GetValues().imethod_3(picl1ListTSize);
					return;
				}
			}
			// Reached when both axes exist, or when rows exist without columns and headers are
			// present.
			Geometry3.Extent QBNom2 = document.SecondaryRange();
			Geometry3.Extent QBCourant2 = document.CombinedRange();
			Geometry3.Extent msKars0 = document.PrimaryRange();
			System.Collections.ArrayList picl3ListTu2 = document.Links;
			int iShift = 0;
			System.Collections.ArrayList PICL1ListTU = new System.Collections.ArrayList();
			System.Collections.ArrayList PICL1ListTSize = new System.Collections.ArrayList();
			// One series per link with temp1[2] > 0 and temp1[1] == 0. iShift numbers the series
			// written, while the value column uses the link position j, so skipped links leave
			// gaps in columns but not in series.
			for (int j = 0; j < picl3ListTu2.Count; j++)
			{
				PICL1ListTSize = new System.Collections.ArrayList();
				int[] temp1 = (int[]) picl3ListTu2[j];
				Fields2.FieldDescriptor cstTemoin2 = new Fields2.FieldDescriptor(temp1);
				if (temp1[2] > 0 && temp1[1] == 0)
				{
					ae.Cell msPropriete1 = null;
					string msl2 = FormatLabelKey(true, forLang, QBCourant2.RowStart, QBCourant2.ColumnStart + j, QBCourant2.RowEnd, QBCourant2.ColumnStart + j);
					if (iShift >= shtContainer.GetSeriesCollection().Count)
					{
						shtContainer.GetSeriesCollection().ParseAndAdd(msl2, true);
						msPropriete1 = shtContainer.GetSeriesCollection().Get(iShift);
					}
					else
					{
						msPropriete1 = shtContainer.GetSeriesCollection().Get(iShift);
						msPropriete1.SetValuesFormula(msl2);
					}
					// The first SecondaryRange row is skipped from categories when columns exist,
					// unless the only row has Index -2.
					if (document.Columns().GetCount() != 0 && !(document.Rows().GetCount() == 1 && document.Rows().GetAt(0).Index == -2))
						msPropriete1.SetCategoriesFormula(FormatLabelKey(true, forLang, QBNom2.RowStart + 1, QBNom2.ColumnStart, QBNom2.RowEnd, QBNom2.ColumnEnd));
					else
						msPropriete1.SetCategoriesFormula(FormatLabelKey(true, forLang, QBNom2.RowStart, QBNom2.ColumnStart, QBNom2.RowEnd, QBNom2.ColumnEnd));
					// With flag true and equal start and end columns, the name is a one-column
					// range reference.
					msPropriete1.SetName(FormatLabelKey(true, forLang, msKars0.RowStart, msKars0.ColumnStart + j, msKars0.RowEnd, msKars0.ColumnStart + j));
					System.Text.StringBuilder msData = new System.Text.StringBuilder();
					int l3;
					// sdl joins the row-level values, adding the separator after each non-null
					// value except the last level. A null value falls back to the header text when
					// rowItem's index is within the header count.
					for (int l1 = 0; l1 < cstTemoin2.Level; l1++)
					{
						l3 = cstTemoin2.ajax[l1];
						Cells.Cell cbmTemoin1 = document.Rows().GetAt(l1).Children().ItemAt(l3);
						if (cbmTemoin1.Value() != null)
						{
							msData.Append(cbmTemoin1.Value().ToString());
							if (cstTemoin2.Level > 0 && l1 != cstTemoin2.Level - 1)
								msData.Append(Config2.FeatureFlags.atbh(368242));
						}
						else if (cbmTemoin1.rowItem != null && cbmTemoin1.rowItem.Index < document.Headers().GetCount())
							msData.Append(document.Headers().GetAt(cbmTemoin1.rowItem.Index).Text());
					}
					msPropriete1.sdl = msData.ToString();
					System.Collections.ArrayList picl1ListTu1 = new System.Collections.ArrayList();
					// Category labels are rebuilt for every series the same way as in the
					// columns-only case, starting from a fresh pending list.
					PICL1ListTU = new System.Collections.ArrayList();
					for (int m = 0; m < document.Segments.Count; m++)
					{
						Fields2.FieldDescriptor cstTemoin3 = new Fields2.FieldDescriptor((int[]) document.Segments[m]);
						if (!cstTemoin3.IsVisibleMeasure() && !cstTemoin3.IsHidden() && cstTemoin3.Kind != FieldKinds.ItemKind.skh)
						{
							for (int l4 = cstTemoin3.ajat; l4 < cstTemoin3.Level; l4++)
							{
								int iCbmp = cstTemoin3.ajax[l4];
								Cells.Cell cbmTemoin1 = document.Columns().GetAt(l4).Children().ItemAt(iCbmp);
								if (cbmTemoin1.Value() != null)
								{
									if (cstTemoin3.ajat + 1 == document.Columns().GetCount())
									{
										// add up the rest
										picl1ListTu1.Add(cbmTemoin1.Value().ToString());
										PICL1ListTU.Add(JoinReversed(picl1ListTu1));
										picl1ListTu1 = new System.Collections.ArrayList();
									}
									else
									{
										picl1ListTu1.Add(cbmTemoin1.Value().ToString());
										picl1ListTu1.Add(Config2.FeatureFlags.atbh(368252));
									}
								}
							}
						}
					}
					msPropriete1.GetCategories().imethod_3(PICL1ListTU);
					for (int k = 0; k < bottomGroups.Count; k++)
					{
						Fields2.FieldDescriptor msCST = (Fields2.FieldDescriptor) bottomGroups[k];
						if (msCST.Kind != FieldKinds.ItemKind.skj && msCST.Level == document.Columns().GetCount() && msCST.Kind != FieldKinds.ItemKind.skh)
						{
							// Uses the descriptor at link position j for both the summary field
							// and the row filter.
							Fields2.FieldDescriptor cptC = (Fields2.FieldDescriptor) columnItems[j];
							Sessions.TreeItem qns2 = GetSummaryField(msCST, cptC);
							System.Collections.ArrayList msGA = FilterMatchingRows(msCST.Members, cptC, currentAxis == Axes2.AxisKind.unk, document.Rows());
							if (qns2 != null)
							{
								object msObj2 = ComputeCellValue(null, null, msGA, true, qns2, j, cptC);
								msObj2 = NormalizeCellValue(msObj2);
								PICL1ListTSize.Add(msObj2);
							}
						}
					}
					msPropriete1.GetValues().imethod_3(PICL1ListTSize);
					++iShift;
				}
			}
			// Removes series beyond the number written, so the chart keeps exactly iShift series.
			if (shtContainer.GetSeriesCollection().Count > iShift)
				shtContainer.GetSeriesCollection().RemoveCellRange(iShift, shtContainer.GetSeriesCollection().Count - iShift);
		}
		#endregion

		#region 7.3.3.7.1 Construction d'une référence d'un caractère
		/// <summary>
		/// Concatenates the list from last to first. An empty list gives an empty string, and each
		/// item is cast to string.
		/// </summary>
		private string JoinReversed(System.Collections.ArrayList list)
		{
			System.Text.StringBuilder res = new System.Text.StringBuilder();
			for (int i = list.Count - 1;i >= 0; i--)
			{
				string cur = (string) list[i];
				res.Append(cur);
			}
			return res.ToString();
		}
		#endregion

		#region 7.3.3.7.2 Construction d'une référence ACPR
		/// <summary>
		/// Builds "=" + forLang + "!" + address(indice1, indice2). When flag is true it adds ":" +
		/// address(indice3, indice4). Callers pass row before column.
		/// </summary>
		private string FormatLabelKey(bool flag, string forLang, int indice1, int indice2, int indice3, int indice4)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			result.Append('=');
			result.Append(forLang);
			result.Append('!');
			result.Append((App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(indice1, indice2)));
			if (flag)
			{
				result.Append(':');
				result.Append((App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(indice3, indice4)));
			}
			return result.ToString();
		}
		#endregion

		#region cf.doc 7.3.4.11 (Dissimulation de colonnes) Cacher une colonne
		/// <summary>
		/// Runs only when the flag check is true and mcu is set. Formatting and border reset come
		/// first, then the rebuild chain, then borders, header labels, styles and regions are
		/// reapplied in a fixed order.
		/// </summary>
		internal void Regenerate()
		{
			if (Config2.FeatureFlags.atbg(16688))
			{
				if (document.Model.mcu == null)
					return;
				
				FormatCells();
				ResetBorders();
				
				dataIndexes = ComputeDataIndexes(-1);
				CollectMatchingRows();
				BuildAxes();
				BuildLayoutKeys();
				ComputeLayoutBounds();
				ApplyBorders2();
				ResetHeaderLabels();
				ApplyBorderStyle();
				RestoreBorders();
				ApplyToAllRegions();
				// Set only after every region has been reapplied.
				document.oic = true;
				if (document.IsAutoFormat())
				{
					// With auto-format on, every table row from OriginY to EndY is restyled across
					// OriginX to EndX.
					for (int l1 = document.OriginY; l1 <= document.EndY; l1++)
						document.Host.opd.ApplyRowStyle(l1, document.OriginX, document.EndX);
				}
			}
		}
		#endregion
	}
}
#endregion
