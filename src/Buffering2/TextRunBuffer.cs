using System;

namespace Buffering2{
    // Description: operating holder class for formatted segments
    // and information about them
    class TextRunBuffer
    {
        /// <summary>
        /// Each committed block adds one entry to segments, offsets, lengths, flags, segmentCounts
        /// and markPositions. CommitBlock appends to all six together, so index i refers to the
        /// same block in each.
        /// </summary>
        private ColorMarkup.ColorTagParser parser;

        // collection of arrays of segments or NULL for a block without segments
        private System.Collections.ArrayList segments;
        // collection of arrays of segment offsets or NULL for a block without segments
        private System.Collections.ArrayList offsets;
        // collection of block lengths
        private System.Collections.ArrayList lengths;
        // indicates if the blocks are aligned on the left or the right
        private System.Collections.ArrayList flags;
        // currently active collections
        private System.Collections.ArrayList currentSegments; // segments of the current block
        private System.Collections.ArrayList currentPositions; // output positions of the current segments
        private System.Collections.ArrayList segmentCounts; // number of mark indexes before each block
        // argument positions
        private System.Collections.ArrayList markIndexes;
        private System.Collections.ArrayList markPositions;
        /// <summary>
        /// Holds the positions recorded by MarkPosition since the last commit. Every CommitBlock
        /// clears it.
        /// </summary>
        private System.Collections.ArrayList pendingMarks;

        // operational fields
        private int totalLength; // sum of all block lengths
        private int currentLength; // current block length
        private int previousLength; // output length after the previous block

        // builders 
        private System.Text.StringBuilder input;
        private System.Text.StringBuilder output;

        internal TextRunBuffer(ColorMarkup.ColorTagParser tagParser, System.Text.StringBuilder inputBuilder, System.Text.StringBuilder outputBuilder)
        {
            segments=new System.Collections.ArrayList();
            offsets=new System.Collections.ArrayList();
            lengths=new System.Collections.ArrayList();
            flags=new System.Collections.ArrayList();
            currentSegments=new System.Collections.ArrayList();
            currentPositions=new System.Collections.ArrayList();
            segmentCounts=new System.Collections.ArrayList();
            markIndexes=new System.Collections.ArrayList();
            markPositions=new System.Collections.ArrayList();
            pendingMarks=new System.Collections.ArrayList();
            
            parser=tagParser;
            input=inputBuilder;
            output=outputBuilder;
        }

        // turns the text gathered in the input builder into a segment of the current block
        internal void FlushSegment()
        {
            // Empty input adds no segment and no position, so a block can be committed with zero
            // segments.
            if(input.Length<1)
                return;

            // create new object
            Formatting.Composite.CompositeFormat segment = new Formatting.Composite.CompositeFormat(parser,input.ToString());
            // The builder is cleared after parsing so it can collect the next segment.
            input.Length=0;

            currentLength+=segment.GetLiteralLength();
            if(segment.GetArgOffsets()!=null)
                foreach(int offset in segment.GetArgOffsets())
                    markIndexes.Add(offset);

            // update objects
            currentSegments.Add(segment);
            // This is the output length at flush time. CommitBlock later turns it into an offset
            // relative to the block width.
            currentPositions.Add(output.Length);
        }

        // adds what has been stored in the builder to the new block, 
        // makes all necessary transitions 
        internal void CommitBlock(bool alignLeft,int width)
        {
            // store rest
            FlushSegment();

            int[] positions;
            Formatting.Composite.CompositeFormat[] parts;
            
            // write info to the arrays
            flags.Add(alignLeft);
            lengths.Add(currentLength);

            // define new values for internals
            totalLength+=currentLength;

            currentLength=0;
    
            // The count is taken after the final FlushSegment, so each entry is the running total
            // of argument offsets up to and including this block.
            segmentCounts.Add(markIndexes.Count);
            if(currentSegments.Count>0)
            {
                // convert collections to arrays
                parts=new Formatting.Composite.CompositeFormat[currentSegments.Count];
                positions=new int[parts.Length];

                for(int i=0;i<parts.Length;i++)
                {
                    parts[i]=(Formatting.Composite.CompositeFormat)currentSegments[i];
                    // Left-aligned blocks measure back from width and right-aligned ones forward
                    // from it. With width 10, output position 4 gives 6 on the left and -6 on the
                    // right.
                    positions[i]=alignLeft?(width-(int)currentPositions[i]):((int)currentPositions[i]-width);
                }

                // check the edges of the block
                if(alignLeft)	// on the left
                {
                    // A first segment that starts exactly where the previous block ended gets
                    // Int32.MaxValue as a marker instead of an offset.
                    if(positions[0]==width-previousLength) 
                        positions[0]=Int32.MaxValue;
                }
                else	// on the right
                {
                    // On the right, the test holds only when the last segment starts at the
                    // current end of the output. That segment gets the same Int32.MaxValue marker.
                    if(positions[positions.Length-1]==output.Length-width) 
                        positions[positions.Length-1]=Int32.MaxValue;
                }

                // update collections with array values
                segments.Add(parts);
                offsets.Add(positions);
                currentSegments.Clear();
                currentPositions.Clear();
            }
            else
            {
                // The null entries keep this block's slot, so indexes stay aligned with lengths
                // and flags.
                segments.Add(null);
                offsets.Add(null);
            }
            
            // calculate character indexes
            if(pendingMarks.Count>0)
            {
                positions=new int[pendingMarks.Count];
                for(int i=0;i<positions.Length;i++)
                {
                    int index=(int)pendingMarks[i];
                    if(index<0) // negative index marks an insertion at the end
                    {
                        // End marks are decoded, converted and encoded again. Output length 3 is
                        // stored as -4 and decoded back to 3. With width 10 on the left it becomes
                        // 10-3-1=6 and is kept as -7.
                        index=-index-1;
                        index=alignLeft?(width-index-1):(index-width);
                        index=-index-1;
                    }
                    else
                        index=alignLeft?(width-index-1):(index-width);
                
                    positions[i]=index;
                }
                pendingMarks.Clear();
                markPositions.Add(positions);
            }
            else 
                markPositions.Add(null);

            // refill limit
            previousLength=output.Length;
        }


        // remembers the current output position; a <i>false</i> parameter
        // stores it negatively encoded
        internal void MarkPosition(bool atStart)
        {
            // End marks are stored as -length-1 so that position 0 still reads as negative. A
            // start mark at 0 stays 0, while an end mark at 0 becomes -1.
            if(atStart)
                pendingMarks.Add(output.Length);
            else
                pendingMarks.Add(-output.Length-1);
        }



        // gives the input builder
        internal System.Text.StringBuilder InputBuffer()
        {
            return input;
        }

        // gives the output builder
        internal System.Text.StringBuilder OutputBuffer()
        {
            return output;
        }

        // returns all gathered lengths
        internal int TotalLength()
        {
            return totalLength;
        }

        
        // returns final collections of segments
        internal Formatting.Composite.CompositeFormat[][] Segments()
        {
            // The four block accessors test segments, which grows on every commit. Null means no
            // block was committed.
            if(segments.Count>0)
            {
                Formatting.Composite.CompositeFormat[][] rt=new Formatting.Composite.CompositeFormat[segments.Count][];
                for(int i=0;i<rt.Length;i++)
                    if(segments[i]!=null)
                        rt[i]=(Formatting.Composite.CompositeFormat[])segments[i];
                return rt;
            }
            return null;
        }
        

        // returns final collections of segment offsets, <i>null</i> for blocks without segments
        internal int[][] Offsets()
        {
            if(segments.Count>0)
            {
                int[][] rt=new int[offsets.Count][];
                for(int i=0;i<rt.Length;i++)
                    if(offsets[i]!=null)
                        rt[i]=(int[])offsets[i];
                return rt;
            }
            return null;
        }
        

        // returns array of lengths of all blocks
        internal int[] Lengths()
        {
            if(segments.Count>0)
            {
                int[] rt=new int[lengths.Count];
                for(int i=0;i<rt.Length;i++)
                    rt[i]=(int)lengths[i];
                return rt;
            }
            return null;
        }


        // returns array of boolean values that specifies alignment of the blocks
        internal bool[] Flags()
        {
            if(segments.Count>0)
            {
                bool[] rt=new bool[flags.Count];
                for(int i=0;i<rt.Length;i++)
                    rt[i]=(bool)flags[i];
                return rt;
            }
            return null;
        }


        // returns array of argument positions
        internal int[] MarkIndexes()
        {
            // Null when no segment had argument offsets, even if blocks were committed.
            if(markIndexes.Count>0)
            {
                int[] rt=new int[markIndexes.Count];
                for(int i=0;i<rt.Length;i++)
                    rt[i]=(int)markIndexes[i];
                return rt;
            }
            return null;
        }


        // returns the number of argument positions before each block
        internal int[] SegmentCounts()
        {
            // The test is on markIndexes rather than segmentCounts. Blocks that carry no argument
            // offsets at all therefore give null here.
            if(markIndexes.Count>0)
            {
                int[] rt=new int[segmentCounts.Count];
                for(int i=0;i<rt.Length;i++)
                    rt[i]=(int)segmentCounts[i];
                return rt;
            }
            return null;
        }
        

        // returns marked positions of the blocks
        internal int[][] MarkPositions()
        {
            // One entry per committed block, with null where a block had no marks.
            if(markPositions.Count>0)
            {
                int[][] rt=new int[markPositions.Count][];
                for(int i=0;i<rt.Length;i++)
                    if(markPositions[i]!=null)
                        rt[i]=(int[])markPositions[i];
                return rt;
            }
            return null;
        }
    }
}
