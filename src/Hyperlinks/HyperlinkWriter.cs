/*
 * Builds the payload of packet 440, which stores one hyperlink over a cell extent. WriteLink
 * inspects the link text and either hands it to one of three specialised writers or encodes it
 * itself. Each path first sizes the payload from string lengths, then allocates Payload once and
 * fills it with a running offset, so the size sum and the writes must change together. Every
 * layout starts with the row and column bounds in bytes 0 to 7 and the same 20-byte block,
 * followed by a flags byte at offset 28.
 */
namespace Hyperlinks {
using System;
using System.Text;
using System.Text.RegularExpressions;
using Links;
using Geometry3;
using App.Spreadsheet;
using Network.Packets;

class HyperlinkWriter : PacketBase
    {
        /// <summary>
        /// Set only by WriteFileLink, from the model's Target rather than from a position argument.
        /// </summary>
        private Extent target;
        /// <summary>
        /// Temporary holder for fixed byte blocks before they are copied into Payload.
        /// </summary>
        private byte[] scratch;
        private byte[] urlMonikerId;

     /// <summary>
     /// The second argument reaches WriteLink as its layerName and the third as its value, so
     /// callers must pass them in that order.
     /// </summary>
     internal HyperlinkWriter(Extent position, string value2, string layerName, HyperlinkModel textInfo)
    {
        SetPacketId(440);
        WriteLink(position,value2,layerName,textInfo);
    }

     /// <summary>
     /// Assigns only the packet id and leaves Payload unset.
     /// </summary>
     internal HyperlinkWriter()
    {
        SetPacketId(440);
    }

/// <summary>
/// Encodes an address whose second character is ':' (see WriteLink). Everything comes from
/// textInfo, so WriteLink's position and layerName play no part here. Text after the first '#'
/// becomes a separate trailing string.
/// </summary>
void WriteFileLink( HyperlinkModel textInfo)
         {
            string owner=null;
            int pos=textInfo.Address.IndexOf('#');
            string value=textInfo.Address;
            string propName=textInfo.TextToDisplay;
            bool isAttribute= propName!=null&&propName!="" ;
            if(pos!=-1)
            {
                owner=value.Substring(pos+1);
                value=value.Substring(0,pos);
            }

            // Keeps only the nonzero bytes of the UTF-16 text. IsEqual is true when the nonzero
            // count is exactly half the byte length: "C:\a.xls" gives 16 bytes, 8 of them nonzero,
            // so IsEqual is true and aa holds the 8 low bytes.
            byte[] valueBytes=Encoding.Unicode.GetBytes(value);
            int count=0;
            
            foreach(byte element in valueBytes)
            {
                if(element!=0)
                    count++;
            }
            bool IsEqual=(count==valueBytes.Length/2);
            byte[] aa=new byte[count];
            count=0;
            for(int i=0;i<valueBytes.Length;i++)
            {
                byte temp=valueBytes[i];
                if(temp!=0)
                {
                    aa[count]=temp;
                    count+=1;
                }
            }

            // Resets the length to 32 before adding each optional section, so this sum must match
            // the writes that follow. For "C:\a.xls" with no display text and no '#' it is
            // 32+18+13+28 = 91, and the writes end exactly at offset 91.
            base.SetPacketId(440);
            base.SetPayloadLength(32);
            if(isAttribute) base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(6+propName.Length*2)));
            base.SetPayloadLength((short)(this.GetPayloadLength()+18));

            base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(aa.Length+1+4)));
            
            base.SetPayloadLength((short)(this.GetPayloadLength()+28));
            if(!IsEqual) base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(6+value.Length*2+2)));
            

            if(owner!=null) base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(4+owner.Length*2+2)));

            // A new byte array is zero-filled, so every offset skipped below without a write is a
            // zero byte; these form the string terminators.
            Payload =new byte[this.GetPayloadLength()];
            
            target=textInfo.Target;
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)target.RowStart),0,Payload,0,2);
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)target.RowEnd),0,Payload,2,2);
            // Only the low byte of each column is stored; bytes 5 and 7 stay zero.
            Payload[4]=(byte)target.ColumnStart;
            Payload[6]=(byte)target.ColumnEnd;

            scratch=new byte[]{208,201,234,121,249,186,206,17,140,130,0,170,0,75,169,11,2,0,0,0};
            System.Array.Copy(scratch,0,Payload,8,20);
            scratch=null;
            // The base flags are 0x03; 0x08 is added when a '#' part exists and 0x14 when display
            // text is present.
            Payload[28]=0x03;
            if(owner!=null) Payload[28]|=0x08;

            int skip;
            skip=32;
            // The display text section holds the character count including the terminator, then
            // the UTF-16 text, then two zero bytes left by the skip.
            if(isAttribute)
            {
                Payload[28]|=0x14;
                System.Array.Copy(System.BitConverter.GetBytes(propName.Length+1),0,Payload,skip,4);
                skip+=4;
                System.Array.Copy(Encoding.Unicode.GetBytes(propName),0,Payload,skip,propName.Length*2);
                skip+=propName.Length*2+2;
            }
            // skip advances 18 past this 16-byte block, so two zero bytes follow it.
            scratch=new byte[]{3,3,0,0,0,0,0,0,192,0,0,0,0,0,0,70};
            System.Array.Copy(scratch,0,Payload,skip,16);
            scratch=null;
            skip+=18;
           
            
            // The count is the byte count plus one for the zero terminator left by the skip past
            // aa.
            System.Array.Copy(System.BitConverter.GetBytes(aa.Length+1),0,Payload,skip,4);
            skip+=4;

            System.Array.Copy(aa,0,Payload,skip,aa.Length);
            skip+=aa.Length+1;
            // A 24-byte block: four fixed leading bytes, then zeros.
            scratch=new byte[24];
            scratch[0]=0xff;
            scratch[1]=0xff;
            scratch[2]=0xad;
            scratch[3]=0xde;
            System.Array.Copy(scratch,0,Payload,skip,24);
            skip+=24;

            // When IsEqual is false, the full UTF-16 form follows: the total size (byte count +
            // 6), the byte count, a two-byte marker with 0x03 in its low byte, then the bytes.
            // Otherwise four zero bytes are skipped.
            if(!IsEqual)
            {
                count=valueBytes.Length+6;
                System.Array.Copy(System.BitConverter.GetBytes(count),0,Payload,skip,4);
                skip+=4;
                System.Array.Copy(System.BitConverter.GetBytes(valueBytes.Length),0,Payload,skip,4);
                skip+=4;
                Payload[skip]=0x03;
                skip+=2;
                System.Array.Copy(valueBytes,0,Payload,skip,valueBytes.Length);
                skip+=valueBytes.Length;
            }
            else
                skip+=4;

            // The '#' part is written as its character count plus one, then its UTF-16 text; the
            // last two reserved bytes stay zero as its terminator.
            if(owner!=null)
            {
                System.Array.Copy(System.BitConverter.GetBytes(owner.Length+1),0,Payload,skip,4);
                skip+=4;
                System.Array.Copy(Encoding.Unicode.GetBytes(owner),0,Payload,skip,owner.Length*2);
            }
        }
/// <summary>
/// Writes a link whose value starts with "AFSTXTMARK". Unlike WriteFileLink it splits at the last
/// '#', so "AFSTXTMARK#a#b" keeps "AFSTXTMARK#a" as the value and "b" as the trailing part.
/// </summary>
void WriteLocationLink( Extent position,string layerName,string value)
        {
            string owner=null;
            int pos=value.LastIndexOf('#');
            if(pos!=-1)
            {
                owner=value.Substring(pos+1);
                value=value.Substring(0,pos);
            }

            // The layer name with its count and terminator takes 38+2L bytes, the value count 4,
            // and the value with its terminator 2V+2, for a total of 44+2L+2V. With layerName "Go"
            // and value "AFSTXTMARK1" this gives 44+4+22 = 70.
            SetPayloadLength((short)(44+2*(layerName.Length+value.Length)));
            if(owner!=null)
                base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(4+owner.Length*2+2)));

            Payload =new byte[this.GetPayloadLength()];
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowStart),0,Payload,0,2);
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowEnd),0,Payload,2,2);
            Payload[4]=(byte)position.ColumnStart;
            Payload[6]=(byte)position.ColumnEnd;

            scratch=new byte[]{208,201,234,121,249,186,206,17,140,130,0,170,0,75,169,11,2,0,0,0};
            System.Array.Copy(scratch,0,Payload,8,20);
            // Flags 0x17 and a 1 at offset 29 mark this layout; 0x08 again marks a '#' part.
            Payload[28]=0x17;
            Payload[29]=1;
            if(owner!=null)
                Payload[28]|=0x08;

            // Counts include the terminator, and the +2 in the offset below leaves that terminator
            // as zero.
            System.Array.Copy(System.BitConverter.GetBytes(layerName.Length+1),0,Payload,32,4);
            System.Array.Copy(Encoding.Unicode.GetBytes(layerName),0,Payload,36,2*layerName.Length);
            
            int skip=38+2*layerName.Length;
            
            System.Array.Copy(System.BitConverter.GetBytes(value.Length+1),0,Payload,skip,4);
            skip+=4;
            System.Array.Copy(Encoding.Unicode.GetBytes(value),0,Payload,skip,2*value.Length);
            skip+=2+2*value.Length;
            if(owner!=null)
            {
                System.Array.Copy(System.BitConverter.GetBytes(owner.Length+1),0,Payload,skip,4);
                skip+=4;
                System.Array.Copy(Encoding.Unicode.GetBytes(owner),0,Payload,skip,owner.Length*2);
            }
        }
/// <summary>
/// Writes a '!' link that WriteLink treats as a file path. A leading run of "&lt;&gt;" groups
/// becomes a count: for "&lt;&gt;\&lt;&gt;\a.dwg" the last "&lt;&gt;" is at 3, so pos2 = 2 and
/// value2 = "a.dwg".
/// </summary>
void WriteRelativeFileLink( Extent position,string layerName,string value)
        {
            int pos2=0;
            int pos=value.LastIndexOf("<>");
            string value2;
            
            if(pos!=-1)
            {
                //由于是以3个字符为单位，所以除以3
                pos2=pos/3+1;
                value2=value.Substring(pos+3);
            }
            else
            {
                value2=value;
            }
            string propvalue=value2;
            // Only the first '#'-separated piece is the path, and only the second becomes the
            // trailing part; any further pieces are dropped.
            string[] temp=propvalue.Split('#');
            propvalue=temp[0];
            string owner=null;
            if(temp.Length>1)
                owner= temp[1];
            // ASCII encoding replaces characters above U+007F with '?', so the loop leaves IsEqual
            // true exactly when every character is 7-bit ASCII. "a.dwg" passes; "é.dwg" fails
            // because 0xE9 differs from '?'.
            byte[] valueBytes=Encoding.ASCII.GetBytes(propvalue);
            byte[] valueBytes2=Encoding.Unicode.GetBytes(propvalue);
            bool IsEqual=true;
            int index;
            for(index=0;index<valueBytes2.Length;index+=2)
            {
                if(valueBytes2[index+1]!=0)
                {IsEqual=false;break;}
                if(valueBytes2[index]!=valueBytes[index/2])
                {IsEqual=false;break;}
            }

            // The fixed 89 bytes are 38 for the layer name frame, 16 marker bytes, 2 for pos2, 4
            // for the count, 1 for the path terminator, 24 for the fixed block and 4 more. With
            // layerName "Doc" and path "a.dwg" this gives 89+6+5 = 100.
            SetPayloadLength((short)(89+2*layerName.Length+valueBytes.Length));
            if(!IsEqual)
                base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(6+valueBytes2.Length)));
            if(owner!=null)
                base.SetPayloadLength((short)(this.GetPayloadLength()+(short)(4+owner.Length*2+2)));

            Payload =new byte[this.GetPayloadLength()];
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowStart),0,Payload,0,2);
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowEnd),0,Payload,2,2);
            Payload[4]=(byte)position.ColumnStart;
            Payload[6]=(byte)position.ColumnEnd;

            scratch=new byte[]{208,201,234,121,249,186,206,17,140,130,0,170,0,75,169,11,2,0,0,0};
            System.Array.Copy(scratch,0,Payload,8,20);
            Payload[28]=0x15;
            if(owner!=null)
                Payload[28]|=0x08;

            System.Array.Copy(System.BitConverter.GetBytes(layerName.Length+1),0,Payload,32,4);
            System.Array.Copy(Encoding.Unicode.GetBytes(layerName),0,Payload,36,2*layerName.Length);
            
            int skip=38+2*layerName.Length;
            // These writes place the same 16 bytes that WriteFileLink copies as a block: 0x03,
            // 0x03, 0xC0 at +8 and 0x46 at +15, with zeros in the gaps.
            Payload[skip]=0x03;
            skip++;
            Payload[skip]=0x03;
            skip+=7;
            
            Payload[skip]=0xC0;
            skip+=7;
            Payload[skip]=0x46;
            skip++;
            // pos2 stays 0 when the value contains no "<>".
            System.Array.Copy(System.BitConverter.GetBytes((short)pos2),0,Payload,skip,2);
            skip+=2;

            System.Array.Copy(System.BitConverter.GetBytes(valueBytes.Length+1),0,Payload,skip,4);
            skip+=4;
            System.Array.Copy(valueBytes,0,Payload,skip,valueBytes.Length);
            skip+=valueBytes.Length+1;

            // These are the same four leading bytes as in the 24-byte block of WriteFileLink,
            // followed by 20 zero bytes.
            Payload[skip]=0xff;
            skip++;
            Payload[skip]=0xff;
            skip++;
            Payload[skip]=0xad;
            skip++;
            Payload[skip]=0xde;
            skip++;
            skip+=20;

            if(IsEqual)
                skip+=4;
            else
            {
                // A non-ASCII path adds its UTF-16 form: the size (bytes + 6), the byte count, the
                // marker 0x03 0x00, then the bytes. These take the 4 bytes already counted in the
                // 89 plus the 6+bytes added to the length.
                System.Array.Copy(System.BitConverter.GetBytes(6+valueBytes2.Length),0,Payload,skip,4);
                skip+=4;
                System.Array.Copy(System.BitConverter.GetBytes(valueBytes2.Length),0,Payload,skip,4);
                skip+=4;
                Payload[skip++]=0x03;
                Payload[skip++]=0x00;
                System.Array.Copy(valueBytes2,0,Payload,skip,valueBytes2.Length);
                skip+=valueBytes2.Length;
            }

            if(owner!=null)
            {
                // The count includes the terminator, and the two extra reserved bytes stay zero.
                System.Array.Copy(System.BitConverter.GetBytes(owner.Length+1),0,Payload,skip,4);
                System.Array.Copy(Encoding.Unicode.GetBytes(owner),0,Payload,skip+4,owner.Length*2);
            }
        }
/// <summary>
/// Picks a layout by testing value in this order: the "AFSTXTMARK" prefix, then ':' as the second
/// character, then '!', then a default form. A null or empty layerName is replaced by value before
/// any test.
/// </summary>
void WriteLink( Extent position,string layerName,string value,HyperlinkModel textInfo)
        {
            if(layerName==null||layerName=="")
                layerName=value;
            if(value.StartsWith("AFSTXTMARK"))
            {
                WriteLocationLink(position,layerName,value);
                return;
            }


            if(value.Length>1&&value[1]==':')
            {
                WriteFileLink(textInfo);
                return;
            }

            // A value with '!' goes to WriteRelativeFileLink unless it contains ".dwg"
            // (case-sensitive), has no '#', and the piece after the first '!' passes
            // IsCellReference; those values fall through to the default form. Splitting on '!'
            // yields at least two pieces here, so tempValue[1] exists.
            if(value.IndexOf("!")!=-1)
            {
                bool isdwg=true;
            string temp=value.ToLower();
            if(temp.StartsWith("l:")||
                temp.StartsWith("a:")||
                temp.StartsWith("e:")||
                temp.StartsWith("g:")
                )
                isdwg=false;
            else
            {
                if(value.IndexOf(".dwg")!=-1)
                {
                    int pos=value.LastIndexOf('#');
                    if(pos==-1)
                    {
                        string[] tempValue=value.Split('!');
                        if(tempValue[1]!=null&&tempValue[1]!=""&&WorkbookUtilities.IsCellReference(tempValue[1]))
                            isdwg=false;
                    }
                }
            }
            if(isdwg)
            {
                WriteRelativeFileLink(position,layerName,value);
                return;
            }
            }

            
            bool IsStraight=false;
            string temp2=value.ToLower();
            //2로 끝난면
            Match em=Regex.Match(temp2,@"2$",RegexOptions.IgnoreCase);
            if(!em.Success)
                if(!temp2.StartsWith("AFTBAND",StringComparison.OrdinalIgnoreCase))IsStraight=true;

            if(IsStraight)                          
                base.SetPayloadLength((short)(44+2*(layerName.Length+value.Length)));
            else
                base.SetPayloadLength((short)(60+2*(layerName.Length+value.Length)));
            Payload =new byte[this.GetPayloadLength()];
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowStart),0,Payload,0,2);
            System.Array.Copy(System.BitConverter.GetBytes((UInt16)position.RowEnd),0,Payload,2,2);
            Payload[4]=(byte)position.ColumnStart;
            Payload[6]=(byte)position.ColumnEnd;

            scratch=new byte[]{208,201,234,121,249,186,206,17,140,130,0,170,0,75,169,11,2,0,0,0};
            System.Array.Copy(scratch,0,Payload,8,20);

            if(IsStraight)
                Payload[28]=0x1c;
            else
                Payload[28]=0x17;

            System.Array.Copy(System.BitConverter.GetBytes(layerName.Length+1),0,Payload,32,4);
            System.Array.Copy(Encoding.Unicode.GetBytes(layerName),0,Payload,36,2*layerName.Length);
            
            int skip=38+2*layerName.Length;
            

            urlMonikerId=new byte[]{224,201,234,121,249,186,206,17,
                              140,130,0,170,0,75,169,11};
            
            if(!IsStraight)
            {
                System.Array.Copy(urlMonikerId,0,Payload,skip,16);
                skip+=16;
            }

            if(IsStraight)
                System.Array.Copy(System.BitConverter.GetBytes(value.Length+1),0,Payload,skip,4); 
            else
                System.Array.Copy(System.BitConverter.GetBytes(2*value.Length+2),0,Payload,skip,4);
            
            skip+=4;

            System.Array.Copy(Encoding.Unicode.GetBytes(value),0,Payload,skip,2*value.Length);
            // The final +2 skips the value's zero terminator, which ends exactly at the payload
            // length.
            skip+=2*value.Length+2;
        }
}  // Hyperlinks.HyperlinkWriter
}  // Hyperlinks
