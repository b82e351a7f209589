namespace GraphicControls
{
	/// <summary>
	/// Contains information about the history change
	/// of the <see cref="GraphicControls.ImageViewer"/>
	/// control.
	/// </summary>
	public class HistoryChangeData
	{
		//properties

		/// <summary>
		/// Gets or sets the number of Undo or Redo history that has been restored.
		/// </summary>
		public int Count
		{
			// Reads 0 until set, so a fresh object reports no restored steps.
			get
			{
				return this._count;
			}
			// There is no check, so a negative count is stored as given.
			set
			{
				this._count=value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the type of the action that has taken place
		/// in the <see cref="GraphicControls.ImageViewer"/>.
		/// </summary>
		public HistoryMode HistoryAction
		{
			// Reads Undo until set, so with Count at 0 a default object reads as an undo of zero
			// steps.
			get
			{
				return this._historyaction;
			}
			set
			{
				this._historyaction=value;
			}
		}

		//fields

		/// <summary>
		/// Backing store for the <see cref="HistoryChangeData.Count"/> property.
		/// </summary>
		private int _count=0;
		/// <summary>
		/// Backing store for the <see cref="HistoryChangeData.HistoryAction"/> property.
		/// </summary>
		private HistoryMode _historyaction=HistoryMode.Undo;
	}
}
