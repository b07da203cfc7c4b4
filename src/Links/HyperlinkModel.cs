/*
 * Holds one hyperlink's address, display text, screen tip and target extent, and keeps the sheet
 * in step with them. Setting TextToDisplay or calling ApplyAddress writes into the top-left cell
 * of the target, reached through the sheet of the range collection, and restyles that cell as a
 * link. AssignDisplayText and the copy methods change only the model. Classify sorts the address
 * into -1, 0, 1 or 2 by its prefix, its '!' form and the workbook's sheets and named items.
 */
namespace Links {
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Runtime2;
using atb;
using Spreadsheet9;
using k;
using App.Formatting2;
using App.Records2;
using App.Spreadsheet;
using Evaluation2;
using Formatting3;
using Geometry3;
using Spreadsheet3;
using Spreadsheet5;

  [ComVisible(true) ]
  public class HyperlinkModel {
   private RangeCollection ranges;
   private bool locked;
   private bool visited;
    private string address;
    private string textToDisplay;
    private Extent target;
    private string screenTip;

    internal HyperlinkModel(RangeCollection ranges, Extent target)
    {
      this.ranges=ranges;
      this.target=target;
    }
    internal void SetLocked(bool value){locked=value;}
    internal void SetVisited(bool value){visited=value;}

    public string Address{get{return address;}set{address=value;}}

    public string TextToDisplay
    {
      get{return textToDisplay;}
      // Only blank or text cells receive the new text, but the link style is applied whatever the
      // cell kind. When the range collection has no sheet, only the field changes.
      set
      {
        textToDisplay=value;
        Sheet sheet=ranges.GetSheet();
        if(sheet!=null)
        {
          Worksheet2 data=sheet.SheetData();
          Cell cell=data.ResolveCell(target.RowStart,target.ColumnStart,false);
          CellType kind=cell.GetKind();
          if(kind==CellType.Blank||kind==CellType.Text)
              cell.SetText(value);
          ApplyLinkStyle(sheet,cell);
        }
      }
    }

    /// <summary>
    /// Takes the display text from the cell. A blank cell is filled with value, which becomes the
    /// display text; a text cell's formatted text is used as is; other cell kinds leave
    /// textToDisplay unchanged.
    /// </summary>
    internal void ApplyAddress(string value)
    {
      Sheet sheet=ranges.GetSheet();
      if(sheet!=null)
      {
        Worksheet2 data=sheet.SheetData();
        Cell cell=data.ResolveCell(target.RowStart,target.ColumnStart,false);
        CellType kind=cell.GetKind();
        if(kind==CellType.Blank)
        {
          cell.SetText(value);
          textToDisplay=value;
        }
        else if(kind==CellType.Text)
          textToDisplay=cell.GetFormattedText();
        ApplyLinkStyle(sheet,cell);
      }
    }

    /// <summary>
    /// Works on a clone of the cell's style: it sets the default font name and rounded size, clears
    /// bold and italic, sets blue, and passes UnderlineStyle.Single to SetNumberFormat, then stores
    /// the result with SetStyleIndex.
    /// </summary>
    private void ApplyLinkStyle(Sheet sheet,Cell cell)
    {
      CellFormat defaultFont=sheet.Book().GetDefaultFont();
      CellStyle style=cell.CloneStyle();
      style.Properties().ApplyFontName(defaultFont.GetFontName());
      style.Properties().SetWholeFontSize(defaultFont.GetFontSizeRounded());
      style.Properties().SetBold(false);
      style.Properties().SetItalic(false);
      style.Properties().SetColor(Color.Blue);
      style.Properties().SetNumberFormat(UnderlineStyle.Single);
      cell.SetStyleIndex(style);
    }

    /// <summary>
    /// Unlike the TextToDisplay setter, this leaves the cell untouched.
    /// </summary>
    internal void AssignDisplayText(string value){textToDisplay=value;}

    public Extent Target{get{return target;}}
    internal void SetTarget(Extent value){target=value;}

   internal HyperlinkModel(){}

    // The readers, writers and renderers reach the properties under these names as well.
    internal string GetAddress(){return Address;}
    internal void SetAddress(string value){Address=value;}
    internal string GetTextToDisplay(){return TextToDisplay;}
    internal void SetTextToDisplay(string value){TextToDisplay=value;}
    internal string GetScreenTip(){return ScreenTip;}
    internal void SetScreenTip(string value){ScreenTip=value;}
    internal Extent GetExtent(){return target;}
    internal void SetExtent(Extent value){SetTarget(value);}

    public string ScreenTip{get{return screenTip;}set{screenTip=value;}}

    /// <summary>
    /// The target is copied with Extent.Copy, while CopyDetailsFrom keeps this model's own target.
    /// Neither method copies ranges, locked or visited.
    /// </summary>
    internal void CopyFrom(HyperlinkModel textInfo){
      address=textInfo.address;
      target=Extent.Copy(textInfo.target);
      screenTip=textInfo.screenTip;
      textToDisplay=textInfo.textToDisplay;
    }
    internal void CopyDetailsFrom(HyperlinkModel textInfo){
      address=textInfo.address;
      screenTip=textInfo.screenTip;
      textToDisplay=textInfo.textToDisplay;
    }
   /// <summary>
   /// The first matching check decides. Null or empty gives -1. The prefixes "l:", "a:", "e:" and
   /// "g:" in any case give 0 and are tested before the drive form, so "L:\x" gives 0. A drive form
   /// or a leading "\\" gives 1.
   /// </summary>
   internal int Classify(Workbook2 workspace)
   {
            if(this.address==null||this.address=="")
                return -1;

            string propval=this.address.ToLower();
            if(propval.StartsWith("l:")||
                propval.StartsWith("a:")||
                propval.StartsWith("e:")||
                propval.StartsWith("g:")
                )
                return 0;

            //是否"[盘符]:”
            if((propval.Length>1&&propval[1]==':')||
                propval.StartsWith(@"\\"))
                return 1;

            Match m=Regex.Match(propval,@"^[^\\/]*[\\/]{2}",RegexOptions.IgnoreCase);
            if(m.Success)
                return 0;
            // Any count of '!' other than one gives 1. "Sheet1!A1" gives 2 because its path has no
            // slash and no ".dwg"; other paths give 2 only if SheetExists finds the quote-trimmed
            // path.
            if(this.address.IndexOf("!")!=-1)
            {
            string[] temp=this.address.Split('!');
            if(temp.Length!=2)
                return 1;
            string path=temp[0];
            if(path.IndexOf('\\')==-1&&path.IndexOf('/')==-1&&path.IndexOf(".dwg")==-1)
                return 2;
            path=path.Trim('\'');
            if(
                WorkbookUtilities.SheetExists(workspace,path)
                )
                return 2;
            return 1;
            }

            // Trim writes back to the field, so a quoted address stays unquoted after this call.
            // The result is 2 when the address equals a named item's GetSpeciesName, compared
            // case-sensitively, and 1 otherwise.
            this.address=this.address.Trim('\'');
            for(int i=0;i<workspace.GetNamedItems().Count;i++)
            {
                PokemonRecord record=workspace.GetNamedItems().GetAt(i);
                if(record.GetSpeciesName().Equals(this.address))
                    return 2;
            }
            return 1;
   }
}
}
