// Stand-in for the closed engine's CommonLang.IO: little-endian binary streams, the externalizable
// contract, the [MessageType] attribute and the message codec (message id <-> type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using CommonLang.Protocol;

namespace CommonLang.IO
{
    public interface IExternalizable
    {
        void WriteExternal(IOutputStream output);
        void ReadExternal(IInputStream input);
    }

    public interface IOutputStream
    {
        void PutBool(bool value);
        void PutU8(byte value);
        void PutS16(short value);
        void PutS32(int value);
        void PutS64(long value);
        void PutF32(float value);
        void PutUTF(string value);
        void PutExt<T>(T value) where T : IExternalizable;
        void PutList<T>(List<T> list, Action<T> putItem);
    }

    public interface IInputStream
    {
        bool GetBool();
        byte GetU8();
        short GetS16();
        int GetS32();
        long GetS64();
        float GetF32();
        string GetUTF();
        T GetExt<T>() where T : IExternalizable, new();
        List<T> GetList<T>(Func<T> getItem);
    }

    /// <summary>
    /// Writes little-endian values into a System.IO.Stream. Strings are a 32-bit byte count (-1 for
    /// null) and UTF-8 bytes; an object written by PutExt is a presence flag and its own
    /// WriteExternal; a list is a 32-bit count (-1 for null) and each element.
    /// </summary>
    public class OutputStream : IOutputStream
    {
        private Stream mStream;
        private readonly byte[] mBuffer = new byte[8];

        public OutputStream(Stream stream, MessageCodec codec)
        {
            mStream = stream;
            Codec = codec;
        }

        public MessageCodec Codec { get; private set; }

        public Stream Stream
        {
            get { return mStream; }
        }

        public void SetStream(Stream stream)
        {
            mStream = stream;
        }

        private void PutBytes(int count)
        {
            mStream.Write(mBuffer, 0, count);
        }

        public void PutBool(bool value)
        {
            PutU8(value ? (byte)1 : (byte)0);
        }

        public void PutU8(byte value)
        {
            mStream.WriteByte(value);
        }

        public void PutS16(short value)
        {
            mBuffer[0] = (byte)value;
            mBuffer[1] = (byte)(value >> 8);
            PutBytes(2);
        }

        public void PutS32(int value)
        {
            for (int i = 0; i < 4; i++)
            {
                mBuffer[i] = (byte)(value >> (8 * i));
            }
            PutBytes(4);
        }

        public void PutS64(long value)
        {
            for (int i = 0; i < 8; i++)
            {
                mBuffer[i] = (byte)(value >> (8 * i));
            }
            PutBytes(8);
        }

        public void PutF32(float value)
        {
            PutS32(BitConverter.SingleToInt32Bits(value));
        }

        public void PutUTF(string value)
        {
            if (value == null)
            {
                PutS32(-1);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            PutS32(bytes.Length);
            mStream.Write(bytes, 0, bytes.Length);
        }

        public void PutExt<T>(T value) where T : IExternalizable
        {
            if (value == null)
            {
                PutBool(false);
                return;
            }
            PutBool(true);
            value.WriteExternal(this);
        }

        public void PutList<T>(List<T> list, Action<T> putItem)
        {
            if (list == null)
            {
                PutS32(-1);
                return;
            }
            PutS32(list.Count);
            foreach (T item in list)
            {
                putItem(item);
            }
        }
    }

    /// <summary>
    /// Reads what OutputStream writes.
    /// </summary>
    public class InputStream : IInputStream
    {
        private Stream mStream;
        private readonly byte[] mBuffer = new byte[8];

        public InputStream(Stream stream, MessageCodec codec)
        {
            mStream = stream;
            Codec = codec;
        }

        public MessageCodec Codec { get; private set; }

        public Stream Stream
        {
            get { return mStream; }
        }

        public void SetStream(Stream stream)
        {
            mStream = stream;
        }

        private void GetBytes(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = mStream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
        }

        public bool GetBool()
        {
            return GetU8() != 0;
        }

        public byte GetU8()
        {
            int b = mStream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return (byte)b;
        }

        public short GetS16()
        {
            GetBytes(mBuffer, 2);
            return (short)(mBuffer[0] | (mBuffer[1] << 8));
        }

        public int GetS32()
        {
            GetBytes(mBuffer, 4);
            return mBuffer[0] | (mBuffer[1] << 8) | (mBuffer[2] << 16) | (mBuffer[3] << 24);
        }

        public long GetS64()
        {
            GetBytes(mBuffer, 8);
            long value = 0;
            for (int i = 7; i >= 0; i--)
            {
                value = (value << 8) | mBuffer[i];
            }
            return value;
        }

        public float GetF32()
        {
            return BitConverter.Int32BitsToSingle(GetS32());
        }

        public string GetUTF()
        {
            int len = GetS32();
            if (len < 0)
            {
                return null;
            }
            byte[] bytes = new byte[len];
            GetBytes(bytes, len);
            return Encoding.UTF8.GetString(bytes);
        }

        public T GetExt<T>() where T : IExternalizable, new()
        {
            if (!GetBool())
            {
                return default(T);
            }
            T value = new T();
            value.ReadExternal(this);
            return value;
        }

        public List<T> GetList<T>(Func<T> getItem)
        {
            int count = GetS32();
            if (count < 0)
            {
                return null;
            }
            List<T> list = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(getItem());
            }
            return list;
        }
    }
}

namespace CommonLang.IO.Attribute
{
    /// <summary>
    /// The id a message type is written under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class MessageTypeAttribute : System.Attribute
    {
        public int MessageID { get; private set; }

        public MessageTypeAttribute(int id)
        {
            MessageID = id;
        }
    }
}

namespace CommonLang.Protocol
{
    /// <summary>
    /// Maps message ids to types and back, from the [MessageType] attributes of every loaded
    /// assembly. Assemblies loaded later are scanned when a lookup misses.
    /// </summary>
    public class MessageCodec
    {
        private readonly Dictionary<int, Type> mIdToType = new Dictionary<int, Type>();
        private readonly Dictionary<Type, int> mTypeToId = new Dictionary<Type, int>();
        private readonly HashSet<Assembly> mScanned = new HashSet<Assembly>();

        public MessageCodec()
        {
        }

        private void Scan()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!mScanned.Add(asm) || asm.IsDynamic)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null)
                    {
                        continue;
                    }
                    CommonLang.IO.Attribute.MessageTypeAttribute attr = t.GetCustomAttribute<CommonLang.IO.Attribute.MessageTypeAttribute>(false);
                    if (attr != null)
                    {
                        Register(attr.MessageID, t);
                    }
                }
            }
        }

        private void Register(int id, Type type)
        {
            Type old;
            if (mIdToType.TryGetValue(id, out old) && old != type)
            {
                throw new InvalidOperationException(string.Format("Message id {0} used by both {1} and {2}", id, old.FullName, type.FullName));
            }
            mIdToType[id] = type;
            mTypeToId[type] = id;
        }

        public bool TryGetTypeID(Type type, out int id)
        {
            lock (this)
            {
                if (!mTypeToId.TryGetValue(type, out id))
                {
                    Scan();
                    return mTypeToId.TryGetValue(type, out id);
                }
                return true;
            }
        }

        public int GetTypeID(Type type)
        {
            int id;
            if (!TryGetTypeID(type, out id))
            {
                throw new InvalidOperationException("No [MessageType] on " + type.FullName);
            }
            return id;
        }

        public Type GetType(int id)
        {
            lock (this)
            {
                Type type;
                if (!mIdToType.TryGetValue(id, out type))
                {
                    Scan();
                    mIdToType.TryGetValue(id, out type);
                }
                return type;
            }
        }
    }
}
