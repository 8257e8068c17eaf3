/*
 * Wraps a ProductGroup as a tree node whose Id, Name and Description fill columns 0, 1 and 2. The
 * getters read the wrapped group on each call rather than copying its values at construction.
 */
using Gtk;
using DbManager;
using BusinessObjects;

namespace BrileMex {
	[TreeNode(ListOnly=false)]
	public class ProductGroupNode : TreeNode  {	
		private ProductGroup thisProductGroup;
		
		public ProductGroupNode(ProductGroup pg) {
			this.thisProductGroup = pg;
		}

		public ProductGroup ThisProductGroup {
			get { return thisProductGroup; }
		}		
		
		[TreeNodeValue(Column=0)]
		public int Id {
			get {
				return thisProductGroup.Id;
			}
		}
		[TreeNodeValue(Column=1)]
		public string Name {
			get {
				return thisProductGroup.Name;
			}
		}
		[TreeNodeValue(Column=2)]
		public string Description {
			get {
				return thisProductGroup.Description;
			}
		}
	}
}
