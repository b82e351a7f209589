/*
 * Keeps a layered image document and its undo history. A Viewer holds the layers and canvas size,
 * composes the visible layers into one bitmap for the ImageBox, and turns menu and mouse input
 * into changes that it reports to UndoReDo.SetHistory as payload objects with a mode string. Image
 * payloads have their bitmaps written as PNG files under WindowInterface.HistoryPath, so the stack
 * keeps only file names. Undo and Redo move an entry between one viewer's two stacks, call the
 * matching Hist* method on WindowInterface.ActiveViewer, refresh the shared CanUndo and CanRedo
 * flags and raise HistoryChanged, which enables the Viewer's menu items.
 */
using System;
using System.Windows.Forms;
using GraphicControls;

namespace ImageViewer.Windows
{
    /// <summary>
    /// One pair of stacks per viewer slot. The two lists are grown only together in Init, so they
    /// always have the same count. mustSave holds an unsaved flag for slots 0 to 3.
    /// </summary>
    public class UndoReDo
    {
        #region Events

        public event HistoryChangedHandler HistoryChanged;
        public delegate void HistoryChangedHandler(object sender, System.EventArgs e);

        #endregion Events

        private System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>> UndoBuffer = new System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>>();
        private System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>> RedoBuffer = new System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>>();
        /// <summary>
        /// Slot of the active viewer; every member without an idx argument works on this slot.
        /// </summary>
        private int Index = 0;
        private bool[] mustSave = new bool[4];
        /// <summary>
        /// True only while a lock change is replayed; SetHistory returns at once while it is set.
        /// </summary>
        private bool UndoHistActive = false;

        /// <summary>
        /// Makes slot idx current with empty stacks and clears its unsaved flag. idx must be 0 to
        /// 3, the size of mustSave, or the first line throws. Example: with no slots yet, Init(2)
        /// leaves slots 0, 1 and 2, all empty.
        /// </summary>
        public void Init(int idx)
        {
            mustSave[idx] = false;
            // Slots missing below idx get empty stacks; a new pair is appended for idx itself,
            // while an existing slot gets its pair replaced. The stacks at idx are then cleared.
            while (UndoBuffer.Count < idx)
            {
                UndoBuffer.Add(new System.Collections.Generic.Stack<UndoData>());
                RedoBuffer.Add(new System.Collections.Generic.Stack<UndoData>());
            }
            if (UndoBuffer.Count == idx)
            {
                UndoBuffer.Add(new System.Collections.Generic.Stack<UndoData>());
                RedoBuffer.Add(new System.Collections.Generic.Stack<UndoData>());
            }
            else
            {
                UndoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>();
                RedoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>();
            }
            Index = idx;
            UndoBuffer[Index].Clear();
            RedoBuffer[Index].Clear();
        }

        /// <summary>
        /// Clears the unsaved flag; the next SetHistory on the slot sets it again.
        /// </summary>
        public void SetSaved(int idx)
        {
            mustSave[idx] = false;
        }

        public void SetSaved()
        {
            mustSave[Index] = false;
        }

        /// <summary>
        /// True after a change was recorded on the slot with no SetSaved or Init since then;
        /// Viewer_FormClosing asks to save when it is set.
        /// </summary>
        public bool MustSaved(int idx) { return mustSave[idx]; }
        public bool MustSaved() { return mustSave[Index]; }

        public bool CanUndo()
        {
            // The Count check avoids indexing before any Init has run; after that, only the
            // current slot is tested.
            if (UndoBuffer.Count < 1) { return false; }
            if (UndoBuffer[Index].Count > 0) { return true; } else { return false; }
        }

        public bool CanRedo()
        {
            // Tests UndoBuffer's count, which always equals RedoBuffer's.
            if (UndoBuffer.Count < 1) { return false; }
            if (RedoBuffer[Index].Count > 0) { return true; } else { return false; }
        }

        /// <summary>
        /// Precondition: the current undo stack must not be empty, because Pop throws
        /// InvalidOperationException; the menu handler checks CanUndo first. The entry moves to the
        /// redo stack, then is replayed by its Mode string with an exact type check on Data. A
        /// subclass payload such as CanvasAdjusted therefore matches only its own mode.
        /// </summary>
        public void Undo()
        {
            UndoData TmpUndoData = UndoBuffer[Index].Pop();
            RedoBuffer[Index].Push(TmpUndoData);

            Console.WriteLine(TmpUndoData.Mode);
            if (TmpUndoData.Mode == "CanvasAdjusted")
            {
                if (TmpUndoData.Data.GetType() == typeof(CanvasAdjusted))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUndoCanvasAdjust((CanvasAdjusted)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "CanvasChanged")
            {
                if (TmpUndoData.Data.GetType() == typeof(CanvasChanged))
                {
                    CanvasChanged HisData = (CanvasChanged)TmpUndoData.Data;
                    // Undoing a canvas change grows each edge by minus its amount. The entry is
                    // cloned first, so the stored one keeps its signs for Redo. Example: Left 10
                    // and Bottom -5 are undone with ChangeCanvas(-10, 0, 0, 5).
                    CanvasChanged RedoData = HisData.Clone();
                    RedoData.Left = RedoData.Left * -1;
                    RedoData.Right = RedoData.Right * -1;
                    RedoData.Top = RedoData.Top * -1;
                    RedoData.Bottom = RedoData.Bottom * -1;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.ChangeCanvas(RedoData.Left, RedoData.Right, RedoData.Top, RedoData.Bottom);
                }
            }
            if (TmpUndoData.Mode == "ImageResized")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageResized))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUndoResize((ImageResized)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "ImageItem")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUndoItem((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerLocked")
            {
                if (TmpUndoData.Data.GetType() == typeof(LayerLocked))
                {
                    // While the viewer applies the lock change, SetHistory ignores calls, so the
                    // replay pushes no new entry and leaves the redo stack as it is.
                    UndoHistActive = true;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUnLayerLocked((LayerLocked)TmpUndoData.Data);
                    UndoHistActive = false;
                }
            }
            if (TmpUndoData.Mode == "ImageMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageMoved))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUnImageMoveLayer((ImageMoved)TmpUndoData.Data);
                }
            }
            // Undoing an added layer removes it at its recorded index; undoing a deletion
            // reinserts it from its saved images.
            if (TmpUndoData.Mode == "LayerAdded")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistReMoveLayer((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerDeleted")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistInsertLayer((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(LayerMoved))
                {
                    // HistMoveLayer takes (to, from), so this moves the layer from NewIndex back
                    // to OldIndex; Redo swaps the arguments. Example: a move from 2 to 3 is undone
                    // by moving index 3 back to 2.
                    LayerMoved HisData = (LayerMoved)TmpUndoData.Data;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistMoveLayer(HisData.OldIndex, HisData.NewIndex);
                }
            }

            // The flags are set before HistoryChanged is raised, because the Viewer's handler
            // reads them to enable Undo and Redo.
            if (Ixvolio.Windows.WindowInterface.InfoPanel != null) Ixvolio.Windows.WindowInterface.InfoControlFill();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();

            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Mirrors Undo. It pops from the redo stack, which must not be empty, pushes the entry
        /// back onto the undo stack and reapplies the change. Canvas amounts and lock states are
        /// used as stored, without negation.
        /// </summary>
        public void Redo()
        {
            UndoData TmpUndoData = RedoBuffer[Index].Pop();
            UndoBuffer[Index].Push(TmpUndoData);
            if (TmpUndoData.Mode == "CanvasAdjusted")
            {
                if (TmpUndoData.Data.GetType() == typeof(CanvasAdjusted))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistRedoCanvasAdjust((CanvasAdjusted)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "CanvasChanged")
            {
                if (TmpUndoData.Data.GetType() == typeof(CanvasChanged))
                {
                    CanvasChanged RedoData = (CanvasChanged)TmpUndoData.Data;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.ChangeCanvas(RedoData.Left, RedoData.Right, RedoData.Top, RedoData.Bottom);
                }
            }
            if (TmpUndoData.Mode == "ImageResized")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageResized))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistRedoResize((ImageResized)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "ImageItem")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistRedoItem((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerLocked")
            {
                if (TmpUndoData.Data.GetType() == typeof(LayerLocked))
                {
                    UndoHistActive = true;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistReLayerLocked((LayerLocked)TmpUndoData.Data);
                    UndoHistActive = false;
                }
            }
            if (TmpUndoData.Mode == "ImageMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageMoved))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistReImageMoveLayer((ImageMoved)TmpUndoData.Data);
                }
            }
            // Redo of an added layer puts it on top again with the images loaded from its history
            // files; redo of a deletion removes it at its recorded index.
            if (TmpUndoData.Mode == "LayerAdded")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistAddLayer((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerDeleted")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageItem))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistRemoveDeleteLayer((ImageItem)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(LayerMoved))
                {
                    LayerMoved HisData = (LayerMoved)TmpUndoData.Data;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistMoveLayer(HisData.NewIndex, HisData.OldIndex);
                }
            }

            if (Ixvolio.Windows.WindowInterface.InfoPanel != null) Ixvolio.Windows.WindowInterface.InfoControlFill();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();

            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Switches to another viewer's slot and recomputes the flags. No HistoryChanged is raised,
        /// so listeners update only on the next history event.
        /// </summary>
        public void SetIndex(int index)
        {
            Index = index;
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
        }

        /// <summary>
        /// Drops the newest undo entry without replaying it and leaves the redo stack alone; the
        /// undo stack must not be empty.
        /// </summary>
        public void RemoveLast()
        {
            UndoBuffer[Index].Pop();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();

            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Empties the stacks of slot idx, and does nothing before any Init. The flags are
        /// recomputed for the current slot, which may differ from idx.
        /// </summary>
        public void ClearHistory(int idx)
        {
            if (UndoBuffer.Count < 1) { return; }
            UndoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>();
            RedoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Records one change on the current slot; Data must not be null, since GetType is called
        /// on it. Only the payload types tested below are pushed. For any payload, the redo stack
        /// is then cleared and the slot marked unsaved, unless a return above or a lock check
        /// returns first, in which case nothing is pushed, cleared or marked.
        /// </summary>
        public void SetHistory(string Caption, string Mode, object Data)
        {
            if (UndoHistActive == true) { return; }
            UndoData TmpUndoData = new UndoData();
            TmpUndoData.Caption = Caption;
            TmpUndoData.Mode = Mode;
            TmpUndoData.Data = Data;
            // The hash names both image files of this entry.
            TmpUndoData.Hash = Utils.CreateHash();
            if (TmpUndoData.Data.GetType() == typeof(ImageItem))
            {
                if (Ixvolio.Windows.WindowInterface.SelectedLayerLocked() == true) { return; }
                ImageItem ItemTmp = (ImageItem)TmpUndoData.Data;
                // The payload is cloned before its images are dropped. Clone shares the bitmaps,
                // so setting the copy's references to null leaves the live layer's images in
                // place.
                ItemTmp = ItemTmp.Clone();
                // OrgImage goes to <hash>.png and WorkImage to <hash>re.png; FromHistory and
                // HistUndoItem read them back in that pairing.
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + ".png", ItemTmp.OrgImage);
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + "re.png", ItemTmp.WorkImage);
                ItemTmp.OrgImage = null;
                ItemTmp.WorkImage = null;
                ItemTmp.HistoryName = TmpUndoData.Hash + ".png";
                ItemTmp.HistoryReName = TmpUndoData.Hash + "re.png";
                TmpUndoData.Data = ItemTmp;
                ObjectToIni(TmpUndoData.Data);
                UndoBuffer[Index].Push(TmpUndoData);
            }
            if (TmpUndoData.Data.GetType() == typeof(ImageResized))
            {
                if (Ixvolio.Windows.WindowInterface.SelectedLayerLocked() == true) { return; }
                ImageResized ItemTmp = (ImageResized)TmpUndoData.Data;
                ItemTmp = ItemTmp.Clone();
                // Here the pre-drag WorkImage goes to <hash>.png, which HistUndoResize reads.
                // SourceImage goes to <hash>re.png, which HistRedoResize scales to X by Y.
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + ".png", ItemTmp.WorkImage);
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + "re.png", ItemTmp.SourceImage);
                ItemTmp.SourceImage = null;
                ItemTmp.WorkImage = null;
                ItemTmp.HistoryName = TmpUndoData.Hash + ".png";
                ItemTmp.HistoryReName = TmpUndoData.Hash + "re.png";
                TmpUndoData.Data = ItemTmp;
                ObjectToIni(TmpUndoData.Data);
                UndoBuffer[Index].Push(TmpUndoData);
            }
            if (TmpUndoData.Data.GetType() == typeof(ImageMoved))
            {
                if (Ixvolio.Windows.WindowInterface.SelectedLayerLocked() == true) { return; }
                ObjectToIni(TmpUndoData.Data);
                UndoBuffer[Index].Push(TmpUndoData);
            }
            // Canvas, lock and layer-move payloads hold only numbers, so they are pushed as they
            // are, with no lock check and no ini record.
            if (TmpUndoData.Data.GetType() == typeof(CanvasChanged))
            {
                UndoBuffer[Index].Push(TmpUndoData);
            }
            if (TmpUndoData.Data.GetType() == typeof(CanvasAdjusted))
            {
                UndoBuffer[Index].Push(TmpUndoData);
            }
            if (TmpUndoData.Data.GetType() == typeof(LayerLocked))
            {
                UndoBuffer[Index].Push(TmpUndoData);
            }
            if (TmpUndoData.Data.GetType() == typeof(LayerMoved))
            {
                UndoBuffer[Index].Push(TmpUndoData);
            }
            // A new change discards everything that could have been redone.
            RedoBuffer[Index].Clear();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
            if (Ixvolio.Windows.WindowInterface.InfoPanel != null) Ixvolio.Windows.WindowInterface.InfoControlFill();
            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
            // SaveAs clears this flag again through SetSaved.
            mustSave[Index] = true;
        }

        /// <summary>
        /// Appends the payload to history.ini: a [TypeName] section and one Name=Value line per
        /// public field and property; an image is written as ini-safe Base64.
        /// </summary>
        public void ObjectToIni(object serializableObject)
        {
            System.Text.StringBuilder ini = new System.Text.StringBuilder();
            ini.AppendLine("[" + serializableObject.GetType().Name + "]");
            // GetMembers also returns methods, constructors and events; only fields and properties
            // without index parameters pass, and the rest are skipped. A null value leaves an
            // empty text after "=", and a non-image object such as EditorArgs.OldImage is written
            // through its ToString.
            foreach (System.Reflection.MemberInfo member in serializableObject.GetType().GetMembers())
            {
                object value;
                System.Reflection.PropertyInfo prop = member as System.Reflection.PropertyInfo;
                if (member is System.Reflection.FieldInfo) value = ((System.Reflection.FieldInfo)member).GetValue(serializableObject);
                else if (prop != null && prop.GetIndexParameters().Length == 0) value = prop.GetValue(serializableObject, null);
                else continue;
                if (value is System.Drawing.Image) value = Utils.GetStringFromImage((System.Drawing.Image)value, true);
                ini.AppendLine(member.Name + "=" + value);
            }
            // Appended rather than rewritten, so earlier entries stay in the file in recording
            // order.
            System.IO.File.AppendAllText(Ixvolio.Windows.WindowInterface.HistoryPath + "history.ini", ini.ToString());
        }
    }

    /// <summary>
    /// One history entry. Mode selects how Undo and Redo replay it, Caption is the label the caller
    /// passes, and Hash names the entry's image files.
    /// </summary>
    public class UndoData
    {
        private string _mode = "";
        private string _caption = "";
        private string _hash = "";
        /// <summary>
        /// Starts as a plain object, which matches none of the payload types that SetHistory tests.
        /// </summary>
        private object _data = new object();

        public string Mode { get { return _mode; } set { _mode = value; } }
        public string Caption { get { return _caption; } set { _caption = value; } }
        public string Hash { get { return _hash; } set { _hash = value; } }
        public object Data { get { return _data; } set { _data = value; } }
    }

    /// <summary>
    /// History payload of a lock change: the layer and the state it was set to.
    /// </summary>
    public class LayerLocked
    {
        private bool _lockstate = false;
        private int _layerindex = -1;
        public bool LockState { get { return _lockstate; } set { _lockstate = value; } }
        public int LayerIndex { get { return _layerindex; } set { _layerindex = value; } }
    }

    /// <summary>
    /// History payload of a layer moved up or down in the layer list.
    /// </summary>
    public class LayerMoved : LayerMovedArgs
    {
    }

    /// <summary>
    /// History payload of a drag in Move mode: X and Y are the new position, Old_X and Old_Y the
    /// old one.
    /// </summary>
    public class ImageMoved : EditorArgs
    {
        public ImageMoved() { EditMode = GraphicControls.EditModes.Move; }
    }

    /// <summary>
    /// History payload of a drag in Resize mode: X and Y are the new size, Old_X and Old_Y the old
    /// one. WorkImage is the work image before the drag, SourceImage the layer's source image that
    /// the new work image is scaled from.
    /// </summary>
    public class ImageResized : EditorArgs
    {
        public System.Drawing.Image SourceImage = null;
        public System.Drawing.Image WorkImage = null;
        public string HistoryName = "";
        public string HistoryReName = "";

        public ImageResized() { EditMode = GraphicControls.EditModes.Resize; }

        /// <summary>
        /// Shallow: the clone shares both bitmaps, so SetHistory can null them on the copy without
        /// touching the caller's references.
        /// </summary>
        public ImageResized Clone() { return (ImageResized)MemberwiseClone(); }
    }

    /// <summary>
    /// History payload of a canvas change: the amount each edge grew (negative: shrank).
    /// </summary>
    public class CanvasChanged
    {
        private int _left = 0;
        private int _right = 0;
        private int _top = 0;
        private int _bottom = 0;
        public int Left { get { return _left; } set { _left = value; } }
        public int Right { get { return _right; } set { _right = value; } }
        public int Top { get { return _top; } set { _top = value; } }
        public int Bottom { get { return _bottom; } set { _bottom = value; } }

        public CanvasChanged Clone() { return (CanvasChanged)MemberwiseClone(); }
    }

    /// <summary>
    /// History payload of Fit canvas to layers: the edge amounts that fitted the canvas.
    /// </summary>
    public class CanvasAdjusted : CanvasChanged
    {
    }
}

namespace ImageViewer
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using ImageViewer.Windows;
    using Ixvolio.Windows;

    /// <summary>
    /// Hauptfenster: the canvas made of the image layers, shown in an ImageBox in front of the
    /// MdiClient that the tool windows are placed from. Every change is recorded in
    /// WindowInterface.HistoryHandler, which replays it through the Hist* methods.
    /// </summary>
    public class Viewer : Form
    {
        /// <summary>
        /// The layers; index 0 is the bottom one.
        /// </summary>
        public List<ImageItem> MyLayers = new List<ImageItem>();
        /// <summary>
        /// Size of the composed picture. It is Size.Empty until the first layer is added, and a
        /// zero or negative side makes RefreshView show no picture.
        /// </summary>
        private Size Canvas = Size.Empty;

        // The state of a drag in Move or Resize mode.
        private bool Dragging = false;
        private Point DragStart;
        /// <summary>
        /// Bounds of the layer at mouse down; MouseUp compares the final bounds with these to
        /// decide whether anything is recorded.
        /// </summary>
        private Rectangle DragLayer;
        /// <summary>
        /// Work image before the drag, kept for the Resize history entry so that undo can restore
        /// it.
        /// </summary>
        private Image DragImage = null;

        /// <summary>
        /// Index of the selected layer, kept in Values.ActiveIndex; -1 when there is none.
        /// </summary>
        public int SelectedLayer
        {
            get { return Values.ActiveIndex; }
            set { Values.ActiveIndex = value; }
        }

        /// <summary>
        /// Null when SelectedLayer is -1 or past the end of the list, so callers test it before
        /// use.
        /// </summary>
        private ImageItem SelectedItem
        {
            get { return SelectedLayer >= 0 && SelectedLayer < MyLayers.Count ? MyLayers[SelectedLayer] : null; }
        }

        public Viewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers this viewer as the active one and gives it the next history slot, so the first
        /// viewer gets index 0. The history folder is created first because SetHistory writes
        /// there. The handler is called once by hand so the Undo and Redo items start in the right
        /// state.
        /// </summary>
        private void Viewer_Load(object sender, EventArgs e)
        {
            System.IO.Directory.CreateDirectory(WindowInterface.HistoryPath);
            SelectedLayer = -1;
            WindowInterface.ActiveViewer = this;
            WindowInterface.ActiveViewerIndex = WindowInterface.ViewerCount;
            WindowInterface.ViewerCount++;
            WindowInterface.HistoryHandler.Init(WindowInterface.ActiveViewerIndex);
            WindowInterface.HistoryHandler.HistoryChanged += new UndoReDo.HistoryChangedHandler(History_Changed);
            History_Changed(null, null);
        }

        /// <summary>
        /// Asks only when the slot has unsaved changes. Closing is cancelled on Cancel, or on Yes
        /// when nothing was saved (no picture, or the save dialog was dismissed); No closes without
        /// saving.
        /// </summary>
        private void Viewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (WindowInterface.HistoryHandler.MustSaved())
            {
                DialogResult answer = MessageBox.Show(this, "Save the changes?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                e.Cancel = answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveAsDialog());
                if (e.Cancel) return;
            }
            // The tool windows keep their positions as they close; Mono closes owned forms
            // without raising their FormClosing.
            WindowInterface.LayerPanelClose();
            WindowInterface.InfoPanelClose();
        }

        private void Viewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The new delegate equals the one added in Viewer_Load, having the same target and
            // method, so this removes it.
            WindowInterface.HistoryHandler.HistoryChanged -= new UndoReDo.HistoryChangedHandler(History_Changed);
            WindowInterface.ViewerCount--;
            WindowInterface.ActiveViewer = null;
            WindowInterface.ActiveViewerIndex = -1;
            WindowInterface.LayerControlCheck();
        }

        /// <summary>
        /// Reads the flags that UndoReDo set just before raising the event; sender and e may be
        /// null.
        /// </summary>
        private void History_Changed(object sender, EventArgs e)
        {
            undoToolStripMenuItem.Enabled = WindowInterface.CanUndo;
            redoToolStripMenuItem.Enabled = WindowInterface.CanRedo;
        }

        #region Canvas

        public Size GetCanvas()
        {
            return Canvas;
        }

        /// <summary>
        /// The visible layers drawn in order on the canvas.
        /// </summary>
        public Bitmap Compose()
        {
            Bitmap canvas = new Bitmap(Canvas.Width, Canvas.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                foreach (ImageItem it in MyLayers)
                {
                    if (it.Visible) g.DrawImage(it.WorkImage, LayerBounds(it));
                }
            }
            return canvas;
        }

        /// <summary>
        /// Shows the composed canvas and refreshes the Info window.
        /// </summary>
        private void RefreshView()
        {
            // The new picture is set before the old one is disposed, so the ImageBox never holds a
            // disposed image.
            Image old = imageBox1.Image;
            imageBox1.Image = Canvas.Width > 0 && Canvas.Height > 0 ? Compose() : null;
            if (old != null) old.Dispose();
            WindowInterface.InfoControlFill();
        }

        /// <summary>
        /// Position from ImgPos, size from the work image, which must not be null.
        /// </summary>
        private static Rectangle LayerBounds(ImageItem it)
        {
            return new Rectangle(it.ImgPos_X, it.ImgPos_Y, it.WorkImage.Width, it.WorkImage.Height);
        }

        /// <summary>
        /// Grows each edge by its amount (a negative one shrinks it) and shifts every layer by
        /// (left, top), so the layers stay where they were on the picture. Records nothing.
        /// </summary>
        public void ChangeCanvas(int left, int right, int top, int bottom)
        {
            Canvas = new Size(Canvas.Width + left + right, Canvas.Height + top + bottom);
            foreach (ImageItem it in MyLayers)
            {
                it.ImgPos_X += left;
                it.ImgPos_Y += top;
            }
            RefreshView();
        }

        /// <summary>
        /// Applies the change, then records the same object; Undo reads it back with the signs
        /// flipped.
        /// </summary>
        private void RecordCanvas(string caption, string mode, CanvasChanged edges)
        {
            ChangeCanvas(edges.Left, edges.Right, edges.Top, edges.Bottom);
            WindowInterface.HistoryHandler.SetHistory(caption, mode, edges);
        }

        /// <summary>
        /// Image > Canvas size...
        /// </summary>
        public void ResizeCanvas(int left, int right, int top, int bottom)
        {
            CanvasChanged edges = new CanvasChanged();
            edges.Left = left;
            edges.Right = right;
            edges.Top = top;
            edges.Bottom = bottom;
            RecordCanvas("_canvaschanged", "CanvasChanged", edges);
        }

        /// <summary>
        /// Image > Fit canvas to layers: the canvas becomes the bounds of the visible layers.
        /// </summary>
        public void FitCanvas()
        {
            Rectangle bounds = Rectangle.Empty;
            foreach (ImageItem it in MyLayers)
            {
                if (it.Visible) bounds = bounds.IsEmpty ? LayerBounds(it) : Rectangle.Union(bounds, LayerBounds(it));
            }
            // When no layer is visible, nothing is changed or recorded.
            if (bounds.IsEmpty) return;
            CanvasAdjusted edges = new CanvasAdjusted();
            // Example: a 100x100 canvas with one visible layer at (-10, 20), sized 50x30, has
            // bounds with right 40 and bottom 50. That gives Left 10, Top -20, Right -60 and
            // Bottom -50, so the canvas becomes 50x30 and the layer moves to (0, 0).
            edges.Left = -bounds.X;
            edges.Top = -bounds.Y;
            edges.Right = bounds.Right - Canvas.Width;
            edges.Bottom = bounds.Bottom - Canvas.Height;
            RecordCanvas("_canvasadjusted", "CanvasAdjusted", edges);
        }

        /// <summary>
        /// Undo applies the negated amounts; redo applies the stored ones.
        /// </summary>
        public void HistUndoCanvasAdjust(CanvasAdjusted edges)
        {
            ChangeCanvas(-edges.Left, -edges.Right, -edges.Top, -edges.Bottom);
        }

        public void HistRedoCanvasAdjust(CanvasAdjusted edges)
        {
            ChangeCanvas(edges.Left, edges.Right, edges.Top, edges.Bottom);
        }

        /// <summary>
        /// File > Save as...: the visible layers composed on the canvas.
        /// </summary>
        public void SaveAs(string file)
        {
            // The composed bitmap is disposed once written. The unsaved flag is cleared, while the
            // layers and the history stay as they are.
            using (Bitmap picture = Compose())
            {
                Utils.SaveImage(file, picture);
            }
            WindowInterface.HistoryHandler.SetSaved();
        }

        #endregion

        #region Layers

        /// <summary>
        /// File > Open...: the image file becomes the new top layer.
        /// </summary>
        public void OpenLayer(string file)
        {
            // The file is copied into a new Bitmap and the loaded one is disposed, so the file is
            // not held open. WorkImage starts as the same object as OrgImage. LayerIndex is the
            // index the layer gets on top, which undo removes it from.
            ImageItem item = new ImageItem();
            using (Bitmap image = new Bitmap(file))
            {
                item.OrgImage = new Bitmap(image);
            }
            item.WorkImage = item.OrgImage;
            // Thumbs are 36 by 36, the same size SetWorkImage uses.
            item.Thumb = new Bitmap(item.WorkImage, 36, 36);
            item.Name = System.IO.Path.GetFileName(file);
            item.LayerIndex = MyLayers.Count;
            AddLayer(item);
            WindowInterface.HistoryHandler.SetHistory("_layeradded", "LayerAdded", item);
        }

        /// <summary>
        /// Adds the layer on top and selects it; the first layer sets the canvas size.
        /// </summary>
        private void AddLayer(ImageItem item)
        {
            if (MyLayers.Count == 0) Canvas = item.WorkImage.Size;
            MyLayers.Add(item);
            SelectedLayer = MyLayers.Count - 1;
            // An open Layers panel gets a row for the new layer, so its rows stay in step with
            // MyLayers.
            if (WindowInterface.LayerPanel != null) WindowInterface.LayerPanel.AddLayer(item);
            RefreshView();
        }

        /// <summary>
        /// Removes the layer and selects the top one, as the Layers panel's RemoveDelLayer does.
        /// </summary>
        private void RemoveLayerAt(int index)
        {
            MyLayers.RemoveAt(index);
            SelectedLayer = MyLayers.Count - 1;
            if (WindowInterface.LayerPanel != null) WindowInterface.LayerPanel.RemoveDelLayer(index);
            RefreshView();
        }

        /// <summary>
        /// The target index counts after the removal. Example: [A, B, C] with MoveItem(0, 1) gives
        /// [B, A, C].
        /// </summary>
        private void MoveItem(int from, int to)
        {
            ImageItem item = MyLayers[from];
            MyLayers.RemoveAt(from);
            MyLayers.Insert(to, item);
            SelectedLayer = to;
            RefreshView();
        }

        /// <summary>
        /// A copy of the history payload with its images loaded back from the history folder.
        /// </summary>
        private static ImageItem FromHistory(ImageItem item)
        {
            ImageItem it = item.Clone();
            it.OrgImage = LoadHistoryImage(item.HistoryName);
            it.WorkImage = LoadHistoryImage(item.HistoryReName);
            return it;
        }

        /// <summary>
        /// Returns a copy so the history file is not kept open; throws if the file is missing.
        /// </summary>
        private static Image LoadHistoryImage(string name)
        {
            using (Bitmap image = new Bitmap(WindowInterface.HistoryPath + name))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>
        /// False when no layer is selected.
        /// </summary>
        public bool CheckLocked()
        {
            return SelectedItem != null && SelectedItem.Locked;
        }

        /// <summary>
        /// Only repaints for the frame, since the composed picture does not depend on the
        /// selection.
        /// </summary>
        public void ChangeLayer(int index)
        {
            SelectedLayer = index;
            imageBox1.Invalidate();
        }

        /// <summary>
        /// Records nothing and changes no panel row; the same holds for ChangeNoMove.
        /// </summary>
        public void ChangeLocked(int index, bool state)
        {
            MyLayers[index].Locked = state;
        }

        public void ChangeVisible(int index, bool state)
        {
            MyLayers[index].Visible = state;
            RefreshView();
        }

        public void ChangeNoMove(int index, bool state)
        {
            MyLayers[index].NoMove = state;
        }

        /// <summary>
        /// Layers panel: delete. The panel selects its bottom row afterwards.
        /// </summary>
        public void ReMoveLayer(int index)
        {
            // LayerIndex is set to the current index before recording, so undo reinserts the layer
            // at this place. SetHistory runs while the layer and its images are still in the list,
            // since it saves them to files.
            MyLayers[index].LayerIndex = index;
            SelectedLayer = index;
            WindowInterface.HistoryHandler.SetHistory("_layerdeleted", "LayerDeleted", MyLayers[index]);
            MyLayers.RemoveAt(index);
            // Selects the bottom layer, or none when the list is empty.
            SelectedLayer = MyLayers.Count > 0 ? 0 : -1;
            RefreshView();
        }

        /// <summary>
        /// Layers panel: up / down.
        /// </summary>
        public void MoveLayer(int oldIndex, int newIndex)
        {
            // The list is changed before recording; undo moves the layer from newIndex back to
            // oldIndex.
            MoveItem(oldIndex, newIndex);
            LayerMoved moved = new LayerMoved();
            moved.OldIndex = oldIndex;
            moved.NewIndex = newIndex;
            WindowInterface.HistoryHandler.SetHistory("_layermoved", "LayerMoved", moved);
        }

        public void HistReMoveLayer(ImageItem item)
        {
            // The first layer set the canvas size, so taking it away again empties the canvas.
            if (MyLayers.Count == 1) Canvas = Size.Empty;
            RemoveLayerAt(item.LayerIndex);
        }

        /// <summary>
        /// Redo of an opened layer: it goes on top again with its saved images, and on an empty
        /// document it sets the canvas size again.
        /// </summary>
        public void HistAddLayer(ImageItem item)
        {
            AddLayer(FromHistory(item));
        }

        /// <summary>
        /// Undo of a deletion: puts the layer back at its recorded index with its saved images, and
        /// adds a matching row to an open Layers panel.
        /// </summary>
        public void HistInsertLayer(ImageItem item)
        {
            ImageItem it = FromHistory(item);
            MyLayers.Insert(it.LayerIndex, it);
            // Selects the top layer, not the reinserted one.
            SelectedLayer = MyLayers.Count - 1;
            if (WindowInterface.LayerPanel != null)
            {
                LayerControl row = new LayerControl();
                row.Image = it.Thumb;
                row.ImageName = it.Name;
                row.Activated = it.Visible;
                row.Locked = it.Locked;
                row.NoMove = it.NoMove;
                WindowInterface.LayerPanel.InsertDelLayer(it.LayerIndex, row);
            }
            RefreshView();
        }

        /// <summary>
        /// Redo of a deletion; unlike ReMoveLayer, it records nothing and selects the top layer.
        /// </summary>
        public void HistRemoveDeleteLayer(ImageItem item)
        {
            RemoveLayerAt(item.LayerIndex);
        }

        /// <summary>
        /// Moves the layer now at index 'from' to index 'to'.
        /// </summary>
        public void HistMoveLayer(int to, int from)
        {
            MoveItem(from, to);
            Layers panel = WindowInterface.LayerPanel;
            if (panel != null)
            {
                // The panel is told the direction: a move up (to greater than from) uses
                // MoveLayersFF, any other move uses MoveLayersBW, and MoveFromTo follows.
                if (to > from) panel.MoveLayersFF(from); else panel.MoveLayersBW(from);
                panel.MoveFromTo(from, to);
            }
        }

        /// <summary>
        /// Undo sets the opposite of the recorded state, while the panel's ResLocked gets the
        /// recorded state and index.
        /// </summary>
        public void HistUnLayerLocked(LayerLocked locked)
        {
            ChangeLocked(locked.LayerIndex, !locked.LockState);
            if (WindowInterface.LayerPanel != null) WindowInterface.LayerPanel.ResLocked(locked.LockState, locked.LayerIndex);
        }

        /// <summary>
        /// Redo sets the recorded state again.
        /// </summary>
        public void HistReLayerLocked(LayerLocked locked)
        {
            ChangeLocked(locked.LayerIndex, locked.LockState);
            if (WindowInterface.LayerPanel != null) WindowInterface.LayerPanel.SetLocked(locked.LockState, locked.LayerIndex);
        }

        #endregion

        #region Edit modes

        /// <summary>
        /// Sets the layer's work image, its thumb and the thumb in an open Layers panel.
        /// </summary>
        private void SetWorkImage(int index, Image image)
        {
            ImageItem it = MyLayers[index];
            it.WorkImage = image;
            it.Thumb = new Bitmap(image, 36, 36);
            // index must also be a valid row of the panel's LayerList, or the indexer throws.
            if (WindowInterface.LayerPanel != null) WindowInterface.LayerPanel.LayerList[index].Image = it.Thumb;
            RefreshView();
        }

        /// <summary>
        /// Works on a copy, so the caller's image is left as it is; width and height swap.
        /// </summary>
        private static Image Rotate(Image image)
        {
            Bitmap turned = new Bitmap(image);
            turned.RotateFlip(RotateFlipType.Rotate90FlipNone);
            return turned;
        }

        /// <summary>
        /// Turns the layer 90 degrees clockwise about its top-left corner.
        /// </summary>
        private void RotateLayer(int index)
        {
            MyLayers[index].OrgImage = Rotate(MyLayers[index].OrgImage);
            SetWorkImage(index, Rotate(MyLayers[index].WorkImage));
        }

        private void SetPosition(int index, int x, int y)
        {
            MyLayers[index].ImgPos_X = x;
            MyLayers[index].ImgPos_Y = y;
            RefreshView();
        }

        /// <summary>
        /// Undo moves the layer to Old_X, Old_Y and redo to X, Y; both are read through the Int16
        /// getters of EditorArgs.
        /// </summary>
        public void HistUnImageMoveLayer(ImageMoved moved)
        {
            SetPosition(moved.LayerIndex, moved.Old_X, moved.Old_Y);
        }

        public void HistReImageMoveLayer(ImageMoved moved)
        {
            SetPosition(moved.LayerIndex, moved.X, moved.Y);
        }

        /// <summary>
        /// Undo restores the pre-drag work image; a resize never changes OrgImage.
        /// </summary>
        public void HistUndoResize(ImageResized resized)
        {
            SetWorkImage(resized.LayerIndex, LoadHistoryImage(resized.HistoryName));
        }

        public void HistRedoResize(ImageResized resized)
        {
            // Redo scales the saved source image to the recorded width X and height Y, as
            // MouseMove did during the drag.
            SetWorkImage(resized.LayerIndex, new Bitmap(LoadHistoryImage(resized.HistoryReName), resized.X, resized.Y));
        }

        /// <summary>
        /// Undo of a rotation: both images come back from the files that SetHistory wrote before
        /// the turn.
        /// </summary>
        public void HistUndoItem(ImageItem item)
        {
            MyLayers[item.LayerIndex].OrgImage = LoadHistoryImage(item.HistoryName);
            SetWorkImage(item.LayerIndex, LoadHistoryImage(item.HistoryReName));
        }

        public void HistRedoItem(ImageItem item)
        {
            // Redo turns the current images again rather than loading files.
            RotateLayer(item.LayerIndex);
        }

        private void imageBox1_MouseDown(object sender, MouseEventArgs e)
        {
            Point p = Utils.AdjustMousePosition(e.X, e.Y, imageBox1);
            ImageItem layer = SelectedItem;
            EditModes mode = WindowInterface.CurrentEditMode;
            // The scan runs from the top of the list down, so the topmost visible layer under the
            // point is selected. layer was taken before this, but only the Rotate, Move and Resize
            // branches use it, and they do not run in MouseSelect mode.
            if (mode == EditModes.MouseSelect)
            {
                for (int i = MyLayers.Count - 1; i > -1; i--)
                {
                    if (MyLayers[i].Visible && LayerBounds(MyLayers[i]).Contains(p))
                    {
                        ChangeLayer(i);
                        WindowInterface.LayerControlSelect(i);
                        break;
                    }
                }
            }
            // A locked layer refuses Rotate, Move and Resize; a no-move layer refuses Move.
            if (layer == null || layer.Locked || (mode == EditModes.Move && layer.NoMove)) return;
            if (mode == EditModes.Rotate)
            {
                // Recorded before the turn, so the history files hold the pre-rotation images that
                // undo restores; LayerIndex tells undo which layer to restore.
                layer.LayerIndex = SelectedLayer;
                WindowInterface.HistoryHandler.SetHistory("_imagerotated", "ImageItem", layer);
                RotateLayer(SelectedLayer);
            }
            if (mode == EditModes.Move || mode == EditModes.Resize)
            {
                // Move and Resize only capture the start here; MouseMove and MouseUp do the rest.
                Dragging = true;
                DragStart = p;
                DragLayer = LayerBounds(layer);
                DragImage = layer.WorkImage;
            }
        }

        private void imageBox1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!Dragging) return;
            Point p = Utils.AdjustMousePosition(e.X, e.Y, imageBox1);
            // Each step is measured from the mouse-down point, not from the last event.
            int dx = p.X - DragStart.X;
            int dy = p.Y - DragStart.Y;
            // Move example: a layer at (50, 40), with the mouse 15 right of and 5 above the press
            // point, goes to (65, 35). Resize always scales OrgImage, so repeated steps don't
            // stack scaling losses. A 200x100 layer dragged by (+30, -120) becomes 230x1, because
            // each side is at least 1.
            if (WindowInterface.CurrentEditMode == EditModes.Move) SetPosition(SelectedLayer, DragLayer.X + dx, DragLayer.Y + dy);
            else SetWorkImage(SelectedLayer, new Bitmap(SelectedItem.OrgImage, Math.Max(1, DragLayer.Width + dx), Math.Max(1, DragLayer.Height + dy)));
        }

        private void imageBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Dragging) return;
            // Applies the release point first, so the recorded values match what is shown.
            imageBox1_MouseMove(sender, e);
            Dragging = false;
            Rectangle now = LayerBounds(SelectedItem);
            // A press and release with no change in bounds records nothing.
            if (now == DragLayer) return;
            if (WindowInterface.CurrentEditMode == EditModes.Move)
            {
                ImageMoved moved = new ImageMoved();
                moved.LayerIndex = SelectedLayer;
                // The old values are the mouse-down bounds and the new ones the final bounds.
                moved.Old_X = DragLayer.X;
                moved.Old_Y = DragLayer.Y;
                moved.X = now.X;
                moved.Y = now.Y;
                WindowInterface.HistoryHandler.SetHistory("_imagemoved", "ImageMoved", moved);
            }
            else
            {
                ImageResized resized = new ImageResized();
                resized.LayerIndex = SelectedLayer;
                resized.Old_X = DragLayer.Width;
                resized.Old_Y = DragLayer.Height;
                // Sizes are read back through the Int16 getters, which throw OverflowException
                // above 32767.
                resized.X = now.Width;
                resized.Y = now.Height;
                // SetHistory saves the layer's OrgImage and the image from before the drag to
                // files.
                resized.SourceImage = SelectedItem.OrgImage;
                resized.WorkImage = DragImage;
                WindowInterface.HistoryHandler.SetHistory("_imageresized", "ImageResized", resized);
            }
        }

        /// <summary>
        /// Frame of the selected layer.
        /// </summary>
        private void imageBox1_Paint(object sender, PaintEventArgs e)
        {
            if (SelectedItem != null) e.Graphics.DrawRectangle(Pens.Red, Utils.AdjustRectangle(LayerBounds(SelectedItem), imageBox1));
        }

        #endregion

        #region Menus

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK) OpenLayer(dialog.FileName);
            }
        }

        /// <summary>
        /// Returns false when nothing was saved.
        /// </summary>
        private bool SaveAsDialog()
        {
            // An empty canvas leaves no picture, so this returns false before any dialog is shown;
            // Viewer_FormClosing then keeps the window open.
            if (imageBox1.Image == null) return false;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "PNG|*.png|JPEG|*.jpg|GIF|*.gif";
                if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                SaveAs(dialog.FileName);
                return true;
            }
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is checked because Undo and Redo pop without testing for an empty stack.
            if (WindowInterface.CanUndo) WindowInterface.HistoryHandler.Undo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (WindowInterface.CanRedo) WindowInterface.HistoryHandler.Redo();
        }

        /// <summary>
        /// Each mode item's Tag holds its EditModes value. The item matching the new mode is
        /// checked and all the others are cleared.
        /// </summary>
        private void EditMode_Click(object sender, EventArgs e)
        {
            WindowInterface.CurrentEditMode = (EditModes)((ToolStripMenuItem)sender).Tag;
            foreach (ToolStripMenuItem item in modeItems)
            {
                item.Checked = (EditModes)item.Tag == WindowInterface.CurrentEditMode;
            }
        }

        /// <summary>
        /// A dialog built in code, with one box per edge in the order ResizeCanvas takes them; each
        /// box accepts -10000 to 10000. Cancel changes nothing.
        /// </summary>
        private void canvasSizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (Form dialog = new Form())
            {
                string[] names = { "Left", "Right", "Top", "Bottom" };
                NumericUpDown[] edges = new NumericUpDown[4];
                for (int i = 0; i < 4; i++)
                {
                    Label label = new Label();
                    label.Text = names[i];
                    label.SetBounds(12, 14 + i * 28, 60, 20);
                    edges[i] = new NumericUpDown();
                    edges[i].Minimum = -10000;
                    edges[i].Maximum = 10000;
                    edges[i].SetBounds(80, 12 + i * 28, 90, 20);
                    dialog.Controls.Add(label);
                    dialog.Controls.Add(edges[i]);
                }
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(12, 128, 75, 24);
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(95, 128, 75, 24);
                dialog.Controls.Add(ok);
                dialog.Controls.Add(cancel);
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                dialog.Text = "Canvas size";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(184, 164);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    ResizeCanvas((int)edges[0].Value, (int)edges[1].Value, (int)edges[2].Value, (int)edges[3].Value);
                }
            }
        }

        #endregion

        #region Designer

        private ImageBox.ImageBox imageBox1;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem undoToolStripMenuItem;
        private ToolStripMenuItem redoToolStripMenuItem;
        /// <summary>
        /// The Edit menu's mode items, kept so EditMode_Click can uncheck the others.
        /// </summary>
        private List<ToolStripMenuItem> modeItems = new List<ToolStripMenuItem>();

        /// <summary>
        /// Creates an item with the click handler and shortcut, appends it to menu and returns it,
        /// so callers can keep or tag it.
        /// </summary>
        private static ToolStripMenuItem AddItem(ToolStripMenuItem menu, string text, Keys keys, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            item.ShortcutKeys = keys;
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Builds the menus and the ImageBox in code. Zoom in doubles while Zoom is below 1600 and
        /// zoom out halves while it is above 25, so from 100 the steps run 200, 400, 800, 1600
        /// upward and 50, 25 downward. The mode items start checked to match
        /// WindowInterface.CurrentEditMode.
        /// </summary>
        private void InitializeComponent()
        {
            this.imageBox1 = new ImageBox.ImageBox();
            this.menuStrip1 = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            ToolStripMenuItem edit = new ToolStripMenuItem("&Edit");
            ToolStripMenuItem view = new ToolStripMenuItem("&View");
            ToolStripMenuItem image = new ToolStripMenuItem("&Image");
            ToolStripMenuItem window = new ToolStripMenuItem("&Window");
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { file, edit, view, image, window });
            AddItem(file, "&Open...", Keys.Control | Keys.O, new EventHandler(this.openToolStripMenuItem_Click));
            AddItem(file, "Save &as...", Keys.Control | Keys.S, delegate { SaveAsDialog(); });
            this.undoToolStripMenuItem = AddItem(edit, "&Undo", Keys.Control | Keys.Z, new EventHandler(this.undoToolStripMenuItem_Click));
            this.redoToolStripMenuItem = AddItem(edit, "&Redo", Keys.Control | Keys.Y, new EventHandler(this.redoToolStripMenuItem_Click));
            edit.DropDownItems.Add(new ToolStripSeparator());
            string[] modeNames = { "&Select", "&Move", "Re&size", "R&otate" };
            EditModes[] modes = { EditModes.MouseSelect, EditModes.Move, EditModes.Resize, EditModes.Rotate };
            for (int i = 0; i < modes.Length; i++)
            {
                ToolStripMenuItem item = AddItem(edit, modeNames[i], Keys.None, new EventHandler(this.EditMode_Click));
                item.Tag = modes[i];
                item.Checked = modes[i] == WindowInterface.CurrentEditMode;
                this.modeItems.Add(item);
            }
            AddItem(view, "Zoom &in", Keys.None, delegate { if (imageBox1.Zoom < 1600) imageBox1.Zoom *= 2; });
            AddItem(view, "Zoom &out", Keys.None, delegate { if (imageBox1.Zoom > 25) imageBox1.Zoom /= 2; });
            AddItem(view, "&100 %", Keys.None, delegate { imageBox1.Zoom = 100; });
            AddItem(image, "&Canvas size...", Keys.None, new EventHandler(this.canvasSizeToolStripMenuItem_Click));
            AddItem(image, "&Fit canvas to layers", Keys.None, delegate { FitCanvas(); });
            AddItem(window, "&Layers", Keys.None, delegate { WindowInterface.LayerControlOpen(this); });
            AddItem(window, "&Info", Keys.None, delegate { WindowInterface.InfoPanelOpen(this); });
            this.imageBox1.Dock = DockStyle.Fill;
            this.imageBox1.MouseDown += new MouseEventHandler(this.imageBox1_MouseDown);
            this.imageBox1.MouseMove += new MouseEventHandler(this.imageBox1_MouseMove);
            this.imageBox1.MouseUp += new MouseEventHandler(this.imageBox1_MouseUp);
            this.imageBox1.Paint += new PaintEventHandler(this.imageBox1_Paint);
            this.IsMdiContainer = true;
            this.Controls.Add(this.imageBox1);
            this.Controls.Add(this.menuStrip1);
            // In front of the MdiClient, which WindowInterface places the tool windows from.
            this.imageBox1.BringToFront();
            this.MainMenuStrip = this.menuStrip1;
            this.ClientSize = new Size(900, 650);
            this.Text = "ImageViewer";
            this.Load += new EventHandler(this.Viewer_Load);
            this.FormClosing += new FormClosingEventHandler(this.Viewer_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.Viewer_FormClosed);
        }

        #endregion
    }
}
