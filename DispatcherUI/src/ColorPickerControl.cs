using System;
using System.Drawing;
using System.Windows.Forms;

namespace ColorPicker
{
    /// <summary>
    /// Grid column whose cells show a colour swatch and are edited with a ColorPickerControl.
    /// </summary>
    public class ColorPickerColumn : DataGridViewColumn
    {
        public ColorPickerColumn() : base(new ColorPickerCell())
        {
        }
    }

    /// <summary>
    /// Cell holding a Color value, painted as a swatch.
    /// </summary>
    public class ColorPickerCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(ColorPickerControl); }
        }

        public override Type ValueType
        {
            get { return typeof(Color); }
        }

        public override object DefaultNewRowValue
        {
            get { return Color.Empty; }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            ColorPickerControl control = DataGridView.EditingControl as ColorPickerControl;
            // Editing starts from the stored cell value. A value that is not a Color leaves the
            // picker's current selection as it is.
            object value = GetValue(rowIndex);
            if (control != null && value is Color)
            {
                control.Color = (Color)value;
            }
        }

        public override Type FormattedValueType
        {
            get { return typeof(Color); }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Null, DBNull or any other non-Color value is shown as Color.Empty.
            return value is Color ? value : Color.Empty;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            // The value and formatted types are both Color, so no conversion is needed.
            return formattedValue;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base paints the background, border and selection with no text, so the colour's
            // name is not drawn under the swatch.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (value is Color)
            {
                // For a 100×22 cell at (0,0) the swatch is at (4,3), 91×15. The outline is drawn
                // one pixel wider and taller, so it ends at x 95 and y 18.
                Rectangle swatch = new Rectangle(cellBounds.X + 4, cellBounds.Y + 3, cellBounds.Width - 9, cellBounds.Height - 7);
                using (SolidBrush brush = new SolidBrush((Color)value))
                {
                    graphics.FillRectangle(brush, swatch);
                }
                graphics.DrawRectangle(Pens.Black, swatch);
            }
        }
    }

    /// <summary>
    /// Drop-down list of named colours used to edit a ColorPickerCell. Color is the picked colour.
    /// </summary>
    public class ColorPickerControl : ComboBox, IDataGridViewEditingControl
    {
        private bool _valueChanged;

        public ColorPickerControl()
        {
            DisplayAdapter = new ColorPickerDisplayAdapter(this);
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
            foreach (KnownColor knownColor in Enum.GetValues(typeof(KnownColor)))
            {
                Color color = Color.FromKnownColor(knownColor);
                // System colours are left out because they follow the theme. Any colour with alpha
                // below 255, such as Transparent, is left out too.
                if (!color.IsSystemColor && color.A == 255)
                {
                    Items.Add(color);
                }
            }
        }

        /// <summary>
        /// How the picker shows itself; HasDropDownAppearance opens or closes its colour list.
        /// </summary>
        public ColorPickerDisplayAdapter DisplayAdapter { get; private set; }

        public Color Color
        {
            // With nothing selected, Color is Color.Empty.
            get { return SelectedItem is Color ? (Color)SelectedItem : Color.Empty; }
            set
            {
                int index = -1;
                for (int i = 0; i < Items.Count; i++)
                {
                    // Colours are matched by ARGB, so an unnamed Color.FromArgb(255, 0, 0) selects
                    // Red. Where names share a value, as Aqua and Cyan do, the first one in the
                    // list is taken.
                    if (((Color)Items[i]).ToArgb() == value.ToArgb())
                    {
                        index = i;
                        break;
                    }
                }
                // A colour that is not in the list is appended so it can still be shown and
                // selected. Color.Empty has ARGB 0, which no item has, so it clears the selection
                // (-1).
                if (index < 0 && value != Color.Empty)
                {
                    index = Items.Add(value);
                }
                SelectedIndex = index;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                Color color = (Color)Items[e.Index];
                Rectangle swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 20, e.Bounds.Height - 4);
                using (SolidBrush brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, swatch);
                }
                e.Graphics.DrawRectangle(Pens.Black, swatch);
                // Appended colours that have no name show only the swatch.
                TextRenderer.DrawText(e.Graphics, color.IsNamedColor ? color.Name : string.Empty, e.Font, new Point(swatch.Right + 4, e.Bounds.Y + 1), e.ForeColor);
            }
            e.DrawFocusRectangle();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Every selection change marks the value as changed and the grid cell as dirty.
            _valueChanged = true;
            if (EditingControlDataGridView != null)
            {
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Color; }
            set
            {
                if (value is Color)
                {
                    Color = (Color)value;
                }
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return _valueChanged; }
            set { _valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return base.Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Up, Down and Enter stay with the list to move through it or confirm it. Other keys
            // go to the grid when the grid wants them.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Enter:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        /// <summary>
        /// A drop-down list has no text to select.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }
    }

    public class ColorPickerDisplayAdapter
    {
        private readonly ComboBox _owner;

        public ColorPickerDisplayAdapter(ComboBox owner)
        {
            _owner = owner;
        }

        public bool HasDropDownAppearance
        {
            get { return _owner.DroppedDown; }
            set { _owner.DroppedDown = value; }
        }
    }
}
