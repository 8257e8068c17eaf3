/*
 * Tests the product and product-group windows: validation, new and edit, and deletion after a
 * Yes/No question. Results are checked in the main window's list, after Restart, or by opening
 * Db.yap directly once the program has closed it.
 */
using System.Linq;
using BusinessObjects;
using Db4objects.Db4o;
using Gtk;
using NUnit.Framework;

namespace BrileMex.Tests
{
	[TestFixture]
	public class ProductTest : GuiTest
	{
		[Test]
		public void NewAndEditProductAreStoredAndListedByName()
		{
			Seed(db => db.Add(new Product { Name = "Washer" }));
			Start();
			string noName = null;
			Later(delegate {
				ProductWindow w = Top<ProductWindow>();
				// With the name empty, OK shows the message and the window stays open, so the name
				// can still be filled in.
				noName = Message(() => Click(w, "OkBtn"));
				Field<Entry>(w, "nameEntry").Text = "Bolt";
				Click(w, "OkBtn");
			});
			Click(window, "newProductBtn");
			Assert.AreEqual("Please enter a name.", noName);
			// The seeded Washer has Id 1, so Bolt gets Id 2, yet Bolt is listed first because rows
			// sort by name.
			Assert.AreEqual(new[] { "2 Bolt", "1 Washer" },
				Rows<ProductNode>(window, "productStore").Select(p => p.Id + " " + p.Name).ToArray());

			Select(window, "productView", 0);
			string shownId = null;
			Later(delegate {
				ProductWindow w = Top<ProductWindow>();
				shownId = Field<Entry>(w, "idEntry").Text;
				Field<Entry>(w, "descriptionEntry").Text = "M8";
				Click(w, "OkBtn");
			});
			Click(window, "editProductBtn");

			Assert.AreEqual("2", shownId);
			// After the restart, First is Bolt again because of the name order.
			ProductNode stored = Rows<ProductNode>(Restart(), "productStore").First();
			Assert.AreEqual("Bolt M8", stored.Name + " " + stored.Description);
		}

		[Test]
		public void DeleteProductAsksFirst()
		{
			Seed(db => db.Add(new Product { Name = "Bolt" }));
			Start();
			Button delete = Field<Button>(window, "deleteProductBtn");
			Select(window, "productView", 0);
			// Answering No leaves the product in place.
			Answer(ResponseType.No, delete.Click);
			Assert.AreEqual(1, Rows<ProductNode>(window, "productStore").Length);

			Select(window, "productView", 0);
			Answer(ResponseType.Yes, delete.Click);
			// After Yes, the restart confirms that the deletion reached the file.
			Assert.AreEqual(0, Rows<ProductNode>(Restart(), "productStore").Length);
		}

		[Test]
		public void NewGroupStoresAProductGroup()
		{
			Start();
			Assert.IsTrue(Field<Button>(window, "newProductGroupBtn").Sensitive);
			Later(delegate {
				ProductGroupWindow w = Top<ProductGroupWindow>();
				Field<Entry>(w, "nameEntry").Text = "Fasteners";
				Click(w, "OkBtn");
			});
			string status = StatusAfter(() => Click(window, "newProductGroupBtn"));

			Assert.AreEqual("Product groups were updated.", status);
			// Closing the program's container releases the lock, so the test can open the file
			// itself.
			Db.Close();
			using (IObjectContainer db = Db4oEmbedded.OpenFile("Db.yap")) {
				ProductGroup group = db.Query<ProductGroup>().Single();
				// The Id is 1 because numbering is per class, and this is the first product group.
				Assert.AreEqual("1 Fasteners", group.Id + " " + group.Name);
			}
		}
	}
}
