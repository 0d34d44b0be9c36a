// Stand-in for Unity.Collections (Unity package): NativeArray, NativeList, Allocator and the job field attributes, kept in managed memory.
using System;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4,
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    // Storage shared by a list and the arrays that view it (the structs are copied into jobs by value).
    internal sealed class NativeBuffer<T>
    {
        public T[] items;
        public int length;
    }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private NativeBuffer<T> buffer;
        private int fixedLength;
        private bool deferred; // a list's deferred job array: its length is the list's current length

        internal NativeArray(NativeBuffer<T> buffer, int length, bool deferred)
        {
            this.buffer = buffer;
            fixedLength = length;
            this.deferred = deferred;
        }

        public NativeArray(int length, Allocator allocator)
        {
            buffer = new NativeBuffer<T> { items = new T[length], length = length };
            fixedLength = length;
            deferred = false;
        }

        public bool IsCreated => buffer != null;
        public int Length => buffer == null ? 0 : deferred ? buffer.length : fixedLength;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return buffer.items[index];
            }
            set
            {
                CheckIndex(index);
                buffer.items[index] = value;
            }
        }

        private void CheckIndex(int index)
        {
            if ((uint)index >= (uint)Length)
                throw new IndexOutOfRangeException("Index " + index + " is out of range of '" + Length + "' Length.");
        }

        public static void Copy(NativeArray<T> src, int srcIndex, NativeArray<T> dst, int dstIndex, int length)
        {
            if (length < 0 || srcIndex < 0 || dstIndex < 0 || srcIndex + length > src.Length || dstIndex + length > dst.Length)
                throw new ArgumentOutOfRangeException(nameof(length), "Copy range is out of the arrays' bounds.");
            Array.Copy(src.buffer.items, srcIndex, dst.buffer.items, dstIndex, length);
        }

        public void Dispose()
        {
            buffer = null;
        }
    }

    public struct NativeList<T> : IDisposable where T : unmanaged
    {
        private NativeBuffer<T> buffer;

        public NativeList(int initialCapacity, Allocator allocator)
        {
            buffer = new NativeBuffer<T> { items = new T[Math.Max(initialCapacity, 1)], length = 0 };
        }

        public bool IsCreated => buffer != null;
        public int Length => buffer.length;

        public T this[int index]
        {
            get
            {
                CheckIndex(index);
                return buffer.items[index];
            }
            set
            {
                CheckIndex(index);
                buffer.items[index] = value;
            }
        }

        private void CheckIndex(int index)
        {
            if ((uint)index >= (uint)buffer.length)
                throw new IndexOutOfRangeException("Index " + index + " is out of range in NativeList of '" + buffer.length + "' Length.");
        }

        private void EnsureCapacity(int capacity)
        {
            if (buffer.items.Length < capacity)
                Array.Resize(ref buffer.items, Math.Max(capacity, buffer.items.Length * 2));
        }

        public void Add(T value)
        {
            EnsureCapacity(buffer.length + 1);
            buffer.items[buffer.length++] = value;
        }

        public void Clear()
        {
            buffer.length = 0;
        }

        // Sets the length; new slots are left as they are (zero here, garbage in Unity).
        public void ResizeUninitialized(int length)
        {
            EnsureCapacity(length);
            buffer.length = length;
        }

        // A view of the list's current elements; it goes stale if the list grows past its capacity.
        public NativeArray<T> AsArray()
        {
            return new NativeArray<T>(buffer, buffer.length, false);
        }

        // A view whose length is read when the job runs.
        public NativeArray<T> AsDeferredJobArray()
        {
            return new NativeArray<T>(buffer, 0, true);
        }

        public void Dispose()
        {
            buffer = null;
        }
    }
}
