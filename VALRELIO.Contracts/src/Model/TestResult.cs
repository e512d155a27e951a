using System;
using System.Collections.Generic;
using VALRELIO.Contracts.Model.RespLogs;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Base of a test taken by a patient, holding the response logs written during it.
    /// </summary>
    public class TestResult
    {
        private ICollection<RespLog> _respLogs;

        public int Id { get; set; }

        public virtual Patient Patient { get; set; }

        public DateTime TestDate { get; set; }

        public virtual ICollection<RespLog> RespLogs
        {
            get { return _respLogs ?? (_respLogs = new List<RespLog>()); }
            set { _respLogs = value; }
        }
    }
}
