/*
 * An edit dialog for a caller-supplied Product, saved through DbManager. After Build creates the
 * widgets and the buttons are wired, an existing product's Id, name and description are shown. OK
 * rejects an empty name, writes the entries into the product, and calls Add when Id is 0 or Store
 * otherwise, then responds Ok. A failed save restores the product and shows the exception. Cancel
 * responds Cancel with no changes.
 */
using System;
using Gtk;
using DbManager;
using BusinessObjects;

namespace BrileMex {
	public class ProductWindow : Gtk.Dialog {
		private Product currentProduct;
		private DbManager.DbManager dbManager;
		
		protected Gtk.Entry idEntry;
		protected Gtk.Entry nameEntry;
		protected Gtk.Entry descriptionEntry;
		protected Gtk.Button OkBtn;
		protected Gtk.Button CancelBtn;
		
		public ProductWindow (Product currentProduct, DbManager.DbManager dbManager) {
			this.currentProduct = currentProduct;
			this.dbManager = dbManager;
			
			// Build assigns idEntry, nameEntry, descriptionEntry and both buttons by field name,
			// so the event wiring and entry filling below depend on it running first.
			Stetic.Gui.Build(this, typeof(ProductWindow));
			
			OkBtn.Clicked += new EventHandler(OkBtnClicked);
			CancelBtn.Clicked += new EventHandler(CancelBtnClicked);
			
			if(currentProduct.Id == 0) {
				this.Title = Catalog.GetString("New Product");
			} else {
				this.Title = Catalog.GetString("Edit Product");
				// The ID goes into a disabled entry, so it is shown but never read back; a new
				// product leaves it blank.
				idEntry.Text = currentProduct.Id.ToString();
				nameEntry.Text = currentProduct.Name;
				descriptionEntry.Text = currentProduct.Description;
			}
		}

		/// <summary>
		/// The dialog stays open on a validation error or a failed save, since Respond is reached
		/// only after Add or Store returns.
		/// </summary>
		private void OkBtnClicked(object o, EventArgs args) {
			string error = null;

			// A name of only spaces is not empty and is accepted.
			if(nameEntry.Text == "") {
				error = "Please enter a name.";
			}

			if(error != null) {
				MessageDialog md = new MessageDialog(this, DialogFlags.DestroyWithParent, MessageType.Info,
				                                     ButtonsType.Close, Catalog.GetString(error));

				md.Run();
				md.Destroy();
			} else {
				string oldName = currentProduct.Name, oldDescription = currentProduct.Description;
				try {
					// Mutates the caller's Product before the save. A failed Add or Store puts the
					// old values back.
					currentProduct.Name = nameEntry.Text;
					currentProduct.Description = descriptionEntry.Text;
					
					if(currentProduct.Id == 0) {
						dbManager.Add(currentProduct);
					} else {
						dbManager.Store(currentProduct);
					}

					this.Respond(ResponseType.Ok);
				} catch (Exception ex) {
					currentProduct.Name = oldName;
					currentProduct.Description = oldDescription;
					error = Catalog.GetString("Error saving Product t: ") + ex.ToString();
					MessageDialog md = new MessageDialog(this, DialogFlags.DestroyWithParent, MessageType.Error,
					                                     ButtonsType.Close, error);

					md.Run();
					md.Destroy();
				}
			}
		}

		private void CancelBtnClicked(object o, EventArgs args) {
			this.Respond(ResponseType.Cancel);
		}

	}
}
