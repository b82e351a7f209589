/*
 * One row of the Layers window. Each check box's CheckedChanged writes its property, and the
 * property setter writes the check box back and raises the event, so clicks and code both go
 * through the setter. Clicks on the row, thumbnail or labels raise LayerClicked, the X button
 * raises DeleteChanged, and every event carries the row's current ID as SelectedIndex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GraphicControls;

namespace Ixvolio.Windows
{
	/// <summary>
	/// One row of the Layers window: thumb, name, ID, and the row's visible, locked, no-move and
	/// delete controls. Setting Activated, Locked or NoMove raises its event when the value
	/// changes.
	/// </summary>
	public class LayerControl : UserControl
	{
		#region EVents
		public delegate void LayerClickedHandler (object sender, LayerClickedArgs e);
		public event LayerControl.LayerClickedHandler LayerClicked;

		public delegate void VisibleChangedHandler (object sender, VisibleChangesArgs e);
		/// <summary>
		/// new hides Control.VisibleChanged: handlers subscribed through a Control-typed reference
		/// attach to the base event and never see layer visibility changes.
		/// </summary>
		public new event LayerControl.VisibleChangedHandler VisibleChanged;

		public delegate void LockedChangedHandler (object sender, LockedChangesArgs e);
		public event LayerControl.LockedChangedHandler LockedChanged;

		public delegate void NoMoveChangedHandler (object sender, LockedChangesArgs e);
		public event LayerControl.NoMoveChangedHandler NoMoveChanged;

		public delegate void DeleteChangedHandler (object sender, LayerClickedArgs e);
		public event LayerControl.DeleteChangedHandler DeleteChanged;
		#endregion

		#region Variables
		public Label label2;
		private Label label1;
		private PictureBox pictureBox1;
		private CheckBox checkBox1;
		private CheckBox checkBox2;
		private CheckBox checkBox3;
		private Button button1;

		/// <summary>
		/// Copied into SelectedIndex of every event, so ID must be set again whenever rows shift,
		/// or the events name the old index.
		/// </summary>
		private int _id = 0;
		private bool _activated = false;
		private bool _locked = false;
		private bool _nomove = false;
		private bool _selected = false;
		#endregion

		#region Propertys

		/// <summary>
		/// The row's index in the Layers window, shown in label2.
		/// </summary>
		public int ID
		{
			get { return _id; }
			set { _id = value; label2.Text = value.ToString(); }
		}

		public string ImageName
		{
			get { return label1.Text; }
			set { label1.Text = value; }
		}

		public Image Image
		{
			get { return pictureBox1.Image; }
			set { pictureBox1.Image = value; }
		}

		/// <summary>
		/// Visible state of the layer.
		/// </summary>
		public bool Activated
		{
			get { return _activated; }
			set
			{
				// The guard ends a loop: setting checkBox1.Checked below fires CheckedChanged,
				// which calls this setter again with the same value and returns here without
				// raising a second event.
				if (_activated == value) return;
				_activated = value;
				checkBox1.Checked = value;
				if (VisibleChanged != null)
				{
					VisibleChangesArgs v = new VisibleChangesArgs();
					v.SelectedIndex = _id;
					v.State = value;
					VisibleChanged(this, v);
				}
			}
		}

		public bool Locked
		{
			get { return _locked; }
			set
			{
				if (_locked == value) return;
				_locked = value;
				checkBox2.Checked = value;
				if (LockedChanged != null) LockedChanged(this, StateArgs(value));
			}
		}

		public bool NoMove
		{
			get { return _nomove; }
			set
			{
				if (_nomove == value) return;
				_nomove = value;
				checkBox3.Checked = value;
				if (NoMoveChanged != null) NoMoveChanged(this, StateArgs(value));
			}
		}

		/// <summary>
		/// Has no guard and raises no event; it only recolors the row as highlighted or plain.
		/// </summary>
		public bool Selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				this.BackColor = value ? SystemColors.Highlight : Color.White;
				label1.ForeColor = value ? SystemColors.HighlightText : Color.Black;
			}
		}
		#endregion

		public LayerControl()
		{
			InitializeComponent();
		}

		private LockedChangesArgs StateArgs(bool state)
		{
			LockedChangesArgs l = new LockedChangesArgs();
			l.SelectedIndex = _id;
			l.State = state;
			return l;
		}

		private void Row_Click(object sender, EventArgs e)
		{
			if (LayerClicked != null)
			{
				LayerClickedArgs l = new LayerClickedArgs();
				l.SelectedIndex = _id;
				LayerClicked(this, l);
			}
		}

		/// <summary>
		/// Reports this row's own ID, not the selected row's, so the X always names its own row
		/// whatever the selection.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			if (DeleteChanged != null)
			{
				LayerClickedArgs l = new LayerClickedArgs();
				l.SelectedIndex = _id;
				DeleteChanged(this, l);
			}
		}

		#region Designer

		/// <summary>
		/// All check boxes share y 20, a second line below the name and ID labels; only the x
		/// position differs.
		/// </summary>
		private CheckBox NewCheckBox(string text, int left)
		{
			CheckBox box = new CheckBox();
			box.Text = text;
			box.Location = new Point(left, 20);
			box.Size = new Size(64, 18);
			return box;
		}

		private void InitializeComponent()
		{
			this.pictureBox1 = new PictureBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.checkBox1 = NewCheckBox("sichtbar", 42);
			this.checkBox2 = NewCheckBox("gesperrt", 106);
			this.checkBox3 = NewCheckBox("fest", 170);
			this.button1 = new Button();
			this.SuspendLayout();
			this.pictureBox1.Location = new Point(2, 2);
			this.pictureBox1.Size = new Size(36, 36);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBox1.Click += new EventHandler(this.Row_Click);
			this.label1.Location = new Point(42, 2);
			this.label1.Size = new Size(130, 16);
			this.label1.Click += new EventHandler(this.Row_Click);
			this.label2.Location = new Point(174, 2);
			this.label2.Size = new Size(28, 16);
			this.label2.Click += new EventHandler(this.Row_Click);
			this.checkBox1.CheckedChanged += delegate { Activated = checkBox1.Checked; };
			this.checkBox2.CheckedChanged += delegate { Locked = checkBox2.Checked; };
			this.checkBox3.CheckedChanged += delegate { NoMove = checkBox3.Checked; };
			this.button1.Text = "X";
			this.button1.Location = new Point(206, 1);
			this.button1.Size = new Size(22, 18);
			this.button1.Click += new EventHandler(this.button1_Click);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox3);
			this.Controls.Add(this.button1);
			this.BackColor = Color.White;
			this.Size = new Size(233, 40);
			this.Click += new EventHandler(this.Row_Click);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
