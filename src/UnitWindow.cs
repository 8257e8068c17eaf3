/*
 * Edits one Unit handed in by the caller, in a modal dialog. The constructor fills the widgets
 * from that unit. OK checks the name and credit maximum, writes the fields back into the same
 * object, and then either adds it to the database when its Id is 0 or stores it otherwise. A
 * successful save responds Ok and Cancel responds Cancel, and the caller's Response handler acts
 * on that.
 */
using System;
using Gtk;
using Gdk;

namespace BrileMex
{
	public class UnitWindow : Dialog  
	{	
		private DbManager.DbManager	dbManager;
		private Unit		currentUnit;
		/// <summary>
		/// Parsed credit maximum, set by OkBtnClicked just before it is written to the unit.
		/// </summary>
		private uint		creditMax;
	
		private Entry		nameEntry;
		private CheckButton prospectCheck;
		private CheckButton customerCheck;
		private CheckButton supplierCheck;
		private Entry		idEntry;
		private Entry		regNumberEntry;
		private Entry		creditMaxEntry;
		private Entry		descriptionEntry;
	
		public UnitWindow (Unit currentUnit, DbManager.DbManager dbManager)
		{
			this.dbManager = dbManager;
			this.currentUnit = currentUnit;
			InitializeWindow();
			
			// A unit with Id 0 is new: the ID box stays empty, and OK adds it rather than storing
			// it.
			if (currentUnit.Id == 0)
				Title = Catalog.GetString("New Business Unit");
				
			else {
				Title = Catalog.GetString("Edit Business Unit");
				idEntry.Text = currentUnit.Id.ToString();
			}

			prospectCheck.Active = currentUnit.IsProspect;
			
			customerCheck.Active = currentUnit.IsCustomer;
			
			// The user cannot undo these checks because this would create problems in the database
			if (customerCheck.Active)
				customerCheck.Sensitive = false;
				
			supplierCheck.Active = currentUnit.IsSupplier;
			
			if (supplierCheck.Active)
				supplierCheck.Sensitive = false;
			
			if (currentUnit.Name != null)
				nameEntry.Text = currentUnit.Name;
				
			if (currentUnit.CompanyRegNumber != null)
				regNumberEntry.Text = currentUnit.CompanyRegNumber;

			creditMaxEntry.Text = currentUnit.CreditMax.ToString();

			if (currentUnit.Description != null)
				descriptionEntry.Text = currentUnit.Description;

			// Attached after the boxes are set from the unit, so opening an existing customer or
			// supplier shows no warning.
			customerCheck.Toggled += new EventHandler (checkButtonToggled);
			supplierCheck.Toggled += new EventHandler (checkButtonToggled);
		}

		void InitializeWindow()
		{
			HBox hbox2a = new HBox();
			VBox.PackStart (hbox2a, true, true, 10);
			
			prospectCheck = new CheckButton ("Prospect");
			hbox2a.PackStart (prospectCheck, true, false, 10);
				
			customerCheck = new CheckButton ("Customer");
			hbox2a.PackStart (customerCheck, true, false, 10);

			supplierCheck = new CheckButton ("Supplier");
			hbox2a.PackStart (supplierCheck, true, false, 10);
		
			HBox hbox2b = new HBox();
			VBox.PackStart (hbox2b, true, true, 10);
		
			hbox2b.PackStart (new Label(Catalog.GetString("Name")), false, false, 10);
			nameEntry = new Entry(); 
			nameEntry.SetSizeRequest (250, 25);
			hbox2b.PackStart (nameEntry, true, true, 10);
		
			hbox2b.PackStart (new Label(Catalog.GetString("ID")), true, true, 10);
			idEntry = new Entry(); 
			idEntry.SetSizeRequest(50, 25);
			// The ID is shown for reference and cannot be edited.
			idEntry.Sensitive = false;
			hbox2b.PackStart (idEntry, true, true, 10);
		
			HBox hbox3 = new HBox();
			VBox.PackStart (hbox3, true, true, 10);
			
			hbox3.PackStart (new Label(Catalog.GetString("Reg. no")), false, false, 10);
			regNumberEntry = new Entry(); 
			regNumberEntry.SetSizeRequest(100, 25);
			hbox3.PackStart (regNumberEntry, true, true, 10);
		
			hbox3.PackStart (new Label(Catalog.GetString("Credit Maximum")), true, true, 10);
			creditMaxEntry = new Entry(); 
			creditMaxEntry.SetSizeRequest(50, 25);
			hbox3.PackStart (creditMaxEntry, true, true, 10);
		
			HBox hbox4 = new HBox();
			VBox.PackStart (hbox4, true, true, 10);
		
			hbox4.PackStart (new Label(Catalog.GetString("Description")), false, false, 10);
			descriptionEntry = new Entry(); 
			descriptionEntry.SetSizeRequest(300, 25);
			hbox4.PackStart (descriptionEntry, true, true, 10);

			Button okBtn = new Button ("OK");
			okBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart (okBtn, true, false, 10);
			okBtn.Clicked += new EventHandler (OkBtnClicked);

			Button cancelBtn = new Button ("Cancel");
			cancelBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart (cancelBtn, true, false, 10);
			cancelBtn.Clicked += new EventHandler (cancelBtnClicked);
		}

		private void checkButtonToggled (object o, EventArgs args)
		{
			// Only the Customer and Supplier boxes are wired here, and unchecking a box that is
			// still enabled shows nothing.
			CheckButton button = (CheckButton) o;
			
			// button is now active, ie user has pressed checkmark as opposed to uncheck
			if (button.Active) { 	
				MyMessageDialog characteristicMessage = new MyMessageDialog (
					Catalog.GetString("Warning"), 
					Catalog.GetString("When you mark a Business Unit as Customer or " + 
					"\nSupplier and subsequently press OK in the dialog window, " + 
					"\nthe Business Unit can no longer be deleted. " + 
					"\n\nPlease also note that that you will not ne able " + 
					"\nto remove these check marks subsequently."));

				characteristicMessage.ShowAll();
				characteristicMessage.Run();
				characteristicMessage.Destroy();
			}
		}
		

		private void OkBtnClicked (object o, EventArgs args)
		{	
			string message = null;
			
			// Both checks run, and if both fail the credit message replaces the name message, so
			// an empty name with credit text abc shows only the credit message.
			if (nameEntry.Text == "") 
				message = "Please enter a name.";
			
			try {
				// uint.Parse turns 250 into 250 but throws for empty text, abc, 1.5, -5 or
				// anything above 4294967295, and each case is caught below.
				creditMax = uint.Parse(creditMaxEntry.Text);
			}
			
			catch (Exception) {
				message = "Credit maximum must be a positive integer or 0.";
			}

			// On a validation failure the dialog stays open and nothing is written to the unit.
			if (message != null) {
						
				MessageDialog exceptionMessage = new MessageDialog (
					this, Gtk.DialogFlags.DestroyWithParent,
					MessageType.Info, ButtonsType.Close, Catalog.GetString(message));

				exceptionMessage.Run();
				exceptionMessage.Destroy();
			}
			
			else {
				try {
					// Fields are written into the caller's Unit before saving, so if Add or Store
					// throws, those values stay changed on that object.
					currentUnit.IsProspect = prospectCheck.Active;
					
					// A cleared box calls nothing, so a flag already set on the unit is never
					// reset here.
					if (customerCheck.Active)
						currentUnit.SetAsCustomer();
						
					if (supplierCheck.Active)
						currentUnit.SetAsSupplier();

					currentUnit.Name = nameEntry.Text;
					currentUnit.CompanyRegNumber = regNumberEntry.Text;
					currentUnit.CreditMax = creditMax;
					currentUnit.Description = descriptionEntry.Text;
	
					if (currentUnit.Id == 0)
						dbManager.Add(currentUnit);
					else
						dbManager.Store(currentUnit);
	
					// Ok reaches the caller's handler through the Response event and ends its Run.
					Respond (Gtk.ResponseType.Ok);
				}
		
				catch (Exception ex) {
					// ex.ToString includes the exception type and stack trace in the warning text.
					message = Catalog.GetString("Error saving Business Unit: ") + ex.ToString();
						
					MessageDialog warning = new MessageDialog (this, DialogFlags.DestroyWithParent, 
						MessageType.Warning, ButtonsType.Close, message);
						
					warning.Run();
					warning.Destroy();
				}
			}
		}

		private void cancelBtnClicked (object o, EventArgs args)
		{
			// Cancel writes nothing, and MainWindow's handler resets its current unit from the
			// selection.
			Respond (ResponseType.Cancel);
		}
	}
}
