// Stand-in for the Infragistics UltraDesktopAlert: a component that only carries the
// DesktopAlertLinkClicked event; it shows no alert window.
using System;
using System.ComponentModel;

namespace Infragistics.Win.Misc
{
	public delegate void DesktopAlertLinkClickedEventHandler(object sender, DesktopAlertLinkClickedEventArgs e);

	public class DesktopAlertLinkClickedEventArgs : EventArgs
	{
	}

	public class UltraDesktopAlert : Component
	{
		public event DesktopAlertLinkClickedEventHandler DesktopAlertLinkClicked;

		public UltraDesktopAlert(IContainer container)
		{
			container.Add(this);
		}
	}
}
