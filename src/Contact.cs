using System;

namespace BrileMex
{
	/// <summary>
	/// A person at a unit. PostalAddress is one of the unit's own addresses, or null. The dates
	/// count only while HasBeenContacted or ShouldBeContacted is set. An empty text is "".
	/// </summary>
	public class Contact
	{
		public string Firstname { get; set; } = "";
		public string Lastname { get; set; } = "";
		public string Position { get; set; } = "";
		public string EmailAddress { get; set; } = "";
		public string DirectPhone { get; set; } = "";
		public string MobilePhone { get; set; } = "";
		public string Note { get; set; } = "";
		public bool ReceivesEmailInfo { get; set; }
		public bool SelectedForCampaign { get; set; }
		public bool HasBeenContacted { get; set; }
		public bool ShouldBeContacted { get; set; }
		public DateTime LastContactDate { get; set; }
		public DateTime NextContactDate { get; set; }
		public Address PostalAddress { get; set; }
	}
}
