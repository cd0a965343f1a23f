using System;
using System.Linq;
using System.Windows.Forms;

namespace DispatcherUI
{
    public class KnCustomDataGridviewExtension
    {
        /// <summary>
        /// Opens the ContextMenuStrip the code attaches to a grid row on a right-click on that row.
        /// Mono's DataGridView opens only the grid's own menu, so a right press hands the grid the
        /// pressed row's menu (none off the rows); Windows finds the row's menu first either way.
        /// </summary>
        public static void OpenRowMenus(DataGridView grid)
        {
            grid.MouseDown += (sender, e) => { if (e.Button == MouseButtons.Right) grid.ContextMenuStrip = null; };
            grid.CellMouseDown += (sender, e) => { if (e.Button == MouseButtons.Right && e.RowIndex >= 0) grid.ContextMenuStrip = grid.Rows[e.RowIndex].ContextMenuStrip; };
        }

        /// <summary>
        /// Sets a column's DisplayIndex as Windows does: the column moves to that place and those
        /// between move up or down by one. Mono's DataGridView sorts the columns by the new numbers,
        /// and a column given the number another holds may land after it; there each column, in
        /// the order Windows gives, is put past the last one (Mono takes a DisplayIndex beyond the
        /// last).
        /// </summary>
        public static void SetDisplayIndex(DataGridViewColumn column, int displayIndex)
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                column.DisplayIndex = displayIndex;
                return;
            }
            var order = column.DataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c != column).OrderBy(c => c.DisplayIndex).ToList();
            order.Insert(displayIndex, column);
            foreach (DataGridViewColumn each in order)
            {
                each.DisplayIndex = order.Count;
            }
        }

        /// <summary>
        /// An image cell that screen readers announce through a composed name instead of its image
        /// value.
        /// </summary>
        public class KnCustomDataGridViewImageCell : DataGridViewImageCell
        {
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new KnCustomDataGridViewImageCellAccessibleObject(this);
            }

            protected class KnCustomDataGridViewImageCellAccessibleObject : DataGridViewCell.DataGridViewCellAccessibleObject
            {
                private DataGridViewImageCell _dataGridViewCell;

                public KnCustomDataGridViewImageCellAccessibleObject(DataGridViewImageCell dataGridViewImageCell)
                    : base(dataGridViewImageCell)
                {
                    _dataGridViewCell = dataGridViewImageCell;

                }

                public override string Value
                {
                    get
                    {
                        // Empty, so the image itself is not read out as a value.
                        return String.Empty;
                    }
                }

                public override string Name
                {
                    get
                    {
                        // Reads the header, the word Row, the zero-based row index and the
                        // tooltip. For example, "Status Row 0 Online".
                        return String.Format("{0} {1} {2} {3}",
                            this.Owner.OwningColumn.HeaderText, "Row", this.Owner.OwningRow.Index,
                            _dataGridViewCell.ToolTipText);
                    }
                }
            }
        }

        public class KnCustomDataGridViewImageColumn : DataGridViewImageColumn
        {
            public KnCustomDataGridViewImageColumn()
            {
                // Set through the overridden setter, so the type check also applies to the default
                // template.
                CellTemplate = new KnCustomDataGridViewImageCell();
            }

            public override DataGridViewCell CellTemplate
            {
                set
                {
                    // The check accepts the base types of the custom cell rather than its
                    // subclasses, because of the direction of IsAssignableFrom. Null passes
                    // unchecked.
                    if (value != null && !value.GetType().IsAssignableFrom(typeof(KnCustomDataGridViewImageCell)))
                    {
                        throw new InvalidCastException("It should be a CustomeDataGridViewImageCell");
                    }

                    base.CellTemplate = value;
                }
            }
        }

        public class KnCustomDataGridViewCheckBoxColumn : DataGridViewCheckBoxColumn
        {
            public KnCustomDataGridViewCheckBoxColumn()
            {
                CellTemplate = new KnCustomDataGridViewCheckBoxCell();
            }

            public override DataGridViewCell CellTemplate
            {
                set
                {
                    if (value != null && !value.GetType().IsAssignableFrom(typeof(KnCustomDataGridViewCheckBoxCell)))
                    {
                        throw new InvalidCastException("It should be a KnCustomDataGridViewCheckBoxCell");
                    }

                    base.CellTemplate = value;
                }
            }
        }

        public class KnCustomDataGridViewCheckBoxCell : DataGridViewCheckBoxCell
        {
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new KnCustomKnCustomDataGridViewCheckBoxCellAccessibleObject(this);
            }

            protected class KnCustomKnCustomDataGridViewCheckBoxCellAccessibleObject : DataGridViewCell.DataGridViewCellAccessibleObject
            {
                private DataGridViewCheckBoxCell _dataGridViewCell;

                public KnCustomKnCustomDataGridViewCheckBoxCellAccessibleObject(DataGridViewCheckBoxCell dataGridViewImageCell)
                    : base(dataGridViewImageCell)
                {
                    _dataGridViewCell = dataGridViewImageCell;

                }

                public override string Value
                {
                    get
                    {
                        return String.Empty;
                    }
                }

                public override string Name
                {
                    get
                    {
                        // Reads as not checked if Value is null or not a bool, for example in a new
                        // row that has no value yet.
                        string checkBoxState = _dataGridViewCell.Value is bool && (bool) _dataGridViewCell.Value ? "Checked" : "Not Checked";

                        // For example, "Active Row 2 Checked".
                        return String.Format("{0} {1} {2} {3}",
                            this.Owner.OwningColumn.HeaderText, "Row", this.Owner.OwningRow.Index,
                            checkBoxState);
                    }
                }
            }
        }

        public class KnCustomDataGridViewColumnHeaderCell : DataGridViewColumnHeaderCell
        {
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                return new KnCustomDataGridViewColumnHeaderCellAccessibleObject(this);
            }

            protected class KnCustomDataGridViewColumnHeaderCellAccessibleObject : DataGridViewColumnHeaderCell.DataGridViewColumnHeaderCellAccessibleObject
            {
                public KnCustomDataGridViewColumnHeaderCellAccessibleObject(DataGridViewColumnHeaderCell dataGridViewColumnHeaderCell)
                    : base(dataGridViewColumnHeaderCell)
                {

                }

                public override string Value
                {
                    get
                    {
                        return String.Empty;
                    }
                }

                public override string Name
                {
                    get
                    {
                        // Only the header text is announced, with no value.
                        return Owner.OwningColumn.HeaderText;

                    }
                }
            }
        }
    }
}
