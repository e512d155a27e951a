using System;

namespace VALRELIO.Contracts.Model
{
    /// <summary>
    /// Date of birth of a patient, kept as its own row.
    /// </summary>
    public class DateOfBirth
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }

        public DateOfBirth()
        {
        }

        public DateOfBirth(DateTime date)
        {
            Date = date.Date;
        }

        public override string ToString()
        {
            return Date.ToShortDateString();
        }
    }
}
