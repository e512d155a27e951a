using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Represents a diagnosis together with its sub diagnoses
    /// </summary>
    public class Diagnosis : DiagnosisBase
    {
        private ObservableCollection<SubDiagnosis> _subDiagnoses;
        /// <summary>
        /// Gets and Sets the sub diagnoses
        /// </summary>
        public virtual ObservableCollection<SubDiagnosis> SubDiagnoses
        {
            // Created on first read, so callers never see null and can add sub diagnoses without
            // setting the collection first; a null assigned through the setter is replaced by a
            // new empty collection on the next read.
            get { return _subDiagnoses ?? (_subDiagnoses = new ObservableCollection<SubDiagnosis>()); }
            set { _subDiagnoses = value; }
        }

        /// <summary>
        /// Private so application code must supply an id and name through the public constructor.
        /// </summary>
        private Diagnosis()
        {
            //required by serialization
        }

        /// <summary>
        /// Constructor setting the required properties of this object
        /// </summary>
        public Diagnosis(int id, string name) : base(id, name)
        {

        }

        /// <summary>
        /// Stores default diagnosis names for TBI
        /// </summary>
        public static string TBI = "Traumatic Brain Injury";
        /// <summary>
        /// These are public static fields rather than constants, so any code can reassign them and
        /// change the label everywhere it is read.
        /// </summary>
        public static string MildNormal = "Mild head injury (GCS 13-15) with normal brain scan";
        public static string MildAbnormal = "Mild head injury (GCS 13-15) with abnormal brain scan";
        public static string ModerateNormal = "Moderate brain injury (GCS 9-12) with normal brain scan";
        public static string ModerateAbnormal =
            "Moderate brain injury (GCS 9-12) with abnormal brain scan";
        public static string SevereNormal = "Severe brain injury (GCS 8 or less) with normal brain scan";
        public static string SevereAbnormal = "Severe brain injury (GCS 8 or less) with abnormal brain scan";
        public static string InsufficientMild = "Insufficient data to determine head injury severity, probably mild";
        public static string InsufficientModerateSevere = "Insufficient data to determine head injury severity, probably moderate-severe";
    }
}
