/*
 * Shows a fixed-size modal text message with a single Close button; pressing it responds Ok, which
 * ends the caller's Run so the caller can destroy the dialog.
 */
using System;
using Gtk;
using Gdk;

namespace BrileMex
{
	public class MyMessageDialog : Dialog  
	{
		public MyMessageDialog (string title, string text)
		{
			SetSizeRequest(400,200);
			Title = title;
			Label messageLabel = new Label(text);
			VBox.Add (messageLabel);
			
			Button closeBtn = new Button("Close");
			closeBtn.SetSizeRequest(100, 30);
			ActionArea.PackStart (closeBtn, true, false, 10);
			closeBtn.Clicked += new EventHandler (CloseBtnClicked);
		}
		
		private void CloseBtnClicked (object o, EventArgs args)
		{
			Respond (ResponseType.Ok);
		}
	}
}
