/*
 * Presents a Product as a tree node with Id, Name and Description in columns 0, 1 and 2. Each
 * getter reads the wrapped product live instead of keeping a copy.
 */
using Gtk;
using BusinessObjects;

namespace BrileMex {
	[TreeNode(ListOnly=false)]
	public class ProductNode : TreeNode  {	
		private Product thisProduct;
		
		public ProductNode(Product product) {
			this.thisProduct = product;
		}

		public Product ThisProduct {
			get { return thisProduct; }
		}		
		
		[TreeNodeValue(Column=0)]
		public int Id {
			get {
				return thisProduct.Id;
			}
		}
		[TreeNodeValue(Column=1)]
		public string Name {
			get {
				return thisProduct.Name;
			}
		}
		[TreeNodeValue(Column=2)]
		public string Description {
			get {
				return thisProduct.Description;
			}
		}
	}
}
