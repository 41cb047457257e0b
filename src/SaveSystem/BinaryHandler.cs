/*
 * Reads and writes primitive values, arrays and three dictionary shapes to a binary stream, with
 * one method per shape covering both directions. The caller passes either a BinaryWriter or a
 * BinaryReader as an IDisposable, and the method picks saving or loading from its runtime type.
 * Every container handler hands single values to WriteValueAsBinary or ReadValueAsBinary, which
 * switch on the TypeCode of the generic argument. A load must therefore call the same handlers
 * with the same type arguments, in the same order as the save, or the stream falls out of line.
 * GetFileNamesFromLocation lists stored files by bare name.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SaveSystem
{
    public static class BinaryHandler
    {
        /// <summary>
        /// Stream layout: an Int32 entry count, then each key followed by its value, in the
        /// dictionary's enumeration order. On load the ref target is replaced by a new dictionary
        /// presized to the count, so any entries it held are discarded. A key repeated in the
        /// stream makes Add throw.
        /// </summary>
        public static void HandleDictionaryAsBinary<V1, V2>(IDisposable binaryInteracter, ref Dictionary<V1, V2> target)
        {

            BinaryWriter binaryWriter = null;
            BinaryReader binaryReader = null;
            // Direction follows the exact runtime type. Only an object whose type is exactly
            // BinaryWriter is written to; any other object is cast to BinaryReader, and that cast
            // throws if it is neither.
            if (binaryInteracter.GetType() == typeof(BinaryWriter))
            {
                binaryWriter = (BinaryWriter)binaryInteracter;
            }
            else
            {
                binaryReader = (BinaryReader)binaryInteracter;
            }
            if (binaryWriter != null) // Saving
            {
                binaryWriter.Write(target.Count); // Dictionary size
                for (int i = 0; i < target.Count; i++)
                {
                    WriteValueAsBinary<V1>(target.ElementAt(i).Key, binaryWriter);
                    WriteValueAsBinary<V2>(target.ElementAt(i).Value, binaryWriter);
                }
            }
            else // Loading
            {
                int lenght = binaryReader.ReadInt32(); // Dictionary size   
                target = new Dictionary<V1, V2>(lenght);
                for (int i = 0; i < lenght; i++)
                {
                    V1 currentKey = (V1)ReadValueAsBinary<V1>(binaryReader);
                    V2 values = (V2)ReadValueAsBinary<V2>(binaryReader);
                    target.Add(currentKey, values);
                }
            }
        }
        /// <summary>
        /// Same as the plain dictionary form, but each value is an array. Each entry is written as
        /// the key, an Int32 element count, then the elements. Example: {7: [true, false]} becomes
        /// count 1, key 7, length 2, true, false.
        /// </summary>
        public static void HandleDictionaryAsBinary<V1, V2>(IDisposable binaryInteracter, ref Dictionary<V1, V2[]> target)
        {

            BinaryWriter binaryWriter = null;
            BinaryReader binaryReader = null;
            if (binaryInteracter.GetType() == typeof(BinaryWriter))
            {
                binaryWriter = (BinaryWriter)binaryInteracter;
            }
            else
            {
                binaryReader = (BinaryReader)binaryInteracter;
            }
            if (binaryWriter != null) // Saving
            {
                binaryWriter.Write(target.Count); // Dictionary size
                for (int i = 0; i < target.Count; i++)
                {
                    WriteValueAsBinary<V1>(target.ElementAt(i).Key, binaryWriter);
                    var arrary = target.ElementAt(i).Value;

                    WriteValueAsBinary<int>(arrary.Length, binaryWriter);
                    for (int j = 0; j < arrary.Length; j++)
                    {
                        WriteValueAsBinary<V2>(arrary[j], binaryWriter);
                    }
                }
            }
            else // Loading
            {
                int lenght = binaryReader.ReadInt32(); // Dictionary size   
                target = new Dictionary<V1, V2[]>(lenght);
                for (int i = 0; i < lenght; i++)
                {
                    V1 currentKey = (V1)ReadValueAsBinary<V1>(binaryReader);
                    // The length is read as int to match the Int32 written on save;
                    // ReadValueAsBinary returns it boxed, and a boxed int unboxes only to int.
                    var valuesLenght = (int)ReadValueAsBinary<int>(binaryReader);
                    V2[] values = new V2[valuesLenght];
                    for (int j = 0; j < valuesLenght; j++)
                    {
                        values[j] = (V2)ReadValueAsBinary<V2>(binaryReader);
                    }

                    target.Add(currentKey, values);
                }
            }
        }
        /// <summary>
        /// Stores each entry as three values: the pair's Key, the pair's Value, then the mapped
        /// value. Load rebuilds each KeyValuePair from the first two.
        /// </summary>
        public static void HandleDictionaryAsBinary<V1, V2, V3>(IDisposable binaryInteracter, ref Dictionary<KeyValuePair<V1, V2>, V3> target)
        {

            BinaryWriter binaryWriter = null;
            BinaryReader binaryReader = null;
            if (binaryInteracter.GetType() == typeof(BinaryWriter))
            {
                binaryWriter = (BinaryWriter)binaryInteracter;
            }
            else
            {
                binaryReader = (BinaryReader)binaryInteracter;
            }
            if (binaryWriter != null) // Saving
            {
                binaryWriter.Write(target.Count); // Dictionary size
                for (int i = 0; i < target.Count; i++)
                {
                    WriteValueAsBinary<V1>(target.ElementAt(i).Key.Key, binaryWriter);
                    WriteValueAsBinary<V2>(target.ElementAt(i).Key.Value, binaryWriter);
                    WriteValueAsBinary<V3>(target.ElementAt(i).Value, binaryWriter);
                }
            }
            else // Loading
            {
                int lenght = binaryReader.ReadInt32(); // Dictionary size   
                target = new Dictionary<KeyValuePair<V1, V2>, V3>(lenght);
                for (int i = 0; i < lenght; i++)
                {
                    V1 key1 = (V1)ReadValueAsBinary<V1>(binaryReader);
                    V2 key2 = (V2)ReadValueAsBinary<V2>(binaryReader);
                    V3 values = (V3)ReadValueAsBinary<V3>(binaryReader);
                    target.Add(new KeyValuePair<V1, V2>(key1, key2), values);
                }
            }
        }
        /// <summary>
        /// Writes an Int32 length followed by the elements. A null array is saved as length 0, so
        /// it loads back as an empty array rather than null.
        /// </summary>
        public static void HandleArrayAsBinary<T>(IDisposable binaryInteracter, ref T[] target)
        {
            
            BinaryWriter binaryWriter = null;
            BinaryReader binaryReader = null;
            if (binaryInteracter.GetType() == typeof(BinaryWriter))
            {
                binaryWriter = (BinaryWriter)binaryInteracter;
            }
            else
            {
                binaryReader = (BinaryReader)binaryInteracter;
            }
            if (binaryWriter != null) // Saving
            {
                int length = 0;
                if (target != null)
                    length = target.Length;
                WriteValueAsBinary<int>(length, binaryWriter);

                for (int i = 0; i < length; i++)
                {
                    WriteValueAsBinary<T>(target[i], binaryWriter);
                }
            }
            else // Loading
            {
                // The array is built in a local and assigned to target only after every element is
                // read, so a read that throws midway leaves the caller's array unchanged.
                T[] temp = new T[(int)(ReadValueAsBinary<int>(binaryReader))];
                for (int i = 0; i < temp.Length; i++)
                {
                    temp[i] = (T)ReadValueAsBinary<T>(binaryReader);
                }
                target = temp;
            }
        }
        /// <summary>
        /// Single-value counterpart of the container handlers: it either writes target or
        /// overwrites it with the value read, using the same exact-type test for direction.
        /// </summary>
        public static void HandleValueAsBinary<T>(IDisposable binaryInteracter, ref T target) // Encapsulte so it's easier to use for the programmer, so he don't need to know about different stream
        {
            if (binaryInteracter.GetType() == typeof(BinaryWriter))
            {
                WriteValueAsBinary<T>(target, (BinaryWriter)binaryInteracter);
            }
            else
            {
                target = (T)ReadValueAsBinary<T>((BinaryReader)binaryInteracter);
            }
        }
        /// <summary>
        /// Maps the TypeCode of T to the matching BinaryReader call and returns the result boxed,
        /// so callers cast it back to T. Each case must mirror the matching case in
        /// WriteValueAsBinary, or every later read is misaligned.
        /// </summary>
        public static object ReadValueAsBinary<T>(BinaryReader binaryReader)
        {
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    return binaryReader.ReadBoolean();
                case TypeCode.Byte:
                    return binaryReader.ReadByte();
                case TypeCode.Char:
                    return binaryReader.ReadChar();
                case TypeCode.Decimal:
                    return binaryReader.ReadDecimal();
                case TypeCode.Double:
                    return binaryReader.ReadDouble();
                case TypeCode.Int16:
                    return binaryReader.ReadInt16();
                case TypeCode.Int32:
                    return binaryReader.ReadInt32();
                case TypeCode.Int64:
                    return binaryReader.ReadInt64();
                case TypeCode.Single:
                    return binaryReader.ReadSingle();
                case TypeCode.String:
                    return binaryReader.ReadString();
                default:
                    return binaryReader.Read();
            }
        }
        /// <summary>
        /// Casting through object lets the unconstrained T be unboxed to the concrete type its
        /// TypeCode names. Widths follow BinaryWriter: bool and byte take one byte, Int16 two,
        /// Int32 and float four, Int64 and double eight, decimal sixteen; strings are
        /// length-prefixed.
        /// </summary>
        public static void WriteValueAsBinary<T>(T target, BinaryWriter binaryWriter)
        {
            TypeCode typeCode = Type.GetTypeCode(typeof(T));
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    binaryWriter.Write((bool)((object)target));
                    return;
                case TypeCode.Byte:
                    binaryWriter.Write((byte)((object)target));
                    return;
                case TypeCode.Char:
                    binaryWriter.Write((char)((object)target));
                    return;
                case TypeCode.Decimal:
                    binaryWriter.Write((decimal)((object)target));
                    return;
                case TypeCode.Double:
                    binaryWriter.Write((double)((object)target));
                    return;
                case TypeCode.Int16:
                    binaryWriter.Write((Int16)((object)target));
                    return;
                case TypeCode.Int32:
                    binaryWriter.Write((int)((object)target));
                    return;
                case TypeCode.Int64:
                    binaryWriter.Write((Int64)((object)target));
                    return;
                case TypeCode.Single:
                    binaryWriter.Write((float)((object)target));
                    return;
                case TypeCode.String:
                    binaryWriter.Write((string)((object)target));
                    return;
            }
        }


        /// <summary>
        /// Returns the names of files in dataloc that match the search pattern dataSuffix, with the
        /// directory prefix and the extension cut off. The first Remove drops dataloc plus one
        /// separator character; the second cuts the last dataSuffix.Length - 1 characters, which
        /// fits a pattern starting with one wildcard. Example: dataloc "Saves", pattern "*.dat",
        /// file "Saves/slot1.dat" gives "slot1.dat" (length 9), then Remove(9 + 1 - 5 = 5) leaves
        /// "slot1".
        /// </summary>
        public static List<string> GetFileNamesFromLocation(string dataloc, string dataSuffix)
        {
            var layouts = new List<string>();
            layouts.AddRange(Directory.GetFiles(dataloc, dataSuffix));
            for (int i = 0; i < layouts.Count; i++)
            {
                layouts[i] = layouts[i].Remove(0, dataloc.Length + 1);
                layouts[i] = layouts[i].Remove(layouts[i].Length + 1 - dataSuffix.Length);
            }
            return layouts;
        }



    }
}
