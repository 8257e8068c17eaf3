namespace BrileMex
{
	/// <summary>
	/// One address of a unit. Delivery and Invoice are set only through the unit's setAs
	/// methods, so that a unit has at most one of each. An empty field is "", as the windows
	/// expect.
	/// </summary>
	public class Address
	{
		public bool Delivery { get; internal set; }
		public bool Invoice { get; internal set; }
		public string DepartmentName { get; set; } = "";
		public string Address1 { get; set; } = "";
		public string Address2 { get; set; } = "";
		public string PostCode { get; set; } = "";
		public string City { get; set; } = "";
		public string Country { get; set; } = "";
		public string Phone { get; set; } = "";
		public string Fax { get; set; } = "";

		/// <summary>
		/// The one line shown in the contact's address picker.
		/// </summary>
		public override string ToString()
		{
			string line = Address1 + ", " + PostCode + " " + City;
			if (DepartmentName != "")
				line = DepartmentName + ", " + line;
			return line;
		}
	}
}
