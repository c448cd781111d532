// Stand-in for the Photon wire protocol: the framing shared by this client stand-in and the game's server stand-in.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Frames are [int32 big-endian payload length][payload]. Payload: kind byte (0 connect + app name string,
    /// 2 operation request, 3 operation response, 4 event); for 2-4: code byte, parameter count byte, then per
    /// parameter key byte, type tag byte, value. All numbers are big-endian.
    /// Tags: 0 null, 'i' int32, 's' string (int32 length + UTF-8), 'x' byte[] (int32 length + bytes).
    /// </summary>
    public static class Protocol
    {
        public const byte KindConnect = 0, KindOperationRequest = 2, KindOperationResponse = 3, KindEvent = 4;
        public const int MaxFrameLength = 16 * 1024 * 1024;

        public static void WriteConnect(Stream s, string appName)
        {
            var p = new MemoryStream();
            p.WriteByte(KindConnect);
            WriteBytes(p, Encoding.UTF8.GetBytes(appName ?? ""));
            Send(s, p);
        }

        public static void WriteFrame(Stream s, byte kind, byte code, Dictionary<byte, object> parameters)
        {
            if (kind != KindOperationRequest && kind != KindOperationResponse && kind != KindEvent)
                throw new ArgumentException("WriteFrame: bad message kind " + kind);
            int count = parameters == null ? 0 : parameters.Count;
            if (count > 255) throw new ArgumentException("WriteFrame: more than 255 parameters");
            var p = new MemoryStream();
            p.WriteByte(kind);
            p.WriteByte(code);
            p.WriteByte((byte)count);
            if (parameters != null)
                foreach (var kv in parameters) { p.WriteByte(kv.Key); WriteValue(p, kv.Value); }
            Send(s, p);
        }

        /// <summary>Reads one frame; false at a clean end of stream. A frame cut short throws EndOfStreamException.</summary>
        public static bool ReadFrame(Stream s, out byte kind, out byte code,
            out Dictionary<byte, object> parameters, out string appName)
        {
            kind = 0; code = 0; parameters = null; appName = null;
            var head = new byte[4];
            int got = 0;
            while (got < 4)
            {
                int n = s.Read(head, got, 4 - got);
                if (n <= 0) { if (got == 0) return false; throw new EndOfStreamException("frame header cut short"); }
                got += n;
            }
            int len = BinaryPrimitives.ReadInt32BigEndian(head);
            if (len < 1 || len > MaxFrameLength) throw new InvalidDataException("bad frame length " + len);
            var r = new Reader(ReadExactly(s, len));
            kind = r.Byte();
            if (kind == KindConnect) { appName = r.String(); return true; }
            if (kind != KindOperationRequest && kind != KindOperationResponse && kind != KindEvent)
                throw new InvalidDataException("unknown message kind " + kind);
            code = r.Byte();
            int count = r.Byte();
            parameters = new Dictionary<byte, object>(count);
            for (int i = 0; i < count; i++) { byte key = r.Byte(); parameters[key] = r.Value(); }
            return true;
        }

        static void Send(Stream s, MemoryStream payload)
        {
            var frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32BigEndian(frame, (int)payload.Length);
            payload.GetBuffer().AsSpan(0, (int)payload.Length).CopyTo(frame.AsSpan(4));
            lock (s) { s.Write(frame, 0, frame.Length); s.Flush(); }
        }

        static void WriteBytes(Stream p, byte[] bytes)
        {
            Span<byte> b = stackalloc byte[4];
            BinaryPrimitives.WriteInt32BigEndian(b, bytes.Length);
            p.Write(b);
            p.Write(bytes, 0, bytes.Length);
        }

        static void WriteValue(Stream p, object v)
        {
            Span<byte> b = stackalloc byte[4];
            switch (v)
            {
                case null: p.WriteByte(0); break;
                case int x: p.WriteByte((byte)'i'); BinaryPrimitives.WriteInt32BigEndian(b, x); p.Write(b); break;
                case string x: p.WriteByte((byte)'s'); WriteBytes(p, Encoding.UTF8.GetBytes(x)); break;
                case byte[] x: p.WriteByte((byte)'x'); WriteBytes(p, x); break;
                // Only null, int, string and byte[] values can be sent, and any other type throws
                // here; Photon's serialization also handles types such as bool, short, long,
                // float, arrays and hashtables.
                default: throw new ArgumentException("Protocol: unsupported parameter type " + v.GetType().FullName);
            }
        }

        static byte[] ReadExactly(Stream s, int len)
        {
            var buf = new byte[len];
            int got = 0;
            while (got < len)
            {
                int n = s.Read(buf, got, len - got);
                if (n <= 0) throw new EndOfStreamException("frame cut short");
                got += n;
            }
            return buf;
        }

        sealed class Reader
        {
            readonly byte[] buf; int pos;
            public Reader(byte[] b) { buf = b; }

            public ReadOnlySpan<byte> Take(int n)
            {
                if (n < 0 || pos + n > buf.Length) throw new InvalidDataException("frame too short");
                var span = new ReadOnlySpan<byte>(buf, pos, n);
                pos += n;
                return span;
            }

            public byte Byte() { return Take(1)[0]; }
            public byte[] Bytes() { return Take(BinaryPrimitives.ReadInt32BigEndian(Take(4))).ToArray(); }
            public string String() { return Encoding.UTF8.GetString(Bytes()); }

            public object Value()
            {
                byte tag = Byte();
                switch (tag)
                {
                    case 0: return null;
                    case (byte)'i': return BinaryPrimitives.ReadInt32BigEndian(Take(4));
                    case (byte)'s': return String();
                    case (byte)'x': return Bytes();
                    default: throw new InvalidDataException("Protocol: unknown type tag " + tag);
                }
            }
        }
    }
}
