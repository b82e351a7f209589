/*
 * Plain data types for the layered image editor. WindowStates is a bag of tool-window positions
 * and switches. ImageItem is one layer with its images, position, flags and history file names.
 * The EventArgs subclasses each carry the index or state that one event reports, and the viewer's
 * history payloads derive from LayerMovedArgs and EditorArgs. The enums name edit modes, history
 * directions, windows and zoom steps.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GraphicControls
{
    /// <summary>
    /// Plain holder of tool-window positions and switches. By default both tool windows are
    /// visible, mouse selection is on, and magnetics and loaded data are off.
    /// </summary>
    public class WindowStates
    {
        private int _modesleft = 0;
        private int _modestop = 0;
        private int _historyleft = 0;
        private int _historytop = 0;
        private bool _historyvisible = true;
        private int _layerleft = 0;
        private int _layertop = 0;
        private bool _layervisible = true;
        private bool _mouseselect = true;
        private bool _magnetics = false;
        private bool _dataloaded = false;

        public WindowStates() { }

        public int ModesLeft { get { return _modesleft; } set { _modesleft = value; } }
        public int ModesTop { get { return _modestop; } set { _modestop = value; } }
        public int HistoryLeft { get { return _historyleft; } set { _historyleft = value; } }
        public int HistoryTop { get { return _historytop; } set { _historytop = value; } }
        public bool HistoryVisible { get { return _historyvisible; } set { _historyvisible = value; } }
        public int LayerLeft { get { return _layerleft; } set { _layerleft = value; } }
        public int LayerTop { get { return _layertop; } set { _layertop = value; } }
        public bool LayerVisible { get { return _layervisible; } set { _layervisible = value; } }
        public bool MouseSelect { get { return _mouseselect; } set { _mouseselect = value; } }
        public bool Magnetics { get { return _magnetics; } set { _magnetics = value; } }
        public bool DataLoaded { get { return _dataloaded; } set { _dataloaded = value; } }
    }
    /// <summary>
    /// One layer. The viewer draws WorkImage at ImgPos_X, ImgPos_Y and builds a new WorkImage by
    /// scaling or turning OrgImage, so OrgImage stays the source for later resizes.
    /// </summary>
    public class ImageItem
    {
        public string Name = "";
        public bool Visible = true;
        public bool Locked = false;
        public Image OrgImage = null;
        public Image TmpImage = null;
        public Image WorkImage = null;
        public int Tmp_X = 0;
        public int Tmp_Y = 0;
        public int ImgPos_X = 0;
        public int ImgPos_Y = 0;
        /// <summary>
        /// Small preview of the layer; the viewer makes it 36 by 36 pixels.
        /// </summary>
        public Image Thumb = null;
        public bool NoMove = false;
        /// <summary>
        /// Set on the history copy when SetHistory writes OrgImage and WorkImage to files;
        /// FromHistory and the Hist* methods load the images back by these names.
        /// </summary>
        public string HistoryName = "";
        public string HistoryReName = "";
        /// <summary>
        /// The layer's index in the viewer's list when a history entry recorded it.
        /// </summary>
        public int LayerIndex = 0;

        public ImageItem()
        {
        }

        /// <summary>
        /// Shallow copy: strings and numbers are copied, but every image field refers to the same
        /// image object as this item. Replacing an image reference on the copy leaves this item
        /// alone, while drawing into a shared image changes both.
        /// </summary>
        public ImageItem Clone()
        {
            ImageItem TmpItem = new ImageItem();
            TmpItem.Name = Name;
            TmpItem.Visible = Visible;
            TmpItem.Locked = Locked;
            TmpItem.OrgImage = OrgImage;
            TmpItem.TmpImage = TmpImage;
            TmpItem.WorkImage = WorkImage;
            TmpItem.Tmp_X = Tmp_X;
            TmpItem.Tmp_Y = Tmp_Y;
            TmpItem.ImgPos_X = ImgPos_X;
            TmpItem.ImgPos_Y = ImgPos_Y;
            TmpItem.Thumb = Thumb;
            TmpItem.NoMove = NoMove;
            TmpItem.HistoryName = HistoryName;
            TmpItem.HistoryReName = HistoryReName;
            TmpItem.LayerIndex = LayerIndex;
            return TmpItem;
        }
    }

    /// <summary>
    /// Every index in the EventArgs classes below starts at -1, so a handler can tell an unset
    /// index from layer 0.
    /// </summary>
    public class LayerChangeArgs : System.EventArgs
    {
        private int _newindex = -1;
        public int NewIndex { get { return _newindex; } set { _newindex = value; } }
    }

    public class WindowClosingArgs : System.EventArgs
    {
        private int _index = -1;
        /// <summary>
        /// The identifier defaults to the viewer, and Position starts as its own WindowPosition at
        /// 0, 0, so it is not null unless a caller sets it so.
        /// </summary>
        private WindowIdent _identifier = WindowIdent.Viewer;
        private WindowPosition _position = new WindowPosition();
        public int Index { get { return _index; } set { _index = value; } }
        public WindowIdent Identifier { get { return _identifier; } set { _identifier = value; } }
        public WindowPosition Position { get { return _position; } set { _position = value; } }
    }

    public class LayerSelectArgs : System.EventArgs
    {
        private int _newindex = -1;
        public int NewIndex { get { return _newindex; } set { _newindex = value; } }
    }

    public class IndexChangeArgs : System.EventArgs
    {
        private int _activewindow = -1;
        public int ActiveWindow { get { return _activewindow; } set { _activewindow = value; } }
    }

    /// <summary>
    /// Reports a layer move from OldIndex to NewIndex. The viewer's LayerMoved history payload
    /// derives from this class, and undo moves the layer from NewIndex back to OldIndex.
    /// </summary>
    public class LayerMovedArgs : System.EventArgs
    {
        private int _oldindex = -1;
        private int _newindex = -1;
        private bool _makeundo = true;
        /// <summary>
        /// True when the layer moved up (fast forward), false when it moved down.
        /// </summary>
        private bool _ff = true;
        public int OldIndex { get { return _oldindex; } set { _oldindex = value; } }
        public int NewIndex { get { return _newindex; } set { _newindex = value; } }
        public bool MakeUndo { get { return _makeundo; } set { _makeundo = value; } }
        public bool FF { get { return _ff; } set { _ff = value; } }
    }

    public class BooleansArgs : System.EventArgs
    {
        private bool _value = false;
        public bool Value { get { return _value; } set { _value = value; } }
    }

    public class LayerClickedArgs : System.EventArgs
    {
        private int _selectedindex = -1;
        public int SelectedIndex { get { return _selectedindex; } set { _selectedindex = value; } }
    }

    public class LockedChangesArgs : System.EventArgs
    {
        private int _selectedindex = -1;
        private bool _state = false;
        public int SelectedIndex { get { return _selectedindex; } set { _selectedindex = value; } }
        public bool State { get { return _state; } set { _state = value; } }
    }

    public class VisibleChangesArgs : System.EventArgs
    {
        private int _selectedindex = -1;
        private bool _state = false;
        public int SelectedIndex { get { return _selectedindex; } set { _selectedindex = value; } }
        public bool State { get { return _state; } set { _state = value; } }
    }

    /// <summary>
    /// Position or size change of one layer; ImageMoved and ImageResized derive from it as history
    /// payloads.
    /// </summary>
    public class EditorArgs : System.EventArgs
    {
        private int _layerindex = -1;
        private EditModes _editmode = EditModes.None;
        private int _x = 0;
        private int _y = 0;
        private int _old_x = 0;
        private int _old_y = 0;
        /// <summary>
        /// Each instance starts with its own empty ImageItem.
        /// </summary>
        private ImageItem _oldimage = new ImageItem();
        public int LayerIndex { get { return _layerindex; } set { _layerindex = value; } }
        public EditModes EditMode { get { return _editmode; } set { _editmode = value; } }
        /// <summary>
        /// The getters pass the stored int through Convert.ToInt16. Any value outside -32768 to
        /// 32767 can be set, but reading it throws OverflowException; for example, X = 40000 stores
        /// fine, and then reading X throws.
        /// </summary>
        public int X { get { return Convert.ToInt16(_x); } set { _x = value; } }
        public int Y { get { return Convert.ToInt16(_y); } set { _y = value; } }
        public int Old_X { get { return Convert.ToInt16(_old_x); } set { _old_x = value; } }
        public int Old_Y { get { return Convert.ToInt16(_old_y); } set { _old_y = value; } }
        public ImageItem OldImage { get { return _oldimage; } set { _oldimage = value; } }
    }

    public class WindowPosition
    {
        private int _left = 0;
        private int _top = 0;
        public int Left { get { return _left; } set { _left = value; } }
        public int Top { get { return _top; } set { _top = value; } }
    }

    /// <summary>
    /// Edit modes of this library; ImageViewer has its own, larger enum with the same name.
    /// </summary>
    public enum EditModes
    {
        None,
        Move,
        Resize
    }

    public enum HistoryMode
    {
        Undo,
        Redo
    }

    public enum WindowIdent
    {
        Viewer,
        LayerControl,
        Modes,
        InfoZoom
    }
    public enum ZoomMode { Absolute, Decrease, Increase }

}
