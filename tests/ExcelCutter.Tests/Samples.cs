using System;
using System.IO;
using System.Text;

// The forms under Mono share one X connection and the registry tests set MONO_REGISTRY_PATH for the
// whole process: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ExcelCutter.Tests {
	/// <summary>
	/// Builds the spreadsheet files the tests read: a BIFF8 workbook stream (one sheet "S", row 0
	/// holding the shared strings H0, H1 …, the other rows numbers r * 10 + c) and an OLE2
	/// compound file holding one stream.
	/// </summary>
	internal static class Samples {
		internal static void Record(BinaryWriter w, int id, byte[] data) {
			w.Write((ushort)id);
			w.Write((ushort)data.Length);
			w.Write(data);
		}

		internal static byte[] Bytes(Action<BinaryWriter> write) {
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			write(w);
			w.Flush();
			return m.ToArray();
		}

		static byte[] Bof(int kind) => Bytes(w => {
			w.Write((ushort)0x0600); w.Write((ushort)kind); w.Write((ushort)0x0DBB); w.Write((ushort)0x07CC);
			w.Write(0x000100C1); w.Write(0x00000406);
		});

		internal static byte[] WorkbookStream(int rows, int columns, Action<BinaryWriter> moreCells = null) {
			MemoryStream m = new MemoryStream();
			BinaryWriter w = new BinaryWriter(m);
			Record(w, 0x0809, Bof(0x0005));
			Record(w, 0x0031, Bytes(f => {
				f.Write((ushort)200); f.Write((ushort)0); f.Write((ushort)0x7FFF); f.Write((ushort)400); f.Write((ushort)0);
				f.Write(new byte[] { 0, 0, 0, 0, 5, 0 }); f.Write(Encoding.ASCII.GetBytes("Arial"));
			}));
			for (int i = 0; i < 16; i++) {
				ushort kind = (ushort)(i == 15 ? 0x0001 : 0xFFF5);
				Record(w, 0x00E0, Bytes(x => {
					x.Write((ushort)0); x.Write((ushort)0); x.Write(kind); x.Write(new byte[] { 0x20, 0, 0, 0 });
					x.Write(0); x.Write(0); x.Write((ushort)0x20C0);
				}));
			}
			Record(w, 0x00FC, Bytes(s => {
				s.Write(columns); s.Write(columns);
				for (int c = 0; c < columns; c++) {
					string text = "H" + c;
					s.Write((ushort)text.Length); s.Write((byte)0); s.Write(Encoding.ASCII.GetBytes(text));
				}
			}));
			long boundSheet = m.Position;
			Record(w, 0x0085, Bytes(b => { b.Write(0); b.Write(new byte[] { 0, 0, 1, 0, (byte)'S' }); }));
			Record(w, 0x000A, new byte[0]);
			long sheet = m.Position;
			Record(w, 0x0809, Bof(0x0010));
			Record(w, 0x0200, Bytes(d => { d.Write(0); d.Write(rows); d.Write((ushort)0); d.Write((ushort)columns); d.Write((ushort)0); }));
			for (int c = 0; c < columns; c++) {
				int index = c;
				Record(w, 0x00FD, Bytes(l => { l.Write((ushort)0); l.Write((ushort)index); l.Write((ushort)15); l.Write(index); }));
			}
			for (int r = 1; r < rows; r++) {
				for (int c = 0; c < columns; c++) {
					int row = r, column = c;
					Record(w, 0x0203, Bytes(n => { n.Write((ushort)row); n.Write((ushort)column); n.Write((ushort)15); n.Write((double)(row * 10 + column)); }));
				}
			}
			moreCells?.Invoke(w);
			Record(w, 0x000A, new byte[0]);
			w.Flush();
			byte[] bytes = m.ToArray();
			BitConverter.GetBytes((int)sheet).CopyTo(bytes, (int)boundSheet + 4);
			return bytes;
		}

		/// <summary>
		/// A version 3 compound file: FAT in sector 0, the directory in sector 1, the stream from
		/// sector 2. The stream is padded to 4096 bytes so that it sits in regular sectors.
		/// </summary>
		internal static byte[] CompoundFile(string streamName, byte[] content) {
			const uint Free = 0xFFFFFFFF, End = 0xFFFFFFFE;
			byte[] data = new byte[Math.Max(4096, (content.Length + 511) / 512 * 512)];
			content.CopyTo(data, 0);
			int dataSectors = data.Length / 512;
			byte[] file = new byte[512 * (3 + dataSectors)];
			BinaryWriter w = new BinaryWriter(new MemoryStream(file));
			w.Write(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 });
			w.Write(new byte[16]);
			w.Write((ushort)0x3E); w.Write((ushort)3); w.Write((ushort)0xFFFE); w.Write((ushort)9); w.Write((ushort)6);
			w.Write(new byte[6]);
			w.Write(0); w.Write(1); w.Write(1); w.Write(0); w.Write(0x1000);
			w.Write(End); w.Write(0); w.Write(End); w.Write(0);
			w.Write(0);
			for (int i = 1; i < 109; i++) w.Write(Free);
			w.Write(0xFFFFFFFD); w.Write(End);
			for (int i = 0; i < dataSectors; i++) w.Write(i == dataSectors - 1 ? End : (uint)(3 + i));
			for (int i = 2 + dataSectors; i < 128; i++) w.Write(Free);
			DirectoryEntry(w, "Root Entry", 5, 1, End, 0);
			DirectoryEntry(w, streamName, 2, Free, 2, data.Length);
			DirectoryEntry(w, "", 0, Free, 0, 0);
			DirectoryEntry(w, "", 0, Free, 0, 0);
			w.Write(data);
			return file;
		}

		static void DirectoryEntry(BinaryWriter w, string name, byte type, uint child, uint start, int size) {
			byte[] utf16 = new byte[64];
			Encoding.Unicode.GetBytes(name).CopyTo(utf16, 0);
			w.Write(utf16);
			w.Write((ushort)(name.Length == 0 ? 0 : (name.Length + 1) * 2));
			w.Write(type); w.Write((byte)1);
			w.Write(0xFFFFFFFF); w.Write(0xFFFFFFFF); w.Write(child);
			w.Write(new byte[16]); w.Write(0); w.Write(0L); w.Write(0L);
			w.Write(start); w.Write((long)size);
		}
	}
}
