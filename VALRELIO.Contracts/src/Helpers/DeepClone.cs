using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace VALRELIO.Contracts.Helpers
{
    public static class DeepClone
    {
        /// <summary>
        /// Deep Clone an object.  Object must be serializable with BinaryFormatter or
        /// an exception will be thrown
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <param name="source">Object to be cloned</param>
        /// <returns>new cloned object</returns>
        public static T Clone<T>(T source)
        {
            // The type check runs before the null check, so a non-serializable type throws even
            // when source is null.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }
            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }
            // Serializing into memory and reading back gives a copy that shares no references with
            // source. Every object in the graph must be serializable.
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewind the stream, because Serialize leaves the position at the end.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
