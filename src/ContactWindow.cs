/*
 * Lists a unit's contacts in a table and edits them through a form below it, working as a small
 * state machine whose modes are select, new and edit. The New and Edit buttons each switch the
 * form into their mode. Pressed again, now labelled Finish, they validate the form and write it
 * into a new contact or the selected one. Changes stay in memory on the unit and are written
 * through dbManager only when Close is pressed after a finished New or Edit, which then responds
 * Apply instead of Close. The Address button opens ContactAddressWindow for the current contact,
 * and that dialog stores its own changes.
 */
using System;
using Gtk;
using Object = System.Object;
using BusinessObjects;

namespace BrileMex {

	public class ContactWindow : Dialog {

		DbManager.DbManager dbManager;

		Unit currentUnit = null;
		Contact currentContact = null;
		NodeStore contactStore = null;

		/// <summary>
		/// Holds "select", "new" or "edit" and is set only through setMode. The button handlers
		/// branch on it.
		/// </summary>
		string mode;
		/// <summary>
		/// Set after any finished New or Edit, and decides whether Close stores the unit.
		/// </summary>
		bool edited = false;
		
		/// <summary>
		/// Filled by validate from the date entries and read by saveDates, so saveDates must run
		/// only after validate has returned true.
		/// </summary>
		DateTime lastContactDate;
		DateTime nextContactDate;
		
		NodeView contactView = null;	
		Entry firstnameEntry = null;		
		Entry lastnameEntry = null;
		Entry positionEntry = null;		
		Entry emailEntry = null;
		Entry directPhoneEntry = null;
		Entry mobilePhoneEntry = null;
		Entry noteEntry = null;
		Entry lastContactEntry = null;
		Entry nextContactEntry = null;
		CheckButton newsletterCheck = null;
		CheckButton campaignCheck = null;

		Button newBtn = null;
		Button editBtn = null;
		Button addressBtn = null;
		Button closeBtn = null;
	
		/// <summary>
		/// Wraps each of the unit's contacts in a ContactNode so the NodeView can show it. Contacts
		/// created later are added to this same store.
		/// </summary>
		public ContactWindow(Unit currentUnit, DbManager.DbManager dbManager) {
			this.dbManager = dbManager;
			this.currentUnit = currentUnit;
			contactStore = new NodeStore(typeof(ContactNode));
			foreach(Contact con in currentUnit.Contacts)
			{
				ContactNode cn = new ContactNode(con);
				contactStore.AddNode(cn);
			}
			InitializeWindow();
		}

		private void InitializeWindow () {
			Title = Catalog.GetString("View/edit contacts for ") + currentUnit.Name;
			HasSeparator = false;
			SetSizeRequest(950, 385);

			ScrolledWindow scroller = new ScrolledWindow();
			// Only vertical scrolling is allowed, so the columns never scroll sideways.
			scroller.HscrollbarPolicy = PolicyType.Never;
			VBox.PackStart(scroller, true, true, 0);

			contactView = new NodeView(contactStore);
			// gtk-sharp 2.12.40 drops the store given to the constructor; this attaches it.
			contactView.NodeStore = contactStore;
			scroller.Add(contactView);
			// The trailing number picks the node column each renderer reads. Columns 5 and 6 bind
			// a toggle's active state instead of text.
			contactView.AppendColumn(Catalog.GetString("First name"), new CellRendererText(), "text", 0);
			contactView.AppendColumn(Catalog.GetString("Last name"), new CellRendererText(), "text", 1);
			contactView.AppendColumn(Catalog.GetString("Position"), new CellRendererText(), "text", 2);			
			contactView.AppendColumn(Catalog.GetString("Last contact"), new CellRendererText(), "text", 3);
			contactView.AppendColumn(Catalog.GetString("Next contact"), new CellRendererText(), "text", 4);
			contactView.AppendColumn(Catalog.GetString("Newsletter"), new CellRendererToggle(), "active", 5);
			contactView.AppendColumn(Catalog.GetString("Campaign"), new CellRendererToggle(), "active", 6);
			contactView.AppendColumn(Catalog.GetString("Note"), new CellRendererText(), "text", 7);
			// A selection change copies the chosen contact into the form and enables Edit and
			// Address.
			contactView.Selection.Changed += new EventHandler(contactViewSelectionChanged);

			Frame entryFrame = new Frame();
			entryFrame.Label = Catalog.GetString ("Details");
			VBox.PackStart(entryFrame, false, false, 5);
			VBox entryBox = new VBox();
			entryFrame.Add(entryBox);			

			// Each header label gets the same width request as the entry packed under it in the
			// next row, so the labels line up over their fields.
			HBox header = new HBox();
			entryBox.PackStart(header, false, false, 5);
			Label flabel = new Label(Catalog.GetString ("First name"));
			flabel.SetSizeRequest(150, 20);
			header.PackStart(flabel, false, false, 5);
			Label llabel = new Label(Catalog.GetString ("Last name"));
			llabel.SetSizeRequest(150, 20);
			header.PackStart(llabel, false, false, 5);
			Label positionLabel = new Label(Catalog.GetString ("Position"));
			positionLabel.SetSizeRequest(120, 20);			
			header.PackStart(positionLabel, false, false, 5);
			Label emaillabel = new Label(Catalog.GetString ("Email address"));
			emaillabel.SetSizeRequest(120, 20);
			header.PackStart(emaillabel, false, false, 5);
			Label directPhoneLabel = new Label(Catalog.GetString ("Direct phone"));
			directPhoneLabel.SetSizeRequest(80, 20);
			header.PackStart(directPhoneLabel, false, false, 5);
			Label mobilePhoneLabel = new Label(Catalog.GetString ("Mobile phone"));
			mobilePhoneLabel.SetSizeRequest(80, 20);
			header.PackStart(mobilePhoneLabel, false, false, 5);
			Label lastContactHeader = new Label(Catalog.GetString ("Last contact"));
			lastContactHeader.SetSizeRequest(80, 20);
			header.PackStart(lastContactHeader, false, false, 5);
			Label nextContactHeader = new Label(Catalog.GetString ("Next contact"));
			nextContactHeader.SetSizeRequest(80, 20);
			header.PackStart(nextContactHeader, false, false, 5);
			
			HBox entryHbox = new HBox();
			entryBox.PackStart(entryHbox, false, false, 5);
			firstnameEntry = new Entry();
			firstnameEntry.SetSizeRequest(150, 25);
			entryHbox.PackStart(firstnameEntry, true, true, 5);
			lastnameEntry = new Entry();
			lastnameEntry.SetSizeRequest(150, 25);
			entryHbox.PackStart(lastnameEntry, true, true, 5);
			positionEntry = new Entry();
			positionEntry.SetSizeRequest(120, 25);
			entryHbox.PackStart(positionEntry, true, true, 5);
			emailEntry = new Entry();
			emailEntry.SetSizeRequest(120, 25);
			entryHbox.PackStart(emailEntry, true, true, 5);
			directPhoneEntry = new Entry();
			directPhoneEntry.SetSizeRequest(80, 25);
			entryHbox.PackStart(directPhoneEntry, true, true, 5);
			mobilePhoneEntry = new Entry();
			mobilePhoneEntry.SetSizeRequest(80, 25);
			entryHbox.PackStart(mobilePhoneEntry, true, true, 5);
			lastContactEntry = new Entry();
			lastContactEntry.SetSizeRequest(80, 25);
			entryHbox.PackStart(lastContactEntry, true, true, 5);
			nextContactEntry = new Entry();
			nextContactEntry.SetSizeRequest(80, 25);
			entryHbox.PackStart(nextContactEntry, true, true, 5);
			
			HBox checkHbox = new HBox();
			entryBox.PackStart(checkHbox, false, false, 5);
			newsletterCheck = new CheckButton();
			newsletterCheck.Label = Catalog.GetString ("Receives newsletter");
			checkHbox.PackStart(newsletterCheck, false, false, 5);
			campaignCheck = new CheckButton ();
			campaignCheck.Label = Catalog.GetString ("Selected for campaign");
			checkHbox.PackStart(campaignCheck, false, false, 5);
			noteEntry = new Entry();
			noteEntry.SetSizeRequest(400, 25);
			// PackEnd places items from the right, so the note entry ends up rightmost and the
			// note label sits just to its left.
			checkHbox.PackEnd(noteEntry, true, true, 5);
			Label notelabel = new Label(Catalog.GetString ("Note"));
			checkHbox.PackEnd(notelabel, false, false, 5);
			
			newBtn = new Button (Catalog.GetString ("New"));
			newBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart(newBtn, true, false, 10);
			newBtn.Clicked += new EventHandler(newBtnClicked);

			editBtn = new Button (Catalog.GetString ("Edit"));
			editBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart(editBtn, true, false, 10);
			editBtn.Clicked += new EventHandler(editBtnClicked);

			addressBtn = new Button (Catalog.GetString ("Address") + "...");
			addressBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart(addressBtn, true, false, 10);
			addressBtn.Clicked += new EventHandler(addressBtnClicked);

			closeBtn = new Button (Catalog.GetString ("Close"));
			closeBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart(closeBtn, true, false, 10);
			closeBtn.Clicked += new EventHandler(closeBtnClicked);
			
			// Starts in select mode with no row selected, so Edit and Address begin disabled.
			setMode("select");
		}

		/// <summary>
		/// The first press switches to new mode and relabels the button Finish. The second press
		/// validates and, if the form is valid, builds a Contact from it. If validation fails the
		/// form stays in new mode so the user can correct it.
		/// </summary>
		private void newBtnClicked(Object o, EventArgs args) {
			if (mode.Equals("new")) {
				if (validate()) {
					currentContact = new Contact();
					currentContact.Firstname = firstnameEntry.Text;
					currentContact.Lastname = lastnameEntry.Text;
					currentContact.Position = positionEntry.Text;
					currentContact.EmailAddress = emailEntry.Text;
					currentContact.DirectPhone = directPhoneEntry.Text;
					currentContact.MobilePhone = mobilePhoneEntry.Text;
					currentContact.Note = noteEntry.Text;
					currentContact.ReceivesEmailInfo = newsletterCheck.Active;
					currentContact.SelectedForCampaign = campaignCheck.Active;
					saveDates ();
					// A new contact takes the unit's delivery address when the unit has one;
					// otherwise its postal address is left as the Contact constructor sets it.
					if (currentUnit.getDeliveryAddress() != null) {
						currentContact.PostalAddress = currentUnit.getDeliveryAddress();
					}
					// The contact is added to both the unit and the view's store, but the unit
					// reaches the database only at Close.
					currentUnit.addContact(currentContact);
					ContactNode cn = new ContactNode(currentContact);
					contactStore.AddNode(cn);
					edited = true;
					setMode("select");
				}
			} else {
				setMode("new");
			}
		}
		
		/// <summary>
		/// Uses the same two-press pattern as New, but writes into the selected contact in place.
		/// The list is insensitive in edit mode, so the selected node is still the row that setMode
		/// loaded.
		/// </summary>
		private void editBtnClicked(Object o, EventArgs args) {
			if (mode.Equals("edit")) {
				if (validate()) {
					ContactNode cn = (ContactNode)contactView.NodeSelection.SelectedNode;
					currentContact = cn.ThisContact;
					currentContact.Firstname = firstnameEntry.Text;
					currentContact.Lastname = lastnameEntry.Text;
					currentContact.Position = positionEntry.Text;
					currentContact.EmailAddress = emailEntry.Text;
					currentContact.DirectPhone = directPhoneEntry.Text;
					currentContact.MobilePhone = mobilePhoneEntry.Text;
					currentContact.Note = noteEntry.Text;
					currentContact.ReceivesEmailInfo = newsletterCheck.Active;
					currentContact.SelectedForCampaign = campaignCheck.Active;
					saveDates ();
					currentUnit.touch();
					edited = true;
					setMode("select");
				}
			} else {
				setMode("edit");
			}
		}

		/// <summary>
		/// Run blocks until the dialog responds, and Destroy then frees it. The dialog works on
		/// currentContact, which is whichever contact was last selected, edited or created.
		/// </summary>
		public void addressBtnClicked (Object o, EventArgs args) {
			ContactAddressWindow caw = new ContactAddressWindow(currentUnit, currentContact, dbManager);
			caw.ShowAll();
			caw.Run();
			caw.Destroy();
		}

		private void closeBtnClicked(Object o, EventArgs args) {
			// Only a finished New or Edit sets edited, because address changes have already been
			// stored by the address dialog.
			if (edited) {
				dbManager.Store(currentUnit);
				Respond(ResponseType.Apply);
			} else {
				Respond(ResponseType.Close);
			}
		}

		/// <summary>
		/// SelectedNode is null once the selection is cleared. In that case only the two buttons
		/// are disabled and the form keeps its last text.
		/// </summary>
		private void contactViewSelectionChanged(Object o, EventArgs args) {
			if (contactView.NodeSelection.SelectedNode != null) {
				editBtn.Sensitive = true;
				addressBtn.Sensitive = true;
				ContactNode cn = (ContactNode)contactView.NodeSelection.SelectedNode;
				currentContact = cn.ThisContact;
				firstnameEntry.Text = currentContact.Firstname;
				lastnameEntry.Text = currentContact.Lastname;
				positionEntry.Text = currentContact.Position;
				emailEntry.Text = currentContact.EmailAddress;
				directPhoneEntry.Text = currentContact.DirectPhone;
				mobilePhoneEntry.Text = currentContact.MobilePhone;
				// A date is shown only when its flag is set. ToShortDateString formats with the
				// current culture, which DateTime.Parse also reads in validate, so a date shown
				// here parses back when saved.
				if (currentContact.HasBeenContacted)
					lastContactEntry.Text = currentContact.LastContactDate.ToShortDateString ();
				else
					lastContactEntry.Text = "";
				if (currentContact.ShouldBeContacted)
					nextContactEntry.Text = currentContact.NextContactDate.ToShortDateString ();
				else
					nextContactEntry.Text = "";
				noteEntry.Text = currentContact.Note;
				newsletterCheck.Active = currentContact.ReceivesEmailInfo;
				campaignCheck.Active = currentContact.SelectedForCampaign;
			} else {
				editBtn.Sensitive = false;
				addressBtn.Sensitive = false;
			}
		}

		/// <summary>
		/// Sets editability, button labels and sensitivity for the requested mode. The check
		/// buttons are locked through Sensitive rather than Editable.
		/// </summary>
		private void setMode(String newMode) {
			switch (newMode) {
				case "select":
					mode = "select";
					contactView.Sensitive = true;
					firstnameEntry.Editable = false;
					lastnameEntry.Editable = false;
					positionEntry.Editable = false;
					emailEntry.Editable = false;
					directPhoneEntry.Editable = false;
					mobilePhoneEntry.Editable = false;
					lastContactEntry.Editable = false;
					nextContactEntry.Editable = false;
					noteEntry.Editable = false;
					newBtn.Label = "New";
					newBtn.Sensitive = true;
					editBtn.Label = "Edit";
					newsletterCheck.Sensitive = false;
					campaignCheck.Sensitive = false;
					// Edit and Address follow the selection, so returning from new or edit
					// re-enables them only when a row is selected.
					if (contactView.NodeSelection.SelectedNode != null) {
						editBtn.Sensitive = true;
						addressBtn.Sensitive = true;
					} else {
						editBtn.Sensitive = false;
						addressBtn.Sensitive = false;
					}
					break;
					
				case "new":
					mode = "new";
					// The list is made insensitive while the form is open for input, so the
					// selection cannot move under it.
					contactView.Sensitive = false;
					firstnameEntry.Editable = true;
					lastnameEntry.Editable = true;
					positionEntry.Editable = true;
					emailEntry.Editable = true;
					directPhoneEntry.Editable = true;
					mobilePhoneEntry.Editable = true;
					lastContactEntry.Editable = true;
					nextContactEntry.Editable = true;
					noteEntry.Editable = true;
					newBtn.Label = "Finish";
					newBtn.Sensitive = true;
					editBtn.Sensitive = false;
					addressBtn.Sensitive = false;
					newsletterCheck.Sensitive = true;
					campaignCheck.Sensitive = true;
					// Clears every field so a new contact does not inherit the values of the
					// selected row.
					firstnameEntry.Text = "";
					lastnameEntry.Text = "";
					positionEntry.Text = "";
					emailEntry.Text = "";
					directPhoneEntry.Text = "";
					mobilePhoneEntry.Text = "";
					lastContactEntry.Text = "";
					nextContactEntry.Text = "";
					noteEntry.Text = "";
					newsletterCheck.Active = false;
					campaignCheck.Active = false;
					break;
					
				case "edit":
					mode = "edit";
					// As in new mode, the list is locked so the finished edit lands on the row
					// loaded below.
					contactView.Sensitive = false;
					firstnameEntry.Editable = true;
					lastnameEntry.Editable = true;
					positionEntry.Editable = true;
					emailEntry.Editable = true;
					directPhoneEntry.Editable = true;
					mobilePhoneEntry.Editable = true;
					lastContactEntry.Editable = true;
					nextContactEntry.Editable = true;
					noteEntry.Editable = true;
					editBtn.Label = "Finish";
					editBtn.Sensitive = true;
					newBtn.Sensitive = false;
					addressBtn.Sensitive = false;
					newsletterCheck.Sensitive = true;
					campaignCheck.Sensitive = true;				
					// This needs a selected row, and the Edit button is enabled only when there is
					// one. The whole form, dates included, is reloaded from it, since a New may
					// have filled the form while the row stayed selected.
					ContactNode cn = (ContactNode)contactView.NodeSelection.SelectedNode;
					currentContact = cn.ThisContact;
					firstnameEntry.Text = currentContact.Firstname;
					lastnameEntry.Text = currentContact.Lastname;
					positionEntry.Text = currentContact.Position;
					emailEntry.Text = currentContact.EmailAddress;
					directPhoneEntry.Text = currentContact.DirectPhone;
					mobilePhoneEntry.Text = currentContact.MobilePhone;
					lastContactEntry.Text = currentContact.HasBeenContacted ? currentContact.LastContactDate.ToShortDateString () : "";
					nextContactEntry.Text = currentContact.ShouldBeContacted ? currentContact.NextContactDate.ToShortDateString () : "";
					noteEntry.Text = currentContact.Note;
					newsletterCheck.Active = currentContact.ReceivesEmailInfo;
					campaignCheck.Active = currentContact.SelectedForCampaign;
					break;
					
				default:
					throw new ApplicationException("Unknown mode: " + mode);
			}			
		}

		/// <summary>
		/// Returns false after showing a message when both names are empty or when a non-empty date
		/// fails to parse. For example, an empty first name with the last name Lee passes. Empty
		/// date entries are allowed and leave the date fields untouched.
		/// </summary>
		private bool validate ()
		{
			if (firstnameEntry.Text.Equals ("") && lastnameEntry.Text.Equals ("")) {
				MessageDialog errorDialog = new MessageDialog (this, DialogFlags.DestroyWithParent, MessageType.Info, ButtonsType.Close, Catalog.GetString (
					"Either First name or Last name should be filled out:"));
				errorDialog.Run ();
				errorDialog.Destroy ();
				return false;
			}
						
			if (!lastContactEntry.Text.Equals ("")) {
				try {
					// On success the parsed value is kept in a field for saveDates.
					lastContactDate = DateTime.Parse  (lastContactEntry.Text);
				} catch (Exception) {
					// Returning false here leaves the mode unchanged, so the form stays open for
					// correction.
					MessageDialog errorDialog = new MessageDialog (this, DialogFlags.DestroyWithParent, MessageType.Info, ButtonsType.Close,
							Catalog.GetString ("Enter dates in the format MM-DD-YYYY."));
					errorDialog.Run ();
					errorDialog.Destroy ();
					return false;
				}
			}
			if (!nextContactEntry.Text.Equals ("")) {
				try {
					nextContactDate = DateTime.Parse  (nextContactEntry.Text);
				} catch (Exception) {
					MessageDialog errorDialog = new MessageDialog (this, DialogFlags.DestroyWithParent, MessageType.Info, ButtonsType.Close,
							Catalog.GetString ("Enter dates in the format MM-DD-YYYY."));
					errorDialog.Run ();
					errorDialog.Destroy ();
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// An empty entry clears the flag but leaves the old date stored on the contact. Readers
		/// must therefore check HasBeenContacted and ShouldBeContacted before using a date, as the
		/// selection handler does.
		/// </summary>
		private void saveDates() {
			if (!lastContactEntry.Text.Equals ("")) {
				currentContact.LastContactDate = lastContactDate;
				currentContact.HasBeenContacted = true;
			} else {
				currentContact.HasBeenContacted = false;
			}
			if (!nextContactEntry.Text.Equals ("")) {
				currentContact.NextContactDate = nextContactDate;
				currentContact.ShouldBeContacted = true;
			} else {
				currentContact.ShouldBeContacted = false;
			}
		}
	}
}
