/*
 * Holds the shared state of one write pass: Writer is the archive stream that receives entries,
 * Output is the text buffer that nodes fill, and WriteText encodes text as UTF-8, writes it and
 * flushes.
 */
using System.Text;

namespace App.Signing.Output
{
    internal class OutputContext
    {
        internal kq.WriteOptions Writer;

        internal string Output;

        internal OutputContext(kq.WriteOptions writer)
        {
            Output = "";
            Writer = writer;
        }

        internal void WriteText(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            Writer.Write(buffer, 0, buffer.Length);
            Writer.Flush();
        }
    }
}
