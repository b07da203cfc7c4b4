/*
 * Lays out a list of styled text runs inside a rectangle and draws them onto a render context.
 * Draw rewrites the caller's ArrayList in place. Split breaks runs at line breaks into text runs
 * and empty RunKind.gap markers, and at tabs into RunKind.charset runs, then sizes every run.
 * initRect flows the runs into rows, giving each a bounds rectangle and splitting runs that
 * overflow a row. AlignCenter, VAlignLimit and AlignBaseline then shift text-run bounds, and only
 * text runs are drawn. The dc field is set at the start of Draw and must be set before any
 * measuring helper runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Drawing.Text;
using Text;
using Text.Layout;
using App.Diagrams.Rendering;
using System.Windows.Forms;

namespace TextLayout {
    using RunKind = bhr.RunKind;

	/// <summary>
	/// Holds one layout job: the rectangle, format, runs and spacing factors are fixed at
	/// construction, while the render context and single-spacing row height are filled in by each
	/// Draw call.
	/// </summary>
	internal class TextFlow {
        /// <summary>
        /// Set by Draw; MeasureString and GetFontHeight read it, so they only work once Draw has
        /// assigned it.
        /// </summary>
        Graphics2.RenderContext dc;//目标设计表面对应的Graphics对象
        /// <summary>
        /// Layout starts at its Location and wraps at its Right; Draw does nothing unless both
        /// Width and Height are positive.
        /// </summary>
        RectangleF rct;//当前控件的外接矩形(当前控件的相对坐标)
        TextFormat sfult;//控件的文字显示格式控制类
        Font font;//控件指定的文字显示格式
        /// <summary>
        /// Height of a fixed sample character in the control font, times sRowSpace; used as the row
        /// advance when a row holds no text run to take a height from.
        /// </summary>
        float nRowHight;//行高(单倍行距)
        /// <summary>
        /// Factor applied to every measured run height, to nRowHight and to the baseline shift in
        /// AlignLineToBaseline.
        /// </summary>
        float sRowSpace;//行间距
        /// <summary>
        /// Factor applied to each measured run width in Split and after each split in initRect; 1
        /// leaves widths unchanged.
        /// </summary>
        float wSpace;//横向间距
        /// <summary>
        /// The reference is kept, so the splitting, inserting and removing done by Draw change the
        /// caller's list.
        /// </summary>
        ArrayList arraylist;
        /// <summary>
        /// Passes 1 for both spacing factors, so measured sizes are used unchanged.
        /// </summary>
        public TextFlow(RectangleF rctPaint,TextFormat stringformat,ArrayList list,Font ft)
            :this( rctPaint, stringformat, list, ft, 1f, 1f){ }

        public TextFlow(RectangleF rctPaint,TextFormat stringformat,ArrayList list,Font ft,float wordspacing
        ,float rowspacing)
        {
            rct=rctPaint;
            sfult=stringformat;    
            arraylist=list;
            font=ft;
            sRowSpace=rowspacing;
            wSpace=wordspacing;
        }

        public void Draw(Graphics2.RenderContext dc)
        {
            this.dc = dc;
            // Must follow the dc assignment because measuring goes through it; with sRowSpace 1.5
            // and a measured height of 16 the row height is 24.
            nRowHight=dc.MeasureString("国",font).Height*sRowSpace;
            //先判断矩形是否合法
            if(!rectisOK()) return;
            

            // A null or empty list draws nothing, though dc and nRowHight have already been
            // updated.
            if(null!=arraylist&&arraylist.Count>0)
            {
                StringFormat sf= new StringFormat();
                sf.Alignment=sfult.GetHorizontalAlignment();
                sf.LineAlignment = sfult.GetVerticalAlignment();
                //分割换行符及保留字符频
                Split(arraylist);

                // Every case runs in the same order. initRect places runs from the top-left, then
                // the horizontal shift is applied (none for Near, centred for Center, right for
                // any other value), then the vertical one (none for Near, bottom for Far, centred
                // otherwise). AlignBaseline runs last because AlignCenter and VAlignLimit find
                // rows by comparing Y values, which its per-run shifts make unequal within a row.
                if(sfult.GetVerticalAlignment()==StringAlignment.Near)
                {
                    if(sfult.GetHorizontalAlignment()==StringAlignment.Near)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else if(sfult.GetHorizontalAlignment()==StringAlignment.Center)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);

                        //水平居中
                        AlignCenter(arraylist,true);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                        //水平靠右
                        AlignCenter(arraylist,false);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }

                }
                else if(sfult.GetVerticalAlignment()==StringAlignment.Far)
                {
                    if(sfult.GetHorizontalAlignment()==StringAlignment.Near)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                   
                        //垂直靠下
                        VAlignLimit(arraylist,false);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else if(sfult.GetHorizontalAlignment()==StringAlignment.Center)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);

                        //水平居中
                        AlignCenter(arraylist,true);
						
                        //垂直靠下
                        VAlignLimit(arraylist,false);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                        //水平靠右
                        AlignCenter(arraylist,false);
						
                        //垂直靠下
                        VAlignLimit(arraylist,false);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                }
                else
                {
                    if(sfult.GetHorizontalAlignment()==StringAlignment.Near)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                   
                        //垂直居中
                        VAlignLimit(arraylist,true);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else if(sfult.GetHorizontalAlignment()==StringAlignment.Center)
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);

                        //水平居中
                        AlignCenter(arraylist,true);
						
                        //垂直居中
                        VAlignLimit(arraylist,true);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                    else
                    {
                        //把arraylist中每个节点的大小计算出来
                        initRect(arraylist);
                        //水平靠右
                        AlignCenter(arraylist,false);
						
                        //垂直居中
                        VAlignLimit(arraylist,true);
                        //基线对齐
                        AlignBaseline(arraylist);
                    }
                }

                //为了防止超出区域后被遮掉的行能显示出来，添加了一个区域矫正算法
                //调整矩形左边的偏量
                RectangleF rectcut=new RectangleF(rct.X-4,rct.Y,rct.Width+4,rct.Height);
                // Clips to rct widened by 4 on the left, so text moved left by its leading below
                // is not cut at the left edge.
                dc.SetClip(rectcut);
                foreach(TextItem nd in arraylist)
                {
                    // Gap and tab runs only take up space in the layout; only text runs are drawn.
                    if(nd.order==RunKind.txt)
                    {
                        Font f = nd.GetFont();
                        // The font height from the canvas is scaled by the font's design-unit
                        // ascent, descent and line spacing over its em height to get pixel values.
                        int fh=GetFontHeight(f);
                        float fline=fh * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                        float flower=fh * f.FontFamily.GetCellDescent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                        float fné=fh * f.FontFamily.GetLineSpacing(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                        // This is the part of the line spacing not covered by ascent and descent.
                        // For example, height 20, em 1000, ascent 800, descent 200 and spacing
                        // 1150 give 16, 4 and 23, so fcut is 3.
                        float fcut=fné-fline-flower;
                        // The shift is written into the run's stored bounds before drawing at its
                        // Location.
                        nd.bounds.X-=fcut;
                        //需要设置StringFormat,否则原显示文本左右两边会各留出很大一块空白
                        System.Drawing.StringFormat s= new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                        // Draws at the top-left point only, so the bounds size neither clips nor
                        // wraps the text; a new brush is created for each run.
                        dc.DrawString(nd.GetText(), nd.GetFont(), new System.Drawing.SolidBrush(nd.GetColor()), nd.bounds.Location, s) ;
                    }
                }
                // Removes the clip set above so later drawing on the same context is not limited
                // to this rectangle.
                dc.ResetClip();

            }
        }



        /// <summary>
        /// 判断矩形合法性
        /// </summary>
        /// <returns>是否正常</returns>
        bool rectisOK()
        {
            // Zero or negative size means nothing can be laid out, and Draw returns before
            // touching the list.
            if(rct.Width>0f && rct.Height>0f)  return true;
            return false;
        }
        /// <summary>
        /// Rewrites the list in three passes: line breaks, tabs, then sizes. Each split inserts new
        /// runs before the original at index i and moves i past each insert, so the original ends
        /// up at i and is removed there. New runs are not rescanned by the same pass.
        /// </summary>
        void Split(ArrayList list)
        {
             //第一次切割:带\n的切换符
            Regex rx=new Regex("[\n\r]");
            // For "ab\ncd" this pass gives text "ab", a gap run with empty text and text "cd". A
            // trailing "\n" as in "ab\n" gives "ab" and a gap, and a leading one as in "\nab"
            // gives a gap and "ab".
            for(int i=0;i<list.Count;i++)
            {
                TextItem d=(TextItem)list[i];
              
                string[] array=rx.Split(d.GetText());
                // A run without a break splits into one piece and is kept as it is. Both \n and \r
                // count as breaks, so "a\r\nb" splits into "a", "" and "b" and becomes a, gap,
                // gap, b.
                if(array.Length>1)
                {
                    //插入新的节点
                    for(int j=0;j<array.Length;j++)
                    {
                   
                        // Empty pieces never become text runs, so this pass creates no empty text
                        // run.
                        if(array[j]!="")
                        {
                            //文本节点 
                            TextItem datatext=new TextItem(array[j],d.GetFont(),d.GetColor(),RunKind.txt);
                            list.Insert(i,datatext);
                            i++;//数组下移
                        }
                        else if(array[j]==""&&j==array.Length-1)
                        {
                            // An empty last piece means the text ended with a break whose gap run
                            // was already added after the previous piece.
                            break;//不插入最后的换行符
                        }  

                        // Every piece except the last is followed by one gap run, whether the
                        // piece was empty or not.
                        if(j!=array.Length-1)
                        {//除去最后一个"\n",其他的每插入一行文本就插入一个换行符
                            //插入换行符
                            TextItem datagap=new TextItem("",d.GetFont(),d.GetColor(),RunKind.gap);
                            list.Insert(i,datagap);
                            i++;//数组下移
                        }
                    }
                    //最后删除已经分割的原始节点
                    list.RemoveAt(i);
                    // After the RemoveAt, i points at the run that followed the original; the
                    // decrement cancels the loop's increment so that run is processed next.
                    i--;//数组回位，继续分隔其他的            
                }
            }

            //第二次切割:带\t的保留字符
            Regex rxtab=new Regex("\t");
            // Splits each run at tab characters into text runs and RunKind.charset runs holding
            // "\t". For example, "a\tb" becomes "a", tab, "b" and "\t\t" becomes two tab runs. Gap
            // runs have empty text and pass through.
            for(int i=0;i<list.Count;i++)
            {
                TextItem d=(TextItem)list[i];
              
                //开始切割保留字符
                MatchCollection matchs=rxtab.Matches(d.GetText());
                if(matchs.Count>0)
                {
                    //确定偏移量,要切割的个数比\t大1
                    int offset=0;
                    for(int j=0;j<matchs.Count;j++)
                    {
                        // Text before a tab is only inserted when non-empty, so a leading tab or
                        // adjacent tabs produce no empty text run.
                        if(matchs[j].Index>offset)
                        {
                            //插入字符节点
                            string txt=d.GetText().Substring(offset,matchs[j].Index-offset);
                            TextItem datatetx=new TextItem(txt,d.GetFont(),d.GetColor(),RunKind.txt);
                            list.Insert(i,datatetx);
                            i++;//数组下移
                        }
                        //插入保留字符
                        TextItem datacharset=new TextItem(matchs[j].Value,d.GetFont(),d.GetColor(),RunKind.charset);
                        list.Insert(i,datacharset);
                        i++;
                        //每次切割更新偏移值
                        offset=matchs[j].Index+matchs[j].Value.Length;
                        //检查是否最后一个匹配,如果还有剩余字符，需要显示剩余字符
                        if(j==matchs.Count-1 && offset<=(d.GetText().Length-1))
                        {
                            // Runs only after the last tab and only when characters remain after
                            // it; offset <= Length-1 is the same as offset < Length.
                            string lastchar=d.GetText().Substring(offset,d.GetText().Length-offset);
                            //插入字符节点
                            TextItem datatetx=new TextItem(lastchar,d.GetFont(),d.GetColor(),RunKind.txt);
                            list.Insert(i,datatetx);
                            i++;//数组下移
                        }
                    }
                    //最后删除已经分割的原始节点
                    list.RemoveAt(i);
                    i--;//数组回位，继续分隔其他的
                }      
            }
			System.Drawing.StringFormat sf= new StringFormat();
            sf.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            // Sets every run's Width_Height, which all later layout steps read.
            for(int i=0;i<list.Count;i++)
            {
                //这里设置更新节点的宽、高
                TextItem da=(TextItem)list[i];
                if(da.order!=RunKind.gap)
                {
                    // Width times wSpace and height times sRowSpace; a measured 40 x 16 with
                    // wSpace 1.2 and sRowSpace 1.5 becomes 48 x 24.
                    SizeF sizef=MeasureString(da.GetText(),da.GetFont());
                    sizef.Width*=wSpace;
                    sizef.Height*=sRowSpace;
                    da.Width_Height=sizef;
                }
                else
                {
                    // A gap run has empty text, so it is sized as one space in its font; that
                    // height is the row advance for a blank line in initRect.
                    SizeF sizef=MeasureString(" ",da.GetFont());
                    sizef.Width*=wSpace;
                    sizef.Height*=sRowSpace;
                    da.Width_Height=sizef;
                }
            }
        }

        //以容器的近边界记录节点的显示位置
        void initRect(ArrayList list)
        {
            // Flows the runs into rows from rct's top-left, assigning each a bounds rectangle. ptf
            // is the cursor, nHighest the tallest text run on the current row (float.MinValue
            // while there is none), and limit the width left on the row. A row closes by moving
            // ptf to rct.X and down by nHighest, or by nRowHight (a gap's own height for gap runs)
            // if it held no text run. Overflowing runs are split in place, so the list grows
            // during the loop.
            PointF ptf=rct.Location;
            //保留一个最大高度
            float nHighest=float.MinValue;
            for(int i=0;i<list.Count;i++)
            {
                //遍历arraylist,计算每一个节点的大小
                TextItem d=(TextItem)list[i];
                // Recomputed for each run from the cursor; with rct.X 10, Right 110 and ptf.X 70
                // it is 40.
                float limit=rct.Right-ptf.X;
                //设定所有的节点的显示矩形大小
                if(d.order==RunKind.gap)
                {//设置换行符
                    // A gap run closes the row; it spans the full width at the current Y, and the
                    // alignment code never moves it.
                    d.bounds=new RectangleF(rct.X,ptf.Y,rct.Width,d.Width_Height.Height);
                    ptf.X=rct.Location.X;
                    // A row with no text run before the break, such as the second of two breaks in
                    // a row, advances by the gap run's own measured height.
                    ptf.Y+=nHighest==float.MinValue?d.Width_Height.Height:nHighest;
                    nHighest=float.MinValue;
                }
                //设置保留字符\t
                else if(d.order==RunKind.charset)
                {
                    //检查
                    if(d.Width_Height.Width<limit)
                    {//足够显示,继续
                        // A tab that fits moves the cursor but does not raise nHighest, so a row
                        // of tabs alone advances by nRowHight.
                        d.bounds.Location=ptf;
                        d.bounds.Size=d.Width_Height;
                        ptf.X+=d.Width_Height.Width;
                    }
                    else
                    {//不够显示,调整

                        //需设置保留字符宽度以匹配突兀情况(放置在行的最后面)
                        d.Width_Height.Width=limit;
                        // The tab's width was cut to the space left, so it ends exactly at
                        // rct.Right and the row is closed after it.
                        d.bounds.Location=ptf;
                        d.bounds.Size=d.Width_Height;
                        //换行后,故起点坐标x替换为局域的x
                        ptf.X=rct.X;
                        ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                        nHighest=float.MinValue;
                    }
                }
                //设置文字节点
                else if(d.order==RunKind.txt)
                {
                    //取得前一个节点
                    TextItem prv=null;
                    //取得下一个节点
                    TextItem nnt=null;
                    //得到具体在此元素的位置
                    if(i>0)
                        prv=(TextItem)list[i-1];
                    // nnt stays null for the last run; the grouping loop below then does not run,
                    // because nNum already equals list.Count.
                    if(i+1<list.Count)
                        nnt=(TextItem)list[i+1];
                    
                    //当上一个节点是保留字符\t时
                    if(prv!=null && prv.order==RunKind.charset)
                    {
                        // After a tab, a run that fits is grouped with the text runs that follow
                        // it, so the words after a tab stay on one row when they fit together.
                        if(d.Width_Height.Width<=limit)
                        {
                            //判断此节点后的节点需要占用的宽度
                            //算出后面可以占用的宽度
                            float offset=d.Width_Height.Width;
                            // nNum ends one past the last run of the group. Grouping continues
                            // while the next run is text whose first character fails isChinaChar.
                            // It stops at another kind of run or a CJK-led run. It also stops at
                            // the first run that pushes offset past limit; that run is counted in
                            // offset but left out of the group.
                            int nNum=i+1;
                            for (;nNum<list.Count;nNum++)
                            {
                                //文字节点，无限加上去
                                if (nnt.order==RunKind.txt)
                                {
                                    nnt=(TextItem)list[nNum];
                               
                                    if (nnt.order==RunKind.txt && !isChinaChar(nnt.GetText()))
                                    {
                                        offset+=nnt.Width_Height.Width;
                                        if(offset>limit)
                                        {
                                            //最后一个个不设置,设置的话刷出去了
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                } 
                                else
                                {
                                    break;
                                }
                            } 
                            //判断大小
                            if (offset<limit)
                            {//可以放的下整个句子,
                                //重置数值.再次循环
                                for(;i<nNum;i++)
                                {
                                    //遍历这段全为文字节点集
                                    nnt=(TextItem)list[i];
                                    // With limit 100 and runs of 30, 40 and 20, offset is 90, so
                                    // all three are placed here and the cursor moves 90 to the
                                    // right.
                                    nnt.bounds.Location=ptf;
                                    nnt.bounds.Size=nnt.Width_Height;
                                    if(nHighest<nnt.Width_Height.Height)
                                    {
                                        nHighest=nnt.Width_Height.Height;
                                    }
                                    ptf.X+=nnt.Width_Height.Width;
                                }
                                // The inner loop leaves i at nNum; the decrement cancels the outer
                                // i++ so the run after the group is processed next.
                                i--;
                            }
                            else if(offset==limit)
                            {
                                //可以显示，但是会很突兀，刚好到右边没有空格了
                                //重置数值.再次循环
                                for(;i<nNum;i++)
                                {
                                    //遍历这段全为文字节点集
                                    nnt=(TextItem)list[i];
                                    nnt.bounds.Location=ptf;
                                    nnt.bounds.Size=nnt.Width_Height;
                                    if(nHighest<nnt.Width_Height.Height)
                                    {
                                        nHighest=nnt.Width_Height.Height;
                                    }
                                    ptf.X+=nnt.Width_Height.Width;
                                }
                                i--;
                                //更新坐标
                                ptf.X=rct.X;
                                // The group ends exactly at rct.Right, so the row is closed here
                                // rather than by the next run.
                                ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                                nHighest=float.MinValue;
                            }
                            else if(ptf.X==rct.X)
                            {
                                //已在行首仍放不下,逐个放置,超出的节点分割
                                bool wrapped=false;
                                // Reached when the group is too wide and the cursor is already at
                                // the row start. Runs are placed one by one while limit stays
                                // non-negative.
                                for(;i<nNum;i++)
                                {
                                    nnt=(TextItem)list[i];
                                    limit-=nnt.Width_Height.Width;
                                    if(limit<0f)
                                    {
                                        // A run that overflows after others were placed on this
                                        // row is not split; it is moved whole to the next row by
                                        // the wrap and retry below.
                                        if(ptf.X!=rct.X)
                                        {
                                            wrapped=true;
                                            break;
                                        }
                                        //匹配字符
                                        string[] ss=SplitText(nnt.GetText(),rct.Width,nnt.GetFont(),true);

                                        //最后添加节点
                                        TextItem datatetx=new TextItem(ss[0],nnt.GetFont(),nnt.GetColor(),RunKind.txt);
                                        // Only the first run on the row reaches here. SplitText
                                        // gets the full row width and rowStart true, so at least
                                        // one character stays on this row, and the head run is
                                        // given width rct.Width.
                                        datatetx.bounds=new RectangleF(ptf,new SizeF(rct.Width,nnt.Width_Height.Height));
                                        datatetx.Width_Height=datatetx.bounds.Size;
                                        list.Insert(i,datatetx);
                                        //修改原节点,数据，然后计算下一行宽度
                                        nnt.SetText(ss[1]);
                                        // The remainder is re-measured and scaled as in Split, and
                                        // its height counts toward nHighest of the row being
                                        // closed.
                                        nnt.Width_Height=MeasureString(nnt.GetText(),nnt.GetFont());
                                        nnt.Width_Height.Width*=wSpace;
                                        nnt.Width_Height.Height*=sRowSpace;
                                        if(nHighest<nnt.Width_Height.Height)
                                        {
                                            nHighest=nnt.Width_Height.Height;
                                        }
                                        //换行后,故起点坐标x替换为局域的x
                                        ptf.X=rct.X;
                                        ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                                        nHighest=float.MinValue;
                                        // The next step lays out the remainder, now at i+1, on the
                                        // new row with the row's full width free.
                                        limit=rct.Right-ptf.X;
                                        continue;
                                    }
                                    nnt.bounds.Location=ptf;
                                    nnt.bounds.Size=nnt.Width_Height;
                                    if(nHighest<nnt.Width_Height.Height)
                                    {
                                        nHighest=nnt.Width_Height.Height;
                                    }
                                    ptf.X+=nnt.Width_Height.Width;
                                }
                                // A break out of placement closes the row here. i-- then makes the
                                // outer loop restart at the run that did not fit, now at the row
                                // start.
                                if(wrapped)
                                {
                                    ptf.X=rct.X;
                                    ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                                    nHighest=float.MinValue;
                                }
                                i--;
                            }
                            else
                            {
                                //放不下,换行后重新处理此节点
                                ptf.X=rct.X;
                                // The group does not fit and the row already holds runs, so the
                                // row is closed and this run is retried. On the retry ptf.X equals
                                // rct.X and limit is a full row.
                                ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                                nHighest=float.MinValue;
                                
                                //往回流1，继续原节点
                                i--;
                            }          
                        }
                        else
                        {
                            //由于上一个节点的\t没有处理,限制值为容器最大宽度
                            ptf.X=rct.X;
                            // The run after a tab is wider than the space left, so a new row is
                            // opened. nHighest starts at this run's height rather than
                            // float.MinValue.
                            ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                            nHighest=d.Width_Height.Height;

                            //需要重算limit
                            limit=rct.Right-ptf.X;
                            //可以显示
                            if(d.Width_Height.Width<limit)
                            {
                                //足够显示,继续
                                d.bounds.Location=ptf;
                                d.bounds.Size=d.Width_Height;
                                // Fits on the fresh row, so the cursor moves on and the row stays
                                // open.
                                ptf.X+=d.Width_Height.Width;
                            }
                            else
                            {
                                //占满一行,放置后换行
                                d.bounds.Location=ptf;
                                // Wider than a full row, so it is placed unsplit, running past
                                // rct.Right, and the row is closed using this run's height.
                                d.bounds.Size=d.Width_Height;
                                ptf.X=rct.X;
                                ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                                nHighest=float.MinValue;
                            }    
                        }
                    }
                    else
                    {
                        //第一个节点或上一个节点不是保留字符
                        //可以显示
                        if(d.Width_Height.Width<limit)
                        {
                            //足够显示,继续
                            d.bounds.Location=ptf;
                            // The common case: the run fits in what is left of the row and raises
                            // nHighest if it is taller.
                            d.bounds.Size=d.Width_Height;
                            if(nHighest<d.Width_Height.Height)
                            {
                                nHighest=d.Width_Height.Height;
                            }
                            ptf.X+=d.Width_Height.Width;
                        }
                        else if(d.Width_Height.Width==limit)
                        {
                            //足够显示,继续
                            d.bounds.Location=ptf;
                            // An exact fit is placed and closes the row, so the next run starts on
                            // a new one.
                            d.bounds.Size=d.Width_Height;
                            if(nHighest<d.Width_Height.Height)
                            {
                                nHighest=d.Width_Height.Height;
                            }
                            ptf.X=rct.X;
                            ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                            nHighest=float.MinValue;
                        }
                        else
                        {//不够显示,调整-----------------

                            //数据分割
                            //匹配字符
                            string[] ss=SplitText(d.GetText(),limit,d.GetFont(),ptf.X==rct.X);

                            //最后添加节点
                            TextItem datatetx=new TextItem(ss[0],d.GetFont(),d.GetColor(),RunKind.txt);
                            // SplitText gets the space left and whether the cursor is at the row
                            // start. With limit 50 and "abcdef", where "abc" measures 45 and
                            // "abcd" 60, the head "abc" stays here and "def" is kept in d. Off the
                            // row start, a too-wide first character gives an empty head. The
                            // head's stored width is limit, so AlignCenter treats it as filling
                            // the row.
                            datatetx.bounds=new RectangleF(ptf,new SizeF(limit,d.Width_Height.Height));
                            datatetx.Width_Height=datatetx.bounds.Size;
                            // Inserting at i pushes d to i+1, which the outer loop visits next, so
                            // the remainder is laid out on the new row and may be split again.
                            list.Insert(i,datatetx);
                            //修改原节点,数据，然后计算下一行宽度
                            d.SetText(ss[1]);
                            d.Width_Height=MeasureString(d.GetText(),d.GetFont());
                            d.Width_Height.Width*=wSpace;
                            d.Width_Height.Height*=sRowSpace;
                            // The row being closed takes the larger of its tallest run and the
                            // remainder's height.
                            if(nHighest<d.Width_Height.Height)
                            {
                                nHighest=d.Width_Height.Height;
                            }
                            //换行后,故起点坐标x替换为局域的x
                            ptf.X=rct.X;
                            ptf.Y+=nHighest==float.MinValue?nRowHight:nHighest;
                            nHighest=float.MinValue;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Returns a two-element array: the longest prefix of strval whose unscaled measured width
        /// is at most limit, and the rest. It finds the prefix by measuring prefixes of growing
        /// length until one overflows.
        /// </summary>
        string[] SplitText(string strval,float limit,Font font,bool rowStart)
        {
            string[] strs=null;
            // A null or empty string gives two empty strings. A single character is kept whole
            // even if it is wider than limit, and so is the first character at a row start.
            if (null!=strval && strval.Length>=1)
            {
                strs=new string[2];
                if(strval.Length==1)
                {
                    return new string[2]{strval,""};
                }
                //至少两个
                for(int i=1;i<=strval.Length;i++)
                {
                    // Each step measures the whole prefix again, so the number of characters
                    // measured grows with the square of the text length.
                    string str=strval.Substring(0,i);
                    //超出范围
                    if(MeasureString(str,font).Width>limit)
                    {
                        //高速右边，超出不进行迭代
                        int fit=(i==1&&rowStart)?1:i-1;
                        // fit is the prefix length before the first overflow. For "abcd", where
                        // "ab" fits and "abc" does not, i is 3, fit 2, the head "ab" and the tail
                        // "cd". At i 1 off the row start fit is 0 and the head is empty.
                        strs[0]=strval.Substring(0,fit);
                        strs[1]=strval.Substring(fit,strval.Length-fit);

                        break;
                    }
                }
                // When the full string fits within limit the loop ends without a break, and both
                // entries are left null.
                return strs;
            }
            return new string[2]{"",""};
        }

        //取字符尺寸
        SizeF MeasureString(string str,Font font)
        {
            // Uses a layout box of int.MaxValue on each side, so wrapping never limits the
            // measured size; the result is not scaled by wSpace or sRowSpace.
            return DiagramRenderer.MeasureText(dc,str,font,new SizeF(2147483647,2147483647));
        }

        //水平居中
        void AlignCenter(ArrayList list,bool center)
        {
            //横向靠中或靠右
            //保留字符收集
            int offsetarray=0;//保存偏移下标
            // Shifts the text runs on each row right by the row's free width: all of it when
            // center is false, half when true. Rows are found by scanning non-gap runs in list
            // order for a rise in bounds.Y. count is the row's summed width and offsetarray the
            // index where the row starts. offset is the previous Y; it starts at float.MaxValue so
            // the first run never closes a row.
            float offset=float.MaxValue;
            float count=0;
            for(int i=0;i<list.Count;i++)
            {
                TextItem d=(TextItem)list[i];
                if(d.order!=RunKind.gap)
                {
                    if(d.bounds.Y>offset)
                    {
                        //rect更新，遍历保留字符
                        for(int j=i-1;j>offsetarray;j--)
                        {
                            // Tab runs at the end of the row are taken out of count so they do not
                            // affect alignment. The backward scan stops at the row's last text run
                            // and never reaches the row's first index.
                            TextItem dr=(TextItem)list[j];
                            if(dr.order==RunKind.charset)
                            {
                                count-=dr.Width_Height.Width;
                            }
                            else if(dr.order==RunKind.txt)
                            {
                                //遇到当前element被跳出
                                break;
                            }
                        }
                        // With rct.Width 100 and a row totalling 60, centring gives delta 20 and
                        // right alignment gives 40.
                        float delta=0;
                        if(center)
                            delta=(rct.Width-count)/2;//+中间值
                        else
                            delta=rct.Width-count;//+最大值

                        // Only text runs move; tab and gap runs keep their bounds, and only text
                        // runs are drawn.
                        for(int j=offsetarray;j<i;j++)
                        {    
                            TextItem ddx=(TextItem)list[j];
                            if(ddx.order==RunKind.txt)
                                ddx.bounds.X+=delta;
                        }
                        count=0;
                        offsetarray=i;
                    }
                    // Tab widths are included here; trailing ones are subtracted when the row
                    // closes.
                    count+=d.Width_Height.Width;
                    offset=d.bounds.Y;//更新offset
                }
            }

            //处理最后一行
            //rect更新，遍历保留字符
            for(int i=list.Count-1;i>offsetarray;i--)
            {
                // The last row is never closed inside the loop, so it is trimmed and shifted here
                // the same way.
                TextItem dr=(TextItem)list[i];
                if(dr.order==RunKind.charset)
                {
                    count-=dr.Width_Height.Width;
                }
                else if(dr.order==RunKind.txt)
                {
                    //遇到当前element被跳出
                    break;
                }
            }
            float lastdelta=0;
            if(center)
                lastdelta=(rct.Width-count)/2;//+中间值
            else
                lastdelta=rct.Width-count;//+最大值

            // Runs from the start of the last row to the end of the list; gap runs in that range
            // are passed over.
            for(int j=offsetarray;j<list.Count;j++)
            {    
                TextItem ddx=(TextItem)list[j];
                if(ddx.order==RunKind.txt)
                    ddx.bounds.X+=lastdelta;
            }
        }

        //同一行中的文字节点按最高节点的基线对齐
        void AlignBaseline(ArrayList list)
        {
            // Groups text runs into rows by rising bounds.Y. For a row whose runs differ in
            // height, it calls AlignLineToBaseline with the row's tallest run; a row whose runs
            // all share one height is left alone. start is the row's first index and lineY the Y
            // of the last text run seen.
            int start=0;
            float minHeight=float.MaxValue;
            float maxHeight=float.MinValue;
            float lineY=float.MaxValue;
            TextItem tallest=null;
            for(int i=0;i<list.Count;i++)
            {
                TextItem d=(TextItem)list[i];
                if(d.order==RunKind.txt)
                {
                    // Runs on one row share the cursor's Y from initRect, and the later uniform
                    // shifts keep that true, so a larger Y marks a new row.
                    if(d.bounds.Y>lineY)
                    {
                        //换行了,处理上一行
                        if(minHeight!=maxHeight)
                        {
                            AlignLineToBaseline(list,start,i,tallest);
                        }
                        start=i;
                        minHeight=float.MaxValue;
                        maxHeight=float.MinValue;
                    }
                    lineY=d.bounds.Y;
                    if(d.Width_Height.Height<minHeight)
                    {
                        minHeight=d.Width_Height.Height;
                    }
                    // The strict comparison keeps the first of several equally tall runs as
                    // tallest.
                    if(d.Width_Height.Height>maxHeight)
                    {
                        maxHeight=d.Width_Height.Height;
                        tallest=d;
                    }
                }
            }

            //处理最后一行
            if(minHeight!=maxHeight && minHeight!=float.MaxValue && maxHeight!=float.MinValue && tallest!=null)
            {
                // The extra checks skip a list with no text runs, where minHeight and maxHeight
                // still hold their starting values.
                AlignLineToBaseline(list,start,list.Count,tallest);
            }
        }

        //把[start,end)范围内的文字节点对齐到tallest的基线
        void AlignLineToBaseline(ArrayList list,int start,int end,TextItem tallest)
        {
            // Moves each other text run in [start, end) down so its ascent lines up with the
            // tallest run's ascent minus that font's leading, scaled by sRowSpace. Metrics are the
            // pixel font height scaled by design-unit ratios, as in Draw.
            Font tf=tallest.GetFont();
            float th=GetFontHeight(tf);
            float tAscent=th * tf.FontFamily.GetCellAscent(tf.Style) / tf.FontFamily.GetEmHeight(tf.Style);
            float tDescent=th * tf.FontFamily.GetCellDescent(tf.Style) / tf.FontFamily.GetEmHeight(tf.Style);
            float tLine=th * tf.FontFamily.GetLineSpacing(tf.Style) / tf.FontFamily.GetEmHeight(tf.Style);
            float tGap=tLine-tAscent-tDescent;
            for(int j=start;j<end;j++)
            {
                TextItem item=(TextItem)list[j];
                if(item.order==RunKind.txt && !object.ReferenceEquals(item,tallest))
                {
                    Font f=item.GetFont();
                    float h=GetFontHeight(f);
                    float ascent=h * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                    // With tallest ascent 16, tallest gap 3 and run ascent 10, the run moves down
                    // 3 at sRowSpace 1 and 6 at sRowSpace 2.
                    item.bounds.Y+=(tAscent-ascent-tGap)*sRowSpace;
                }
            }
        }

        //以容器的远边界记录节点的显示位置
        void VAlignLimit(ArrayList list,bool center)
        {
            //垂直靠右
            float nHighest=float.MinValue;
            // Sums the heights of all rows by walking the list from the end, then moves every text
            // run down by rct's unused height: all of it when center is false, half when true.
            // nHighest is the tallest text run of the row being summed. maxHighter is the Y of the
            // text run seen just before, which comes later in list order.
            float maxHighter=float.MinValue;
            float totalHighter=0f;

            for(int i=list.Count-1;i>=0;i--)
            {
                TextItem d=(TextItem)list[i];
                if(d.order==RunKind.gap)
                {
                    // At a gap run the row just summed ends. If the next run is text, that row's
                    // nHighest is added; after another gap or a tab run, nRowHight is added. A gap
                    // that ends the list adds nothing.
                    if(i<list.Count-1)if(((TextItem)list[i+1]).order==RunKind.txt)totalHighter+=nHighest;else totalHighter+=nRowHight;
                    nHighest=float.MinValue;
                    maxHighter=float.MinValue;
                }
                else if(d.order==RunKind.txt)
                {
                    // Walking backwards, a smaller Y means this run lies on an earlier row, so the
                    // later row's height is added first. maxHighter is reset at each gap, so a row
                    // after a gap is not added twice.
                    if(d.bounds.Y<maxHighter)
                    {
                        totalHighter+=nHighest;
                        nHighest=float.MinValue;
                    }
                    maxHighter=d.bounds.Y;
                    if(d.Width_Height.Height>nHighest)
                    {
                        nHighest=d.Width_Height.Height;
                    }
                }
            }

            //判断是否结束
            if(nHighest!=float.MinValue)totalHighter+=nHighest;

            // Tab runs count toward no row height. With rct.Height 100 and rows of 20 and 24,
            // totalHighter is 44, giving a centre shift of 28 and a bottom shift of 56.
            float delta=0;
            if(center)
            {
                delta=(rct.Height-totalHighter)/2;
                for(int i=list.Count-1;i>=0;i--)
                {
                    TextItem d=(TextItem)list[i];
                    if(d.order==RunKind.txt)
                    {
                        d.bounds.Y+=delta;
                    }
                }
            }
            else
            {
                delta=rct.Height-totalHighter;
                for(int i=list.Count-1;i>=0;i--)
                {
                    TextItem d=(TextItem)list[i];
                    if(d.order==RunKind.txt)
                    {
                        d.bounds.Y+=delta;
                    }
                }
            }				
        }

        /// <summary>
        /// 获取当前paint字符的高度
        /// </summary>
        /// <returns></returns>
        int GetFontHeight(Font font)
        {
            // Rounds up the canvas's value for the font with CeilToInt. Draw and
            // AlignLineToBaseline scale this value by design-unit ratios to get ascent, descent
            // and leading.
            return DiagramRenderer.CeilToInt(dc.getCanvas().GetFontUnit(font));
        }

        //判断是否为中文字符
        bool isChinaChar(string code)
        {
            // Checks only the first character, against the CJK Unified Ideographs block with both
            // bounds excluded. A run led by such a character ends the grouping after a tab in
            // initRect.
            if (code[0]>0x4e00 && code[0]<0x9fa5)return true;
            return false;
        }
	}
}
