// Stand-in for the Unity engine: NativeArray<T> backed by an ordinary managed array.

using System;

namespace Unity.Collections
{
    /// <summary>
    /// Allocation kinds. The stand-in keeps them only for source compatibility; every array lives
    /// on the managed heap.
    /// </summary>
    public enum Allocator
    {
        Invalid,
        None,
        Temp,
        TempJob,
        Persistent
    }

    /// <summary>
    /// Fixed-length array value. Copies of the struct share one backing array, as in Unity, so a
    /// job struct copied onto a worker thread writes into the same storage the caller reads.
    /// </summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] array;

        public NativeArray(int length, Allocator allocator)
        {
            array = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            this.array = (T[])array.Clone();
        }

        public NativeArray(NativeArray<T> array, Allocator allocator)
        {
            this.array = (T[])array.array.Clone();
        }

        public T this[int index]
        {
            get
            {
                return array[index];
            }
            set
            {
                array[index] = value;
            }
        }

        /// <summary>
        /// Number of elements; 0 for a default or disposed instance.
        /// </summary>
        public int Length
        {
            get
            {
                return array == null ? 0 : array.Length;
            }
        }

        /// <summary>
        /// False for a default or disposed instance.
        /// </summary>
        public bool IsCreated => array != null;

        /// <summary>
        /// The backing array itself (no copy), for other stand-in types in this assembly.
        /// </summary>
        internal T[] Buffer => array;

        /// <summary>
        /// Drops this copy's reference to the storage; other copies keep theirs.
        /// </summary>
        public void Dispose()
        {
            array = null;
        }

        /// <summary>
        /// A new managed array holding a copy of the elements.
        /// </summary>
        public T[] ToArray()
        {
            return array == null ? new T[0] : (T[])array.Clone();
        }
    }
}
