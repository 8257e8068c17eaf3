/*
 * Dialog that lists one Unit's addresses and lets the user add or edit them. The constructor fills
 * a NodeStore with one AddressNode per address, and InitializeWindow builds the table, a row of
 * entries, two check boxes and the New/Edit/Close buttons. A mode string ("select", "new" or
 * "edit") sets which widgets are active. The New and Edit buttons switch modes on the first click,
 * and on the second click, labelled Finish, they commit the entries to an Address on the Unit.
 * Close stores the Unit through dbManager only if a commit happened, and answers Apply or Close to
 * match.
 */
using System;
using Gtk;
using Object = System.Object;

namespace BrileMex
{
	public class AddressWindow : Dialog
	{
		private DbManager.DbManager dbManager;
		private NodeView addressView;
		private NodeStore addressStore;
		private Unit currentUnit;
		private Address currentAddress;
		/// <summary>
		/// Holds "select", "new" or "edit"; setMode is the only writer, and both button handlers
		/// branch on it.
		/// </summary>
		private string mode;
		private Entry departmentEntry;
		private Entry address1Entry;
		private Entry address2Entry;
		private Entry postCodeEntry;
		private Entry cityEntry;
		private Entry countryEntry;
		private Entry phoneEntry;
		private Entry faxEntry;
		private Button newBtn;
		private Button editBtn;
		private Button closeBtn;
		private CheckButton deliveryCheck;
		private CheckButton invoiceCheck;
		/// <summary>
		/// Set only after a validated new or edit commit; closeBtnClicked reads it to decide
		/// whether to store the Unit and which response to send.
		/// </summary>
		private bool edited;

		public AddressWindow (Unit currentUnit, DbManager.DbManager dbManager)
		{
			this.dbManager = dbManager;
			this.currentUnit = currentUnit;
			// The store is filled before InitializeWindow because the NodeView is built from it
			// there.
			addressStore = new NodeStore(typeof(AddressNode));
			foreach (Address currAddress in currentUnit.Addresses) {
				AddressNode aNode = new AddressNode(currAddress);
				addressStore.AddNode(aNode);
			}
			InitializeWindow();	
		}

		private void InitializeWindow()
		{
			this.Title			= Catalog.GetString("View/edit departments and addresses for ") + currentUnit.Name;
			this.HasSeparator	= false;
			this.SetSizeRequest(950, 350);

			ScrolledWindow view = new ScrolledWindow();
			this.VBox.PackStart(view, true, true, 0);
			addressView			= new NodeView(addressStore);
			// gtk-sharp 2.12.40 drops the store given to the constructor; this attaches it.
			addressView.NodeStore	= addressStore;
			view.Add(addressView); 
			// The last argument is the AddressNode column index. The two toggles bind "active" to
			// the bool columns 0 and 1, and the text renderers bind "text" to columns 2 through 9.
			// The renderers are not set up for editing, so changes go only through the entries
			// below.
			addressView.AppendColumn(Catalog.GetString("Delivery"), new CellRendererToggle(), "active", 0);
			addressView.AppendColumn(Catalog.GetString("Invoice"), new CellRendererToggle(), "active", 1);
 			addressView.AppendColumn(Catalog.GetString("Department"), new CellRendererText(), "text", 2);
			addressView.AppendColumn(Catalog.GetString("Address line 1"), new CellRendererText(), "text", 3);
			addressView.AppendColumn(Catalog.GetString("Address line 2"), new CellRendererText(), "text", 4);
			addressView.AppendColumn(Catalog.GetString("Postcode"), new CellRendererText(), "text", 5);
			addressView.AppendColumn(Catalog.GetString("City"), new CellRendererText(), "text", 6);
			addressView.AppendColumn(Catalog.GetString("State/Country"), new CellRendererText(), "text", 7);
			addressView.AppendColumn(Catalog.GetString("Phone"), new CellRendererText(), "text", 8);
			addressView.AppendColumn(Catalog.GetString("Fax"), new CellRendererText(), "text", 9);
			// Selecting a row is what turns on the Edit button in select mode.
			addressView.Selection.Changed += new EventHandler(addressViewSelectionChanged);
						
			Frame entryFrame	= new Frame();
			entryFrame.Label	= Catalog.GetString("New/Edit");
			this.VBox.PackStart(entryFrame, false, false, 0);
			VBox entryVBox		= new VBox();
			entryFrame.Add(entryVBox);
			
			// Each label gets the same width as the entry below it (150, 150, 60, 100, 80, 80, 80,
			// 150), so the headings line up with the entry row.
			HBox labelHBox		= new HBox();
			entryVBox.PackStart(labelHBox, false, false, 5);
			Label address1label	= new Label(Catalog.GetString("Address line 1"));
			address1label.SetSizeRequest(150, 20);
			labelHBox.PackStart(address1label, false, false, 5);
			Label address2label	= new Label(Catalog.GetString("Address line 2"));
			address2label.SetSizeRequest(150, 20);
			labelHBox.PackStart(address2label, false, false, 5);
			Label postCodelabel	= new Label(Catalog.GetString("Postcode"));
			postCodelabel.SetSizeRequest(60, 20);
			labelHBox.PackStart(postCodelabel, false, false, 5);
			Label citylabel	= new Label(Catalog.GetString("City"));
			citylabel.SetSizeRequest(100, 20);
			labelHBox.PackStart(citylabel, false, false, 5);
			Label countrylabel	= new Label(Catalog.GetString("State/Country"));
			countrylabel.SetSizeRequest(80, 20);
			labelHBox.PackStart(countrylabel, false, false, 5);
			Label phonelabel = new Label(Catalog.GetString("Phone"));
			phonelabel.SetSizeRequest(80, 20);
			labelHBox.PackStart(phonelabel, false, false, 5);			
			Label faxlabel = new Label(Catalog.GetString("Fax"));
			faxlabel.SetSizeRequest(80, 20);
			labelHBox.PackStart(faxlabel, false, false, 5);
			Label departmentlabel = new Label(Catalog.GetString("Department (blank if none)"));
			departmentlabel.SetSizeRequest(150, 20);
			labelHBox.PackStart(departmentlabel, true, true, 5);
			
			
			HBox entryHBox		= new HBox();
			entryVBox.PackStart(entryHBox, false, false, 5);
			address1Entry 	= new Entry();  
			address1Entry.SetSizeRequest(150, 25);
			entryHBox.PackStart(address1Entry, false, false, 5);
			address2Entry 	= new Entry();  
			address2Entry.SetSizeRequest(150, 25);
			entryHBox.PackStart(address2Entry, false, false, 5);
			postCodeEntry 	= new Entry();  
			postCodeEntry.SetSizeRequest(60, 25);
			entryHBox.PackStart(postCodeEntry, false, false, 5);
			cityEntry 	= new Entry();  
			cityEntry.SetSizeRequest(100, 25);
			entryHBox.PackStart(cityEntry, false, false, 5);
			countryEntry 	= new Entry();  
			countryEntry.SetSizeRequest(80, 25);
			entryHBox.PackStart(countryEntry, false, false, 5);
			phoneEntry 	= new Entry();  
			phoneEntry.SetSizeRequest(80, 25);
			entryHBox.PackStart(phoneEntry, false, false, 5);
			faxEntry 	= new Entry();  
			faxEntry.SetSizeRequest(80, 25);
			entryHBox.PackStart(faxEntry, false, false, 5);
			departmentEntry 	= new Entry();  
			departmentEntry.SetSizeRequest(150, 25);
			entryHBox.PackStart(departmentEntry, false, false, 5);

			HBox checkHBox		= new HBox();
			entryVBox.PackStart(checkHBox, false, false, 5);
			deliveryCheck = new CheckButton();
			deliveryCheck.Label = Catalog.GetString("Default address");
			checkHBox.PackStart(deliveryCheck, false, false, 5);
			invoiceCheck = new CheckButton();
			invoiceCheck.Label = Catalog.GetString("Invoicing address");
			checkHBox.PackStart(invoiceCheck, false, false, 5);

			// These are plain Buttons with Clicked handlers, not response buttons, so only
			// closeBtnClicked ends the dialog with a response.
			newBtn			= new Button(Catalog.GetString("New"));
			newBtn.SetSizeRequest(100, 30);
			this.ActionArea.PackStart(newBtn, true, false, 10);
			newBtn.Clicked += new EventHandler(newBtnClicked);
			editBtn			= new Button(Catalog.GetString("Edit"));
			editBtn.SetSizeRequest(100, 30);
			this.ActionArea.PackStart(editBtn, true, false, 10);
			editBtn.Clicked += new EventHandler(editBtnClicked);			
			closeBtn		= new Button(Catalog.GetString("Close"));
			closeBtn.SetSizeRequest(100, 30);
			this.ActionArea.PackStart(closeBtn, true, false, 10);
			closeBtn.Clicked += new EventHandler(closeBtnClicked);
			

			// Must run after every widget above exists, because setMode sets all of their states.
			// Select mode starts with the entries off, and Edit stays off until a row is chosen.
			setMode("select");
		}

		/// <summary>
		/// The New button does two jobs. From select mode it opens a blank form. In "new" mode it
		/// commits the form, but only if validate passes. When validation fails the mode stays
		/// "new" and the typed text is kept, so the user can correct it.
		/// </summary>
		private void newBtnClicked(Object o, EventArgs args)
		{
			if (mode.Equals("new")) {
				if (validate()) {
						currentAddress					= new Address();
						currentAddress.Address1			= address1Entry.Text;
						currentAddress.Address2			= address2Entry.Text;
						currentAddress.PostCode			= postCodeEntry.Text;
						currentAddress.City				= cityEntry.Text;
						currentAddress.Country			= countryEntry.Text;
						currentAddress.Phone			= phoneEntry.Text;
						currentAddress.Fax				= faxEntry.Text;
						currentAddress.DepartmentName	= departmentEntry.Text;
						// The Address joins the Unit first and is then flagged as delivery or
						// invoicing address for each ticked box. An unticked box makes no call.
						currentUnit.AddAddress(currentAddress);
						if (deliveryCheck.Active) {
							currentUnit.setAsDeliveryAddress(currentAddress);
						}
						if (invoiceCheck.Active) {
							currentUnit.setAsInvoicingAddress(currentAddress);
						}
						// Appending a node shows the new row without rebuilding the store.
						AddressNode aNode = new AddressNode(currentAddress);
						addressStore.AddNode(aNode);
						edited = true;
						// Returning to select mode also clears the form through clearEntries.
						setMode("select");
				}
			} else {
				setMode("new");
			}
		}
		
		/// <summary>
		/// Works like newBtnClicked: the first click loads the selected row into the form, and
		/// Finish writes the form back into that row's Address.
		/// </summary>
		private void editBtnClicked(Object o, EventArgs args)
		{
			if (mode.Equals("edit")) {
				if (validate()) {
					// The table was insensitive during edit mode, so this is still the row that
					// setMode("edit") loaded.
					AddressNode selectedNode = (AddressNode)addressView.NodeSelection.SelectedNode;
					currentAddress = selectedNode.ThisAddress;
					currentAddress.Address1			= address1Entry.Text;
					currentAddress.Address2			= address2Entry.Text;
					currentAddress.PostCode			= postCodeEntry.Text;
					currentAddress.City				= cityEntry.Text;
					currentAddress.Country			= countryEntry.Text;
					currentAddress.Phone			= phoneEntry.Text;
					currentAddress.Fax				= faxEntry.Text;
					currentAddress.DepartmentName	= departmentEntry.Text;
					// As with a new address, only a ticked box calls the Unit; unticking a box
					// here makes no call that clears the flag.
					if (deliveryCheck.Active) {
						currentUnit.setAsDeliveryAddress(currentAddress);
					}
					if (invoiceCheck.Active) {
						currentUnit.setAsInvoicingAddress(currentAddress);
					}
					// Called on the Unit after its Address was changed in place.
					currentUnit.touch();
					edited = true;
					setMode("select");
				}
			} else {
				setMode("edit");
			}
		}
		
		/// <summary>
		/// Anything typed into an unfinished new or edit form is dropped here, because edited
		/// changes only on Finish. One Store call saves the whole Unit, and the response tells the
		/// caller whether anything changed.
		/// </summary>
		private void closeBtnClicked(Object o, EventArgs args)
		{
			if (edited) {
				dbManager.Store(currentUnit);
				this.Respond(ResponseType.Apply);
			} else {
				this.Respond(ResponseType.Close);
			}
		}
		
		/// <summary>
		/// This handler only turns Edit on. Turning it off when nothing is selected happens in
		/// setMode("select"). In the other modes the table is insensitive, so the selection cannot
		/// change.
		/// </summary>
		private void addressViewSelectionChanged(Object o, EventArgs args)
		{
			if (addressView.NodeSelection.SelectedNode != null) {
				editBtn.Sensitive = true;
			}
		}
		
		/// <summary>
		/// Sets the state of every widget for one of the three modes.
		/// </summary>
		private void setMode(string newMode)
		{
			switch(newMode) {
				case "select":
					mode							= "select";
					addressView.Sensitive			= true;
					address1Entry.Sensitive			= false;
					address2Entry.Sensitive			= false;
					postCodeEntry.Sensitive			= false;
					cityEntry.Sensitive				= false;
					countryEntry.Sensitive			= false;
					phoneEntry.Sensitive			= false;
					faxEntry.Sensitive				= false;
					departmentEntry.Sensitive		= false;
					newBtn.Label					= "New";
					newBtn.Sensitive				= true;
					editBtn.Label					= "Edit";
					deliveryCheck.Sensitive			= false;
					invoiceCheck.Sensitive			= false;
					// Edit is enabled only with a selected row, which is what lets the edit case
					// below cast the selection without a null check.
					if (addressView.NodeSelection.SelectedNode != null) {
						editBtn.Sensitive			= true;
					} else {
						editBtn.Sensitive			= false;
					}
					clearEntries();
					break;
					
				case "new":
					mode							= "new";
					// The table is locked while a form is open, so the selection cannot move in
					// the middle of an entry.
					addressView.Sensitive			= false;
					address1Entry.Sensitive			= true;
					address2Entry.Sensitive			= true;
					postCodeEntry.Sensitive			= true;
					cityEntry.Sensitive				= true;
					countryEntry.Sensitive			= true;
					phoneEntry.Sensitive			= true;					
					faxEntry.Sensitive				= true;
					departmentEntry.Sensitive		= true;
					newBtn.Label					= "Finish";
					newBtn.Sensitive				= true;					
					editBtn.Sensitive				= false;
					deliveryCheck.Sensitive			= true;
					invoiceCheck.Sensitive			= true;
					clearEntries();
					break;
					
				case "edit":
					mode							= "edit";
					addressView.Sensitive			= false;
					address1Entry.Sensitive			= true;
					address2Entry.Sensitive			= true;
					postCodeEntry.Sensitive			= true;
					cityEntry.Sensitive				= true;
					countryEntry.Sensitive			= true;
					phoneEntry.Sensitive			= true;
					faxEntry.Sensitive				= true;
					departmentEntry.Sensitive		= true;
					editBtn.Label					= "Finish";
					editBtn.Sensitive				= true;
					newBtn.Sensitive				= false;
					deliveryCheck.Sensitive			= true;
					invoiceCheck.Sensitive			= true;
					// Relies on a selected row; editBtn is sensitive only when one exists.
					AddressNode selectedNode		= (AddressNode)addressView.NodeSelection.SelectedNode;
					currentAddress					= selectedNode.ThisAddress;
					address1Entry.Text				= currentAddress.Address1;
					address2Entry.Text				= currentAddress.Address2;
					postCodeEntry.Text				= currentAddress.PostCode;
					cityEntry.Text					= currentAddress.City;
					countryEntry.Text				= currentAddress.Country;
					phoneEntry.Text					= currentAddress.Phone;
					faxEntry.Text					= currentAddress.Fax;
					departmentEntry.Text			= currentAddress.DepartmentName;
					// The check boxes show the address's current flags.
					deliveryCheck.Active			= currentAddress.Delivery;
					invoiceCheck.Active				= currentAddress.Invoice;
					break;
				
				default:
					// Any mode other than the three literals throws.
					throw new ApplicationException("Unknown mode: " + mode);
			}
		}
		
		private bool validate()
		{
			if (address1Entry.Text.Equals("") || postCodeEntry.Text.Equals("")) {
				MessageDialog error = new MessageDialog(this, DialogFlags.DestroyWithParent,
				    MessageType.Info, ButtonsType.Close, Catalog.GetString("At least Address line 1 and Postcode should be filled out."));
				error.Run();
				error.Destroy();
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Empties all eight entries and unticks both boxes. Select and new modes call it; edit
		/// mode fills the form instead.
		/// </summary>
		private void clearEntries()
		{
			this.cityEntry.Text			= "";
			this.postCodeEntry.Text		= "";
			this.address2Entry.Text		= "";
			this.address1Entry.Text		= "";
			this.departmentEntry.Text	= "";
			this.faxEntry.Text			= "";
			this.phoneEntry.Text		= "";
			this.countryEntry.Text		= "";
			this.deliveryCheck.Active	= false;
			this.invoiceCheck.Active	= false;
		}
	}
}
