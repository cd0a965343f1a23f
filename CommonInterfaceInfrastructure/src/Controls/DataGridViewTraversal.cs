using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace DispatcherUI
{
    public delegate void NextClickDelegate();

    public delegate void PreviousClickDelegate();

    /// <summary>
    /// Paging bar under a log grid: Previous, "page / pages", Next. The page of the unfiltered view and the page
    /// of the filtered view are kept apart; each gives the row window [StartIndex, EndIndex) of its page.
    /// </summary>
    public class DataGridViewTraversal : UserControl
    {
        public Button btnPrevious = new Button { Text = "<", Size = new Size(32, 26) };
        public Button btnNext = new Button { Text = ">", Size = new Size(32, 26) };
        private readonly Label lblPage = new Label { AutoSize = true, Margin = new Padding(6, 8, 6, 0) };
        /// <summary>
        /// Stays 1 until SetImages sets the real page size, so each row window is one row wide
        /// before that.
        /// </summary>
        private int _pageSize = 1;
        private int _currentPage, _totalPages, _filteredCurrentPage, _filteredTotalPages;

        public event NextClickDelegate NextClick;
        public event PreviousClickDelegate PreviousClick;

        public DataGridViewTraversal()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            panel.Controls.AddRange(new Control[] { btnPrevious, lblPage, btnNext });
            Controls.Add(panel);
            Height = 32;
            btnPrevious.Click += (s, e) => PreviousClick?.Invoke();
            btnNext.Click += (s, e) => NextClick?.Invoke();
            // Starts as "0 / 0" with both buttons disabled.
            ShowPage(0, 0);
        }

        /// <summary>
        /// Neither setter clamps the page to the total; each only stores the value and redraws the
        /// label.
        /// </summary>
        public int CurrentPage { get { return _currentPage; } set { _currentPage = value; ShowPage(_currentPage, _totalPages); } }
        public int TotalPages { get { return _totalPages; } set { _totalPages = value; ShowPage(_currentPage, _totalPages); } }
        /// <summary>
        /// Pages count from 1, and page 0 or below gives the first window. Page 3 with 50 rows per
        /// page gives [100, 150). EndIndex is not clipped to the row count.
        /// </summary>
        public int StartIndex { get { return Math.Max(_currentPage - 1, 0) * _pageSize; } }
        public int EndIndex { get { return StartIndex + _pageSize; } }

        /// <summary>
        /// The label shows whichever pair was set last, unfiltered or filtered.
        /// </summary>
        public int FilteredCurrentPage { get { return _filteredCurrentPage; } set { _filteredCurrentPage = value; ShowPage(_filteredCurrentPage, _filteredTotalPages); } }
        public int FilteredTotalPages { get { return _filteredTotalPages; } set { _filteredTotalPages = value; ShowPage(_filteredCurrentPage, _filteredTotalPages); } }
        public int FilteredStartIndex { get { return Math.Max(_filteredCurrentPage - 1, 0) * _pageSize; } }
        public int FilteredEndIndex { get { return FilteredStartIndex + _pageSize; } }

        /// <summary>
        /// Sets the rows per page and the button images (resources "PreviousPage" and "NextPage").
        /// </summary>
        public void SetImages(ref ResourceManager resourceManager, int pageSize)
        {
            // Changes both row windows at once but does not redraw the label.
            _pageSize = pageSize;
            btnPrevious.BackgroundImage = (Image)resourceManager.GetObject("PreviousPage");
            btnNext.BackgroundImage = (Image)resourceManager.GetObject("NextPage");
        }

        private void ShowPage(int page, int pages)
        {
            lblPage.Text = page + " / " + pages;
            btnPrevious.Enabled = page > 1;
            btnNext.Enabled = page < pages;
        }
    }
}
