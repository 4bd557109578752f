// Stand-in for SQL Server, which can't be had here: it speaks as much TDS 7.4 as Mono's SqlClient needs for
// the calls in src/DAL/DataAccess.cs (PRELOGIN without encryption, LOGIN7, SQL batches and sp_executesql
// with int parameters) and hands every statement to SQLite, on an in-memory database built at start from
// a schema file.
// Usage: mono SqlServer.exe SCHEMA.sql [PORT]   (PORT defaults to 1433; it listens on 127.0.0.1)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public static class Program
    {
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static SqliteConnection _database;

        public static void Main(string[] args)
        {
            _database = new SqliteConnection("Data Source=:memory:");
            _database.Open();
            new SqliteCommand(File.ReadAllText(args[0]), _database).ExecuteNonQuery();
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 1 ? int.Parse(args[1]) : 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                var message = new MemoryStream();
                var header = new byte[8];
                while (Fill(stream, header))
                {
                    var payload = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!Fill(stream, payload))
                        return;
                    message.Write(payload, 0, payload.Length);
                    if ((header[1] & 1) == 0)
                        continue;
                    var reply = new BinaryWriter(new MemoryStream());
                    Answer(header[0], message.ToArray(), reply);
                    message.SetLength(0);
                    Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
        }

        private static bool Fill(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        private static void Send(Stream stream, byte[] data)
        {
            for (int offset = 0, packetId = 1; ; packetId++)
            {
                // Replies are cut into packets of at most 4096 bytes whatever packet size the
                // client asked for, whereas SQL Server uses the size agreed at login.
                int length = Math.Min(data.Length - offset, 4088);
                bool last = offset + length == data.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)packetId, 0 }, 0, 8);
                stream.Write(data, offset, length);
                offset += length;
                if (last)
                    return;
            }
        }

        private static void Answer(byte type, byte[] message, BinaryWriter reply)
        {
            // Packet types other than these three, such as an attention, get a reply packet with
            // no tokens, whereas SQL Server acknowledges an attention with a DONE.
            switch (type)
            {
                case 0x12: // PRELOGIN: VERSION 14.0, ENCRYPTION not supported
                    reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });
                    break;
                // Any login is accepted, since the credentials in LOGIN7 are never read, whereas
                // SQL Server checks them and answers a failed login with an error.
                case 0x10: // LOGIN7: the collation ENVCHANGE, LOGINACK for TDS 7.4, DONE
                    reply.Write((byte)0xE3);
                    reply.Write((ushort)8);
                    reply.Write((byte)7);
                    reply.Write((byte)5);
                    reply.Write(Collation);
                    reply.Write((byte)0);
                    reply.Write((byte)0xAD);
                    reply.Write((ushort)(10 + 2 * "SqlServer".Length));
                    reply.Write(new byte[] { 1, 0x74, 0, 0, 4 });
                    WriteName(reply, "SqlServer");
                    reply.Write(new byte[] { 14, 0, 0, 0 });
                    WriteDone(reply, 0, 0);
                    break;
                case 0x01: // SQL batch: ALL_HEADERS, then the statement
                    int headers = BitConverter.ToInt32(message, 0);
                    Execute(Encoding.Unicode.GetString(message, headers, message.Length - headers), new Dictionary<string, object>(), reply);
                    break;
                case 0x03: // RPC: sp_executesql (statement, declarations, then the parameters)
                    var reader = new BinaryReader(new MemoryStream(message));
                    reader.BaseStream.Position = reader.ReadInt32() + 6;
                    var statement = (string)ReadParameter(reader).Value;
                    ReadParameter(reader);
                    var parameters = new Dictionary<string, object>();
                    while (reader.BaseStream.Position < message.Length)
                    {
                        var parameter = ReadParameter(reader);
                        parameters[parameter.Key] = parameter.Value;
                    }
                    Execute(statement, parameters, reply);
                    break;
            }
        }

        private static KeyValuePair<string, object> ReadParameter(BinaryReader reader)
        {
            var name = Encoding.Unicode.GetString(reader.ReadBytes(2 * reader.ReadByte()));
            reader.ReadByte();
            switch (reader.ReadByte())
            {
                case 0x26: // INTN
                    reader.ReadByte();
                    int size = reader.ReadByte();
                    return new KeyValuePair<string, object>(name, size == 0 ? null : (object)reader.ReadInt32());
                case 0xE7: // NVARCHAR
                    reader.ReadBytes(7);
                    int length = reader.ReadUInt16();
                    return new KeyValuePair<string, object>(name, length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length)));
                default:
                    // Any other parameter type throws here, whereas SQL Server accepts such
                    // parameters.
                    throw new NotSupportedException("parameter type");
            }
        }

        private static void Execute(string sql, Dictionary<string, object> parameters, BinaryWriter reply)
        {
            lock (_database)
            {
                try
                {
                    using (var command = new SqliteCommand(sql, _database))
                    {
                        foreach (var parameter in parameters)
                            command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                        using (var reader = command.ExecuteReader())
                        {
                            // COLMETADATA: INTN 4 for integer columns, NVARCHAR(4000) for the rest
                            var isInt = new bool[reader.FieldCount];
                            reply.Write((byte)0x81);
                            reply.Write((ushort)isInt.Length);
                            for (int i = 0; i < isInt.Length; i++)
                            {
                                // Every non-integer column is described and sent as NVARCHAR(4000)
                                // text, whereas SQL Server describes each column with its own
                                // type.
                                var code = Type.GetTypeCode(reader.GetFieldType(i));
                                isInt[i] = code >= TypeCode.SByte && code <= TypeCode.UInt64;
                                reply.Write(0);
                                reply.Write((ushort)1);
                                reply.Write(isInt[i] ? new byte[] { 0x26, 4 } : new byte[] { 0xE7, 0x40, 0x1F });
                                if (!isInt[i])
                                    reply.Write(Collation);
                                WriteName(reply, reader.GetName(i));
                            }
                            int rows = 0;
                            for (; reader.Read(); rows++)
                            {
                                reply.Write((byte)0xD1);
                                for (int i = 0; i < isInt.Length; i++)
                                {
                                    var value = reader.GetValue(i);
                                    var text = value is DBNull ? null : Encoding.Unicode.GetBytes(value.ToString());
                                    if (isInt[i])
                                        reply.Write(text == null ? new byte[] { 0 } : new byte[] { 4 });
                                    else
                                        reply.Write((ushort)(text == null ? 0xFFFF : text.Length));
                                    if (text != null)
                                        reply.Write(isInt[i] ? BitConverter.GetBytes(Convert.ToInt32(value)) : text);
                                }
                            }
                            WriteDone(reply, 0x10, rows);
                        }
                    }
                }
                catch (SqliteException e)
                {
                    // Every SQLite error is sent with the fixed number 50000 and one fixed state
                    // and severity, carrying SQLite's message, whereas SQL Server sends those of
                    // the particular error.
                    reply.Write((byte)0xAA);
                    reply.Write((ushort)(14 + 2 * e.Message.Length));
                    reply.Write(50000);
                    reply.Write(new byte[] { 1, 16 });
                    reply.Write((ushort)e.Message.Length);
                    reply.Write(Encoding.Unicode.GetBytes(e.Message));
                    reply.Write(new byte[] { 0, 0 });
                    reply.Write(1);
                    WriteDone(reply, 2, 0);
                }
            }
        }

        private static void WriteName(BinaryWriter writer, string name)
        {
            writer.Write((byte)name.Length);
            writer.Write(Encoding.Unicode.GetBytes(name));
        }

        // DONE: status, current command, row count
        private static void WriteDone(BinaryWriter writer, ushort status, long rows)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write((ushort)0);
            writer.Write(rows);
        }
    }
}
