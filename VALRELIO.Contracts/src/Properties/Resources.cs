/*
 * Opens the embedded feedback sounds by name. Each property passes one name to Sound, which builds
 * the manifest resource path under the Sounds folder and returns that stream as an
 * UnmanagedMemoryStream.
 */
using System.IO;

namespace VALRELIO.Contracts.Properties
{
    /// <summary>
    /// The feedback sounds, embedded in this assembly. Each read gives a new stream.
    /// </summary>
    internal static class Resources
    {
        internal static UnmanagedMemoryStream Wrong
        {
            get { return Sound("Wrong"); }
        }

        internal static UnmanagedMemoryStream Right
        {
            get { return Sound("Right"); }
        }

        internal static UnmanagedMemoryStream Abort
        {
            get { return Sound("Abort"); }
        }

        internal static UnmanagedMemoryStream CountdownDone
        {
            get { return Sound("CountdownDone"); }
        }

        internal static UnmanagedMemoryStream WrongPassword
        {
            get { return Sound("WrongPassword"); }
        }

        /// <summary>
        /// The name must match an embedded .wav exactly, including case. For an unknown name
        /// GetManifestResourceStream returns null, and the cast hands that null to the caller. The
        /// caller owns any stream it gets and must dispose it.
        /// </summary>
        private static UnmanagedMemoryStream Sound(string name)
        {
            return (UnmanagedMemoryStream)typeof(Resources).Assembly.GetManifestResourceStream(
                "VALRELIO.Contracts.src.Resources.Sounds." + name + ".wav");
        }
    }
}
