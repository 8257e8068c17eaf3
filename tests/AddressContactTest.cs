/*
 * Tests the address, contact and contact-address windows against a unit seeded into Db.yap, and
 * checks Unit's delivery and invoicing rules directly. Each window test seeds one unit called
 * Acme, starts the main window and selects that unit's row. It queues the window's steps with
 * Later before the click that opens the window, so those steps run inside the window's modal loop.
 * Afterwards StoredUnit restarts the program, so the assertions read what was saved to the file
 * rather than what is held in memory.
 */
using System;
using System.Linq;
using Gtk;
using NUnit.Framework;

namespace BrileMex.Tests
{
	[TestFixture]
	public class AddressContactTest : GuiTest
	{
		/// <summary>A unit whose first address is its delivery address.</summary>
		static void SeedUnit(bool withContact, params Address[] addresses)
		{
			Seed(db => {
				Unit unit = new Unit { Name = "Acme" };
				foreach (Address a in addresses)
					unit.AddAddress(a);
				// addresses[0] must exist, so a call with no addresses fails with an index error
				// before anything is stored.
				unit.setAsDeliveryAddress(addresses[0]);
				if (withContact)
					unit.addContact(new Contact { Firstname = "Kari", Lastname = "Nordmann", PostalAddress = addresses[0] });
				db.Add(unit);
			});
		}

		Unit StoredUnit()
		{
			// Restart closes and reopens Db.yap, so the unit is read back from the file; Single
			// also asserts that exactly one unit is stored.
			return Rows<UnitNode>(Restart(), "unitStore").Single().ThisUnit;
		}

		[Test]
		public void AddressWindowAddsAndEditsAddressesAndMovesTheFlags()
		{
			SeedUnit(false, new Address { Address1 = "1 Main St", PostCode = "0150", City = "Oslo" });
			Start();
			Select(window, "unitView", 0);
			string missing = null;
			Later(delegate {
				AddressWindow w = Top<AddressWindow>();
				Click(w, "newBtn");
				Field<Entry>(w, "address1Entry").Text = "2 Side St";
				// Address1 is filled but PostCode is empty here, so the press shows the validation
				// message instead of adding.
				missing = Message(() => Click(w, "newBtn"));
				Field<Entry>(w, "postCodeEntry").Text = "5003";
				Field<CheckButton>(w, "deliveryCheck").Active = true;
				Click(w, "newBtn");

				Select(w, "addressView", 0);
				Click(w, "editBtn");
				Field<Entry>(w, "cityEntry").Text = "Bergen";
				Field<CheckButton>(w, "invoiceCheck").Active = true;
				Click(w, "editBtn");
				Click(w, "closeBtn");
			});
			string status = StatusAfter(() => Click(window, "addressBtn"));

			Assert.AreEqual("At least Address line 1 and Postcode should be filled out.", missing);
			Assert.AreEqual("Address list was changed.", status);
			Address[] stored = StoredUnit().Addresses.Cast<Address>().ToArray();
			// The first address starts with the delivery flag from SeedUnit. Ticking deliveryCheck
			// on the new address moves that flag to it, which gives false then true. Editing the
			// first address with invoiceCheck gives it the only invoice flag, which gives true
			// then false.
			Assert.AreEqual(new object[] { "Bergen", false, true, "2 Side St", "5003", true, false },
				new object[] { stored[0].City, stored[0].Delivery, stored[0].Invoice,
					stored[1].Address1, stored[1].PostCode, stored[1].Delivery, stored[1].Invoice });
		}

		[Test]
		public void ContactWindowAddsAndEditsContacts()
		{
			SeedUnit(true, new Address { Address1 = "1 Main St", PostCode = "0150" });
			Start();
			Select(window, "unitView", 0);
			string noName = null, badDate = null;
			Later(delegate {
				ContactWindow w = Top<ContactWindow>();
				Select(w, "contactView", 0);
				Click(w, "newBtn");
				// Both names are empty here, so the press shows the name message.
				noName = Message(() => Click(w, "newBtn"));
				Field<Entry>(w, "firstnameEntry").Text = "Ola";
				Field<Entry>(w, "lastContactEntry").Text = "soon";
				// "soon" is not a date, so the press shows the date message and adds no contact.
				badDate = Message(() => Click(w, "newBtn"));
				Field<Entry>(w, "lastContactEntry").Text = "2026-12-01";
				Click(w, "newBtn");

				// Kari's row is still selected, so Edit loads Kari, who has no dates.
				Click(w, "editBtn");
				Field<Entry>(w, "lastnameEntry").Text = "Hansen";
				Click(w, "editBtn");
				Click(w, "closeBtn");
			});
			string status = StatusAfter(() => Click(window, "contactsBtn"));

			Assert.AreEqual("Either First name or Last name should be filled out:", noName);
			Assert.AreEqual("Enter dates in the format MM-DD-YYYY.", badDate);
			Assert.AreEqual("Contact list was changed.", status);
			Unit unit = StoredUnit();
			Contact kari = (Contact) unit.Contacts[0], contact = (Contact) unit.Contacts[1];
			// The test expects a contact with a last-contact date to have HasBeenContacted set,
			// and Kari, who has no dates, to have it cleared.
			Assert.AreEqual(new object[] { "Hansen", false, "Ola", new DateTime(2026, 12, 1), true, false },
				new object[] { kari.Lastname, kari.HasBeenContacted, contact.Firstname, contact.LastContactDate,
					contact.HasBeenContacted, contact.ShouldBeContacted });
			// AreSame checks that the reloaded contact refers to the unit's own first address
			// object, not to an equal copy.
			Assert.AreSame(unit.Addresses[0], contact.PostalAddress);
		}

		[Test]
		public void ContactAddressWindowStoresThePickedAddressAtOnce()
		{
			SeedUnit(true, new Address { Address1 = "1 Main St", PostCode = "0150", City = "Oslo" },
				new Address { Address1 = "PO Box 7", PostCode = "0151", City = "Oslo" });
			Start();
			Select(window, "unitView", 0);
			string letter = null;
			string[] choices = null;
			Later(delegate {
				ContactWindow w = Top<ContactWindow>();
				Select(w, "contactView", 0);
				// This is queued from inside the contact window before addressBtn is clicked, so
				// it runs inside the contact-address window's loop.
				Later(delegate {
					ContactAddressWindow caw = Top<ContactAddressWindow>();
					letter = Field<TextView>(caw, "textView").Buffer.Text;
					ComboBox combo = Field<ComboBox>(caw, "combo");
					choices = Field<ListStore>(caw, "store").Cast<object[]>().Select(row => (string) row[0]).ToArray();
					// Index 1 picks "PO Box 7". Only Close follows, and the assertion after
					// Restart shows that this pick is already stored.
					combo.Active = 1;
					Press(caw, "Close");
				});
				Click(w, "addressBtn");
				Click(w, "closeBtn");
			});
			Click(window, "contactsBtn");

			Assert.AreEqual("Acme\nAtt.: Kari Nordmann \n1 Main St\n0150 Oslo", letter);
			// The choices match Address.ToString: with DepartmentName empty, each line is
			// "Address1, PostCode City".
			Assert.AreEqual(new[] { "1 Main St, 0150 Oslo", "PO Box 7, 0151 Oslo" }, choices);
			Unit unit = StoredUnit();
			Assert.AreSame(unit.Addresses[1], ((Contact) unit.Contacts[0]).PostalAddress);
		}

		[Test]
		public void UnitKeepsOneDeliveryAndOneInvoicingAddress()
		{
			Unit unit = new Unit();
			Address first = new Address(), second = new Address();
			unit.AddAddress(first);
			unit.AddAddress(second);
			// No address has been marked yet, so the lookup returns null.
			Assert.IsNull(unit.getDeliveryAddress());

			unit.setAsDeliveryAddress(first);
			unit.setAsInvoicingAddress(first);
			unit.setAsDeliveryAddress(second);
			Assert.AreSame(second, unit.getDeliveryAddress());
			// Moving delivery to the second address clears it on the first, but the first keeps
			// its invoice flag because the two flags are set separately.
			Assert.AreEqual(new[] { false, true, true }, new[] { first.Delivery, second.Delivery, first.Invoice });

			unit.setAsInvoicingAddress(second);
			Assert.AreEqual(new[] { false, true }, new[] { first.Invoice, second.Invoice });
		}
	}
}
