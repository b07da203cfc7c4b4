using System;
using System.Collections;
using System.Drawing;

namespace Colors3{
    // Description: represents a palette of indexed colours. The palette is needed
    // to interpret indexed colours and to convert colours to
    // indexes. Note: numbers of indexes are shifted by 8.
    [Serializable]
    class ColorPalette
    {
        // palette of colours
        private SortedList indexMap;
        // color info used only for the public API
        private Color[] colors;

        // creates the default palette: slots 0..7 hold the eight basic colours and slots 8..63
        // the 56 default colours of the format (whose first eight are the same basic colours)
        internal ColorPalette()
        {
            int[] defaults=App.StyleConversion.Converters4.DefaultPalette;
            indexMap=new SortedList(0x40);
            for(int i=0;i<8;i++)
                indexMap[i]=defaults[i];
            for(int i=0;i<0x38;i++)
                indexMap[i+8]=defaults[i];
        }


        // gives the list of palette colours
        internal SortedList IndexMap()
        {
            // Returns the live list, so changes made through it alter this palette.
            return indexMap;
        }


        // tries to find a colour value in the palette. If a colour is contained
        // returns its index otherwise returns `minus one'
        private int FindValue(int value)
        {
            int entry=0;
            // Custom slots are scanned from 63 down, so the highest matching index wins. Slots
            // 0..7 are checked only when no custom slot matches.
            for(int i=63;i>=8;i--)
            {
                entry=(int)indexMap[i];
                if(value==entry)
                    return i;
            }

            // may be also stored in the beginning of the palette
            for(int j=0;j<8;j++)
            {
                entry=(int)indexMap[j];
                if(value==entry)
                    return j;
            }

            // there is no such color
            return -1;
        }

        // tries to find a colour in a palette. If a colour is contained
        // returns its index otherwise returns `minus one'
        internal int IndexOf(Color color)
        {
            // Red goes into the low byte, so (0x11,0x22,0x33) packs to 0x332211. This is the
            // layout stored in indexMap.
            int value=color.R+(color.G<<8)+(color.B<<16);
            return FindValue(value);
        }





        // changes a colour to a new value. The value is an integer colour
        // representation R+(G<<8)+(B<<16)
        internal void SetIndex(int value,int index)
        {
            // Setting a key that is not yet present adds it to the SortedList.
            indexMap[index]=value;
        }
        


        // changes a colour to a new value
        internal void SetColor(Color color,int index)
        {
            // compute integer representation
            int value=color.R+(color.G<<8)+(color.B<<16);
            
            // set it as custom colour
            SetIndex(value,index);

            // The cache holds slot 8 at element 0. Once the cache exists, index must be in 8..63.
            if(colors!=null)
            {
                // set also the constant array
                colors[index-8]=color;
            }
        }
        

        // copies the custom colours of another palette
        internal void CopyFrom(ColorPalette source)
        {
            // define custom palette colours manually skipping defaults
            for(int i=8;i<0x40;i++)
                indexMap[i]=source.indexMap[i];

            // the cached colour array no longer matches the copied colours
            colors=null;
        }


        // gives structure that represents one colour of the palette defined by its
        // index
        internal Color GetColorAt(int index)
        {
            // define colour
            int value=(int)indexMap[index];
            
            // get separate colours
            int b=value&0x000000ff;
            int g=(value&0x0000ff00)>>8;
            int r=(value&0x00ff0000)>>16;

            // The low byte becomes red and the third byte blue, reversing SetColor's packing.
            // Alpha is always 255.
            return Color.FromArgb(b,g,r);
        }

        // gives the colour of the index with exchanged first and third bytes
        internal int ToBgr(int index)
        {
            // define colour and exchange bytes
            int value=(int)indexMap[index];
            
            // get separate colours
            int b=value&0x000000ff;
            int r=(value&0x00ff0000)>>16;

			// exchange bytes for right endianness
			value=(int)((long)value&0xff00ff00);	// let colours on places
			// Swaps the first and third bytes and keeps the others, so 0x00332211 becomes
			// 0x00112233. The mask goes through long because 0xff00ff00 is a uint literal outside
			// int range.
			value|=(b<<16);
			value|=r;

            return value;
        }
        

        // tries to find the most similar colour for a colour. Returns the 
        // index of the most similar colour.
        internal int FindNearestIndex(int r,int g,int b)
        {
            // Uses squared RGB distance. Custom slots 8..63 are scanned first and ties keep the
            // earlier index, so a slot in 0..7 wins only when strictly closer. The first slot
            // always beats Int32.MaxValue, since the largest distance is 3*255*255=195075.
            int nearest=-1;
            int minimum=Int32.MaxValue;

            // find minimal vector distance in custom palette
            int tp=0;
            for(int i=8;i<=0x3f;i++)
            {
                // get RGB combination
                int tr=(int)indexMap[i];

                // get its separate RGB colours
                int tf=tr&0x000000ff; // red
                // The low byte is compared with r and the third byte with b, matching the
                // low-byte-red packing.
                int tk=(tr&0x0000ff00)>>8; // green
                int tc=(tr&0x00ff0000)>>16; // blue

                // compute vector distance
                tp=(r-tf)*(r-tf)+(b-tc)*(b-tc)+(g-tk)*(g-tk);

                // if it is smaller than a minimum then remember it
                if(minimum>tp)
                {
                    // remember it as minimum
                    minimum=tp;
                    
                    // remember index of the colour
                    nearest=i;
                }
            }

            // find minimal vector distance in default values
            for(int i=0;i<8;i++)
            {
                // get RGB combination
                int tr=(int)indexMap[i];

                // get its separate RGB colours
                int tf=tr&0x000000ff; // red
                int tk=(tr&0x0000ff00)>>8; // green
                int tc=(tr&0x00ff0000)>>16; // blue

                // compute vector distance
                tp=(r-tf)*(r-tf)+(b-tc)*(b-tc)+(g-tk)*(g-tk);

                // if it is smaller than a minimum then remember it
                if(minimum>tp)
                {
                    // remember it as minimum
                    minimum=tp;
                    
                    // remember index of the colour
                    nearest=i;
                }
            }
            return nearest;
        }

        // tries to find the most similar colour for a colour value. Returns the 
        // index of the most similar colour
        internal int FindNearestSlot(int value)
        {
            // get RGB colour information
            int r=value&0x000000ff; // red
            // Uses the same layout as IndexOf, so 0x332211 gives r=0x11, g=0x22 and b=0x33.
            int b=(value&0x00ff0000)>>16; // blue
            int g=(value&0x0000ff00)>>8; // green

            // Same search order and tie rule as FindNearestIndex.
            int nearest=-1;
            int minimum=Int32.MaxValue;

            // find minimal vector distance in custom palette
            int tp=0;
            for(int i=8;i<0x40;i++)
            {
                // choose combination
                int tr=(int)indexMap[i];

                // get RGB colour components
                int tf=tr&0x000000ff; // red
                int tc=(tr&0x00ff0000)>>16; // blue
                int tk=(tr&0x0000ff00)>>8; // green

                // count vector distance
                tp=(r-tf)*(r-tf)+(tc-b)*(tc-b)+(tk-g)*(tk-g);

                // if it is smaller than a minimum then remember it
                if(minimum>tp)
                {
                    // remember it as minimum
                    minimum=tp;
                    
                    // remember index of the colour
                    nearest=i;
                }
            }

            // find minimal vector distance in default values
            for(int i=0;i<8;i++)
            {
                // choose combination
                int tr=(int)indexMap[i];

                // get RGB colour components
                int tf=tr&0x000000ff; // red
                int tc=(tr&0x00ff0000)>>16; // blue
                int tk=(tr&0x0000ff00)>>8; // green

                // count vector distance
                tp=(r-tf)*(r-tf)+(tc-b)*(tc-b)+(tk-g)*(tk-g);

                // if it is smaller than a minimum then remember it
                if(minimum>tp)
                {
                    // remember it as minimum
                    minimum=tp;
                    
                    // remember index of the colour
                    nearest=i;
                }
            }
            return nearest;
        }

        // converts an integer colour value to a colour
        private Color ToColor(int value)
        {
            int b=value&0x000000ff;
            int g=(value&0x0000ff00)>>8;
            int r=(value&0x00ff0000)>>16;

            return Color.FromArgb(b,g,r);
        }

        // gets a colour that is defined by its code
        internal Color GetColorByCode(int code)
        {
            // Code 80 gives a fixed colour and 66 falls through to the palette lookup. The other
            // listed codes give an empty colour.
            switch(code)
            {
                case 80:
                    return Color.FromArgb(0xff,0xff,0xe1); // very light yellow
                    
                case 66:
                    break;
                case 64:
                case 65:
                case 67:
                case 77:
                case 78:
                case 79:
                case 81:
                case 32767:
                    return Color.Empty;
            }

            // Codes above the entry count give an empty colour. Any other code is read from
            // indexMap by key.
            if(code>indexMap.Count)
                return Color.Empty;

            int b=(int)indexMap[code];
            return ToColor(b);
        }

        // gets a copy of the color palette (from index eight)
        internal Color[] Colors()
        {
            // initialize palette if it is not initialized yet
            if(colors==null)
            {
                // Built once: 0x38 = 56 colours for slots 8..63. The cached array itself is
                // returned, and SetColor keeps it in step.
                colors=new System.Drawing.Color[0x38];
                for(int c=0;c<0x38;c++)
                    colors[c]=GetColorAt(c+8);
            }

            // return palette colours
            return colors;
        }
        
        // The readers and writers reach the palette by these names as well.

        // changes a colour given as an integer R+(G<<8)+(B<<16), as the palette record holds it
        internal void SetColor(int value,int index)
        {
            SetColor(ToColor(value),index);
        }

        internal Color GetColor(int index)
        {
            return GetColorAt(index);
        }

        internal SortedList Entries()
        {
            return IndexMap();
        }

        internal SortedList GetColors()
        {
            return IndexMap();
        }

        // the colour of a code, as GetColorByCode gives it

        // the colour of an index as a packed ARGB value
        internal int GetArgbAt(byte index)
        {
            return GetColorAt(index).ToArgb();
        }

        // indicates if a colour is in the palette
        internal bool Contains(Color color)
        {
            // Scans keys 0 to Count-1, so the default slots 0..7 are included.
            int b=color.R+(color.G<<8)+(color.B<<16);
            for(int i=0;i<indexMap.Count;i++)
            {
                int entry=(int)indexMap[i];
                if(entry==b)
                    return true;
            }

            return false;
        }
    }
}
