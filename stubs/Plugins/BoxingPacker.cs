// Stand-in for the old msgpack C# BoxingPacker (namespace MsgPack): hands on to MessagePack's reader and writer, boxed values in and out.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MessagePack;

namespace MsgPack
{
	public class BoxingPacker
	{
		static readonly UTF8Encoding StrictUtf8 = new UTF8Encoding(false, true);

		public byte[] Pack(object o)
		{
			ArrayBufferWriter<byte> buffer = new ArrayBufferWriter<byte>();
			MessagePackWriter writer = new MessagePackWriter(buffer);
			Write(ref writer, o);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		// Maps as Dictionary<string, object>, arrays as List<object>, text (str, or bin holding UTF-8) as string,
		// whole numbers as int when they fit (else long / ulong), float32 as float, float64 as double.
		public object Unpack(byte[] buf)
		{
			MessagePackReader reader = new MessagePackReader(buf);
			return Read(ref reader);
		}

		static void Write(ref MessagePackWriter w, object o)
		{
			switch (o)
			{
				case null: w.WriteNil(); break;
				case bool b: w.Write(b); break;
				case string s: w.Write(s); break;
				case byte[] bytes: w.Write(bytes); break;
				case float f: w.Write(f); break;
				case double d: w.Write(d); break;
				case ulong u: w.Write(u); break;
				case Enum e: w.Write(Convert.ToInt64(e)); break;
				case sbyte or byte or short or ushort or int or uint or long: w.Write(Convert.ToInt64(o)); break;
				case IDictionary dict:
					w.WriteMapHeader(dict.Count);
					foreach (DictionaryEntry entry in dict) { Write(ref w, entry.Key); Write(ref w, entry.Value); }
					break;
				case IEnumerable seq:
					List<object> items = new List<object>();
					foreach (object item in seq) items.Add(item);
					w.WriteArrayHeader(items.Count);
					foreach (object item in items) Write(ref w, item);
					break;
				default: w.Write(o.ToString()); break;
			}
		}

		static object Read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType)
			{
				case MessagePackType.Nil: r.ReadNil(); return null;
				case MessagePackType.Boolean: return r.ReadBoolean();
				case MessagePackType.Integer:
					if (r.NextCode == MessagePackCode.UInt64)
					{
						ulong u = r.ReadUInt64();
						if (u > long.MaxValue) return u;
						return Narrow((long)u);
					}
					return Narrow(r.ReadInt64());
				case MessagePackType.Float:
					if (r.NextCode == MessagePackCode.Float32) return r.ReadSingle();
					return r.ReadDouble();
				case MessagePackType.String: return r.ReadString();
				case MessagePackType.Binary:
					byte[] bytes = r.ReadBytes().Value.ToArray();
					try { return StrictUtf8.GetString(bytes); }
					catch (DecoderFallbackException) { return bytes; }
				case MessagePackType.Array:
					int n = r.ReadArrayHeader();
					List<object> list = new List<object>(n);
					for (int i = 0; i < n; i++) list.Add(Read(ref r));
					return list;
				case MessagePackType.Map:
					int m = r.ReadMapHeader();
					Dictionary<string, object> map = new Dictionary<string, object>(m);
					for (int i = 0; i < m; i++)
					{
						object key = Read(ref r);
						map[(key == null) ? "" : Convert.ToString(key, System.Globalization.CultureInfo.InvariantCulture)] = Read(ref r);
					}
					return map;
				default: r.Skip(); return null;
			}
		}

		static object Narrow(long v)
		{
			if (v >= int.MinValue && v <= int.MaxValue) return (int)v;
			return v;
		}
	}
}
