using System;
using System.Collections.ObjectModel;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// A patient with the results of the tests taken. Two patients are equal when their names,
    /// gender and date of birth are equal, so an imported row finds the stored patient again.
    /// </summary>
    public class Patient
    {
        private ObservableCollection<TestResult> _wmtResults;

        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Gets the initials, the only part of the name written to the CSV logs
        /// </summary>
        public string Initials
        {
            get
            {
                return (string.IsNullOrEmpty(FirstName) ? string.Empty : FirstName.Substring(0, 1)) +
                       (string.IsNullOrEmpty(LastName) ? string.Empty : LastName.Substring(0, 1));
            }
            private set { }
        }

        public Gender Gender { get; set; }

        public Education Education { get; set; }

        public virtual DateOfBirth DateOfBirth { get; set; }

        public virtual Diagnosis Diagnosis { get; set; }

        public virtual SubDiagnosis SubDiagnosis { get; set; }

        public string Specify { get; set; }

        /// <summary>
        /// Gets or sets the soft-delete flag: a deleted patient stays in the database
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the tests taken, the other side of TestResult.Patient
        /// </summary>
        public virtual ObservableCollection<TestResult> WmtResults
        {
            get { return _wmtResults ?? (_wmtResults = new ObservableCollection<TestResult>()); }
            set { _wmtResults = value; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as Patient;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return FirstName == other.FirstName && LastName == other.LastName && Gender == other.Gender &&
                   Nullable.Equals(DateOfBirth == null ? (DateTime?)null : DateOfBirth.Date,
                       other.DateOfBirth == null ? (DateTime?)null : other.DateOfBirth.Date);
        }

        public override int GetHashCode()
        {
            return ((FirstName ?? string.Empty) + "|" + (LastName ?? string.Empty)).GetHashCode();
        }

        public override string ToString()
        {
            return "Patient " + Id + " " + Initials;
        }
    }
}
