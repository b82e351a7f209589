using System;
using System.Windows.Forms;

namespace ImageViewer.Windows
{
    /// <summary>
    /// Holds one undo stack and one redo stack per open image, selected by Index. Every Undo or
    /// Redo pops one stack and pushes onto the other, so an entry moves between them and is never
    /// lost.
    /// </summary>
    public class UndoReDo
    {
        #region Events

        public event HistoryChangedHandler HistoryChanged;
        public delegate void HistoryChangedHandler(object sender, System.EventArgs e);

        #endregion Events

        /// <summary>
        /// UndoBuffer and RedoBuffer are always grown and replaced together, so both lists keep the
        /// same count and the same slot stands for the same image in each.
        /// </summary>
        private System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>> UndoBuffer = new System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>>();
        private System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>> RedoBuffer = new System.Collections.Generic.List<System.Collections.Generic.Stack<UndoData>>();
        private int Index = 0;
        /// <summary>
        /// One unsaved-changes flag per slot. The fixed length of 4 means an index of 4 or more
        /// throws IndexOutOfRangeException in every method that reads or writes it.
        /// </summary>
        private bool[] mustSave = new bool[4];
        /// <summary>
        /// Set only while Undo or Redo replays a lock change, so that SetHistory ignores any
        /// history entry raised during that replay.
        /// </summary>
        private bool UndoHistAvtive = false;

        /// <summary>
        /// Makes idx the current slot with empty stacks and no unsaved changes.
        /// </summary>
        public void Init(int idx)
        {
            mustSave[idx] = false;
            // When idx is at most the current count, a new pair of stacks is appended and the
            // stacks at idx are then cleared. When idx is past the end, the pair at idx is
            // replaced, which throws ArgumentOutOfRangeException because idx is not yet a valid
            // list index.
            if (UndoBuffer.Count + 1 > idx)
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

        public void SetSaved(int idx)
        {
            mustSave[idx] = false;
        }

        public void SetSaved()
        {
            mustSave[Index] = false;
        }

        public bool MustSaved(int idx) { return mustSave[idx]; }
        public bool MustSaved() { return mustSave[Index]; }

        public bool CanUndo()
        {
            // With no slot created yet there is nothing to index, so false is returned before
            // UndoBuffer[Index] is touched.
            if (UndoBuffer.Count < 1) { return false; }
            if (UndoBuffer[Index].Count > 0) { return true; } else { return false; }
        }

        public bool CanRedo()
        {
            // Checks the length of UndoBuffer and not RedoBuffer. This only holds because both
            // lists always have the same count.
            if (UndoBuffer.Count < 1) { return false; }
            if (RedoBuffer[Index].Count > 0) { return true; } else { return false; }
        }

        /// <summary>
        /// Precondition: CanUndo() is true. Popping an empty stack throws
        /// InvalidOperationException.
        /// </summary>
        public void Undo()
        {
            UndoData TmpUndoData = UndoBuffer[Index].Pop();
            RedoBuffer[Index].Push(TmpUndoData);

            Console.WriteLine(TmpUndoData.Mode);
            // Mode selects the replay action, and the runtime type of Data must also match
            // exactly, so a subclass or a mismatched payload is moved to the redo stack but
            // nothing is replayed.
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
                    CanvasChanged HisData = new CanvasChanged();
                    HisData = (CanvasChanged)TmpUndoData.Data;
                    CanvasChanged RedoData = HisData.Clone();
                    // A CanvasChanged entry stores the edge deltas as they were applied. Undo
                    // replays them negated, so Left 10 and Top -5 are undone as Left -10 and Top
                    // 5. Redo in turn uses the stored values unchanged.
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
                    // The replay may record history again. The flag makes SetHistory drop that
                    // entry, so undoing a lock does not push a new entry or clear the redo stack.
                    // It is reset afterwards so that normal recording resumes.
                    UndoHistAvtive = true;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUnLayerLocked((LayerLocked)TmpUndoData.Data);
                    UndoHistAvtive = false;
                }
            }
            if (TmpUndoData.Mode == "ImageMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageMoved))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistUnImageMoveLayer((ImageMoved)TmpUndoData.Data);
                }
            }
            if (TmpUndoData.Mode == "LayerAdded")
            {
                // LayerAdded and LayerDeleted entries carry an ImageItem, not a type of their own.
                // The Mode string alone decides whether the layer is removed or inserted.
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
                    LayerMoved HisData = (LayerMoved)TmpUndoData.Data;
                    // Undo passes (OldIndex, NewIndex) and Redo passes them the other way round,
                    // so the same HistMoveLayer call moves the layer in both directions.
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistMoveLayer(HisData.OldIndex, HisData.NewIndex);
                }
            }

            // After replay the panel is refreshed and the shared Can-flags are recomputed from the
            // current slot before listeners are notified.
            if (Ixvolio.Windows.WindowInterface.InfoPanel != null) Ixvolio.Windows.WindowInterface.InfoControlFill();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();

            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Mirror of Undo. Precondition: CanRedo() is true, otherwise Pop throws.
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
                    UndoHistAvtive = true;
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistReLayerLocked((LayerLocked)TmpUndoData.Data);
                    UndoHistAvtive = false;
                }
            }
            if (TmpUndoData.Mode == "ImageMoved")
            {
                if (TmpUndoData.Data.GetType() == typeof(ImageMoved))
                {
                    Ixvolio.Windows.WindowInterface.ActiveViewer.HistReImageMoveLayer((ImageMoved)TmpUndoData.Data);
                }
            }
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
        /// Switches the active slot without checking it. The Can-flags are refreshed because they
        /// always describe the current slot.
        /// </summary>
        public void SetIndex(int index)
        {
            Index = index;
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
        }

        /// <summary>
        /// Drops the newest undo entry without replaying it and without touching the redo stack. It
        /// throws if the current undo stack is empty.
        /// </summary>
        public void RemoveLast()
        {
            UndoData TmpUndoData = UndoBuffer[Index].Pop();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();

            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Resets one slot's history to empty stacks but leaves its unsaved-changes flag as it is.
        /// It returns early only when no slot exists at all.
        /// </summary>
        public void ClearHistory(int idx)
        {
            if (UndoBuffer.Count < 1) { return; }
            UndoBuffer[idx] = null;
            RedoBuffer[idx] = null;
            UndoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>();
            RedoBuffer[idx] = new System.Collections.Generic.Stack<UndoData>(); ;
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Records a change on the current slot. Only the payload types checked below are pushed.
        /// Any other type is not stored, but the redo stack is still cleared and the image is still
        /// marked as unsaved.
        /// </summary>
        public void SetHistory(string Caption, string Mode, object Data)
        {
            // The guard stops entries that are raised during a lock replay.
            if (UndoHistAvtive == true) { return; }
            UndoData TmpUndoData = new UndoData();
            TmpUndoData.Caption = Caption;
            TmpUndoData.Mode = Mode;
            TmpUndoData.Data = Data;
            TmpUndoData.Hash = Utils.CreateHash();
            // Image payloads are stored by cloning the item, writing its bitmaps to two PNG files
            // named after the entry hash ("<hash>.png" and "<hash>re.png"), and then clearing the
            // bitmap references, so the stack keeps file names in place of images.
            if (TmpUndoData.Data.GetType() == typeof(ImageItem))
            {
                // A change on a locked selected layer returns here, before anything is pushed, and
                // so leaves the redo stack and the unsaved flag untouched.
                if (Ixvolio.Windows.WindowInterface.SelectedLayerLocked() == true) { return; }
                ImageItem ItemTmp = (ImageItem)TmpUndoData.Data;
                ItemTmp = ItemTmp.Clone();
                // Clone() copies the image references, not the pixels. The file is written from
                // the same bitmap objects the layer holds at this moment.
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + ".png", ItemTmp.SourceImage);
                Utils.SaveImage(Ixvolio.Windows.WindowInterface.HistoryPath + TmpUndoData.Hash + "re.png", ItemTmp.WorkImage);
                ItemTmp.SourceImage = null;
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
                // For ImageResized the assignment is the reverse of ImageItem: WorkImage goes to
                // "<hash>.png" and SourceImage to "<hash>re.png".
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
            // Any new recorded action clears the redo branch.
            RedoBuffer[Index].Clear();
            Ixvolio.Windows.WindowInterface.CanUndo = CanUndo();
            Ixvolio.Windows.WindowInterface.CanRedo = CanRedo();
            if (Ixvolio.Windows.WindowInterface.InfoPanel != null) Ixvolio.Windows.WindowInterface.InfoControlFill();
            if (HistoryChanged != null)
            {
                HistoryChanged(this, new System.EventArgs());
            }
            // The image is marked unsaved last, after listeners have run.
            mustSave[Index] = true;
        }

        public void ObjectToIni(object serializableObject)
        {
        }
    }

    /// <summary>
    /// One history entry. Mode picks the replay action, Caption is the display text, and Hash names
    /// the snapshot files.
    /// </summary>
    public class UndoData
    {
        private string _mode = "";
        private string _caption = "";
        private string _hash = "";
        private object _data = new object();

        public string Mode { get { return _mode; } set { _mode = value; } }
        public string Caption { get { return _caption; } set { _caption = value; } }
        public string Hash { get { return _hash; } set { _hash = value; } }
        public object Data { get { return _data; } set { _data = value; } }
    }
}
