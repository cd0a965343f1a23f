/*
 * Extends DataGridView so that exceptions thrown while painting are caught, adds a helper that
 * reorders columns the same way on .NET and on Mono, and nests cell, column and header types with
 * their own accessibility text. Each nested column type sets its matching cell type as its
 * template in its constructor. Its CellTemplate setter throws for unrelated cell types, so cells
 * created from the template are the custom cells. Those cells build accessible objects that report
 * an empty Value. Their Name is built from the owning column's header text, the row index, and the
 * cell's tooltip or checked state.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ArchivalViewer
{
    public class KnCustomDataGridviewExtension : DataGridView
    {
        /// <summary>
        /// An exception from the base painting is caught so it does not leave the paint handler,
        /// and the control is invalidated so that another paint is queued.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

            try
            {
                base.OnPaint(e);
            }
            catch (Exception)
            {
                this.Invalidate();
            }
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
            // Mono is detected by whether the Mono.Runtime type can be found; on any other runtime
            // the property is set directly.
            if (Type.GetType("Mono.Runtime") == null)
            {
                column.DisplayIndex = displayIndex;
                return;
            }
            // The list holds the other columns in their current display order, and the moved
            // column is inserted at the requested place. Insert throws unless displayIndex is from
            // 0 to the grid's column count minus one, and the column must belong to a grid.
            var order = column.DataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c != column).OrderBy(c => c.DisplayIndex).ToList();
            order.Insert(displayIndex, column);
            foreach (DataGridViewColumn each in order)
            {
                // Each column in turn is sent past the end, so the one sent last ends up last.
                // With columns A, B, C and C moved to 0, the order is C, A, B, and setting each
                // column to 3 leaves the display as C, A, B.
                each.DisplayIndex = order.Count;
            }
        }

        public class KnCustomDataGridViewImageCell : DataGridViewImageCell
        {
            protected override AccessibleObject CreateAccessibilityInstance()
            {
                // Each cell gets the custom accessible object, so screen readers use its Name and
                // Value.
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
                        return string.Empty; // no value required for image-only dataGridView cell. 
                    }
                }

                public override string Name
                {
                    get
                    {
                        // With header Status, row index 3 and tooltip Archived, Name is Status Row
                        // 3 Archived. The cell must belong to both a column and a row.
                        return string.Format("{0} {1} {2} {3}", Owner.OwningColumn.HeaderText, "Row", Owner.OwningRow.Index, _dataGridViewCell.ToolTipText);
                    }
                }
            }
        }

        public class KnCustomDataGridViewImageColumn : DataGridViewImageColumn
        {
            public KnCustomDataGridViewImageColumn()
            {
                this.CellTemplate = new KnCustomDataGridViewImageCell();
            }

            public override DataGridViewCell CellTemplate
            {
                set
                {
                    // The check passes for null and for any cell whose type is
                    // KnCustomDataGridViewImageCell or one of its base types. Any other type
                    // throws before the base template is replaced.
                    if (value != null &&
                        !value.GetType().IsAssignableFrom(typeof(KnCustomDataGridViewImageCell)))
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
                this.CellTemplate = new KnCustomDataGridViewCheckBoxCell();
            }

            public override DataGridViewCell CellTemplate
            {
                set
                {
                    // The same check as the image column, here against
                    // KnCustomDataGridViewCheckBoxCell.
                    if (value != null &&
                        !value.GetType().IsAssignableFrom(typeof(KnCustomDataGridViewCheckBoxCell)))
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
                        return string.Empty;
                    }
                }

                public override string Name
                {
                    get
                    {
                        // Only a boxed true reads Checked; null, false or any non-bool value reads
                        // Not Checked. For example, true in row 2 of a column headed Keep gives
                        // the Name Keep Row 2 Checked.
                        string checkedStatus = (_dataGridViewCell.Value is bool && (bool)_dataGridViewCell.Value) ? "Checked" : "Not Checked";
                        return string.Format("{0} {1} {2} {3}", Owner.OwningColumn.HeaderText, "Row", Owner.OwningRow.Index, checkedStatus);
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
                        return string.Empty;
                    }
                }

                public override string Name
                {
                    get
                    {
                        // A header is announced by its column's header text alone, with no row
                        // part.
                        return this.Owner.OwningColumn.HeaderText;
                    }
                }
            }
        }
    }
}
