#region Namespace

using System.ComponentModel.DataAnnotations;

#endregion

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Sub diagnosis class
    /// </summary>
    public class SubDiagnosis : DiagnosisBase
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Diagnosis object
        /// </summary>        
        public virtual Diagnosis Diagnosis { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SubDiagnosis"/> class
        /// </summary>
        public SubDiagnosis()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubDiagnosis"/> class with parameters
        /// </summary>
        /// <param name="id">Sub diagnosis id</param>
        /// <param name="name">Sub diagnosis name</param>
        public SubDiagnosis(int id, string name)
            : base(id, name)
        {
        }

        #endregion
    }
}
