using System;

namespace BusinessObjects
{
	/// <summary>
	/// A product; Id is 0 until DbManager.Add gives it the next free one. Products sort by name.
	/// </summary>
	public class Product : IComparable
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		public int CompareTo(object obj)
		{
			return String.Compare(Name, ((Product) obj).Name);
		}
	}
}
