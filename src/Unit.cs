using System;
using System.Collections;

namespace BrileMex
{
	/// <summary>
	/// A business unit (prospect, customer or supplier) with its addresses and contacts. Every
	/// setter and method that changes it moves LastEdited on; the windows call touch() after
	/// changing one of its addresses or contacts in place.
	/// </summary>
	public class Unit : IComparable
	{
		private int id;
		private DateTime lastEdited = DateTime.Now;
		private bool isProspect;
		private bool isCustomer;
		private bool isSupplier;
		private string name;
		private string companyRegNumber;
		private uint creditMax;
		private string description;
		private ArrayList addresses = new ArrayList();
		private ArrayList contacts = new ArrayList();

		/// <summary>
		/// 0 until DbManager.Add gives the unit the next free Id.
		/// </summary>
		public int Id {
			get { return id; }
			set { id = value; }
		}

		public DateTime LastEdited {
			get { return lastEdited; }
		}

		public bool IsProspect {
			get { return isProspect; }
			set { isProspect = value; touch(); }
		}

		/// <summary>
		/// Once set by SetAsCustomer or SetAsSupplier, these flags are never cleared.
		/// </summary>
		public bool IsCustomer {
			get { return isCustomer; }
		}

		public bool IsSupplier {
			get { return isSupplier; }
		}

		public string Name {
			get { return name; }
			set { name = value; touch(); }
		}

		public string CompanyRegNumber {
			get { return companyRegNumber; }
			set { companyRegNumber = value; touch(); }
		}

		public uint CreditMax {
			get { return creditMax; }
			set { creditMax = value; touch(); }
		}

		public string Description {
			get { return description; }
			set { description = value; touch(); }
		}

		public IList Addresses {
			get { return addresses; }
		}

		public IList Contacts {
			get { return contacts; }
		}

		public void SetAsCustomer()
		{
			isCustomer = true;
			touch();
		}

		public void SetAsSupplier()
		{
			isSupplier = true;
			touch();
		}

		public void AddAddress(Address address)
		{
			addresses.Add(address);
			touch();
		}

		/// <summary>
		/// The given address becomes the only delivery address of the unit.
		/// </summary>
		public void setAsDeliveryAddress(Address address)
		{
			foreach (Address a in addresses)
				a.Delivery = (a == address);
			touch();
		}

		/// <summary>
		/// The given address becomes the only invoicing address of the unit.
		/// </summary>
		public void setAsInvoicingAddress(Address address)
		{
			foreach (Address a in addresses)
				a.Invoice = (a == address);
			touch();
		}

		/// <summary>
		/// Returns null when no address is marked for delivery.
		/// </summary>
		public Address getDeliveryAddress()
		{
			foreach (Address a in addresses) {
				if (a.Delivery)
					return a;
			}
			return null;
		}

		public void addContact(Contact contact)
		{
			contacts.Add(contact);
			touch();
		}

		public void touch()
		{
			lastEdited = DateTime.Now;
		}

		/// <summary>
		/// Units sort by name.
		/// </summary>
		public int CompareTo(object obj)
		{
			return String.Compare(name, ((Unit) obj).name);
		}
	}
}
