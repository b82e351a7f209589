using System;

namespace GraphicControls
{
	/// <summary>
	/// Event args used for the <see cref="GraphicControls.ImageViewer.ZoomChanged"/> event.
	/// </summary>
	public class ZoomArgs:EventArgs
	{
		//properties

		/// <summary>
		/// Gets or sets the values of the zoom.
		/// </summary>
		public int Value
		{
			// Reads 100 until set, paired with Absolute mode by default.
			get
			{
				return this._value;
			}
			// There is no range check, so zero or negative values are stored unchanged.
			set
			{
				this._value=value;
			}
		}

		/// <summary>
		/// Gets an instance of <see cref="GraphicControls.ZoomMode"/>
		/// idicating the way to apply the zoom.
		/// </summary>
		public ZoomMode Mode
		{
			// Stays Absolute unless another ZoomMode is assigned.
			get
			{
				return this._mode;
			}
			set
			{
				this._mode=value;
			}
		}

		//fields

		/// <summary>
		/// Backing store for the <see cref="ZoomArgs.Value"/> property.
		/// </summary>
		private int _value=100;

		/// <summary>
		/// Backing store for the <see cref="ZoomArgs.Mode"/> property.
		/// </summary>
		private ZoomMode _mode=ZoomMode.Absolute;
	}
}
