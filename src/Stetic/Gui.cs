/*
 * Builds the widget trees of the two edit dialogs in code, then hands the widgets to the dialog's
 * fields. Build picks a layout by the type's full name and records every widget it creates in a
 * name-keyed table. It shows the widgets, then walks the dialog's instance fields and sets each
 * one whose name is a table key and whose type fits. Both layouts have a Name row with a disabled
 * ID entry, a Description row, and OK and Cancel buttons. An unknown id creates nothing and leaves
 * every field unset.
 */
namespace Stetic
{
	internal class Gui
	{
		public Gui ()
		{
		}
		
		/// <summary>
		/// The key includes the namespace, so typeof(ProductWindow) yields "BrileMex.ProductWindow"
		/// and selects the second branch; moving or renaming a window class changes the key.
		/// </summary>
		public static void Build (object obj, System.Type type)
		{
			Build (obj, type.FullName);
		}
		
		/// <summary>
		/// For either known id, obj must be a Gtk.Dialog, or the cast throws before any widget is
		/// made.
		/// </summary>
		public static void Build (object obj, string id)
		{
			// Maps widget names to widgets; the binding loop at the end reads it, and an absent
			// key reads back as null.
			System.Collections.Hashtable widgets = new System.Collections.Hashtable ();
			if (id == "BrileMex.ProductGroupWindow") {
				Gtk.Dialog dialog = ((Gtk.Dialog)(obj));
				// Both window constructors set Title again after Build returns, so this text only
				// stands until then.
				dialog.Title = "Product Group";
				dialog.WindowPosition = Gtk.WindowPosition.CenterOnParent;
				dialog.HasSeparator = false;
				dialog.DefaultWidth = 400;
				dialog.DefaultHeight = 150;
				dialog.Events = Gdk.EventMask.ButtonPressMask;
				dialog.Name = "BrileMex.ProductGroupWindow";
				Gtk.VBox w1 = dialog.VBox;
				// Homogeneous gives every child of the dialog's content box the same height.
				w1.Homogeneous = true;
				w1.BorderWidth = ((uint)(2));
				w1.Events = Gdk.EventMask.ButtonPressMask;
				w1.Name = "dialog_VBox";
				// Container child dialog_VBox.Gtk.Box+BoxChild
				Gtk.HBox w2 = new Gtk.HBox ();
				w2.Events = 0;
				w2.Name = "hbox2";
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Label w3 = new Gtk.Label ();
				w3.LabelProp = "Name";
				w3.Justify = Gtk.Justification.Right;
				w3.Xpad = 10;
				w3.Events = 0;
				w3.Name = "label2";
				widgets ["label2"] = w3;
				w2.Add (w3);
				// Indexing the box with a child returns that child's packing properties. Expand
				// and Fill off keep the label at its natural width.
				Gtk.Box.BoxChild w4 = ((Gtk.Box.BoxChild)(w2 [w3]));
				w4.Expand = false;
				w4.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Entry w5 = new Gtk.Entry ();
				w5.CanFocus = true;
				w5.Name = "nameEntry";
				w5.Editable = true;
				w5.InvisibleChar = '•';
				w5.WidthRequest = 200;
				w5.Events = 0;
				// The key matches the nameEntry field both windows declare, which is how the
				// binding loop hands this entry to them.
				widgets ["nameEntry"] = w5;
				w2.Add (w5);
				Gtk.Box.BoxChild w6 = ((Gtk.Box.BoxChild)(w2 [w5]));
				w6.Position = 1;
				w6.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Label w7 = new Gtk.Label ();
				w7.LabelProp = "ID";
				w7.Justify = Gtk.Justification.Right;
				w7.Xpad = 10;
				w7.Events = 0;
				w7.Name = "label3";
				widgets ["label3"] = w7;
				w2.Add (w7);
				Gtk.Box.BoxChild w8 = ((Gtk.Box.BoxChild)(w2 [w7]));
				// End-packed children line up from the right edge in position order. The ID entry
				// (Position 2) therefore sits at the far right, with its label (Position 3) just
				// left of it.
				w8.PackType = Gtk.PackType.End;
				w8.Position = 3;
				w8.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Entry w9 = new Gtk.Entry ();
				// Insensitive, so the ID shows greyed out and cannot be typed in even though
				// Editable is true.
				w9.Sensitive = false;
				w9.CanFocus = true;
				w9.Name = "idEntry";
				w9.Editable = true;
				w9.InvisibleChar = '•';
				w9.WidthRequest = 50;
				w9.Events = 0;
				widgets ["idEntry"] = w9;
				w2.Add (w9);
				Gtk.Box.BoxChild w10 = ((Gtk.Box.BoxChild)(w2 [w9]));
				w10.PackType = Gtk.PackType.End;
				w10.Position = 2;
				w10.Fill = false;
				widgets ["hbox2"] = w2;
				w1.Add (w2);
				Gtk.Box.BoxChild w11 = ((Gtk.Box.BoxChild)(w1 [w2]));
				w11.Position = 1;
				w11.Expand = false;
				w11.Fill = false;
				// Container child dialog_VBox.Gtk.Box+BoxChild
				Gtk.HBox w12 = new Gtk.HBox ();
				w12.Events = 0;
				w12.Name = "hbox1";
				// Container child hbox1.Gtk.Box+BoxChild
				Gtk.Label w13 = new Gtk.Label ();
				w13.LabelProp = "Description";
				w13.Xpad = 10;
				w13.Events = 0;
				w13.Name = "label1";
				widgets ["label1"] = w13;
				w12.Add (w13);
				Gtk.Box.BoxChild w14 = ((Gtk.Box.BoxChild)(w12 [w13]));
				w14.Expand = false;
				w14.Fill = false;
				// Container child hbox1.Gtk.Box+BoxChild
				Gtk.Entry w15 = new Gtk.Entry ();
				w15.CanFocus = true;
				w15.Name = "descriptionEntry";
				w15.Editable = true;
				w15.InvisibleChar = '•';
				w15.WidthRequest = 300;
				w15.Events = 0;
				widgets ["descriptionEntry"] = w15;
				w12.Add (w15);
				Gtk.Box.BoxChild w16 = ((Gtk.Box.BoxChild)(w12 [w15]));
				w16.Position = 1;
				w16.Expand = false;
				w16.Fill = false;
				widgets ["hbox1"] = w12;
				w1.Add (w12);
				Gtk.Box.BoxChild w17 = ((Gtk.Box.BoxChild)(w1 [w12]));
				// The description row is packed End while the name row is packed Start, so the
				// name row stays on top and the description row below it.
				w17.PackType = Gtk.PackType.End;
				w17.Position = 2;
				w17.Expand = false;
				w17.Fill = false;
				widgets ["dialog_VBox"] = w1;
				// Internal child BrileMex.ProductGroupWindow.ActionArea
				Gtk.HButtonBox w18 = dialog.ActionArea;
				w18.LayoutStyle = Gtk.ButtonBoxStyle.End;
				w18.Spacing = 10;
				w18.BorderWidth = ((uint)(5));
				w18.Events = Gdk.EventMask.ButtonPressMask;
				w18.Name = "BrileMex.ProductGroupWindow_ActionArea";
				// Container child BrileMex.ProductGroupWindow_ActionArea.Gtk.ButtonBox+ButtonBoxChild
				Gtk.Button w19 = new Gtk.Button ();
				w19.CanDefault = true;
				w19.CanFocus = true;
				w19.Name = "OkBtn";
				w19.Label = "OK";
				w19.Events = 0;
				// OkBtn and CancelBtn are the field names the window constructors attach Clicked
				// handlers to. If a key here stops matching, that field stays null and the
				// constructor throws on its Clicked line.
				widgets ["OkBtn"] = w19;
				w18.Add (w19);
				Gtk.ButtonBox.ButtonBoxChild w20 = ((Gtk.ButtonBox.ButtonBoxChild)(w18 [w19]));
				w20.Expand = false;
				w20.Fill = false;
				// Container child BrileMex.ProductGroupWindow_ActionArea.Gtk.ButtonBox+ButtonBoxChild
				Gtk.Button w21 = new Gtk.Button ();
				w21.CanDefault = true;
				w21.CanFocus = true;
				w21.Name = "CancelBtn";
				w21.Label = "Cancel";
				w21.Events = 0;
				widgets ["CancelBtn"] = w21;
				w18.Add (w21);
				Gtk.ButtonBox.ButtonBoxChild w22 = ((Gtk.ButtonBox.ButtonBoxChild)(w18 [w21]));
				w22.Position = 1;
				w22.Expand = false;
				w22.Fill = false;
				widgets ["BrileMex.ProductGroupWindow_ActionArea"] = w18;
				widgets ["BrileMex.ProductGroupWindow"] = dialog;
				// Children are shown before their containers and the dialog last. Constructing
				// either window therefore also puts it on screen.
				w3.Show ();
				w5.Show ();
				w7.Show ();
				w9.Show ();
				w2.Show ();
				w13.Show ();
				w15.Show ();
				w12.Show ();
				w1.Show ();
				w19.Show ();
				w21.Show ();
				w18.Show ();
				dialog.Show ();
			}
			else if (id == "BrileMex.ProductWindow") {
				// The same layout as the group dialog, with its own variable numbering; only the
				// dialog title and the dialog and action-area names differ.
				Gtk.Dialog dialog1 = ((Gtk.Dialog)(obj));
				dialog1.Title = "Product ";
				dialog1.WindowPosition = Gtk.WindowPosition.CenterOnParent;
				dialog1.HasSeparator = false;
				dialog1.DefaultWidth = 400;
				dialog1.DefaultHeight = 150;
				dialog1.Events = Gdk.EventMask.ButtonPressMask;
				dialog1.Name = "BrileMex.ProductWindow";
				// Internal child BrileMex.ProductWindow.VBox
				Gtk.VBox w25 = dialog1.VBox;
				w25.Homogeneous = true;
				w25.BorderWidth = ((uint)(2));
				w25.Events = Gdk.EventMask.ButtonPressMask;
				w25.Name = "dialog_VBox";
				// Container child dialog_VBox.Gtk.Box+BoxChild
				Gtk.HBox w26 = new Gtk.HBox ();
				w26.Events = 0;
				w26.Name = "hbox2";
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Label w27 = new Gtk.Label ();
				w27.LabelProp = "Name";
				w27.Justify = Gtk.Justification.Right;
				w27.Xpad = 10;
				w27.Events = 0;
				w27.Name = "label2";
				widgets ["label2"] = w27;
				w26.Add (w27);
				Gtk.Box.BoxChild w28 = ((Gtk.Box.BoxChild)(w26 [w27]));
				w28.Expand = false;
				w28.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Entry w29 = new Gtk.Entry ();
				w29.CanFocus = true;
				w29.Name = "nameEntry";
				w29.Editable = true;
				w29.InvisibleChar = '•';
				w29.WidthRequest = 200;
				w29.Events = 0;
				widgets ["nameEntry"] = w29;
				w26.Add (w29);
				Gtk.Box.BoxChild w30 = ((Gtk.Box.BoxChild)(w26 [w29]));
				w30.Position = 1;
				w30.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Label w31 = new Gtk.Label ();
				w31.LabelProp = "ID";
				w31.Justify = Gtk.Justification.Right;
				w31.Xpad = 10;
				w31.Events = 0;
				w31.Name = "label3";
				widgets ["label3"] = w31;
				w26.Add (w31);
				Gtk.Box.BoxChild w32 = ((Gtk.Box.BoxChild)(w26 [w31]));
				w32.PackType = Gtk.PackType.End;
				w32.Position = 3;
				w32.Fill = false;
				// Container child hbox2.Gtk.Box+BoxChild
				Gtk.Entry w33 = new Gtk.Entry ();
				// Here the disabled entry binds to ProductWindow's idEntry field, where the
				// constructor writes an existing product's Id.
				w33.Sensitive = false;
				w33.CanFocus = true;
				w33.Name = "idEntry";
				w33.Editable = true;
				w33.InvisibleChar = '•';
				w33.WidthRequest = 50;
				w33.Events = 0;
				widgets ["idEntry"] = w33;
				w26.Add (w33);
				Gtk.Box.BoxChild w34 = ((Gtk.Box.BoxChild)(w26 [w33]));
				w34.PackType = Gtk.PackType.End;
				w34.Position = 2;
				w34.Fill = false;
				widgets ["hbox2"] = w26;
				w25.Add (w26);
				Gtk.Box.BoxChild w35 = ((Gtk.Box.BoxChild)(w25 [w26]));
				w35.Position = 1;
				w35.Expand = false;
				w35.Fill = false;
				// Container child dialog_VBox.Gtk.Box+BoxChild
				Gtk.HBox w36 = new Gtk.HBox ();
				w36.Events = 0;
				w36.Name = "hbox1";
				// Container child hbox1.Gtk.Box+BoxChild
				Gtk.Label w37 = new Gtk.Label ();
				w37.LabelProp = "Description";
				w37.Xpad = 10;
				w37.Events = 0;
				w37.Name = "label1";
				widgets ["label1"] = w37;
				w36.Add (w37);
				Gtk.Box.BoxChild w38 = ((Gtk.Box.BoxChild)(w36 [w37]));
				w38.Expand = false;
				w38.Fill = false;
				// Container child hbox1.Gtk.Box+BoxChild
				Gtk.Entry w39 = new Gtk.Entry ();
				w39.CanFocus = true;
				w39.Name = "descriptionEntry";
				w39.Editable = true;
				w39.InvisibleChar = '•';
				w39.WidthRequest = 300;
				w39.Events = 0;
				widgets ["descriptionEntry"] = w39;
				w36.Add (w39);
				Gtk.Box.BoxChild w40 = ((Gtk.Box.BoxChild)(w36 [w39]));
				w40.Position = 1;
				w40.Expand = false;
				w40.Fill = false;
				widgets ["hbox1"] = w36;
				w25.Add (w36);
				Gtk.Box.BoxChild w41 = ((Gtk.Box.BoxChild)(w25 [w36]));
				w41.PackType = Gtk.PackType.End;
				w41.Position = 2;
				w41.Expand = false;
				w41.Fill = false;
				widgets ["dialog_VBox"] = w25;
				// Internal child BrileMex.ProductWindow.ActionArea
				Gtk.HButtonBox w42 = dialog1.ActionArea;
				w42.LayoutStyle = Gtk.ButtonBoxStyle.End;
				w42.Spacing = 10;
				w42.BorderWidth = ((uint)(5));
				w42.Events = Gdk.EventMask.ButtonPressMask;
				w42.Name = "BrileMex.ProductWindow_ActionArea";
				// Container child BrileMex.ProductWindow_ActionArea.Gtk.ButtonBox+ButtonBoxChild
				Gtk.Button w43 = new Gtk.Button ();
				w43.CanDefault = true;
				w43.CanFocus = true;
				w43.Name = "OkBtn";
				w43.Label = "OK";
				w43.Events = 0;
				widgets ["OkBtn"] = w43;
				w42.Add (w43);
				Gtk.ButtonBox.ButtonBoxChild w44 = ((Gtk.ButtonBox.ButtonBoxChild)(w42 [w43]));
				w44.Expand = false;
				w44.Fill = false;
				// Container child BrileMex.ProductWindow_ActionArea.Gtk.ButtonBox+ButtonBoxChild
				Gtk.Button w45 = new Gtk.Button ();
				w45.CanDefault = true;
				w45.CanFocus = true;
				w45.Name = "CancelBtn";
				w45.Label = "Cancel";
				w45.Events = 0;
				widgets ["CancelBtn"] = w45;
				w42.Add (w45);
				Gtk.ButtonBox.ButtonBoxChild w46 = ((Gtk.ButtonBox.ButtonBoxChild)(w42 [w45]));
				w46.Position = 1;
				w46.Expand = false;
				w46.Fill = false;
				widgets ["BrileMex.ProductWindow_ActionArea"] = w42;
				widgets ["BrileMex.ProductWindow"] = dialog1;
				w27.Show ();
				w29.Show ();
				w31.Show ();
				w33.Show ();
				w26.Show ();
				w37.Show ();
				w39.Show ();
				w36.Show ();
				w25.Show ();
				w43.Show ();
				w45.Show ();
				w42.Show ();
				// The dialog is visible from this point, before its constructor sets the final
				// title and preloads the entries.
				dialog1.Show ();
			}
			// Binding runs whichever branch was taken. It covers public and non-public instance
			// fields of the runtime type, so protected fields such as nameEntry are found.
			foreach (System.Reflection.FieldInfo f in obj.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)) {
				// Fields with no widget of that name, such as dbManager or currentProduct, get
				// null here and are skipped.
				object widget = widgets [f.Name];
				// A same-named field whose type cannot hold the widget is left alone rather than
				// letting SetValue throw; a Gtk.Entry can go into a Gtk.Entry or a Gtk.Widget
				// field.
				if (widget != null && f.FieldType.IsInstanceOfType (widget))
					f.SetValue (obj, widget);
			}
		}
	}
}
