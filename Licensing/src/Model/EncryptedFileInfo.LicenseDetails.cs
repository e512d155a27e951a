/*
 * Adds three fields to the partial EncryptedFileInfo class: PsychName, RegCode and an ExpiryDate
 * that may be absent.
 */
using Licensing.Extensions;
using System;

namespace Licensing.Model
{
	public partial class EncryptedFileInfo
	{
		public string PsychName { get; set; }
		public string RegCode { get; set; }
		public DateTime? ExpiryDate { get; set; }
	}
}
