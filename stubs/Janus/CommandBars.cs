// Stand-in for the Janus command bars (UICommandManager, UIRebar, UICommand, UIContextMenu):
// plain Windows Forms components; a context menu is shown as a ContextMenuStrip.

using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.CommandBars
{
	public delegate void CommandEventHandler(object sender, CommandEventArgs e);

	public class CommandEventArgs : EventArgs
	{
		public CommandEventArgs(UICommand command)
		{
			Command = command;
		}

		public UICommand Command { get; private set; }
	}

	public class UICommand
	{
		public UICommand() : this(null)
		{
		}

		public UICommand(string key)
		{
			Key = key;
			IsEnabled = true;
		}

		public string Key { get; set; }
		public string Name { get; set; }
		public string Text { get; set; }
		public bool IsEnabled { get; set; }
		public bool IsChecked { get; set; }
	}

	public class UICommandCollection : Collection<UICommand>
	{
		/// <summary>
		/// The first command with that Key, or null.
		/// </summary>
		public UICommand this[string key]
		{
			get
			{
				foreach (UICommand command in this)
				{
					if (command.Key == key)
						return command;
				}
				return null;
			}
		}

		public void AddRange(UICommand[] commands)
		{
			foreach (UICommand command in commands)
				Add(command);
		}
	}

	public class UIContextMenuCollection : Collection<UIContextMenu>
	{
		private readonly UICommandManager _owner;

		internal UIContextMenuCollection(UICommandManager owner)
		{
			_owner = owner;
		}

		public void AddRange(UIContextMenu[] menus)
		{
			foreach (UIContextMenu menu in menus)
				Add(menu);
		}

		protected override void InsertItem(int index, UIContextMenu item)
		{
			base.InsertItem(index, item);
			if (item.CommandManager == null)
				item.CommandManager = _owner;
		}
	}

	public class UICommandManager : Component, ISupportInitialize
	{
		public UICommandManager()
		{
			Commands = new UICommandCollection();
			ContextMenus = new UIContextMenuCollection(this);
		}

		public UICommandManager(IContainer container) : this()
		{
			if (container != null)
				container.Add(this);
		}

		public UICommandCollection Commands { get; private set; }
		public UIContextMenuCollection ContextMenus { get; private set; }
		public Control ContainerControl { get; set; }
		public Guid Id { get; set; }
		public UIRebar TopRebar { get; set; }
		public UIRebar BottomRebar { get; set; }
		public UIRebar LeftRebar { get; set; }
		public UIRebar RightRebar { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// An empty strip the designer docks to an edge; it shows nothing.
	/// </summary>
	public class UIRebar : Control, ISupportInitialize
	{
		public UIRebar()
		{
			TabStop = false;
		}

		public UICommandManager CommandManager { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// Each command in Commands stands for the CommandManager's command with the same Key: its
	/// item shows that command's Text and IsEnabled as they are after Popup, and its own
	/// IsChecked. Clicking an item raises CommandClick with the command from Commands.
	/// </summary>
	public class UIContextMenu : Component, ISupportInitialize
	{
		private readonly ContextMenuStrip _strip = new ContextMenuStrip();

		public UIContextMenu()
		{
			Commands = new UICommandCollection();
		}

		public event EventHandler Popup;
		public event CommandEventHandler CommandClick;

		public UICommandManager CommandManager { get; set; }
		public UICommandCollection Commands { get; private set; }
		public string Key { get; set; }
		public InheritableBoolean UseThemes { get; set; }
		public VisualStyle VisualStyle { get; set; }

		/// <summary>
		/// The menu as last shown: one ToolStripMenuItem per command, named by the command's Key.
		/// </summary>
		public ContextMenuStrip ContextMenuStrip
		{
			get { return _strip; }
		}

		/// <summary>
		/// Raises Popup, builds the items from the commands, and shows the menu at position
		/// (in control's client coordinates).
		/// </summary>
		public void Show(Control control, Point position)
		{
			if (Popup != null)
				Popup(this, EventArgs.Empty);

			while (_strip.Items.Count > 0)
				_strip.Items[0].Dispose();
			foreach (UICommand command in Commands)
			{
				UICommand shared = (CommandManager == null) ? null : CommandManager.Commands[command.Key];
				if (shared == null)
					shared = command;

				ToolStripMenuItem item = new ToolStripMenuItem(shared.Text);
				item.Name = command.Key;
				item.Enabled = shared.IsEnabled;
				item.Checked = command.IsChecked;
				item.Tag = command;
				item.Click += new EventHandler(Item_Click);
				_strip.Items.Add(item);
			}
			_strip.Show(control, position);
		}

		/// <summary>
		/// Clicks the item of the shown menu whose command has that Key. Returns false when there
		/// is no such item or it is disabled.
		/// </summary>
		public bool PerformClick(string key)
		{
			ToolStripItem item = _strip.Items[key];
			if (item == null || !item.Enabled)
				return false;

			Item_Click(item, EventArgs.Empty);
			return true;
		}

		private void Item_Click(object sender, EventArgs e)
		{
			_strip.Close();
			if (CommandClick != null)
				CommandClick(this, new CommandEventArgs((UICommand)((ToolStripItem)sender).Tag));
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_strip.Dispose();
			base.Dispose(disposing);
		}
	}
}
