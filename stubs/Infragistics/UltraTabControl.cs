// Stand-in for the Infragistics UltraTabControl: one page shown at a time, chosen by the code
// through Tabs[i].Selected; it draws no tab headers, since the wizard's buttons drive the pages.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
	public delegate void SelectedTabChangingEventHandler(object sender, SelectedTabChangingEventArgs e);

	public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

	/// <summary>
	/// These args carry neither the new tab nor Cancel, so handlers can't veto a change, unlike
	/// Infragistics, where they can.
	/// </summary>
	public class SelectedTabChangingEventArgs : EventArgs
	{
	}

	public class SelectedTabChangedEventArgs : EventArgs
	{
	}

	public class UltraTabPageControl : Panel
	{
	}

	public class UltraTabSharedControlsPage : Panel
	{
	}

	public class UltraTab
	{
		private UltraTabControl owner;
		private int index;
		private UltraTabPageControl page;

		internal UltraTab(UltraTabControl owner, int index, UltraTabPageControl page)
		{
			this.owner = owner;
			this.index = index;
			this.page = page;
		}

		public int Index
		{
			get { return index; }
		}

		public UltraTabPageControl TabPage
		{
			get { return page; }
		}

		public bool Selected
		{
			get { return owner.SelectedTab == this; }
			set
			{
				if (value)
					owner.Select(this);
			}
		}
	}

	public class UltraTabsCollection
	{
		private UltraTabControl owner;
		private List<UltraTab> list = new List<UltraTab>();

		internal UltraTabsCollection(UltraTabControl owner)
		{
			this.owner = owner;
		}

		public UltraTab this[int index]
		{
			get { return list[index]; }
		}

		public int Count
		{
			get { return list.Count; }
		}

		/// <summary>
		/// Adds a tab that shows the page; the page fills the control and stays hidden until its
		/// tab is selected.
		/// </summary>
		public UltraTab Add(UltraTabPageControl page)
		{
			UltraTab tab = new UltraTab(owner, list.Count, page);
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			owner.Controls.Add(page);
			list.Add(tab);
			return tab;
		}
	}

	public class UltraTabControl : Control
	{
		private UltraTabsCollection tabs;
		private UltraTab selectedTab;

		public event SelectedTabChangingEventHandler SelectedTabChanging;
		public event SelectedTabChangedEventHandler SelectedTabChanged;

		public UltraTabControl()
		{
			tabs = new UltraTabsCollection(this);
		}

		public UltraTabsCollection Tabs
		{
			get { return tabs; }
		}

		public UltraTab SelectedTab
		{
			get { return selectedTab; }
		}

		/// <summary>
		/// In this stub ActiveTab always equals SelectedTab; in Infragistics the active tab can
		/// differ from the selected one.
		/// </summary>
		public UltraTab ActiveTab
		{
			get { return selectedTab; }
		}

		internal void Select(UltraTab tab)
		{
			if (SelectedTabChanging != null)
				SelectedTabChanging(this, new SelectedTabChangingEventArgs());
			selectedTab = tab;
			for (int i = 0; i < tabs.Count; i++)
				tabs[i].TabPage.Visible = tabs[i] == tab;
			if (SelectedTabChanged != null)
				SelectedTabChanged(this, new SelectedTabChangedEventArgs());
		}
	}
}
