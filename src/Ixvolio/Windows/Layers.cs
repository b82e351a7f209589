/*
 * Runs a tool window that lists an image's layers as LayerControl rows stacked in panel1, and
 * turns row events and toolbar button clicks into events for the form that owns the images.
 * LayerList holds the rows in layer order. RedrawItems draws the last entry at the top of the
 * panel and each earlier one 42 pixels lower, and resets every ID to its list index. Selected is
 * the list index of the highlighted row, or -1 when no row is selected, and the add, delete, move
 * and select paths keep it up to date. Row events are passed on with this form as the sender, and
 * deletes raise LayerDeleting, which can cancel, before LayerDeleted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LangCtrl;
using GraphicControls;
using ImageViewer;

namespace Ixvolio.Windows
{
	public class Layers : Form
	{

		#region EVents
		public delegate void  VisibleChangedHandler (object sender, VisibleChangesArgs e);
		/// <summary>
		/// Declared in this class, so it hides the inherited Control event of the same name;
		/// subscribers using a Layers reference get layer visibility changes here.
		/// </summary>
		public event Layers.VisibleChangedHandler VisibleChanged;

		public delegate void LockedChangedHandler (object sender, LockedChangesArgs e);
		public event Layers.LockedChangedHandler LockedChanged;

		/// <summary>
		/// Reuses LockedChangesArgs to carry the row index and the new no-move state.
		/// </summary>
		public delegate void NoMoveChangedHandler (object sender, LockedChangesArgs e);
		public event Layers.NoMoveChangedHandler NoMoveChanged;

		public delegate void LayerDeletedHandler (object sender, LayerDeletedArgs e);
		/// <summary>
		/// Raised before a layer is removed; a handler that sets Cancel on the args keeps the
		/// layer.
		/// </summary>
		public event Layers.LayerDeletedHandler LayerDeleting;

		public delegate void LayerMovedHandler (object sender, LayerMovedArgs e);
		/// <summary>
		/// Raised only by the two arrow buttons; MoveFromTo moves rows without raising it.
		/// </summary>
		public event Layers.LayerMovedHandler LayerMoved;

		public delegate void SelectionChageHandler (object sender, LayerSelectArgs e);
		/// <summary>
		/// Not raised for selections made through SelectLayer.
		/// </summary>
		public event Layers.SelectionChageHandler LayerSelectionChange;

		public delegate void LayerDeletededHandler (object sender, LayerDeletedArgs e);
		public event Layers.LayerDeletededHandler LayerDeleted;
		#endregion
		
		#region Variables
		public Form MyMain = new Form();

		private LangCtrl.LangCtrl Lg;

		private int _myid = 0; //Original Display ID
		/// <summary>
		/// Layers_Load reads whatever path is set when the form first loads, so LangFile has to be
		/// assigned before the form is shown.
		/// </summary>
		private string _langfile = ".\\language\\de\\imageeditor.ini";

		public List<LayerControl> LayerList = new List<LayerControl>();
		/// <summary>
		/// List index of the highlighted row; -1 means nothing is selected.
		/// </summary>
		private int Selected = -1;
		/// <summary>
		/// Starts true and is first cleared at the end of AddLayer; while true, ll_VisibleChanged
		/// drops row visibility changes so that copying ImageItem state into a row is not reported
		/// back.
		/// </summary>
		private bool Init = true;
		/// <summary>
		/// Set only around SelectLayer's call into ll_LayerClicked, to suppress
		/// LayerSelectionChange.
		/// </summary>
		private bool IgnoreSelection = false;
		/// <summary>
		/// Passed as MakeUndo by the arrow buttons; cleared by MoveLayersFF/BW and set again after
		/// any move.
		/// </summary>
		private bool DoEvent = true;
		#endregion

		#region Propertys

		public int MyID
		{
			get
			{
				return _myid;
			}
			set
			{
				_myid = value;
			}
		}

		public string LangFile
		{
			get
			{
				return _langfile;
			}
			set
			{
				_langfile = value;
			}
		}
		#endregion

		public Layers()
		{
			InitializeComponent();
		}

		private void Layers_Load(object sender, EventArgs e)
		{
			Lg = new LangCtrl.LangCtrl(_langfile);

			// Replaces the designer title with the localized one.
			this.Text = Lg.GetMessages("_layer_ctrl");
		}

		/// <summary>
		/// Add a new layer to the control list.
		/// </summary>
		public void AddLayer(ImageItem item)
		{
			Init = true;

			// Pushes existing rows down by the 42-pixel spacing that RedrawItems uses, so the new
			// row can sit at the top (Top 2).
			for (int i = 0; i < LayerList.Count; i++)
			{
				LayerList[i].Top = LayerList[i].Top + 42;
			}

			LayerControl layer = new LayerControl();

			layer.Left = 2;
			layer.Width = panel1.Width - 4;
			layer.Top = 2;

			// Count before the Add equals the index the row will have afterwards; with two layers
			// present the new row gets ID 2, index 2 and is shown on top.
			layer.ID = LayerList.Count;
			layer.label2.Text = layer.ID.ToString();
			layer.ImageName = item.Name;

			layer.LayerClicked -= new LayerControl.LayerClickedHandler(ll_LayerClicked);
			layer.LayerClicked += new LayerControl.LayerClickedHandler(ll_LayerClicked);

			layer.VisibleChanged -= new LayerControl.VisibleChangedHandler(ll_VisibleChanged);
			layer.LockedChanged -= new LayerControl.LockedChangedHandler(ll_LockedChanged);
			layer.VisibleChanged += new LayerControl.VisibleChangedHandler(ll_VisibleChanged);
			layer.LockedChanged += new LayerControl.LockedChangedHandler(ll_LockedChanged);

			layer.NoMoveChanged -= new LayerControl.NoMoveChangedHandler(ll_NoMoveChanged);
			layer.NoMoveChanged += new LayerControl.NoMoveChangedHandler(ll_NoMoveChanged);
			layer.DeleteChanged += new LayerControl.DeleteChangedHandler(ll_DeleteChanged);

			panel1.Controls.Add(layer);
			layer.Image = item.Thumb;
			layer.Activated = item.Visible;
			layer.Locked = item.Locked;
			layer.NoMove = item.NoMove;
			LayerList.Add(layer);


			// The previous row loses its highlight and the new row becomes the selection; no
			// LayerSelectionChange is raised here.
			if (Selected != -1)
				LayerList[Selected].Selected = false;

			LayerList[LayerList.Count - 1].Selected = true;
			Selected = LayerList.Count - 1;

			Init = false;
		}


		/// <summary>     
		/// del click handler.
		/// </summary>
		private void ll_DeleteChanged(object sender, LayerClickedArgs e)
		{           
			// Does nothing while no row is selected.
			if (Selected == -1) return;
		
			LayerDeletedArgs args = new LayerDeletedArgs();
			
			Console.WriteLine("DEL " + e.SelectedIndex.ToString());
			LayerList[e.SelectedIndex].Selected = true;
			int index = e.SelectedIndex;

			// A locked layer is not deleted and no event is raised.
			if (LayerList[index].Locked)
				return;

			args.SelectedIndex = index;
			args.LayerData = LayerList[index];
			if (LayerDeleting != null)
			{
				LayerDeleting(this, args);
			}


			if (!args.Cancel)
			{
				// DeleteLayer leaves positions and IDs stale, so RedrawItems renumbers them;
				// LayerList[0].ID is then 0, and SelectLayer highlights the bottom row without
				// raising LayerSelectionChange.
				DeleteLayer(index);
				RedrawItems();

				if (LayerList.Count < 1)
					Selected = -1;
				else
				{
					SelectLayer(LayerList[0].ID);
					Selected = LayerList[0].ID;
				}


				// Gets the same args, whose SelectedIndex is the index from before the removal.
				if (LayerDeleted != null)
				{
					LayerDeleted(this, args);
				}
			}
		}

		/// <summary>
		/// Remove Layer lmt entry.
		/// </summary>
		public void RemoveDelLayer(int index)
		{
			// The row is hidden, not removed from panel1.Controls.
			LayerList[index].Hide();
			LayerList.RemoveAt(index);
			RedrawItems();

			DeSelectAll();

			try
			{
				// Selects the last (top) row; when the list is empty, index -1 throws
				// ArgumentOutOfRangeException and the catch sets Selected to -1.
				LayerList[LayerList.Count - 1].Selected = true;
				Selected = LayerList.Count - 1;
			}
			catch
			{
				Selected = -1;
			}
		}

		/// <summary>
		/// Insert new Layer lmt entry.
		/// </summary>
		public void InsertDelLayer(int index, LayerControl layer)
		{
			layer.Left = 2;
			layer.Width = panel1.Width - 4;
			// This Top is replaced when RedrawItems runs after the insert.
			layer.Top = index * 40 + 2;

			layer.ID = index;

			layer.LayerClicked -= new LayerControl.LayerClickedHandler(ll_LayerClicked);
			layer.LayerClicked += new LayerControl.LayerClickedHandler(ll_LayerClicked);

			layer.VisibleChanged -= new LayerControl.VisibleChangedHandler(ll_VisibleChanged);
			layer.LockedChanged -= new LayerControl.LockedChangedHandler(ll_LockedChanged);
			layer.VisibleChanged += new LayerControl.VisibleChangedHandler(ll_VisibleChanged);
			layer.LockedChanged += new LayerControl.LockedChangedHandler(ll_LockedChanged);

			layer.NoMoveChanged -= new LayerControl.NoMoveChangedHandler(ll_NoMoveChanged);
			layer.NoMoveChanged += new LayerControl.NoMoveChangedHandler(ll_NoMoveChanged);
			layer.DeleteChanged -= new LayerControl.DeleteChangedHandler(ll_DeleteChanged);
			layer.DeleteChanged += new LayerControl.DeleteChangedHandler(ll_DeleteChanged);

			panel1.Controls.Add(layer);
			layer.Show();
			// Inserting moves later rows up one index; RedrawItems then fixes their IDs and
			// positions.
			LayerList.Insert(index, layer);
			RedrawItems();
			DeSelectAll();

			// The selection goes to the last entry, which is the inserted row only when index
			// equals the old Count.
			LayerList[LayerList.Count - 1].Selected = true;
			Selected = LayerList.Count - 1;


		}

		/// <summary>
		/// Get Layer locked State.
		/// </summary>
		public bool GetLocked(int index)
		{
			return LayerList[index].Locked;
		}

		/// <summary>
		/// Set Layer locked State.
		/// </summary>
		public void SetLocked(bool locked, int index)
		{
			LayerList[index].Locked = locked;
		}

		public void ResLocked(bool locked, int index)
		{
			// Stores the opposite of the value passed in.
			LayerList[index].Locked = !locked;       
		}

		/// <summary>
		/// Get Layer Visible State.
		/// </summary>
		public bool GetActivated(int index)
		{
			return LayerList[index].Activated;
		}

		/// <summary>
		/// Set Layer Visible State.
		/// </summary>
		public void SetActivated(bool activated, int index)
		{
			LayerList[index].Activated = activated;
		}

		/// <summary>
		/// Set Locked and Visible State.
		/// </summary>
		public void SetState(bool activated, bool locked, int index)
		{
			LayerList[index].Activated = activated;
			LayerList[index].Locked = locked;
		}

        private void ll_NoMoveChanged(object sender, LockedChangesArgs e)
        {
            // Copies index and state into new args so that listeners see this form as the sender.
            if (NoMoveChanged != null)
            {
                LockedChangesArgs l = new LockedChangesArgs();
                l.SelectedIndex = e.SelectedIndex;
                l.State = e.State;

                NoMoveChanged(this, l);
            }
        }

		/// <summary>
		/// Locked changed handler
		/// </summary>
		private void ll_LockedChanged(object sender, LockedChangesArgs e)
		{
			if (LockedChanged != null)
			{
				LockedChangesArgs l = new LockedChangesArgs();
				l.SelectedIndex = e.SelectedIndex;
				l.State = e.State;

				LockedChanged(this, l);
			}
		}

		/// <summary>
		/// Visible changed handler
		/// </summary>
		private void ll_VisibleChanged(object sender, VisibleChangesArgs e)
		{
			// Drops the change while Init is set.
			if (VisibleChanged != null && !Init)
			{
				VisibleChangesArgs v = new VisibleChangesArgs();
				v.SelectedIndex = e.SelectedIndex;
				v.State = e.State;

				VisibleChanged(this, v);
			}
		}

		/// <summary>
		/// Find Layer
		/// </summary>
		private int FindLayer(int id)
		{
			int idx = 0;

			// Searches from the last entry and returns 0 when no ID matches, which cannot be told
			// apart from a match at index 0; because RedrawItems keeps ID equal to index, it
			// normally returns id itself.
			for (int i = LayerList.Count - 1; i > -1; i--)
			{
				if (LayerList[i].ID == id)
				{
					idx = i;
					break;
				}
			}

			return idx;
		}

		/// <summary>
		/// Get Select Layer
		/// </summary>
		public int GetSelectLayer()
		{
			return Selected;
		}

		/// <summary>
		/// Select Layer
		/// </summary>
		public void SelectLayer(int Index)
		{
			if (LayerList.Count < 1)
				return;

			LayerClickedArgs l = new LayerClickedArgs();
			l.SelectedIndex = Index;
			// Routes through the click handler with IgnoreSelection set, so a selection made in
			// code does not raise LayerSelectionChange.
			IgnoreSelection = true;
			ll_LayerClicked(null, l);
			IgnoreSelection = false;

		}

		/// <summary>
		/// LayerControlClick handler.
		/// </summary>
		private void ll_LayerClicked(object sender, LayerClickedArgs e)
		{

			// With no current selection the click is ignored, so nothing becomes selected this
			// way.
			if (Selected == -1)
				return;
			else
			{
				// Swallows the exception raised when Selected points past the end of the list.
				try
				{
					LayerList[Selected].Selected = false;

				}
				catch
				{
				}
			}
			DeSelectAll();


			// For an out-of-range index, row 0 is highlighted but Selected keeps its old value and
			// no event is raised.
			if (e.SelectedIndex < 0 || e.SelectedIndex > LayerList.Count - 1)
			{
				if (LayerList.Count > 0)
					LayerList[0].Selected = true;

				return;
			}
			else
			{
				LayerList[e.SelectedIndex].Selected = true;
				Selected = e.SelectedIndex;
	
				if (LayerSelectionChange != null && !IgnoreSelection)
				{
					LayerSelectArgs l = new LayerSelectArgs();
					l.NewIndex = Selected;
					LayerSelectionChange(this, l);
				}
			}
		}

		/// <summary>
		/// Delete all Layers.
		/// </summary>
		public void DeleteAllLayers()
		{
			// Rows are hidden, not removed from panel1.Controls.
			for (int i = LayerList.Count - 1; i > -1; i--)
			{
				LayerList[i].Hide();
			}

			LayerList.Clear();
			RedrawItems();

			Selected = -1;
		}

		/// <summary>
		/// Delete Layer by Index.
		/// </summary>
		public void DeleteLayer(int index)
		{
			// Positions and IDs are left stale, so callers follow this with RedrawItems; Selected
			// is reset only when the list becomes empty.
			LayerList[index].Hide();
			LayerList.RemoveAt(index);

			if (LayerList.Count < 1)
				Selected = -1;
		}

		private void InsertLayer(int index, LayerControl item)
		{
			// Changes only the list; it does not add the row to the panel, attach handlers or
			// redraw.
			LayerList.Insert(index, item);

	
		}
  
	
		/// <summary>
		/// Redraw all items.
		/// </summary>
		private void RedrawItems()
		{
			int top = 2;

			// With three layers, index 2 gets Top 2, index 1 gets Top 44 and index 0 gets Top 86.
			for (int i = LayerList.Count - 1; i > -1; i--)
			{
				LayerList[i].Top = top;
				LayerList[i].ID = i;
				top = top + 42;
			}
		}

		private void DeSelectAll()
		{

			try
			{
				for (int i = 0; i < LayerList.Count; i++)
				{
					LayerList[i].Selected = false;
				}
			}
			catch
			{
			}
		}

        public void MoveLayersFF(int idx)
        {
            // Sets Selected without highlighting any row, and clears DoEvent so that the next
            // arrow-button move reports MakeUndo false.
            Selected = idx;
            DeSelectAll();
            DoEvent = false;
        }

        public void MoveLayersBW(int idx)
        {
            // Same effect as MoveLayersFF.
            Selected = idx;
            DeSelectAll();
            DoEvent = false;
        }

		public void MoveFromTo(int from, int to)
		{
			// Moves only while a row is selected, and raises no events; for example, from 0 to 2
			// in a list of three, the bottom row becomes the top row and Selected becomes 2.
			if (Selected != -1)
			{
				DeSelectAll();
				LayerControl tmp = LayerList[from];
				tmp.Selected = false;

				LayerList.RemoveAt(from);
				LayerList.Insert(to, tmp);

				tmp.Selected = true;
				Selected = to;

				RedrawItems();
			}

			
			DoEvent = true;

		}
		

		/// <summary>
		/// Move Layer fast forward.
		/// </summary>
		private void pictureBox4_Click(object sender, EventArgs e)
		{
			// Moves the selected row one place up the display (one index higher); with Count 3 and
			// Selected 1, the row moves to index 2 and the event reports OldIndex 1 and NewIndex
			// 2.
			if (LayerList.Count < 2)
				return;

			// The last entry is already the top row.
			if (Selected >= LayerList.Count - 1)
				return;
			
			if (Selected != -1)
			{
				LayerControl tmp = LayerList[Selected];
				tmp.Selected = false;


				LayerList.RemoveAt(Selected);
				LayerList.Insert(Selected+1, tmp);
				tmp.Selected = true;
			
				Selected++;


				RedrawItems();


				if (LayerMoved != null)
				{
					LayerMovedArgs ls = new LayerMovedArgs();
					ls.OldIndex = Selected - 1;
					ls.NewIndex = Selected;
					// False when MoveLayersFF or MoveLayersBW was called before this click.
					ls.MakeUndo = DoEvent;
					ls.FF = true;
					LayerMoved(this, ls);
				}


				if (LayerSelectionChange != null)
				{
					LayerSelectArgs l = new LayerSelectArgs();
					l.NewIndex = Selected;
					LayerSelectionChange(this, l);
				}
			}

			DoEvent = true;
		}

		/// <summary>
		/// Move Layer backward.
		/// </summary>
		private void pictureBox3_Click(object sender, EventArgs e)
		{
			if (LayerList.Count < 2)
				return;

			// Index 0 is the bottom row, so it cannot move lower.
			if (Selected == 0)
				return;

			if (Selected != -1)
			{
				LayerControl tmp = LayerList[Selected];
				tmp.Selected = false;


				LayerList.RemoveAt(Selected);
				LayerList.Insert(Selected-1, tmp);
				tmp.Selected = true;

				Selected--;

				RedrawItems();
		
				if (LayerMoved != null)
				{
					LayerMovedArgs ls = new LayerMovedArgs();
					ls.OldIndex = Selected + 1;
					ls.NewIndex = Selected;
					ls.MakeUndo = DoEvent;
					ls.FF = false;
					LayerMoved(this, ls);
				}

			
				if (LayerSelectionChange != null)
				{
					LayerSelectArgs l = new LayerSelectArgs();
					l.NewIndex = Selected;
					LayerSelectionChange(this, l);

				}
			}

			DoEvent = true;
		}

		/// <summary>
		/// Delete Layer.
		/// </summary>
		private void pictureBox5_Click(object sender, EventArgs e)
		{
			if (Selected == -1)
				return;
		
			LayerDeletedArgs args = new LayerDeletedArgs();
			
			// Because RedrawItems keeps ID equal to index, this normally yields Selected itself.
			int index = FindLayer(LayerList[Selected].ID);

			if (LayerList[Selected].Locked)
				return;

			args.SelectedIndex = Selected;
			args.LayerData = LayerList[Selected];
			if (LayerDeleting != null)
			{
				LayerDeleting(this, args);
			}
			

			if(!args.Cancel)
			{
				DeleteLayer(index);
				RedrawItems();

				if (LayerList.Count < 1)
					Selected = -1;
				else
				{
					SelectLayer(LayerList[0].ID);
					Selected = LayerList[0].ID;
				}
			

				if (LayerDeleted != null)
				{
					LayerDeleted(this, args);
				}

				// Calls WindowInterface.InfoControlFill only when its InfoPanel is set.
				if (WindowInterface.InfoPanel != null)
					WindowInterface.InfoControlFill();
			}
		}

		private void pictureBox6_Click(object sender, EventArgs e)
		{

		}

		private void pictureBox2_Click(object sender, EventArgs e)
		{

		}

		private void pictureBox1_Click(object sender, EventArgs e)
		{

		}

		#region Designer

		private System.ComponentModel.IContainer components = null;
		private Panel panel1;
		private PictureBox pictureBox1;
		private PictureBox pictureBox3;
		private PictureBox pictureBox4;
		private PictureBox pictureBox5;
		private PictureBox pictureBox6;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// panel1 holds the layer rows; pictureBox4 and pictureBox3 move the selection up and down,
		/// pictureBox5 deletes it, and pictureBox6 and pictureBox1 are wired to empty handlers.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new Panel();
			this.pictureBox6 = new PictureBox();
			this.pictureBox5 = new PictureBox();
			this.pictureBox4 = new PictureBox();
			this.pictureBox3 = new PictureBox();
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox6)).BeginInit();
			((ISupportInitialize)(this.pictureBox5)).BeginInit();
			((ISupportInitialize)(this.pictureBox4)).BeginInit();
			((ISupportInitialize)(this.pictureBox3)).BeginInit();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = Color.LightGray;
			this.panel1.Location = new Point(13, 29);
			this.panel1.Name = "panel1";
			this.panel1.Size = new Size(237, 170);
			this.panel1.TabIndex = 0;
			// 
			// pictureBox6
			// 
			this.pictureBox6.Image = ImageViewer.Properties.Resources.Lock1;
			this.pictureBox6.Location = new Point(46, 6);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new Size(16, 16);
			this.pictureBox6.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBox6.TabIndex = 9;
			this.pictureBox6.TabStop = false;
			this.pictureBox6.Click += new EventHandler(this.pictureBox6_Click);
			// 
			// pictureBox5
			// 
			this.pictureBox5.Cursor = Cursors.Hand;
			this.pictureBox5.Image = ImageViewer.Properties.Resources.Cancel1;
			this.pictureBox5.Location = new Point(234, 6);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new Size(16, 17);
			this.pictureBox5.TabIndex = 8;
			this.pictureBox5.TabStop = false;
			this.pictureBox5.Click += new EventHandler(this.pictureBox5_Click);
			// 
			// pictureBox4
			// 
			this.pictureBox4.Cursor = Cursors.Hand;
			this.pictureBox4.Image = ImageViewer.Properties.Resources.Arrow2_Up;
			this.pictureBox4.Location = new Point(172, 6);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new Size(16, 17);
			this.pictureBox4.TabIndex = 7;
			this.pictureBox4.TabStop = false;
			this.pictureBox4.Click += new EventHandler(this.pictureBox4_Click);
			// 
			// pictureBox3
			// 
			this.pictureBox3.Cursor = Cursors.Hand;
			this.pictureBox3.Image = ImageViewer.Properties.Resources.Arrow2_Down;
			this.pictureBox3.Location = new Point(150, 6);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new Size(16, 17);
			this.pictureBox3.TabIndex = 7;
			this.pictureBox3.TabStop = false;
			this.pictureBox3.Click += new EventHandler(this.pictureBox3_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ImageViewer.Properties.Resources.Light1;
			this.pictureBox1.Location = new Point(24, 6);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(16, 16);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new EventHandler(this.pictureBox1_Click);
			// 
			// Layers
			// 
			this.AutoScaleDimensions = new SizeF(6F, 14F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.WhiteSmoke;
			this.ClientSize = new Size(262, 210);
			this.Controls.Add(this.pictureBox6);
			this.Controls.Add(this.pictureBox5);
			this.Controls.Add(this.pictureBox4);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.panel1);
			this.DoubleBuffered = true;
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "Layers";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "   Layers";
			this.Load += new EventHandler(this.Layers_Load);
			((ISupportInitialize)(this.pictureBox6)).EndInit();
			((ISupportInitialize)(this.pictureBox5)).EndInit();
			((ISupportInitialize)(this.pictureBox4)).EndInit();
			((ISupportInitialize)(this.pictureBox3)).EndInit();
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

    }
}
