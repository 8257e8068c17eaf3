/*
 * Wraps one Contact as a Gtk TreeNode for a NodeView row, with TreeNodeValue columns 0 to 7. The
 * name, position, note and two bool properties read and write through thisContact. The two date
 * columns have getters only: they return the date as a short date string in the current culture,
 * or an empty string when the matching Contact flag is false.
 */
using Gtk;

namespace BrileMex
{
	public class ContactNode : TreeNode
	{
		private Contact thisContact;

		public ContactNode (Contact contact)
		{
			this.thisContact = contact;
		}

		public Contact ThisContact {
			get { return this.thisContact; }
		}
		[TreeNodeValue(Column=0)]
		public string Firstname{
			get {return thisContact.Firstname;}
			set {thisContact.Firstname = value;}
		}
		[TreeNodeValue(Column=1)]
		public string Lastname{
			get {return thisContact.Lastname;}
			set {thisContact.Lastname = value;}
		}
		[TreeNodeValue(Column=2)]
		public string Position{
			get {return thisContact.Position;}
			set {thisContact.Position = value;}
		}
		/// <summary>
		/// The date is formatted only when HasBeenContacted is true; otherwise the cell is empty,
		/// whatever LastContactDate holds.
		/// </summary>
		[TreeNodeValue(Column=3)]
		public string LastContactDate{			
			get {		
				if (ThisContact.HasBeenContacted) {
					return thisContact.LastContactDate.ToShortDateString();
				} else {
					return "";
				}
			}
		}
		/// <summary>
		/// Same rule as column 3, using ShouldBeContacted to decide whether NextContactDate is
		/// shown.
		/// </summary>
		[TreeNodeValue(Column=4)]
		public string NextContactDate{
			get {
				if (ThisContact.ShouldBeContacted) {
					return thisContact.NextContactDate.ToShortDateString();
				} else {
					return "";
				}
			}
		}
		[TreeNodeValue(Column=5)]
		public bool ReceivesEmailInfo{
			get {return thisContact.ReceivesEmailInfo;}
			set {thisContact.ReceivesEmailInfo = value;}
		}
		[TreeNodeValue(Column=6)]
		public bool SelectedForCampaign{
			get {return thisContact.SelectedForCampaign;}
			set {thisContact.SelectedForCampaign = value;}
		}
		[TreeNodeValue(Column=7)]
		public string Note{
			get {return thisContact.Note;}
			set {thisContact.Note = value;}
		}
	}
}
