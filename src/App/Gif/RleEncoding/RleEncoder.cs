/*
 * Run-length encodes each Write call's slice into innerStream with a state machine that compares
 * every byte with the one before it. Repeated bytes become a pair (257 minus run length, then the
 * value), and other bytes are grouped into literal packets (count minus one, then the bytes); both
 * kinds are capped at 128. No state is kept between calls, and each call ends its output with a
 * single 128 byte, a value neither packet header can take.
 */
using System;
using System.IO;
using Streams.Wrappers;

namespace App.Gif.RleEncoding
{
    class RleEncoder : ForwardingStream
    {
        internal RleEncoder(Stream stream)
            : base(stream)
        { }

        public override void Write(byte[] buffer, int offset, int count)
        {
            int p = 0;
            byte[] buff = new byte[128];
            byte buffFill = 0;
            byte v = 0;
            byte v1 = 0;
            // buff gathers pending literal bytes; in RUN state buffFill instead counts the length
            // of the current run.
            runstates s = runstates.RUNSTATE_BEGINNING;

            for (int i = 0; i < count; i++)
            {
                p = offset + i;
                // Outside BEGINNING a previous byte always exists, so buffer[p - 1] never reads
                // before offset; BEGINNING holds only for the first byte or just after a full
                // 128-byte run.
                if (s != runstates.RUNSTATE_BEGINNING)
                {
                    v = buffer[p];
                    v1 = buffer[p - 1];
                }

                // Trace for A A A B: the first A moves to INITIAL, the second A enters RUN with 2,
                // the third makes 3, and B emits 254 then A and returns to INITIAL; at the end the
                // lone B is written as 0 then B, followed by 128.
                switch (s)
                {
                    case runstates.RUNSTATE_BEGINNING:
                        s = runstates.RUNSTATE_INITIAL;
                        break;
                    case runstates.RUNSTATE_INITIAL:
                        if (v == v1)
                        {
                            s = runstates.RUNSTATE_RUN;
                            buffFill = 2;
                        }
                        else
                        {
                            s = runstates.RUNSTATE_NOREPEAT;
                            buff[0] = v1;
                            buffFill = 1;
                        }
                        break;
                    // A repeat ends the literal packet before v1, because v1 now starts the new
                    // run of two.
                    case runstates.RUNSTATE_NOREPEAT:
                        if (v == v1)
                        {
                            NonRun(buff, buffFill);
                            s = runstates.RUNSTATE_RUN;
                            buffFill = 2;
                        }
                        else
                        {
                            buff[buffFill] = v1;
                            buffFill++;
                            if (buffFill == 128)
                            {
                                NonRun(buff, buffFill);
                                s = runstates.RUNSTATE_INITIAL;
                            }
                        }
                        break;
                    case runstates.RUNSTATE_RUN:
                        if (v != v1)
                        {
                            StoreRun(v1, buffFill);
                            s = runstates.RUNSTATE_INITIAL;
                        }
                        else
                        {
                            buffFill++;
                            // A full run of 128 is written as 129 and the value; BEGINNING makes
                            // the next byte start fresh instead of being compared with this run.
                            if (buffFill == 128)
                            {
                                StoreRun(v, buffFill);
                                s = runstates.RUNSTATE_BEGINNING;
                            }
                        }
                        break;
                    default:
                        throw new InvalidOperationException("Internal error in RLE encoder statemachine.");
                }
            }
            // Emits whatever is pending. In NOREPEAT at most 127 literals wait, so adding the
            // final byte v stays within 128; an empty slice only gets the trailing 128.
            switch (s)
            {
                case runstates.RUNSTATE_BEGINNING:
                    break;
                case runstates.RUNSTATE_INITIAL:
                    buff[0] = buffer[offset + count - 1];
                    NonRun(buff, 1);
                    break;
                case runstates.RUNSTATE_NOREPEAT:
                    buff[buffFill] = v;
                    NonRun(buff, buffFill + 1);
                    break;
                case runstates.RUNSTATE_RUN:
                    StoreRun(v, buffFill);
                    break;
                default:
                    throw new InvalidOperationException("Internal error in RLE encoder statemachine.");

            }


            innerStream.WriteByte(128);
        }
        private enum runstates
        {
            RUNSTATE_BEGINNING,
            RUNSTATE_INITIAL,
            RUNSTATE_NOREPEAT,
            RUNSTATE_RUN
        }
        private void NonRun(byte[] buff, int buffFill)
        {
            innerStream.WriteByte((byte)(buffFill - 1));
            innerStream.Write(buff, 0, buffFill);
        }

        private void StoreRun(byte r, int runLength)
        {
            innerStream.WriteByte((byte)(257 - runLength));
            innerStream.WriteByte(r);
        }
    }
}
