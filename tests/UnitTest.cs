/*
 * Tests the unit window and deletion through the main window, and DbManager's per-class numbering
 * directly. The GUI tests queue their window steps with Later before the button that opens the
 * modal window. They check the results after a Restart, or in a container the test opens itself.
 */
using System;
using System.Linq;
using System.Threading;
using BusinessObjects;
using Db4objects.Db4o;
using Gtk;
using NUnit.Framework;

namespace BrileMex.Tests
{
	[TestFixture]
	public class UnitTest : GuiTest
	{
		[Test]
		public void NewUnitGetsTheNextIdAndIsListedByName()
		{
			// Zeta takes Id 1, so the new unit gets Id 2, but it sorts before Zeta by name.
			Seed(db => db.Add(new Unit { Name = "Zeta" }));
			Start();
			string warning = null;
			Later(delegate {
				UnitWindow w = Top<UnitWindow>();
				Field<Entry>(w, "nameEntry").Text = "Beta";
				Field<Entry>(w, "creditMaxEntry").Text = "5000";
				// Ticking customerCheck opens a warning dialog, so its answer is queued before the
				// tick.
				Later(delegate {
					MyMessageDialog md = Top<MyMessageDialog>();
					warning = md.Title;
					Press(md, "Close");
				});
				Field<CheckButton>(w, "customerCheck").Active = true;
				Press(w, "OK");
			});
			Click(window, "newUnitBtn");

			Assert.AreEqual("Warning", warning);
			UnitNode row = Rows<UnitNode>(Restart(), "unitStore").First();
			// LastEditedDate shows the date part, in short form, of when the unit was saved today.
			Assert.AreEqual(new object[] { 2, "Beta", true, false, DateTime.Today.ToShortDateString() },
				new object[] { row.Id, row.Name, row.IsCustomer, row.IsSupplier, row.LastEditedDate });
			Assert.AreEqual(5000, row.ThisUnit.CreditMax);
		}

		[Test]
		public void UnitWindowKeepsItsDialogOpenOnAnEmptyNameOrABadCreditMaximum()
		{
			Start();
			string noName = null, badCredit = null;
			bool stillOpen = false;
			Later(delegate {
				UnitWindow w = Top<UnitWindow>();
				noName = Message(() => Press(w, "OK"));
				Field<Entry>(w, "nameEntry").Text = "Acme";
				Field<Entry>(w, "creditMaxEntry").Text = "-5";
				badCredit = Message(() => Press(w, "OK"));
				// Both invalid presses must leave the dialog open, so Cancel is still needed to
				// close it.
				stillOpen = w.Visible;
				Press(w, "Cancel");
			});
			Click(window, "newUnitBtn");

			Assert.AreEqual("Please enter a name.", noName);
			Assert.AreEqual("Credit maximum must be a positive integer or 0.", badCredit);
			Assert.IsTrue(stillOpen);
			// Cancel after the rejected presses stores no unit.
			Assert.AreEqual(0, Db.GetAllUnits().Count);
		}

		[Test]
		public void EditUnitStoresChangesAndKeepsTheCustomerFlag()
		{
			DateTime created = DateTime.MinValue;
			Seed(db => {
				Unit unit = new Unit { Name = "Acme" };
				unit.SetAsCustomer();
				db.Add(unit);
				created = unit.LastEdited;
			});
			// This pause lets the edit's touch read a DateTime.Now clearly later than the seeded
			// one, which Greater below relies on.
			Thread.Sleep(20);
			Start();
			Select(window, "unitView", 0);
			bool customerLocked = false;
			Later(delegate {
				UnitWindow w = Top<UnitWindow>();
				CheckButton customer = Field<CheckButton>(w, "customerCheck");
				// The stored customer flag cannot be cleared, so the test expects the box to be
				// ticked and insensitive.
				customerLocked = customer.Active && !customer.Sensitive;
				Field<Entry>(w, "nameEntry").Text = "Acme AS";
				Press(w, "OK");
			});
			Click(window, "editUnitBtn");

			Assert.IsTrue(customerLocked);
			Unit stored = Rows<UnitNode>(Restart(), "unitStore").Single().ThisUnit;
			Assert.AreEqual("Acme AS", stored.Name);
			Assert.IsTrue(stored.IsCustomer);
			Assert.Greater(stored.LastEdited, created);
		}

		[Test]
		public void DeleteUnitAsksAndRemovesOnlyAProspectWithItsAddressesAndContacts()
		{
			Seed(db => {
				Unit supplier = new Unit { Name = "Bolts Inc" };
				supplier.SetAsSupplier();
				db.Add(supplier);
				Unit prospect = new Unit { Name = "Acme" };
				Address address = new Address { Address1 = "1 Main St" };
				prospect.AddAddress(address);
				prospect.addContact(new Contact { Firstname = "Kari", PostalAddress = address });
				db.Add(prospect);
			});
			Start();
			Button delete = Field<Button>(window, "deleteUnitBtn");
			// Rows sort by name, so Bolts Inc is row 1 and Acme is row 0.
			Select(window, "unitView", 1);
			Assert.AreEqual("Bolts Inc", Field<Unit>(window, "currentUnit").Name);
			// The button is expected to be disabled for the supplier.
			Assert.IsFalse(delete.Sensitive);

			Select(window, "unitView", 0);
			// Acme is neither customer nor supplier, so the button is expected to be enabled for
			// it.
			Assert.IsTrue(delete.Sensitive);
			Answer(ResponseType.No, delete.Click);
			Assert.AreEqual(2, Rows<UnitNode>(window, "unitStore").Length);

			Select(window, "unitView", 0);
			Answer(ResponseType.Yes, delete.Click);
			Assert.AreEqual("Bolts Inc", Rows<UnitNode>(Restart(), "unitStore").Single().Name);
			Db.Close();
			using (IObjectContainer db = Db4oEmbedded.OpenFile("Db.yap")) {
				// DbManager deletes a unit with cascade, so no address or contact of Acme stays in
				// the file.
				Assert.AreEqual(0, db.Query(typeof(Address)).Count + db.Query(typeof(Contact)).Count);
			}
		}

		[Test]
		public void AddGivesEachClassItsOwnNextId()
		{
			Seed(db => {
				Unit first = new Unit(), second = new Unit();
				Product product = new Product();
				ProductGroup group = new ProductGroup();
				db.Add(first);
				db.Add(second);
				db.Add(product);
				db.Add(group);
				Assert.AreEqual(new[] { 1, 2, 1, 1 }, new[] { first.Id, second.Id, product.Id, group.Id });
				db.Delete(first);
				Unit third = new Unit();
				db.Add(third);
				// After the delete, the highest stored unit Id is 2, so the next is 3, and the
				// freed Id 1 is not reused.
				Assert.AreEqual(3, third.Id);
			});
		}
	}
}
