/*
 * A tool window that shows lines of text in a list filling the form. DeleteAllSizes empties the
 * list and the Print methods append to it, so a refresh means clearing it and then printing the
 * title, canvas and layer lines in display order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ImageViewer;

namespace Ixvolio.Windows
{
	/// <summary>
	/// Tool window with the viewer's title, the canvas size and one line per layer.
	/// </summary>
	public class InfoDialog : Form
	{
		private ListBox listBox1;
		private string _langfile = ".\\language\\de\\imageeditor.ini";

		public string LangFile
		{
			get { return _langfile; }
			set { _langfile = value; }
		}

		public InfoDialog()
		{
			this.listBox1 = new ListBox();
			this.listBox1.Dock = DockStyle.Fill;
			this.listBox1.IntegralHeight = false;
			this.Controls.Add(this.listBox1);
			this.ClientSize = new Size(262, 160);
			this.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			// A manual start position keeps whatever Location the caller sets before showing the
			// form.
			this.StartPosition = FormStartPosition.Manual;
			this.Load += new EventHandler(this.InfoDialog_Load);
		}

		private void InfoDialog_Load(object sender, EventArgs e)
		{
			// The caption is looked up once, at Load, under "_info_ctrl" in LangFile, so LangFile
			// must be set before the form is shown.
			this.Text = new LangCtrl.LangCtrl(_langfile).GetMessages("_info_ctrl");
		}

		public void DeleteAllSizes()
		{
			listBox1.Items.Clear();
		}

		public void PrintTitle(Viewer viewer)
		{
			listBox1.Items.Add(viewer.Text);
		}

		public void PrintCanvas(int width, int height)
		{
			listBox1.Items.Add("Canvas: " + width + " x " + height);
		}

		public void PrintItem(int index, string name, int width, int height, int x, int y)
		{
			// Example: index 0 and a 40 by 30 layer at the origin give "0: name  40 x 30  (0, 0)".
			listBox1.Items.Add(index + ": " + name + "  " + width + " x " + height + "  (" + x + ", " + y + ")");
		}
	}
}
