/*
 * Wraps one Address as a Gtk TreeNode so that a NodeStore can show it as a row in a NodeView. Each
 * TreeNodeValue attribute ties a property to a column index from 0 to 9, and AddressWindow binds
 * its renderers by those same indices. Every property reads through thisAddress, and the string
 * properties also write back to it; Delivery and Invoice have getters only.
 */
using Gtk;

namespace BrileMex
{
	public class AddressNode : TreeNode
	{
		private Address thisAddress;

		public AddressNode (Address address)
		{
			this.thisAddress = address;
		}

		public Address ThisAddress {
			get { return this.thisAddress; }
		}
		/// <summary>
		/// Column numbers here must stay in step with the last argument of AddressWindow's
		/// AppendColumn calls, or a renderer will show the wrong property.
		/// </summary>
		[TreeNodeValue(Column=0)]
		public bool Delivery {
			get { return thisAddress.Delivery; }
		}
		[TreeNodeValue(Column=1)]
		public bool Invoice {
			get { return thisAddress.Invoice; }
		}
		[TreeNodeValue(Column=2)]
		public string DepartmentName {
			get { return thisAddress.DepartmentName; }
			set { thisAddress.DepartmentName = value; }
		}
		[TreeNodeValue(Column=3)]
		public string Address1 {
			get { return thisAddress.Address1; }
			set { thisAddress.Address1 = value; }
		}
		[TreeNodeValue(Column=4)]
		public string Address2 {
			get { return thisAddress.Address2; }
			set { thisAddress.Address2 = value; }
		}
		[TreeNodeValue(Column=5)]
		public string PostCode {
			get { return thisAddress.PostCode; }
			set { thisAddress.PostCode = value; }
		}
		[TreeNodeValue(Column=6)]
		public string City {
			get { return thisAddress.City; }
			set { thisAddress.City = value; }
		}
		[TreeNodeValue(Column=7)]
		public string Country {
			get { return thisAddress.Country; }
			set { thisAddress.Country = value; }
		}
		[TreeNodeValue(Column=8)]
		public string Phone {
			get { return thisAddress.Phone; }
			set { thisAddress.Phone = value; }
		}
		[TreeNodeValue(Column=9)]
		public string Fax {
			get { return thisAddress.Fax; }
			set { thisAddress.Fax = value; }
		}
	}
}
