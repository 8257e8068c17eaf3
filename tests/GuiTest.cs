using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Gtk;
using NUnit.Framework;

namespace BrileMex.Tests
{
	[SetUpFixture]
	public class GtkSetUp
	{
		[SetUp]
		public void Init()
		{
			Application.Init();
			GLib.ExceptionManager.UnhandledException += delegate(GLib.UnhandledExceptionArgs args) {
				GuiTest.failure = GuiTest.failure ?? (Exception) args.ExceptionObject;
				args.ExitApplication = false;
			};
		}
	}

	/// <summary>
	/// Each test runs in a fresh folder, so the program's own MainWindow opens a new Db.yap there.
	/// Modal dialogs are answered from GLib timeouts, which fire inside the dialog's Run loop.
	/// </summary>
	public abstract class GuiTest
	{
		protected MainWindow window;
		internal static Exception failure;
		string dir;
		List<uint> pending = new List<uint>();

		[SetUp]
		public void MakeFolder()
		{
			dir = Path.Combine(Path.GetTempPath(), "brilemex-" + Guid.NewGuid());
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			pending.Add(GLib.Timeout.Add(10000, delegate {
				failure = failure ?? new TimeoutException("a dialog waited for ever");
				AnswerAll();
				return true;
			}));
		}

		[TearDown]
		public void RemoveFolder()
		{
			foreach (uint id in pending)
				GLib.Source.Remove(id);
			pending.Clear();
			if (window != null) {
				Db.Close();
				window.Destroy();
				window = null;
			}
			Environment.CurrentDirectory = Path.GetTempPath();
			Directory.Delete(dir, true);
			Exception raised = failure;
			failure = null;
			if (raised != null)
				throw new Exception("In the GTK# main loop: " + raised.Message, raised);
		}

		/// <summary>Fills Db.yap before the program starts.</summary>
		protected static void Seed(Action<DbManager.DbManager> fill)
		{
			DbManager.DbManager db = new DbManager.DbManager("Db.yap");
			fill(db);
			db.Close();
		}

		protected MainWindow Start()
		{
			window = new MainWindow();
			window.ShowAll();
			return window;
		}

		/// <summary>Closes the program's database and starts the program again.</summary>
		protected MainWindow Restart()
		{
			Db.Close();
			window.Destroy();
			return Start();
		}

		protected DbManager.DbManager Db {
			get { return Field<DbManager.DbManager>(window, "dbManager"); }
		}

		protected static T Field<T>(object owner, string name)
		{
			FieldInfo field = owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			return (T) field.GetValue(owner);
		}

		protected static void Click(object owner, string button)
		{
			Field<Button>(owner, button).Click();
		}

		/// <summary>Clicks a button that the dialog keeps in no field.</summary>
		protected static void Press(Dialog dialog, string label)
		{
			dialog.ActionArea.Children.OfType<Button>().First(b => b.Label == label).Click();
		}

		protected static void Select(object owner, string view, int row)
		{
			Field<NodeView>(owner, view).Selection.SelectPath(new TreePath(row.ToString()));
		}

		protected static T[] Rows<T>(object owner, string store)
		{
			return Field<NodeStore>(owner, store).Cast<T>().ToArray();
		}

		/// <summary>The newest visible window of that type.</summary>
		protected static T Top<T>() where T : Gtk.Window
		{
			return Gtk.Window.ListToplevels().OfType<T>().Last(w => w.Visible);
		}

		/// <summary>
		/// Runs the action once the modal loop that comes next is running. A failure is kept for
		/// TearDown, like one in a handler, and every open dialog is answered so that no Run loop
		/// waits for ever; SetUp's watchdog does the same after ten seconds.
		/// </summary>
		protected void Later(System.Action action)
		{
			uint id = 0;
			id = GLib.Timeout.Add(50, delegate {
				pending.Remove(id);
				try {
					action();
				} catch (Exception x) {
					failure = failure ?? x;
					AnswerAll();
				}
				return false;
			});
			pending.Add(id);
		}

		static void AnswerAll()
		{
			foreach (Dialog d in Gtk.Window.ListToplevels().OfType<Dialog>().Where(d => d.Visible).Reverse())
				d.Respond(ResponseType.DeleteEvent);
		}

		/// <summary>Does what must show a message dialog, reads its text and closes it.</summary>
		protected string Message(System.Action action)
		{
			string text = null;
			Later(delegate {
				MessageDialog md = Top<MessageDialog>();
				text = md.Text;
				md.Respond(ResponseType.Close);
			});
			action();
			return text;
		}

		/// <summary>Answers the next question dialog, then does what asks it.</summary>
		protected void Answer(ResponseType answer, System.Action action)
		{
			Later(delegate { Top<MessageDialog>().Respond(answer); });
			action();
		}

		protected string StatusAfter(System.Action action)
		{
			string pushed = null;
			Statusbar statusbar = Field<Statusbar>(window, "statusbar");
			TextPushedHandler handler = delegate(object o, TextPushedArgs args) { pushed = args.Text; };
			statusbar.TextPushed += handler;
			action();
			statusbar.TextPushed -= handler;
			return pushed;
		}
	}
}
