/*
 * Shows a contact's postal address as a letter block with phone and fax, and lets the user pick
 * another address from the unit's address list. The constructor fills a two-column list store from
 * the unit's addresses, builds the widgets, and renders the contact's current postal address.
 * Choosing an entry in the combo box reassigns the contact's postal address and stores the whole
 * unit at once. The change therefore persists even if the dialog is then only closed.
 */
using System;
using System.Text;
using Gtk;
using Object = System.Object;
using BusinessObjects;

namespace BrileMex {

	public class ContactAddressWindow : Dialog {

		Unit currentUnit;
		Contact currentContact;
		DbManager.DbManager dbManager;
		
		Address currentAddress = null;

		TextView textView = null;
		Label phoneLabel = null;
		Label faxLabel = null;
		ComboBox combo = null;
		Button closeBtn = null;

		StringBuilder sb = null;

		TreeIter iter;
		ListStore store;

		public ContactAddressWindow(Unit currentUnit, Contact currentContact, DbManager.DbManager dbManager) {
			this.currentUnit = currentUnit;
			this.currentContact = currentContact;
			this.dbManager = dbManager;
			// Starts from the contact's existing address, which may be null; showAddress then
			// blanks the text view and both labels.
			currentAddress = currentContact.PostalAddress;
			// Column 0 holds the text the combo renders and column 1 holds the Address object
			// itself, which comboChanged reads back.
			store = new ListStore(typeof(string), typeof(Address));
			foreach (Address a in currentUnit.Addresses) {
				store.AppendValues(a.ToString(), a);
			}
			SetSizeRequest(300, 300);
			Title = "Address for " + currentContact.Firstname + " " + currentContact.Lastname;
			VBox.PackStart(new Label(Catalog.GetString ("Letter address:")));
			textView = new TextView();
			textView.SetSizeRequest(200, 120);
			textView.Editable = false;
			VBox.PackStart(textView, true, true, 0);
			
			HBox phones = new HBox();
			VBox.PackStart(phones);
			phones.PackStart(new Label(Catalog.GetString ("Main phone: ")));
			phoneLabel = new Label();
			phones.PackStart(phoneLabel, false, false, 0);
			phones.PackStart(new Label(Catalog.GetString ("Main fax: ")));
			faxLabel = new Label();
			phones.PackStart(faxLabel, false, false, 0);

			VBox.PackStart(new Label(Catalog.GetString ("Select  address:")));

			combo = new ComboBox (store);
			CellRendererText ren = new CellRendererText ();			
			combo.PackStart (ren, true);
			combo.AddAttribute (ren, "text", 0);
			VBox.PackStart(combo, false, false, 0);
			combo.Changed += new EventHandler (comboChanged);

			closeBtn = new Button ("Close");
			ActionArea.Add(closeBtn);
			closeBtn.Clicked += new EventHandler(closeBtnClicked);
			
			showAddress();
		}

		private void comboChanged(Object o, EventArgs args) {
			// GetActiveIter is false while nothing is picked, which is the state after
			// construction, so nothing is written until the user chooses.
			if (combo.GetActiveIter(out iter)) {
				currentAddress = (Address) combo.Model.GetValue (iter, 1);				
				showAddress();
				currentContact.PostalAddress = currentAddress;
				// The unit is stored here rather than by the calling window, whose edited flag
				// this dialog never sets.
				currentUnit.touch();
				dbManager.Store(currentUnit);
			}
		}

		private void showAddress() {			
			if (currentAddress != null) {
				// For example, with an empty department, second line and country this builds
				// "Acme\nAtt.: Ann Lee \nMain St 1\n1234 Town". The postcode and city line is
				// always written.
				sb = new StringBuilder();
				sb.Append(currentUnit.Name + "\n");
				sb.Append("Att.: " +  currentContact.Firstname + " " + currentContact.Lastname + " \n");
				if (currentAddress.DepartmentName != "")
					sb.Append(currentAddress.DepartmentName + "\n");
				if (currentAddress.Address1 != "")
					sb.Append(currentAddress.Address1 + "\n");
				if (currentAddress.Address2 != "")
					sb.Append(currentAddress.Address2 + "\n");
				sb.Append(currentAddress.PostCode + " " + currentAddress.City);
				if (currentAddress.Country != "")
					sb.Append("\n" + currentAddress.Country);

				textView.Buffer.Text = sb.ToString();
				phoneLabel.Text = currentAddress.Phone;
				faxLabel.Text = currentAddress.Fax;
			} else {
				textView.Buffer.Text = "";
				phoneLabel.Text = "";
				faxLabel.Text = "";
			}
		}

		private void closeBtnClicked(Object o, EventArgs args) {
			Respond(ResponseType.Close);			
		}
	}
}
