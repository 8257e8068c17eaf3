/*
 * A dialog that edits the name and description of a ProductGroup the caller passes in, and saves
 * it through DbManager. The constructor builds the widgets, wires the two buttons and, for a group
 * already saved, preloads the entries. OK validates the name and copies the entries into the
 * caller's object. It then calls Add for a new group or Store for an existing one, and responds
 * Ok. Cancel responds Cancel and leaves the object untouched.
 */
using System;
using Gtk;
using DbManager;
using BusinessObjects;

namespace BrileMex {
	public class ProductGroupWindow : Gtk.Dialog {
		private ProductGroup currentProductGroup;
		private DbManager.DbManager dbManager;
		
		protected Gtk.Entry nameEntry;
		protected Gtk.Entry descriptionEntry;
		protected Gtk.Button OkBtn;
		protected Gtk.Button CancelBtn;
		
		public ProductGroupWindow (ProductGroup currentProductGroup, DbManager.DbManager dbManager) {
			this.currentProductGroup = currentProductGroup;
			this.dbManager = dbManager;
			
			// This must run before the Clicked lines, because Build is what assigns nameEntry,
			// descriptionEntry, OkBtn and CancelBtn by name; until then they are null.
			Stetic.Gui.Build(this, typeof(ProductGroupWindow));
			
			OkBtn.Clicked += new EventHandler(OkBtnClicked);
			CancelBtn.Clicked += new EventHandler(CancelBtnClicked);
			
			// An Id of 0 marks a group not yet saved. The same test in OkBtnClicked picks Add over
			// Store.
			if(currentProductGroup.Id == 0) {
				this.Title = Catalog.GetString("New Group");
			} else {
				this.Title = Catalog.GetString("Edit Group");
				nameEntry.Text = currentProductGroup.Name;
				descriptionEntry.Text = currentProductGroup.Description;
			}
		}

		/// <summary>
		/// Only a successful save calls Respond, so an empty name or a failed save leaves the
		/// dialog open for another try.
		/// </summary>
		private void OkBtnClicked(object o, EventArgs args) {
			string error = null;

			// Only exactly empty text is rejected; a name of just spaces passes.
			if(nameEntry.Text == "") {
				error = "Please enter a name.";
			}

			if(error != null) {
				MessageDialog md = new MessageDialog(this, DialogFlags.DestroyWithParent, MessageType.Info,
				                                     ButtonsType.Close, Catalog.GetString(error));

				md.Run();
				md.Destroy();
			} else {
				string oldName = currentProductGroup.Name, oldDescription = currentProductGroup.Description;
				try {


					// The caller's object is changed before saving. If the save throws, it gets
					// its old values back.
					currentProductGroup.Name = nameEntry.Text;
					currentProductGroup.Description = descriptionEntry.Text;


					if(currentProductGroup.Id == 0) {
						dbManager.Add(currentProductGroup);
					} else {
						dbManager.Store(currentProductGroup);
					}

					this.Respond(ResponseType.Ok);
				} catch (Exception ex) {
					currentProductGroup.Name = oldName;
					currentProductGroup.Description = oldDescription;
					// Exception.ToString adds the exception type and stack trace to the message
					// shown.
					error = Catalog.GetString("Error saving Product Groupt: ") + ex.ToString();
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
