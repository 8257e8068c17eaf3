/*
 * Builds the main window with a business-unit page and a product page, each a NodeView over a
 * NodeStore filled from the DbManager, and drives the editing dialogs from its buttons. Selecting
 * a row sets currentUnit or currentProduct and enables the buttons that need a selection, while
 * the New buttons put a fresh object there instead. Each dialog runs modally with one of this
 * window's handlers attached to its Response event. That handler pushes a statusbar message and
 * reloads the matching store, which clears the current object. Closing the window or choosing Exit
 * closes the database before GTK stops.
 */
using System;
using Gtk;
using Gdk;
using BusinessObjects;

namespace BrileMex
{
	/// <summary>
	/// Holds the DbManager it opens and hands the same instance to each dialog, so changes saved
	/// there appear when the stores are refilled.
	/// </summary>
	public class MainWindow  : Gtk.Window
	{
		/// <summary>
		/// Shown in the About dialog text.
		/// </summary>
		const string version = "0.5";
		DbManager.DbManager dbManager;
		NodeStore unitStore;
		/// <summary>
		/// Refilled by populateUnitStore on each reload, and unitArray is the sorted copy the rows
		/// are built from.
		/// </summary>
		System.Collections.IList unitList;
		Unit[] unitArray;
		/// <summary>
		/// The unit the next dialog or delete acts on: the selected row's unit, a fresh Unit after
		/// New Unit, or null after a reload.
		/// </summary>
		Unit currentUnit;
		NodeStore productStore;
		/// <summary>
		/// Assigned only by newProductGroupBtnClick, each time to a fresh ProductGroup.
		/// </summary>
		ProductGroup currentProductGroup;
		System.Collections.IList productList;
		Product[] productArray;
		/// <summary>
		/// The selected product, a fresh Product after New Product, or null after
		/// populateProductStore.
		/// </summary>
		Product currentProduct;
		MenuBar menuBar;
		
		Notebook notebook;
		NodeView unitView;
		NodeView productView;
		Button newUnitBtn;
		Button editUnitBtn;
		Button addressBtn;
		Button contactsBtn;
		Button deleteUnitBtn;
		Button newProductGroupBtn;
		Button newProductBtn;
		Button editProductBtn;
		Button deleteProductBtn;
		Statusbar statusbar;
	
		public MainWindow () : base ("BrileMex")
		{
			
			Catalog.Init ("MainWindow", "./locale");	
			
			// The stores must exist before InitializeWindow, which builds the NodeViews on them.
			unitStore = new NodeStore (typeof (UnitNode));
			productStore = new NodeStore (typeof (ProductNode));
			
			// Widgets are built before the database is opened, and the stores are filled only
			// after it opens, because the populate methods read from dbManager and write into the
			// views.
			InitializeWindow();
			
			// If the database cannot be opened, for instance because another copy of the program
			// has it open, the user is told why and the exception ends the program.
			try {
				dbManager = new DbManager.DbManager("Db.yap");
			}
			
			catch (Exception x) {
				Console.WriteLine("Exception: " + x);
				MyMessageDialog dbMessage = new MyMessageDialog (Catalog.GetString("Error"),
					Catalog.GetString("Could not open the database: ") + x.Message);
				dbMessage.ShowAll();
				dbMessage.Run();
				dbMessage.Destroy();
				// Rethrowing makes the constructor fail, so Main never reaches ShowAll or the main
				// loop.
				throw;
			}
			
			populateUnitStore();
			populateProductStore();
		}
		
		public static void Main ()
		{
			// GTK must be initialised before any widget is created, so this call comes before the
			// constructor.
			Gtk.Application.Init ();
			
			MainWindow window = new MainWindow ();
			window.ShowAll();
			
			// Blocks in the main loop until quitApplication calls Quit.
			Gtk.Application.Run ();
		}
		
		void InitializeWindow()
		{
			SetSizeRequest(700, 355);
			// The close box and the Exit menu item both end in quitApplication, through its two
			// overloads.
			DeleteEvent += new DeleteEventHandler (quitApplication);
			
			VBox vbox1 = new VBox();
			Add(vbox1);
			
			menuBar = new MenuBar();
			
			Gtk.Menu fileMenu = new Menu();
			
			MenuItem exitItem = new MenuItem(Catalog.GetString("Exit"));
			exitItem.Activated += new EventHandler(quitApplication);
			fileMenu.Append(exitItem);
			
			MenuItem fileItem = new MenuItem(Catalog.GetString("File"));
			fileItem.Submenu = fileMenu;
			menuBar.Append(fileItem);
			
			Gtk.Menu helpMenu = new Menu();
			
			MenuItem aboutItem = new MenuItem(Catalog.GetString("About..."));
			aboutItem.Activated += new EventHandler(showAboutDialog);
			helpMenu.Append(aboutItem);
	
			MenuItem helpItem = new MenuItem(Catalog.GetString("Help"));
			helpItem.Submenu = helpMenu;
			menuBar.Append(helpItem);
			
			// Packing order sets the vertical layout: menu bar on top, then the notebook, then the
			// statusbar.
			vbox1.PackStart (menuBar, false, false, 0);
			
			notebook = new Notebook();
			
			VBox vbox2a = new VBox();
			ScrolledWindow scrolledWindow1 = new ScrolledWindow();
			
			notebook.AppendPage(vbox2a, new Label(Catalog.GetString("Business Units")));
			vbox2a.PackStart(scrolledWindow1, true, true, 0);
			
			unitView = new NodeView (unitStore);
			// gtk-sharp 2.12.40 drops the store given to the constructor; this attaches it.
			unitView.NodeStore = unitStore;
			// The last argument is the model column and must match a TreeNodeValue Column on
			// UnitNode, so ID reads column 0 and Unit Name reads column 5.
			unitView.AppendColumn (Catalog.GetString("ID"), new Gtk.CellRendererText (), "text", 0);
			unitView.AppendColumn (Catalog.GetString("Last Edited"), new Gtk.CellRendererText (), "text", 1);
			// Toggle renderers bind the active attribute, so columns 2 to 4 must hold bool values.
			unitView.AppendColumn (Catalog.GetString("Prospect"), new Gtk.CellRendererToggle(), "active", 2);
			unitView.AppendColumn (Catalog.GetString("Customer"), new Gtk.CellRendererToggle(), "active", 3);
			unitView.AppendColumn (Catalog.GetString("Supplier"), new Gtk.CellRendererToggle(), "active", 4);
			unitView.AppendColumn (Catalog.GetString("Unit Name"), new Gtk.CellRendererText(), "text", 5);
			unitView.AppendColumn (Catalog.GetString("Description"), new Gtk.CellRendererText(), "text", 6);
			
			unitView.NodeSelection.Changed += new EventHandler(unitViewSelectionChanged);
			
			scrolledWindow1.Add(unitView);
			
			HBox hbox2 = new HBox();
			vbox2a.PackStart(hbox2, false, false, 10);

			newUnitBtn = new Button (Catalog.GetString ("New Unit..."));
			newUnitBtn.SetSizeRequest(100, 30);
			hbox2.PackStart (newUnitBtn, true, false, 10);
			newUnitBtn.Clicked += new EventHandler(newUnitBtnClick);

			editUnitBtn = new Button (Catalog.GetString ("Edit Unit..."));
			editUnitBtn.SetSizeRequest(100, 30);
			// Edit, Addresses, Contacts and Delete start disabled because they need a selected
			// unit, and unitViewSelectionChanged enables them.
			editUnitBtn.Sensitive = false;
			hbox2.PackStart (editUnitBtn, true, false, 10);
			editUnitBtn.Clicked += new EventHandler(editUnitBtnClick);

			addressBtn = new Button (Catalog.GetString ("Addresses..."));
			addressBtn.SetSizeRequest(100,30);
			addressBtn.Sensitive = false;
			hbox2.PackStart (addressBtn, true, false, 10);
			addressBtn.Clicked += new EventHandler(addressBtnClick);
			
			contactsBtn = new Button (Catalog.GetString ("Contacts..."));
			contactsBtn.SetSizeRequest(100,30);
			contactsBtn.Sensitive = false;
			hbox2.PackStart (contactsBtn, true, false, 10);
			contactsBtn.Clicked += new EventHandler(contactsBtnClick);
			
			deleteUnitBtn = new Button (Catalog.GetString ("Delete Unit"));
			deleteUnitBtn.SetSizeRequest(100, 30);
			deleteUnitBtn.Sensitive = false;
			hbox2.PackStart (deleteUnitBtn, true, false, 10);
			deleteUnitBtn.Clicked += new EventHandler(deleteUnitBtnClick);
	
			VBox vbox2b = new VBox();
			ScrolledWindow scrolledWindow2 = new ScrolledWindow();
			
			notebook.AppendPage(vbox2b, new Label(Catalog.GetString("Products")));
			vbox2b.PackStart(scrolledWindow2, true, true, 0);
			
			productView = new NodeView (productStore);
			// gtk-sharp 2.12.40 drops the store given to the constructor; this attaches it.
			productView.NodeStore = productStore;
			productView.HeadersVisible = true;
			// Column indexes 0 to 2 must match the TreeNodeValue columns declared on ProductNode.
			productView.AppendColumn (Catalog.GetString("ID"), new Gtk.CellRendererText (), "text", 0);
			productView.AppendColumn (Catalog.GetString("Name"), new Gtk.CellRendererText (), "text", 1);
			productView.AppendColumn (Catalog.GetString("Description"), new Gtk.CellRendererText (), "text", 2);

			productView.NodeSelection.Changed += new EventHandler(productViewSelectionChanged);
			
			scrolledWindow2.Add(productView);
			
			productView.Selection.Changed += new EventHandler(productViewSelectionChanged);
			
			HBox hbox4 = new HBox();
			vbox2b.PackStart(hbox4, false, false, 10);
			
			newProductGroupBtn = new Button (Catalog.GetString ("New Group..."));
			newProductGroupBtn.SetSizeRequest(100, 30);
			// A new group needs no selection, so this button is always enabled.
			newProductGroupBtn.Sensitive = true;
			hbox4.PackStart (newProductGroupBtn, true, false, 10);
			newProductGroupBtn.Clicked += new EventHandler(newProductGroupBtnClick);
			
			newProductBtn = new Button (Catalog.GetString ("New Product..."));
			newProductBtn.SetSizeRequest(100, 30);
			// New Product keeps the default sensitivity, so like New Group it works without a
			// selection.
			hbox4.PackStart (newProductBtn, true, false, 10);
			newProductBtn.Clicked += new EventHandler(newProductBtnClick);
			
			editProductBtn = new Button (Catalog.GetString ("Edit Product..."));
			editProductBtn.SetSizeRequest(100, 30);
			editProductBtn.Sensitive = false;
			hbox4.PackStart (editProductBtn, true, false, 10);
			editProductBtn.Clicked += new EventHandler(editProductBtnClick);
			
			deleteProductBtn = new Button (Catalog.GetString ("Delete Product"));
			deleteProductBtn.SetSizeRequest(100, 30);
			deleteProductBtn.Sensitive = false;
			hbox4.PackStart (deleteProductBtn, true, false, 10);
			deleteProductBtn.Clicked += new EventHandler(deleteProductBtnClick);
	
			vbox1.PackStart (notebook, true, true, 0);
	
			statusbar = new Statusbar();
			vbox1.PackStart (statusbar, false, false, 0);
		}

		public void quitApplication (object o, DeleteEventArgs args)
		{
			// Closes the database before leaving the main loop, so nothing is left open when Run
			// returns in Main.
			dbManager.Close();
			Gtk.Application.Quit();
		}

		/// <summary>
		/// Same steps for the Exit menu item, whose Activated event uses the plain EventHandler
		/// signature.
		/// </summary>
		public void quitApplication (object o, EventArgs args)
		{
			dbManager.Close();
			Gtk.Application.Quit();
		}
		
		public void showAboutDialog(object o, EventArgs args)
		{
			MessageDialog aboutMessage = new MessageDialog (
				this, Gtk.DialogFlags.DestroyWithParent,
				MessageType.Info, ButtonsType.Close, 
				Catalog.GetString("BrileMex version " + version + "\n" + 
				"Copyright 2006 Jan Sample, e-mail: jan@sample.example."));
			
			// Run blocks until Close is pressed, and Destroy then frees the dialog.
			aboutMessage.Run();
			aboutMessage.Destroy();
		}
		
		public void newUnitBtnClick (object o, EventArgs args)
		{
			// A fresh Unit replaces the selected one, and UnitWindow treats Id 0 as new and adds
			// it. If the dialog is cancelled, unitWindowResponse puts the selected row's unit
			// back.
			currentUnit = new Unit();
			newOrEditUnitBtnClick();
		}

		public void editUnitBtnClick (object o, EventArgs args)
		{   	
			// Uses the currentUnit that unitViewSelectionChanged set.
			newOrEditUnitBtnClick();
		}
		
		public void addressBtnClick (object o, EventArgs args)
		{
			// The handler is attached before Run, so it fires while the dialog is still modal and
			// before Destroy.
			AddressWindow addressWindow = new AddressWindow(currentUnit, dbManager);
			addressWindow.Response += new ResponseHandler(addressWindowResponse);
			addressWindow.ShowAll();
			addressWindow.Run();
			addressWindow.Destroy();
		}

		public void contactsBtnClick (object o, EventArgs args)
		{
			ContactWindow contactWindow = new ContactWindow(currentUnit, dbManager);
			contactWindow.Response += new ResponseHandler (contactWindowResponse);
			contactWindow.ShowAll();
			contactWindow.Run();
			contactWindow.Destroy();
		}

		public void deleteUnitBtnClick (object o, EventArgs args)
		{
			if (currentUnit != null) {
				MessageDialog confirmDialog = new MessageDialog (
					this, Gtk.DialogFlags.DestroyWithParent,
					MessageType.Question, ButtonsType.YesNo, 
					Catalog.GetString("Are you sure that you want to delete this Unit?")+ 
					"\nUnit ID: " + currentUnit.Id.ToString() + " Unit name: " + currentUnit.Name);

				// Run blocks until an answer is given, and any response other than Yes, such as
				// closing the dialog, deletes nothing.
				ResponseType response = (ResponseType) confirmDialog.Run();
				if (response == Gtk.ResponseType.Yes) {
					try {
						// A failed delete is reported on the statusbar and does not stop the
						// reload below.
						dbManager.Delete(currentUnit);
						statusbar.Push(1, Catalog.GetString("Unit deleted."));
					}
					catch (Exception x) {
						statusbar.Push(1, Catalog.GetString("Could not delete Unit: ") + x.Message);
					} 
				}

				confirmDialog.Destroy();
				// Reloads whether the answer was No, the delete worked or it failed, and in each
				// case this sets currentUnit to null.
				populateUnitStore();
			}
			
			else
				statusbar.Push (1, Catalog.GetString("No selected Unit to delete!"));	
		}

		public void unitWindowResponse (object o, ResponseArgs args)
		{
			// Ok means UnitWindow saved the unit, and the reload shows it and clears currentUnit.
			if (args.ResponseId == Gtk.ResponseType.Ok) {
				statusbar.Push (1, Catalog.GetString("Business Unit saved."));

				populateUnitStore();
			}
			else {
				// On any other response New Unit may have left a fresh unsaved Unit in
				// currentUnit, so it is reset to the selected row's unit, or to null with no
				// selection.
				UnitNode node = (UnitNode)unitView.NodeSelection.SelectedNode;
			
				if (node != null)
					currentUnit = node.ThisUnit;
				else
					currentUnit = null;
			}
		}

		public void addressWindowResponse (object o, ResponseArgs args)
		{
			// Only Apply reloads, and other responses leave the list and currentUnit as they were.
			if (args.ResponseId == ResponseType.Apply) {
					
				statusbar.Push (1, Catalog.GetString("Address list was changed."));
				populateUnitStore();
			}
		}

		public void contactWindowResponse (object o, ResponseArgs args)
		{
			if (args.ResponseId == Gtk.ResponseType.Apply) {
						
				statusbar.Push (1, Catalog.GetString("Contact list was changed."));
				populateUnitStore();
			}
		}

		public void productGroupWindowResponse (object o, ResponseArgs args)
		{
			// Only Ok reloads the product list, and other responses change nothing here.
			if (args.ResponseId == Gtk.ResponseType.Ok) {
				statusbar.Push (1, Catalog.GetString("Product groups were updated."));
				populateProductStore();
			}
		}
		
		public void productWindowResponse (object o, ResponseArgs args)
		{
			if (args.ResponseId == Gtk.ResponseType.Ok) {
				statusbar.Push (1, Catalog.GetString("Product list was updated."));
				populateProductStore();
			}
		}

		public void unitViewSelectionChanged (object o, EventArgs args)
		{
			// SelectedNode is null when no row is selected, for instance after populateUnitStore
			// unselects all.
			UnitNode node = (UnitNode)unitView.NodeSelection.SelectedNode;
			
			if (node != null) {
				currentUnit = node.ThisUnit;
				editUnitBtn.Sensitive = true;
				addressBtn.Sensitive = true;
				contactsBtn.Sensitive = true;
				
				// it should not be possible to delete business units marked as customers or suppliers
				if (!currentUnit.IsCustomer && !currentUnit.IsSupplier)	 
					deleteUnitBtn.Sensitive = true;
				
				else
					deleteUnitBtn.Sensitive = false;
			}
			
			else {
				editUnitBtn.Sensitive = false;
				addressBtn.Sensitive = false;
				contactsBtn.Sensitive = false;
				deleteUnitBtn.Sensitive = false;
			}
		}
		
		public void productViewSelectionChanged (object o, EventArgs args)
		{
			ProductNode node = (ProductNode)productView.NodeSelection.SelectedNode;
			
			if (node != null) {
				// With no selection, currentProduct keeps its last value and only the buttons are
				// disabled.
				currentProduct = node.ThisProduct;
				editProductBtn.Sensitive = true;
				deleteProductBtn.Sensitive = true;
			}
			
			else {
				editProductBtn.Sensitive = false;
				deleteProductBtn.Sensitive = false;
			}
		}
		
		void newOrEditUnitBtnClick ()
		{
			// Messages pushed with context 1 stack up, and this removes the top one so an earlier
			// result does not linger while the dialog is open.
			statusbar.Pop (1);

			// Null here means no unit is selected, and the dialog is not opened.
			if (currentUnit != null) {
				UnitWindow unitWindow = new UnitWindow(currentUnit, dbManager);
				unitWindow.Response += new ResponseHandler (unitWindowResponse);
				unitWindow.ShowAll();
				// While Run blocks, the dialog's Response reaches unitWindowResponse, which may
				// reload the store before Destroy runs.
				unitWindow.Run();
				unitWindow.Destroy();
			} else
				statusbar.Push (1, Catalog.GetString("No selected Unit to edit!"));
		}
		
		public void newProductGroupBtnClick (object o, EventArgs args)
		{
			currentProductGroup = new ProductGroup();
			newOrEditProductGroupBtnClick();
		}
		
		public void newProductBtnClick (object o, EventArgs args)
		{
			currentProduct = new Product();
			newOrEditProductBtnClick();
		}

		public void editProductBtnClick (object o, EventArgs args)
		{   	
			newOrEditProductBtnClick();
		}
		
		void newOrEditProductGroupBtnClick ()
		{
			statusbar.Pop (1);

			if (currentProductGroup != null) {
				ProductGroupWindow productGroupWindow = new ProductGroupWindow (currentProductGroup, dbManager);
				productGroupWindow.Response += new ResponseHandler (productGroupWindowResponse);
				productGroupWindow.ShowAll ();
				productGroupWindow.Run ();
				productGroupWindow.Destroy ();
			} else
				statusbar.Push (1, Catalog.GetString("No selected ProductGroup to edit!"));
		}

		void newOrEditProductBtnClick ()
		{
			statusbar.Pop (1);

			if (currentProduct != null) {
				ProductWindow productWindow = new ProductWindow(currentProduct, dbManager);
				productWindow.Response += new ResponseHandler (productWindowResponse);
				productWindow.ShowAll();
				productWindow.Run();
				productWindow.Destroy();
			} else
				statusbar.Push (1, Catalog.GetString("No selected Product to edit!"));
			}

		public void deleteProductBtnClick (object o, EventArgs args)
		{
			if (currentProduct != null) {
				MessageDialog confirmDialog = new MessageDialog (
					this, Gtk.DialogFlags.DestroyWithParent,
					MessageType.Question, ButtonsType.YesNo, 
					Catalog.GetString("Are you sure that you want to delete this Product?")+ 
					"\nProduct ID: " + currentProduct.Id.ToString() + " Product name: " + currentProduct.Name);

				ResponseType response = (ResponseType) confirmDialog.Run();
				if (response == Gtk.ResponseType.Yes) {
					try {
						dbManager.Delete(currentProduct);
						statusbar.Push(1, Catalog.GetString("Product deleted."));
					}
					catch (Exception x) {
						statusbar.Push(1, Catalog.GetString("Could not delete Product: ") + x.Message);
					} 
				}

				confirmDialog.Destroy();
				// Reloads whatever the answer, which leaves currentProduct null.
				populateProductStore();
			} else
				statusbar.Push (1, Catalog.GetString("No selected Product to delete!"));
		}

		void populateUnitStore()
		{
			// currentUnit and the selection are cleared first so neither points at a row that is
			// about to be removed.
			currentUnit = null;
			unitView.NodeSelection.UnselectAll();
			unitStore.Clear();
			// The list is copied into an array of exactly its Count, so an empty list gives an
			// empty array and an empty store.
			unitList = dbManager.GetAllUnits();
			unitArray = new Unit[unitList.Count];
			unitList.CopyTo (unitArray, 0);
			// Sorts with Unit's own comparison, which Unit must support, and the rows follow that
			// order.
			Array.Sort (unitArray);

			foreach (Unit unit in unitArray) {
				UnitNode node = new UnitNode (unit);
				unitStore.AddNode (node);
			}
		}

		void populateProductStore()
		{
			currentProduct = null;
			productStore.Clear();
			productList = dbManager.GetAllProducts();
			productArray = new Product[productList.Count];
			productList.CopyTo (productArray, 0);
			Array.Sort (productArray);

			foreach (Product product in productArray) {
				ProductNode node = new ProductNode (product);
				productStore.AddNode (node);
			}
		}
	}

	/// <summary>
	/// Adapts one Unit to a NodeStore row, and each TreeNodeValue property supplies the model
	/// column of its number.
	/// </summary>
	public class UnitNode : TreeNode 
	{
		Unit thisUnit;

		public UnitNode(Unit unit) {
			thisUnit = unit;
		}
		
		public Unit ThisUnit
		{
			get { return thisUnit; }
		}
		
		[TreeNodeValue (Column=0)] // identity
		public int Id {
			get { return thisUnit.Id; }
		}
		
		[TreeNodeValue (Column=1)] 
		public string LastEditedDate {
			// ToShortDateString uses the current culture's short date pattern, so the text differs
			// by locale.
			get { return this.thisUnit.LastEdited.ToShortDateString();  }
		}

		[TreeNodeValue (Column=2)] // IsProspect marking
		public bool IsProspect  
		{
			get { return this.thisUnit.IsProspect; }
		}
		
		[TreeNodeValue (Column=3)] // IsCustomer marking
		public bool IsCustomer  
		{
			get { return this.thisUnit.IsCustomer; }
		}
		
		[TreeNodeValue (Column=4)] // IsSupplier marking
		public bool IsSupplier  
		{
			get { return this.thisUnit.IsSupplier; }
		}
		
		[TreeNodeValue (Column=5)] 
		public string Name 
		{
			get { return this.thisUnit.Name;  }
		}
		
		[TreeNodeValue (Column=6)] 
		public string Description 
		{
			get { return this.thisUnit.Description; }
		}
	}
}
