// Stand-in for SQL Server, not SQL Server itself: a small TDS server on 127.0.0.1 that serves the
// program's System.Data.SqlClient and hands the SQL on to SQLite, rewriting only the T-SQL that
// DAL's ConnectDB and schema use. On a new database file it first runs the schema file.
// Usage: dotnet SqlServer.dll <port> <database file> <schema file>
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
Encoding gbk = Encoding.GetEncoding(936);   // the collation we announce: LCID 0x0804, Chinese_PRC_CI_AS
byte[] collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
string connectionString = "Data Source=" + args[1];
if (!File.Exists(args[1]))
{
    using var db = new SqliteConnection(connectionString);
    db.Open();
    Execute(db, File.ReadAllText(args[2]), []);
}
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + args[0] + ", database " + args[1]);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    using var stream = client.GetStream();
    using var db = new SqliteConnection(connectionString);
    db.Open();
    while (true)
    {
        int type;
        byte[] message;
        try { (type, message) = ReadMessage(stream); }
        catch (IOException) { return; }
        byte[] reply;
        try
        {
            // Any login is acknowledged without checking user or password, unlike SQL Server,
            // which rejects bad credentials; other message types get only an empty DONE.
            reply = type switch
            {
                0x12 => new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2 }, // PRELOGIN: version, no encryption
                0x10 => LoginAck(),
                0x01 => Execute(db, Encoding.Unicode.GetString(message.AsSpan(BitConverter.ToInt32(message))), []),   // SQL batch after ALL_HEADERS
                0x03 => Rpc(db, message),
                _ => Done(new BinaryWriter(new MemoryStream()), 0, 0),
            };
        }
        catch (Exception e) { reply = Error(e.Message); }
        Send(stream, reply);
    }
}

(int, byte[]) ReadMessage(Stream stream)    // packets up to the end-of-message bit
{
    var body = new MemoryStream();
    var header = new byte[8];
    while (true)
    {
        stream.ReadExactly(header);
        var data = new byte[(header[2] << 8 | header[3]) - 8];
        stream.ReadExactly(data);
        body.Write(data);
        if ((header[1] & 1) != 0) return (header[0], body.ToArray());
    }
}

void Send(Stream stream, byte[] reply)     // tabular result packets of at most 4096 bytes
{
    for (int offset = 0, id = 1; ; offset += 4088, id++)
    {
        int n = Math.Min(4088, reply.Length - offset);
        bool last = offset + n == reply.Length;
        stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id, 0 });
        stream.Write(reply, offset, n);
        if (last) return;
    }
}

byte[] LoginAck()
{
    var w = new BinaryWriter(new MemoryStream());
    byte[] name = Encoding.Unicode.GetBytes("stand-in");
    w.Write((byte)0xAD); w.Write((short)(10 + name.Length));
    w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 15, 0, 0, 0 });
    w.Write(new byte[] { 0xE3, 8, 0, 7, 5 }); w.Write(collation); w.Write((byte)0);   // ENVCHANGE: SQL collation
    return Done(w, 0, 0);
}

byte[] Rpc(SqliteConnection db, byte[] message)    // sp_executesql: @stmt, @params, then the named parameters
{
    var r = new BinaryReader(new MemoryStream(message));
    r.ReadBytes(r.ReadInt32() - 4);    // ALL_HEADERS
    r.ReadBytes(6);                     // 0xFFFF, procedure 10, option flags
    var parameters = new List<(string, object)>();
    while (r.BaseStream.Position < r.BaseStream.Length)
    {
        string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
        r.ReadByte();
        parameters.Add((name, ReadValue(r)));
    }
    return Execute(db, (string)parameters[0].Item2, parameters.Skip(2));
}

object ReadValue(BinaryReader r)
{
    byte type = r.ReadByte();
    if (type == 0x23)   // TEXT
    {
        r.ReadInt32(); r.ReadBytes(5);
        int n = r.ReadInt32();
        return n < 0 ? DBNull.Value : gbk.GetString(r.ReadBytes(n));
    }
    if (type != 0xE7 && type != 0xA7 && type != 0xA5 && type != 0xAD) throw new NotSupportedException("TDS type " + type);
    int max = r.ReadUInt16();
    if (type == 0xE7 || type == 0xA7) r.ReadBytes(5);
    byte[] b;
    if (max == 0xFFFF)  // PLP: total length, then chunks up to a zero length
    {
        if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
        var chunks = new MemoryStream();
        for (int n; (n = r.ReadInt32()) != 0;) chunks.Write(r.ReadBytes(n));
        b = chunks.ToArray();
    }
    else
    {
        int n = r.ReadUInt16();
        if (n == 0xFFFF) return DBNull.Value;
        b = r.ReadBytes(n);
    }
    return type == 0xE7 ? Encoding.Unicode.GetString(b) : type == 0xA7 ? gbk.GetString(b) : b;
}

byte[] Execute(SqliteConnection db, string sql, IEnumerable<(string, object)> parameters)
{
    sql = Regex.Replace(sql, @"\bdbo\.", "", RegexOptions.IgnoreCase);
    // TOP becomes LIMIT only when the whole batch starts with select top n, unlike SQL Server,
    // which accepts TOP in any SELECT.
    sql = Regex.Replace(sql, @"^\s*select\s+top\s+(\d+)\s+(.*)$", "select $2 limit $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    // Every spaced + becomes SQLite's || concatenation, so two numbers are joined as text, unlike
    // SQL Server, where + adds them.
    sql = Regex.Replace(sql, @"\s\+\s", " || ");
    sql = Regex.Replace(sql, @"getdate\(\)", "(datetime('now','localtime'))", RegexOptions.IgnoreCase);
    sql = Regex.Replace(sql, @"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
    using var cmd = db.CreateCommand();
    cmd.CommandText = sql;
    foreach (var (name, value) in parameters) cmd.Parameters.AddWithValue(name, value);
    using var reader = cmd.ExecuteReader();
    var w = new BinaryWriter(new MemoryStream());
    if (reader.FieldCount == 0) return Done(w, 0x10, reader.RecordsAffected);
    var kinds = new char[reader.FieldCount];   // i: INTN, b: VARBINARY(max), s: NVARCHAR(max); by declared type
    for (int i = 0; i < kinds.Length; i++)
    {
        string t = reader.GetDataTypeName(i).ToUpperInvariant();
        // The type comes only from the declared type name: integer columns go out as 8-byte INTN
        // and all others as varbinary(max) or nvarchar(max), unlike SQL Server, which reports each
        // column's real type and length.
        kinds[i] = t.Contains("INT") ? 'i' : t.Contains("IMAGE") || t.Contains("BLOB") || t.Contains("BINARY") ? 'b' : 's';
    }
    w.Write((byte)0x81); w.Write((short)kinds.Length);    // COLMETADATA
    for (int i = 0; i < kinds.Length; i++)
    {
        w.Write(0); w.Write((short)1);
        if (kinds[i] == 'i') w.Write(new byte[] { 0x26, 8 });
        else { w.Write((byte)(kinds[i] == 'b' ? 0xA5 : 0xE7)); w.Write((ushort)0xFFFF); if (kinds[i] == 's') w.Write(collation); }
        w.Write((byte)reader.GetName(i).Length); w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
    }
    int count = 0;
    for (; reader.Read(); count++)
    {
        w.Write((byte)0xD1);
        var row = new object[kinds.Length];
        reader.GetValues(row);
        for (int i = 0; i < kinds.Length; i++)
        {
            if (kinds[i] == 'i') { if (row[i] is DBNull) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToInt64(row[i])); } }
            else if (row[i] is DBNull) w.Write(ulong.MaxValue);
            else
            {
                byte[] b = row[i] as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                w.Write((long)b.Length);
                if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                w.Write(0);
            }
        }
    }
    return Done(w, 0x10, count);
}

byte[] Error(string text)
{
    var w = new BinaryWriter(new MemoryStream());
    byte[] message = Encoding.Unicode.GetBytes(text), server = Encoding.Unicode.GetBytes("stand-in");
    w.Write((byte)0xAA); w.Write((short)(14 + message.Length + server.Length));
    w.Write(50000); w.Write((byte)1); w.Write((byte)16);
    w.Write((short)(message.Length / 2)); w.Write(message);
    w.Write((byte)(server.Length / 2)); w.Write(server); w.Write((byte)0); w.Write(1);
    return Done(w, 0x02, 0);
}

byte[] Done(BinaryWriter w, short status, long count)
{
    w.Write((byte)0xFD); w.Write(status); w.Write((short)0); w.Write(count);
    return ((MemoryStream)w.BaseStream).ToArray();
}
