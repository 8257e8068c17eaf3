using System;
using System.Collections;
using Db4objects.Db4o;
using Db4objects.Db4o.Config;
using BrileMex;
using BusinessObjects;

namespace DbManager
{
	/// <summary>
	/// Keeps units, products and product groups in one db4o database file. A unit is stored and
	/// deleted together with its addresses and contacts.
	/// </summary>
	public class DbManager
	{
		private IObjectContainer db;

		/// <summary>
		/// Opens the file, or creates it when it does not exist.
		/// </summary>
		public DbManager(string file)
		{
			IEmbeddedConfiguration config = Db4oEmbedded.NewConfiguration();
			config.Common.ObjectClass(typeof(Unit)).CascadeOnUpdate(true);
			config.Common.ObjectClass(typeof(Unit)).CascadeOnDelete(true);
			db = Db4oEmbedded.OpenFile(config, file);
		}

		public void Close()
		{
			db.Close();
		}

		public IList GetAllUnits()
		{
			return db.Query(typeof(Unit));
		}

		public IList GetAllProducts()
		{
			return db.Query(typeof(Product));
		}

		public void Add(Unit unit)
		{
			unit.Id = nextId<Unit>(delegate(Unit u) { return u.Id; });
			db.Store(unit);
		}

		public void Store(Unit unit)
		{
			db.Store(unit);
		}

		public void Delete(Unit unit)
		{
			db.Delete(unit);
		}

		public void Add(Product product)
		{
			product.Id = nextId<Product>(delegate(Product p) { return p.Id; });
			db.Store(product);
		}

		public void Store(Product product)
		{
			db.Store(product);
		}

		public void Delete(Product product)
		{
			db.Delete(product);
		}

		public void Add(ProductGroup group)
		{
			group.Id = nextId<ProductGroup>(delegate(ProductGroup g) { return g.Id; });
			db.Store(group);
		}

		public void Store(ProductGroup group)
		{
			db.Store(group);
		}

		/// <summary>
		/// One more than the highest Id stored for the class, so the first is 1.
		/// </summary>
		private int nextId<T>(Converter<T, int> idOf)
		{
			int max = 0;
			foreach (T stored in db.Query<T>())
				max = Math.Max(max, idOf(stored));
			return max + 1;
		}
	}
}
