using bra;

namespace Palettes2{
    // Description: represents colours from the indexed palette
    class PaletteColorProvider:IPaletteProvider{

        // stores palette colours
        private Colors3.ColorPalette palette;

        internal PaletteColorProvider(Colors3.ColorPalette colorPalette)
        {
            palette=colorPalette;
        }


        // gives structure that represents one colour of the palette defined by its
        // index; indexes outside 1..56 give an empty colour
        public System.Drawing.Color GetColor(int index)
        {
            // Public indexes 1..56 map to palette slots 8..63, so 1 gives slot 8 and 56 gives slot
            // 63.
            if(index>0 && index<57)
                return palette.GetColorAt(index+7);
            return System.Drawing.Color.Empty; 
        }

    }
}
