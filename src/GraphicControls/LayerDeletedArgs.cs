using System;

namespace GraphicControls
{
	/// <summary>
	/// Event args used for the <see cref="GraphicControls.SwfLayerControls.LayerRemoved"/> event.
	/// </summary>
	public class LayerDeletedArgs:EventArgs
	{
		//properties
		/// <summary>
		/// The index of the selected layer to be deleted
		/// </summary>
		public int SelectedIndex
		{
			// Reads -1 until a value is set, which marks that no layer index was given.
			get
			{
				return this._selectedindex;
			}
			// There is no range check, so any int, including negatives, is stored as given.
			set
			{
				this._selectedindex=value;
			}
		}

		/// <summary>
		/// Gets or sets an instance of <see cref="Ixvolio.Windows.LayerControl"/>
		/// that host the image combined data and other image properties.
		/// </summary>
		public Ixvolio.Windows.LayerControl LayerData
		{
			// By default this is not null, because each args object builds its own LayerControl
			// until another one is assigned.
			get
			{
				return this._layerdata;
			}
			// A null value is stored as given, and the getter then returns null.
			set
			{
				this._layerdata=value;
			}
		}

		/// <summary>
		/// Gets or Sets a value indicating if to cancel the deleting process.
		/// </summary>
		public bool Cancel
		{
			// Starts false, so a handler that never sets it leaves the deletion requested.
			get
			{
				return this._cancel;
			}
			set
			{
				this._cancel=value;
			}
		}

		//field

		/// <summary>
		/// Backing store for the <see cref="LayerDeletedArgs.SelectedIndex"/> property.
		/// </summary>
		private int _selectedindex=-1;

		/// <summary>
		/// Backing store for the <see cref="LayerDeletedArgs.LayerData"/> property.
		/// </summary>
		private Ixvolio.Windows.LayerControl _layerdata=new Ixvolio.Windows.LayerControl();

		/// <summary>
		/// Backing store for the <see cref="LayerDeletedArgs.Cancel"/> property.
		/// </summary>
		private bool _cancel=false;
	}
}
