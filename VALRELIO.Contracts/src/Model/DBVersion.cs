using System;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// The program version that last used the database, one row per version applied.
    /// </summary>
    public class DBVersion : IComparable<Version>
    {
        public int Id { get; set; }

        public int ValrelioMajor { get; set; }

        public int ValrelioMinor { get; set; }

        public int ValrelioBuild { get; set; }

        public int ValrelioRevision { get; set; }

        public DateTime AppliedDate { get; set; }

        /// <summary>
        /// Compares this version with a program version, part by part
        /// </summary>
        public int CompareTo(Version version)
        {
            return new Version(ValrelioMajor, ValrelioMinor, ValrelioBuild, ValrelioRevision).CompareTo(version);
        }

        public override string ToString()
        {
            return ValrelioMajor + "." + ValrelioMinor + "." + ValrelioBuild + "." + ValrelioRevision;
        }
    }
}
