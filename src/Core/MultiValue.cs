/*
 * Bundles up to five typed values into one object so they can travel as a single event payload.
 * The static MultiValue class only lets the compiler infer type arguments for the generic classes.
 * Each generic class exposes its values as ItemN properties that are set once in the constructor
 * and have private setters. Each also has a zero-based indexer that returns a value boxed as
 * object and throws IndexOutOfRangeException for any other index.
 */
using System;

namespace Core
{
    /// <summary>
    /// Factory overloads infer the type arguments: Create(1, "x") yields a MultiValue&lt;int,
    /// string&gt; without spelling out the types.
    /// </summary>
    public static class MultiValue
    {
        public static MultiValue<T1> Create<T1>(T1 value1)
        {
            return new MultiValue<T1>(value1);
        }

        public static MultiValue<T1, T2> Create<T1, T2>(T1 value1, T2 value2)
        {
            return new MultiValue<T1, T2>(value1, value2);
        }

        public static MultiValue<T1, T2, T3> Create<T1, T2, T3>(T1 value1, T2 value2, T3 value3)
        {
            return new MultiValue<T1, T2, T3>(value1, value2, value3);
        }

        public static MultiValue<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            return new MultiValue<T1, T2, T3, T4>(value1, value2, value3, value4);
        }

        public static MultiValue<T1, T2, T3, T4, T5> Create<T1, T2, T3, T4, T5>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            return new MultiValue<T1, T2, T3, T4, T5>(value1, value2, value3, value4, value5);
        }

    }

    /// <summary>
    /// Single-value holder; Item1 cannot be changed from outside after construction.
    /// </summary>
    public class MultiValue<T1>
    {
        public T1 Item1 { get; private set; }

        public MultiValue(T1 value1)
        {
            Item1 = value1;
        }

        /// <summary>
        /// Untyped access: index 0 returns Item1 boxed, and any other index, negative ones
        /// included, throws.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return Item1;
                }
                throw new IndexOutOfRangeException();
            }
        }

    }

    /// <summary>
    /// Pair holder whose items are fixed from outside once constructed.
    /// </summary>
    public class MultiValue<T1, T2>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }

        public MultiValue(T1 value1, T2 value2)
        {
            Item1 = value1;
            Item2 = value2;
        }

        /// <summary>
        /// Index 0 gives Item1 and 1 gives Item2, both as object, so value types are boxed; a
        /// caller must cast back to the right type.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return Item1;
                    case 1:
                        return Item2;
                }
                throw new IndexOutOfRangeException();
            }
        }

    }



    /// <summary>
    /// Triple holder with items readable by name or by position.
    /// </summary>
    public class MultiValue<T1, T2, T3>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }

        public MultiValue(T1 value1, T2 value2, T3 value3)
        {
            Item1 = value1;
            Item2 = value2;
            Item3 = value3;
        }

        /// <summary>
        /// Valid indices are 0 to 2; for example, this[2] returns Item3 and this[3] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return Item1;
                    case 1:
                        return Item2;
                    case 2:
                        return Item3;
                }
                throw new IndexOutOfRangeException();
            }
        }
    }



    /// <summary>
    /// Four-value holder; Item1 to Item4 map to indices 0 to 3.
    /// </summary>
    public class MultiValue<T1, T2, T3, T4>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
        public T4 Item4 { get; private set; }

        public MultiValue(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            Item1 = value1;
            Item2 = value2;
            Item3 = value3;
            Item4 = value4;
        }

        /// <summary>
        /// The index is one less than the item number, so this[3] is Item4; out-of-range indices
        /// throw rather than return null.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return Item1;
                    case 1:
                        return Item2;
                    case 2:
                        return Item3;
                    case 3:
                        return Item4;
                }
                throw new IndexOutOfRangeException();
            }
        }
    }



    /// <summary>
    /// Five-value holder, the largest arity the factory and the dispatch shorthands support.
    /// </summary>
    public class MultiValue<T1, T2, T3, T4, T5>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
        public T4 Item4 { get; private set; }
        public T5 Item5 { get; private set; }

        public MultiValue(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            Item1 = value1;
            Item2 = value2;
            Item3 = value3;
            Item4 = value4;
            Item5 = value5;
        }

        /// <summary>
        /// Indices 0 to 4 return Item1 to Item5 boxed; anything else throws
        /// IndexOutOfRangeException.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return Item1;
                    case 1:
                        return Item2;
                    case 2:
                        return Item3;
                    case 3:
                        return Item4;
                    case 4:
                        return Item5;
                }
                throw new IndexOutOfRangeException();
            }
        }

    }
}
