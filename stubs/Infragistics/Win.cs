// Stand-in for the shared Infragistics types (Infragistics.Win, Infragistics.Shared) that the form's
// grids use: appearance and border settings are kept but not drawn.
using System;
using System.Drawing;

namespace Infragistics.Shared
{
	/// <summary>
	/// An item of a keyed collection (a grid column or group); its text is its key.
	/// </summary>
	public abstract class KeyedItem
	{
		private string key;

		protected KeyedItem(string key)
		{
			this.key = key;
		}

		public string Key
		{
			get { return key; }
		}

		public override string ToString()
		{
			return key;
		}
	}
}

namespace Infragistics.Win
{
	public enum UIElementBorderStyle { Default, None, Dotted, Dashed, Solid }

	public enum DefaultableBoolean { Default, True, False }

	public enum HAlign { Default, Left, Center, Right }

	public class Appearance
	{
		private Color backColor = Color.Empty;
		private HAlign textHAlign = HAlign.Default;

		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		public HAlign TextHAlign
		{
			get { return textHAlign; }
			set { textHAlign = value; }
		}
	}
}
