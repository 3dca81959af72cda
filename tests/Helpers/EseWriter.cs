/*
 * Builds a small ESE database in memory and writes it to a file. AddTable registers a table and
 * its columns. Row encodes each row into record bytes at once, and moves any tagged value that is
 * wrapped in Lv or too large into that table's long-value records. Save turns the tables into
 * catalog entries and lays out one root leaf page per table, per long-value tree and for the
 * catalog. It then writes the header twice, followed by the pages. Object ids and page numbers
 * come from two counters shared by AddTable and StoreLv, and a table's rows must be added before
 * Save, which reads them once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Security.Tests.Helpers
{
    /// <summary>
    /// Writes a small ESE (Extensible Storage Engine) database file byte by byte: the file header
    /// and its shadow, the catalog (MSysObjects at page 4 and its shadow at page 24) and one leaf
    /// page per table (plus one per long-value tree), laid out as the reader in
    /// PrinoVex/Recovery/Edb walks them (EdbTable, B_PlusTree) and as libesedb
    /// reads them. Column specs are "&lt;F|V|T&gt;&lt;JET coltyp&gt;[.len] Name": F fixed (ids 1..127),
    /// V variable (128..255), T tagged (256..). Text is UTF-16 (codepage 1200).
    /// </summary>
    internal sealed class EseWriter
    {
        /// <summary>
        /// JET column type numbers accepted in specs; FixedLen and Encode branch on these values.
        /// </summary>
        internal const int Bit = 1, Short = 3, Long = 4, Currency = 5, DateTime = 8, Binary = 9, Text = 10,
            LongBinary = 11, LongText = 12, LongLong = 15;

        /// <summary>
        /// Id comes from the per-kind counter in AddTable; Len is the slot size of a fixed column
        /// and the length written into the catalog for every column.
        /// </summary>
        internal sealed class Col { internal string Name; internal int Id, Type, Len; internal char Kind; }

        /// <summary>Wraps a value that must be stored in the table's long-value tree.</summary>
        internal sealed class Lv { internal object Value; internal Lv(object v) { Value = v; } }

        /// <summary>
        /// Root and LvRoot are page numbers, and LvId stays 0 until the table's first long value;
        /// NextLid is the next long-value id, starting at 1.
        /// </summary>
        internal sealed class Table
        {
            internal string Name; internal int ObjId, Root, LvId, LvRoot, NextLid = 1;
            internal List<Col> Cols = new List<Col>();
            internal List<KeyValuePair<byte[], byte[]>> Records = new List<KeyValuePair<byte[], byte[]>>();
            internal List<KeyValuePair<byte[], byte[]>> LvRecords = new List<KeyValuePair<byte[], byte[]>>();
        }

        internal readonly int PageSize, Revision;
        readonly List<Table> m_tables = new List<Table>();
        /// <summary>
        /// Object ids start at 10 and pages at 30, which keeps table trees clear of catalog pages 4
        /// and 24. For example, table A gets object 10 and page 30; if A's first long value comes
        /// next, its tree gets 11 and 31, and the next table gets 12 and 32.
        /// </summary>
        int m_nextObj = 10, m_nextPage = 30;

        internal EseWriter(int pageSize, int revision) { PageSize = pageSize; Revision = revision; }

        /// <summary>
        /// Pages of 16384 bytes or more use the 80-byte header, a 64-bit page number at offset 64
        /// and a 0 prefix on inline tagged values.
        /// </summary>
        bool Large { get { return PageSize >= 16384; } }
        int HeadSize { get { return Large ? 80 : 40; } }

        /// <summary>
        /// "F4 Id" gives a fixed Long column of length 4 with id 1, and "V10.64 Name" gives a
        /// variable Text column of length 64 with id 128; a name ends at its first space, since
        /// only parts[1] is kept.
        /// </summary>
        internal Table AddTable(string name, params string[] specs)
        {
            var t = new Table { Name = name, ObjId = m_nextObj++, Root = m_nextPage++ };
            int f = 1, v = 128, g = 256;
            foreach (var spec in specs)
            {
                var parts = spec.Split(' ');
                var ty = parts[0].Substring(1).Split('.');
                var c = new Col { Name = parts[1], Kind = parts[0][0], Type = int.Parse(ty[0]) };
                c.Len = ty.Length > 1 ? int.Parse(ty[1]) : FixedLen(c.Type);
                c.Id = c.Kind == 'F' ? f++ : c.Kind == 'V' ? v++ : g++;
                t.Cols.Add(c);
            }
            m_tables.Add(t);
            return t;
        }

        /// <summary>
        /// Types without a fixed size get 255, which becomes both the fixed slot size and the
        /// catalog length.
        /// </summary>
        static int FixedLen(int type)
        {
            switch (type)
            {
                case Bit: return 1;
                case Short: return 2;
                case Long: return 4;
                case Currency: case DateTime: case LongLong: return 8;
                default: return 255;
            }
        }

        /// <summary>
        /// Big-endian, so comparing keys byte by byte follows numeric order: BE(258) is 00 00 01
        /// 02.
        /// </summary>
        internal static byte[] BE(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        internal static byte[] Cat(params byte[][] parts) { return parts.SelectMany(p => p).ToArray(); }

        internal static byte[] Hex(string hex)
        {
            var b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            return b;
        }

        /// <summary>Adds a record; key null gives 7F + the big-endian row number.</summary>
        internal void Row(Table t, byte[] key, params object[] nameValues)
        {
            // The third record of a table, when it has no key, gets 7F 00 00 00 03.
            key = key ?? Cat(new byte[] { 0x7F }, BE(t.Records.Count + 1));
            t.Records.Add(new KeyValuePair<byte[], byte[]>(key, Record(t, nameValues)));
        }

        byte[] Encode(object v, int type)
        {
            // The value's own type is checked first, so byte arrays are stored as given, strings
            // as UTF-16, DateTime as an 8-byte FILETIME in UTC and long as 8 bytes, whatever the
            // column type. Only other values such as int are sized by the column type: 2 bytes for
            // Short, 8 for Currency and LongLong, else 4.
            if (v is byte[]) return (byte[])v;
            if (v is string) return Encoding.Unicode.GetBytes((string)v);
            if (v is bool) return new[] { (byte)((bool)v ? 1 : 0) };
            if (v is System.DateTime) return BitConverter.GetBytes(((System.DateTime)v).ToFileTimeUtc());
            if (v is long) return BitConverter.GetBytes((long)v);
            if (type == Short) return BitConverter.GetBytes(Convert.ToInt16(v));
            if (type == Currency || type == LongLong) return BitConverter.GetBytes(Convert.ToInt64(v));
            return BitConverter.GetBytes(Convert.ToInt32(v));
        }

        /// <summary>The data record (after the key) of a row, as a page or a log holds it.</summary>
        internal byte[] Record(Table t, params object[] nameValues)
        {
            var vals = new Dictionary<string, object>();
            // Arguments alternate name, value; an odd count throws. A null value leaves the column
            // absent, so a fixed column gets its null bit and a variable or tagged column is left
            // out.
            for (int i = 0; i < nameValues.Length; i += 2)
                if (nameValues[i + 1] != null) vals[(string)nameValues[i]] = nameValues[i + 1];
            return Record(t, vals);
        }

        byte[] Record(Table t, Dictionary<string, object> vals)
        {
            var fixedCols = t.Cols.Where(c => c.Kind == 'F').ToList();
            var varCols = t.Cols.Where(c => c.Kind == 'V' && vals.ContainsKey(c.Name)).ToList();
            var tagCols = t.Cols.Where(c => c.Kind == 'T' && vals.ContainsKey(c.Name)).ToList();
            // Fixed ids run 1..n, so their count equals the last fixed id. lastVar is the highest
            // variable id that has a value, or 127 when none does, which leaves the offset loop
            // empty.
            int lastFixed = fixedCols.Count, lastVar = varCols.Count == 0 ? 127 : varCols.Max(c => c.Id);
            var fixedData = new MemoryStream();
            // One null bit per fixed column, at bit (id−1)%8 of byte (id−1)/8; the column's slot
            // stays zeroed.
            var nullMap = new byte[(lastFixed + 7) / 8];
            foreach (var c in fixedCols)
            {
                var b = new byte[c.Len];
                object o;
                // The encoded value is cut or zero-padded to the slot: an int for a Bit column
                // encodes to four bytes, but only the first, low byte fits.
                if (vals.TryGetValue(c.Name, out o)) Array.Copy(Encode(o, c.Type), b, Math.Min(c.Len, Encode(o, c.Type).Length));
                else nullMap[(c.Id - 1) / 8] |= (byte)(1 << ((c.Id - 1) % 8));
                fixedData.Write(b, 0, b.Length);
            }
            var w = new BinaryWriter(new MemoryStream());
            w.Write((byte)lastFixed); w.Write((byte)lastVar);
            // This is the offset of the variable-offset array: 4 header bytes plus fixed data and
            // null map. A Long and a Bit column give 4 + 5 + 1 = 10.
            w.Write((ushort)(4 + fixedData.Length + nullMap.Length));
            w.Write(fixedData.ToArray()); w.Write(nullMap);
            var varData = new MemoryStream();
            for (int id = 128; id <= lastVar; id++)
            {
                var c = t.Cols.FirstOrDefault(x => x.Id == id);
                object o = null;
                // Each id from 128 to lastVar takes a 2-byte slot holding the cumulative end
                // offset, and an absent id repeats the current end with 0x8000 set. With ids 128
                // and 129 where only 129 holds 6 bytes, the slots are 0x8000 then 6.
                if (c == null || !vals.TryGetValue(c.Name, out o)) { w.Write((ushort)(varData.Length | 0x8000)); continue; }
                var b = Encode(o, c.Type);
                varData.Write(b, 0, b.Length);
                w.Write((ushort)varData.Length);
            }
            w.Write(varData.ToArray());
            var values = new List<byte[]>();
            var flags = new List<bool>();
            foreach (var c in tagCols)
            {
                var o = vals[c.Name];
                var b = Encode(o is Lv ? ((Lv)o).Value : o, c.Type);
                // A value goes to the long-value tree when it is wrapped in Lv or encodes to more
                // than a quarter page, for example over 1024 bytes on 4096-byte pages.
                bool lv = o is Lv || b.Length > PageSize / 4;
                // The inline part becomes byte 4 followed by the little-endian long-value id. On
                // large pages other values get a 0 prefix instead, and only small pages also set
                // 0x4000 in the tag.
                if (lv) b = Cat(new byte[] { 4 }, BitConverter.GetBytes(StoreLv(t, b)));
                else if (Large) b = Cat(new byte[] { 0 }, b);
                values.Add(b); flags.Add(lv && !Large);
            }
            // Tag offsets count from the start of the directory, which has 4 bytes per tagged
            // column; two values of 3 and 5 bytes therefore sit at 8 and 11.
            int off = 4 * tagCols.Count;
            for (int i = 0; i < tagCols.Count; i++)
            {
                w.Write((ushort)tagCols[i].Id);
                w.Write((ushort)(off | (flags[i] ? 0x4000 : 0)));
                off += values[i].Length;
            }
            foreach (var b in values) w.Write(b);
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        int StoreLv(Table t, byte[] data)
        {
            // A table's first long value allocates its tree's object id and root page; Save writes
            // the tree's catalog entry and page only when LvId is set.
            if (t.LvId == 0) { t.LvId = m_nextObj++; t.LvRoot = m_nextPage++; }
            int lid = t.NextLid++;
            // Each value becomes two records: key BE(lid) holds the int 1 and the length, and key
            // BE(lid)+BE(0) holds the bytes.
            t.LvRecords.Add(new KeyValuePair<byte[], byte[]>(BE(lid), Cat(BitConverter.GetBytes(1), BitConverter.GetBytes(data.Length))));
            t.LvRecords.Add(new KeyValuePair<byte[], byte[]>(Cat(BE(lid), BE(0)), data));
            return lid;
        }

        /// <summary>Writes the whole database to path.</summary>
        internal void Save(string path)
        {
            var pages = new Dictionary<int, byte[]>();
            var catalog = new List<KeyValuePair<byte[], byte[]>>();
            foreach (var t in m_tables)
            {
                // Type 1 describes the table and its root page, type 2 each column with its kind
                // flag (1 fixed, 2 tagged, 0 variable) and its codepage, and type 4 the long-value
                // tree.
                catalog.Add(CatalogEntry(t.ObjId, 1, t.ObjId, t.Root, 80, 0, 1, t.Name));
                foreach (var c in t.Cols)
                    catalog.Add(CatalogEntry(t.ObjId, 2, c.Id, c.Type, c.Len,
                        c.Kind == 'F' ? 1 : c.Kind == 'T' ? 2 : 0, c.Type == Text || c.Type == LongText ? 1200 : 0, c.Name));
                if (t.LvId != 0) catalog.Add(CatalogEntry(t.ObjId, 4, t.LvId, t.LvRoot, 80, 0, 1, "LV"));
                pages[t.Root] = LeafPage(t.Root, t.ObjId, t.Records, 0);
                if (t.LvId != 0) pages[t.LvRoot] = LeafPage(t.LvRoot, t.LvId, t.LvRecords, 0x80);
            }
            // The same catalog list is written to page 4 under object 2 and to page 24 under
            // object 3, so both copies hold identical records.
            pages[4] = LeafPage(4, 2, catalog, 0);
            pages[24] = LeafPage(24, 3, catalog, 0);
            using (var fs = File.Create(path))
            {
                var head = FileHeader();
                fs.Write(head, 0, head.Length);
                fs.Write(head, 0, head.Length);
                // The two header copies fill the first two page-sized slots, so page p starts at
                // byte (p+1)*PageSize. Page numbers without content are written as zeroed pages so
                // that the offsets hold.
                for (int p = 1; p < m_nextPage; p++)
                {
                    byte[] page;
                    if (!pages.TryGetValue(p, out page)) page = new byte[PageSize];
                    fs.Write(page, 0, page.Length);
                }
            }
        }

        static KeyValuePair<byte[], byte[]> CatalogEntry(int objTable, short type, int id, int colTypOrPgno,
            int space, int flags, int pagesOrLocale, string name)
        {
            var w = new BinaryWriter(new MemoryStream());
            var nm = Encoding.ASCII.GetBytes(name);
            // This uses Record's layout: last fixed id 10, last variable id 128, and the variable
            // offsets at 4 + 33 fixed bytes + 2-byte null map = 39. The single variable slot then
            // holds the name length as its end offset.
            w.Write((byte)10); w.Write((byte)128); w.Write((ushort)(4 + 33 + 2));
            w.Write(objTable); w.Write(type); w.Write(id); w.Write(colTypOrPgno); w.Write(space);
            w.Write(flags); w.Write(pagesOrLocale); w.Write((byte)0); w.Write((short)0); w.Write(0);
            w.Write((ushort)0);
            w.Write((ushort)nm.Length); w.Write(nm);
            // The key is the big-endian table id, the 2-byte type and the id, so after LeafPage's
            // sort the entries group by table, then type, then id.
            var key = Cat(BE(objTable), new[] { (byte)(type >> 8), (byte)type }, BE(id));
            return new KeyValuePair<byte[], byte[]>(key, ((MemoryStream)w.BaseStream).ToArray());
        }

        byte[] FileHeader()
        {
            var h = new byte[PageSize];
            var w = new BinaryWriter(new MemoryStream(h));
            // Fields go at fixed offsets into a zeroed page; the checksum at offset 0 is computed
            // last because it covers these bytes.
            w.Seek(4, SeekOrigin.Begin); w.Write(0x89abcdef); w.Write(0x620); w.Write(0);
            w.Write(1L);
            w.Seek(52, SeekOrigin.Begin); w.Write(3);
            w.Seek(340, SeekOrigin.Begin); w.Write(0x620); w.Write(Revision);
            w.Seek(232, SeekOrigin.Begin); w.Write(Revision); w.Write(PageSize);
            BitConverter.GetBytes(Xor(h, 4, 668)).CopyTo(h, 0);
            return h;
        }

        static uint Xor(byte[] b, int from, int to)
        {
            uint x = 0x89abcdef;
            // XORs each whole little-endian 4-byte word in [from, to) into the seed; a tail
            // shorter than 4 bytes is skipped.
            for (int i = from; i + 4 <= to; i += 4) x ^= BitConverter.ToUInt32(b, i);
            return x;
        }

        /// <summary>One root leaf page: records from the body's start, tags (4 bytes each, tag 0
        /// = the root header) from its end backwards.</summary>
        byte[] LeafPage(int pgno, int objId, List<KeyValuePair<byte[], byte[]>> records, int extraFlags)
        {
            var page = new byte[PageSize];
            int body = PageSize - HeadSize, pos = 0;
            // Tag 0 is a 16-byte entry starting with the int 1; each record entry after it is the
            // key length, the key and the record bytes.
            var entries = new List<byte[]> { Cat(BitConverter.GetBytes(1), BitConverter.GetBytes(0),
                BitConverter.GetBytes(0), BitConverter.GetBytes(0)) };
            // Sorting by the hex text of the key matches byte order for keys of equal length, such
            // as default row keys and catalog keys.
            foreach (var r in records.OrderBy(r => BitConverter.ToString(r.Key)))
                entries.Add(Cat(BitConverter.GetBytes((ushort)r.Key.Length), r.Key, r.Value));
            // Each entry also needs its 4-byte tag. Only a single leaf page is written, so a set
            // that overflows the body throws.
            if (entries.Sum(e => e.Length + 4) > body)
                throw new InvalidOperationException("records do not fit on one page of " + PageSize);
            for (int i = 0; i < entries.Count; i++)
            {
                Array.Copy(entries[i], 0, page, HeadSize + pos, entries[i].Length);
                // Tag i sits 4(i+1) bytes before the page end: on an 8192-byte page tag 0 is at
                // 8188 and tag 1 at 8184. Each tag holds the entry size, then its offset from the
                // body start.
                int tag = body - 4 * (i + 1) + HeadSize;
                BitConverter.GetBytes((ushort)entries[i].Length).CopyTo(page, tag);
                BitConverter.GetBytes((ushort)pos).CopyTo(page, tag + 2);
                pos += entries[i].Length;
            }
            var w = new BinaryWriter(new MemoryStream(page));
            w.Seek(8, SeekOrigin.Begin); w.Write(1L); w.Write(0); w.Write(0); w.Write(objId);
            // Free space is the body left after entries and tags: three entries of 100 bytes on an
            // 8192-byte page leave 8152 − 100 − 12 = 8040.
            w.Write((ushort)(body - pos - 4 * entries.Count)); w.Write((ushort)0);
            w.Write((ushort)pos); w.Write((ushort)entries.Count);
            w.Write(0x0803 | extraFlags);
            // On small pages the page number at offset 4 falls inside the checksummed range.
            if (Large) { w.Seek(64, SeekOrigin.Begin); w.Write((long)pgno); }
            else { w.Seek(4, SeekOrigin.Begin); w.Write(pgno); }
            // The checksum goes in last, since it covers every byte from offset 4, the page number
            // included.
            BitConverter.GetBytes(Xor(page, 4, PageSize)).CopyTo(page, 0);
            return page;
        }
    }
}
