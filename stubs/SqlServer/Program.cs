// A stand-in for SQL Server, written for this program (Linq___1): it speaks just the TDS that the
// program's LINQ to SQL client sends, on 127.0.0.1, and hands the SQL on to PostgreSQL, which does
// the real work. Arguments: the PostgreSQL connection string, then the port (1433 by default).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Npgsql;

namespace SqlServer
{
    static class Program
    {
        static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        static void Main(string[] args)
        {
            int port = args.Length > 1 ? int.Parse(args[1]) : 1433;
            // Listens on loopback only, and any login is accepted because only the packet size is
            // read from it; SQL Server can listen on other addresses and checks the login's
            // credentials.
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Task.Run(() => Serve(client, args[0]));
            }
        }

        static void Serve(TcpClient client, string postgres)
        {
            using (client)
            using (var pg = new NpgsqlConnection(postgres))
            {
                var stream = client.GetStream();
                int packetSize = 4096;
                try
                {
                    while (true)
                    {
                        byte[] message;
                        byte type = Read(stream, out message);
                        if (type == 0x12)
                        {
                            Send(stream, PreloginReply(), packetSize);
                        }
                        else if (type == 0x10)
                        {
                            packetSize = BitConverter.ToInt32(message, 8);
                            pg.Open();
                            Send(stream, LoginReply(), packetSize);
                        }
                        else if (type == 0x03)
                        {
                            Send(stream, Execute(pg, message), packetSize);
                        }
                        else
                        {
                            // Any other packet type ends the connection; SQL Server also serves
                            // plain SQL batches and attention packets.
                            throw new InvalidDataException("TDS packet type " + type + " is not served");
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        // A message is the payloads of its packets up to the one whose status has bit 0x01 set.
        static byte Read(Stream stream, out byte[] message)
        {
            var payloads = new MemoryStream();
            var header = new byte[8];
            do
            {
                stream.ReadExactly(header);
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(payload);
                payloads.Write(payload);
            }
            while ((header[1] & 0x01) == 0);
            message = payloads.ToArray();
            return header[0];
        }

        static void Send(Stream stream, byte[] reply, int packetSize)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int length = Math.Min(packetSize - 8, reply.Length - offset);
                var packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + length == reply.Length ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = id++;
                Array.Copy(reply, offset, packet, 8, length);
                stream.Write(packet);
                offset += length;
            }
            while (offset < reply.Length);
        }

        // VERSION, ENCRYPTION (0x02, not supported), INSTOPT and MARS: token, offset and length
        // each, high byte first, then the terminator and their data.
        static byte[] PreloginReply()
        {
            return new byte[]
            {
                0x00, 0, 21, 0, 6,
                0x01, 0, 27, 0, 1,
                0x02, 0, 28, 0, 1,
                0x04, 0, 29, 0, 1,
                0xFF,
                10, 0, 0x06, 0x40, 0, 0,
                0x02,
                0x00,
                0x00,
            };
        }

        static byte[] LoginReply()
        {
            var reply = new MemoryStream();
            var w = new BinaryWriter(reply);
            byte[] name = Encoding.Unicode.GetBytes("SqlServer");
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + name.Length));
            w.Write((byte)1);
            w.Write(new byte[] { 0x73, 0x0B, 0x00, 0x03 });
            w.Write((byte)(name.Length / 2));
            w.Write(name);
            w.Write(new byte[] { 10, 0, 0x06, 0x40 });
            w.Write((byte)0xE3);
            w.Write((ushort)8);
            w.Write((byte)7);
            w.Write((byte)5);
            w.Write(collation);
            w.Write((byte)0);
            Done(w, 0, 0);
            return reply.ToArray();
        }

        // sp_executesql: the statement, its declarations, then the named values.
        static byte[] Execute(NpgsqlConnection pg, byte[] message)
        {
            var r = new BinaryReader(new MemoryStream(message));
            r.BaseStream.Position = r.ReadInt32();
            if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10)
            {
                // SQL Server runs any stored procedure sent by RPC; this stub answers only
                // sp_executesql.
                throw new InvalidDataException("only sp_executesql is served");
            }
            r.ReadUInt16();
            string name;
            var command = new NpgsqlCommand(Translate((string)ReadParameter(r, out name)), pg);
            ReadParameter(r, out name);
            while (r.BaseStream.Position < message.Length)
            {
                object value = ReadParameter(r, out name);
                command.Parameters.AddWithValue(name, value);
            }

            var reply = new MemoryStream();
            var w = new BinaryWriter(reply);
            try
            {
                using (command)
                using (var reader = command.ExecuteReader())
                {
                    var types = new Type[reader.FieldCount];
                    w.Write((byte)0x81);
                    w.Write((ushort)types.Length);
                    for (int i = 0; i < types.Length; i++)
                    {
                        types[i] = reader.GetFieldType(i);
                        w.Write(0);
                        w.Write((ushort)1);
                        WriteType(w, types[i]);
                        byte[] column = Encoding.Unicode.GetBytes(reader.GetName(i));
                        w.Write((byte)(column.Length / 2));
                        w.Write(column);
                    }
                    long rows = 0;
                    for (; reader.Read(); rows++)
                    {
                        w.Write((byte)0xD1);
                        for (int i = 0; i < types.Length; i++)
                        {
                            WriteValue(w, types[i], reader.GetValue(i));
                        }
                    }
                    Done(w, 0x10, rows);
                }
            }
            catch (Exception e) when (e is NpgsqlException || e is NotSupportedException)
            {
                reply.SetLength(0);
                byte[] text = Encoding.Unicode.GetBytes(e.Message);
                w.Write((byte)0xAA);
                w.Write((ushort)(14 + text.Length));
                // Every PostgreSQL failure is reported with the same error number, state and
                // severity, where SQL Server reports each error's own number.
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)(text.Length / 2));
                w.Write(text);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write(0);
                Done(w, 0x02, 0);
            }
            return reply.ToArray();
        }

        static object ReadParameter(BinaryReader r, out string name)
        {
            name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            byte type = r.ReadByte();
            if (type == 0xE7)
            {
                r.ReadBytes(7);
                int length = r.ReadUInt16();
                return length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
            }
            r.ReadByte();
            if (r.ReadByte() == 0)
            {
                return DBNull.Value;
            }
            if (type == 0x26)
            {
                return r.ReadInt32();
            }
            if (type == 0x6D)
            {
                return r.ReadDouble();
            }
            throw new InvalidDataException("parameter type " + type + " is not served");
        }

        // Only what the program's SQL needs: [name], CONVERT(Float,expr) and COUNT(*), whose
        // bigint would not cast to the int that the program reads.
        static string Translate(string sql)
        {
            // The statement runs on PostgreSQL, so T-SQL other than these rewrites reaches it
            // unchanged, whereas SQL Server would run it natively.
            sql = Regex.Replace(sql, @"\[([^\]]*)\]", "\"$1\"").Replace("COUNT(*)", "CAST(COUNT(*) AS int)");
            const string convert = "CONVERT(Float,";
            for (int start; (start = sql.IndexOf(convert)) >= 0; )
            {
                int end = start + convert.Length;
                for (int depth = 1; depth > 0; end++)
                {
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                }
                sql = sql.Substring(0, start) + "CAST(" + sql.Substring(start + convert.Length, end - 1 - start - convert.Length) + " AS float8)" + sql.Substring(end);
            }
            return sql;
        }

        static void WriteType(BinaryWriter w, Type type)
        {
            if (type == typeof(string))
            {
                w.Write((byte)0xE7);
                // Every text column is declared with the same maximum length; SQL Server reports
                // each column's declared length.
                w.Write((ushort)8000);
                w.Write(collation);
            }
            else if (type == typeof(double))
            {
                w.Write((byte)0x6D);
                w.Write((byte)8);
            }
            else if (type == typeof(DateTime))
            {
                w.Write((byte)0x6F);
                w.Write((byte)8);
            }
            else if (type == typeof(short) || type == typeof(int) || type == typeof(long))
            {
                w.Write((byte)0x26);
                w.Write((byte)(type == typeof(short) ? 2 : type == typeof(int) ? 4 : 8));
            }
            else
            {
                throw new NotSupportedException("column type " + type + " is not served");
            }
        }

        static void WriteValue(BinaryWriter w, Type type, object value)
        {
            if (type == typeof(string))
            {
                byte[] text = value is DBNull ? null : Encoding.Unicode.GetBytes((string)value);
                w.Write((ushort)(text == null ? 0xFFFF : text.Length));
                w.Write(text ?? new byte[0]);
            }
            else if (value is DBNull)
            {
                w.Write((byte)0);
            }
            else if (value is DateTime)
            {
                // Days since 1900-01-01, then the time of day in 1/300 seconds.
                TimeSpan since = (DateTime)value - new DateTime(1900, 1, 1);
                int days = (int)Math.Floor(since.TotalDays);
                w.Write((byte)8);
                w.Write(days);
                w.Write((int)Math.Round((since - TimeSpan.FromDays(days)).TotalMilliseconds * 0.3));
            }
            else
            {
                byte[] bytes = value is double ? BitConverter.GetBytes((double)value) : value is short ? BitConverter.GetBytes((short)value) : value is int ? BitConverter.GetBytes((int)value) : BitConverter.GetBytes((long)value);
                w.Write((byte)bytes.Length);
                w.Write(bytes);
            }
        }

        static void Done(BinaryWriter w, ushort status, long rows)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }
    }
}
