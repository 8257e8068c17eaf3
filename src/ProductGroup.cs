namespace BusinessObjects
{
	/// <summary>
	/// A group of products; Id is 0 until DbManager.Add gives it the next free one.
	/// </summary>
	public class ProductGroup
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
	}
}
