/*
 * Tests what the main window lists at start-up, the About message, the two ways of closing, and
 * start-up when Db.yap is locked. The closing tests run Application.Run so that the program's own
 * quit can end the loop. They then prove the database was closed by opening the file again.
 */
using System;
using System.Linq;
using BusinessObjects;
using Db4objects.Db4o;
using Db4objects.Db4o.Ext;
using Gtk;
using NUnit.Framework;

namespace BrileMex.Tests
{
	[TestFixture]
	public class MainWindowTest : GuiTest
	{
		[Test]
		public void StartListsWhatDbYapHolds()
		{
			Seed(db => {
				db.Add(new Unit { Name = "Acme", Description = "Tools" });
				db.Add(new Product { Name = "Bolt" });
			});
			Start();

			Assert.AreEqual(1, Field<NodeView>(window, "unitView").Model.IterNChildren());
			Assert.AreEqual(1, Field<NodeView>(window, "productView").Model.IterNChildren());
			UnitNode unit = Rows<UnitNode>(window, "unitStore").Single();
			// The Id is 1 because Seed's Add numbered the first stored unit.
			Assert.AreEqual(new object[] { 1, "Acme", "Tools" }, new object[] { unit.Id, unit.Name, unit.Description });
			Assert.AreEqual("Bolt", Rows<ProductNode>(window, "productStore").Single().Name);
			Notebook notebook = Field<Notebook>(window, "notebook");
			Assert.AreEqual(new[] { "Business Units", "Products" },
				notebook.Children.Select(page => notebook.GetTabLabelText(page)).ToArray());
		}

		[Test]
		public void AboutShowsTheVersion()
		{
			Start();
			// This uses item 0 of menu 1 in the menu bar.
			string text = Message(() => MenuItem(1, 0).Activate());
			StringAssert.StartsWith("BrileMex version 0.5", text);
		}

		[Test]
		public void ExitClosesTheDatabase()
		{
			Start();
			Later(() => MenuItem(0, 0).Activate());
			Application.Run();
			AssertDbYapIsFree();
		}

		[Test]
		public void ClosingTheWindowClosesTheDatabase()
		{
			Start();
			Later(() => window.ProcessEvent(Gdk.EventHelper.New(Gdk.EventType.Delete)));
			Application.Run();
			AssertDbYapIsFree();
		}

		[Test]
		public void StartWithDbYapInUseSaysSoAndStops()
		{
			// This second container holds the file lock, so the MainWindow constructor cannot open
			// Db.yap.
			IObjectContainer other = Db4oEmbedded.OpenFile("Db.yap");
			string text = null;
			Later(delegate {
				MyMessageDialog md = Top<MyMessageDialog>();
				text = md.VBox.Children.OfType<Label>().Single().Text;
				Press(md, "Close");
			});
			// The constructor shows its message and still throws, so no window is left to tear
			// down.
			Assert.Throws<DatabaseFileLockedException>(() => new MainWindow());
			other.Close();
			StringAssert.StartsWith("Could not open the database: ", text);
		}

		/// <summary>Item number item of menu number menu in the main window's menu bar.</summary>
		MenuItem MenuItem(int menu, int item)
		{
			Menu submenu = (Menu) ((MenuItem) Field<MenuBar>(window, "menuBar").Children[menu]).Submenu;
			return (MenuItem) submenu.Children[item];
		}

		/// <summary>db4o locks an open file, so a second open fails until the program closes it.</summary>
		static void AssertDbYapIsFree()
		{
			// While the program still holds the lock, this open throws and the test fails.
			Db4oEmbedded.OpenFile("Db.yap").Close();
		}
	}
}
