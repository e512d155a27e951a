using System;
using System.Collections.Generic;

namespace VALRELIO.Contracts.Services
{
    /// <summary>
    /// Keeps the page of each key of the main frame.
    /// </summary>
    public class FrameNavigationService : IFrameNavigationService
    {
        private readonly Dictionary<string, Uri> _pagesByKey = new Dictionary<string, Uri>();

        public void Configure(string key, Uri pageUri)
        {
            _pagesByKey[key] = pageUri;
        }
    }
}
