using System;

namespace VALRELIO.Contracts.Helpers
{
    /// <summary>
    /// The one random number generator of the program, so values drawn in quick succession
    /// differ.
    /// </summary>
    public static class RandomSingleton
    {
        private static readonly Random _instance = new Random();

        public static Random Instance
        {
            get { return _instance; }
        }
    }
}
