using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DispatcherUI
{
    /// <summary>
    /// The docking theme of the main window. DockPanelSuite 3.x draws nothing by itself: a theme
    /// supplies the panes, windows, splitters, captions and tab strips. This one paints the
    /// captions and tabs with the colours of the skin the main window's designer builds; panes
    /// can be docked, tabbed, split and floated, and dragging a pane moves it without docking
    /// guides.
    /// </summary>
    public class DispatcherDockTheme : ThemeBase
    {
        public DispatcherDockTheme(DockPanelSkin skin)
        {
            // Captions and strips read their colours back through DockPanel.Theme.Skin each time
            // they paint, so the skin is stored before any factory product is created.
            Skin = skin;
            // Every factory slot is filled here. The themed pane, float-window and dock-window
            // classes below add nothing to their library base classes.
            Extender.DockPaneFactory = new PaneFactory();
            Extender.FloatWindowFactory = new FloatWindowFactory();
            Extender.DockWindowFactory = new DockWindowFactory();
            Extender.DockPaneCaptionFactory = new CaptionFactory();
            Extender.DockPaneStripFactory = new StripFactory();
            Extender.DockPaneSplitterControlFactory = new PaneSplitterFactory();
            Extender.WindowSplitterControlFactory = new WindowSplitterFactory();
            Extender.AutoHideStripFactory = new AutoHideStripFactory();
            Extender.AutoHideWindowFactory = new AutoHideWindowFactory();
            Extender.DockIndicatorFactory = new DockIndicatorFactory();
            Extender.DockOutlineFactory = new DockOutlineFactory();
            // One factory serves both pane and panel guides, and each call returns the same kind
            // of inert Indicator.
            Extender.PaneIndicatorFactory = new IndicatorFactory();
            Extender.PanelIndicatorFactory = new IndicatorFactory();
        }

        private static void FillGradient(Graphics graphics, Rectangle bounds, TabGradient gradient)
        {
            // LinearGradientBrush throws on a rectangle with zero width or height, which a
            // collapsed pane can produce, so such areas are skipped.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            // A brush is built and disposed on every fill; no gradient is cached between paints.
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, gradient.StartColor, gradient.EndColor, gradient.LinearGradientMode))
            {
                graphics.FillRectangle(brush, bounds);
            }
        }

        private class PaneFactory : DockPanelExtender.IDockPaneFactory
        {
            public DockPane CreateDockPane(IDockContent content, DockState visibleState, bool show)
            {
                return new ThemedDockPane(content, visibleState, show);
            }

            public DockPane CreateDockPane(IDockContent content, FloatWindow floatWindow, bool show)
            {
                return new ThemedDockPane(content, floatWindow, show);
            }

            public DockPane CreateDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show)
            {
                return new ThemedDockPane(content, previousPane, alignment, proportion, show);
            }

            public DockPane CreateDockPane(IDockContent content, Rectangle floatWindowBounds, bool show)
            {
                return new ThemedDockPane(content, floatWindowBounds, show);
            }
        }

        private class ThemedDockPane : DockPane
        {
            public ThemedDockPane(IDockContent content, DockState visibleState, bool show) : base(content, visibleState, show) { }
            public ThemedDockPane(IDockContent content, FloatWindow floatWindow, bool show) : base(content, floatWindow, show) { }
            public ThemedDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show) : base(content, previousPane, alignment, proportion, show) { }
            public ThemedDockPane(IDockContent content, Rectangle floatWindowBounds, bool show) : base(content, floatWindowBounds, show) { }
        }

        private class FloatWindowFactory : DockPanelExtender.IFloatWindowFactory
        {
            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
            {
                return new ThemedFloatWindow(dockPanel, pane);
            }

            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
            {
                return new ThemedFloatWindow(dockPanel, pane, bounds);
            }
        }

        private class ThemedFloatWindow : FloatWindow
        {
            public ThemedFloatWindow(DockPanel dockPanel, DockPane pane) : base(dockPanel, pane) { }
            public ThemedFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds) : base(dockPanel, pane, bounds) { }
        }

        private class DockWindowFactory : DockPanelExtender.IDockWindowFactory
        {
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState)
            {
                return new ThemedDockWindow(dockPanel, dockState);
            }
        }

        private class ThemedDockWindow : DockWindow
        {
            public ThemedDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        private class PaneSplitterFactory : DockPanelExtender.IDockPaneSplitterControlFactory
        {
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane)
            {
                return new DockPane.SplitterControlBase(pane);
            }
        }

        private class WindowSplitterFactory : DockPanelExtender.IWindowSplitterControlFactory
        {
            public SplitterBase CreateSplitterControl(ISplitterHost host)
            {
                // The host argument is not used; every window splitter is the library's plain
                // SplitterBase.
                return new SplitterBase();
            }
        }

        private class CaptionFactory : DockPanelExtender.IDockPaneCaptionFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane)
            {
                return new Caption(pane);
            }
        }

        /// <summary>
        /// Title bar of a tool window pane: the active panel's name on the skin's caption colours.
        /// </summary>
        private class Caption : DockPaneCaptionBase
        {
            private const int CaptionHeight = 20;

            public Caption(DockPane pane) : base(pane)
            {
                // ResizeRedraw makes a width change repaint the whole gradient, not just the newly
                // exposed edge.
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            }

            protected override int MeasureHeight()
            {
                return CaptionHeight;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                DockPaneStripToolWindowGradient gradient = DockPane.DockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient;
                // The colours depend on whether the pane is activated, not on which of its panels
                // is selected.
                TabGradient colors = DockPane.IsActivated ? gradient.ActiveCaptionGradient : gradient.InactiveCaptionGradient;
                FillGradient(e.Graphics, ClientRectangle, colors);
                // With no active content the pane's own caption text is shown.
                string text = DockPane.ActiveContent != null ? DockPane.ActiveContent.DockHandler.TabText : DockPane.CaptionText;
                // Text is inset 4 px on each side. A 200 px caption leaves a 192 px text box
                // starting at x = 4, with an ellipsis if the name is longer.
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(4, 0, Width - 8, Height), colors.TextColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }
        }

        private class StripFactory : DockPanelExtender.IDockPaneStripFactory
        {
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane)
            {
                return new Strip(pane);
            }
        }

        /// <summary>
        /// Tabs of a pane: documents always show their tabs on top, tool windows show tabs only
        /// when the pane holds more than one panel. A click selects the tab (the base class does it).
        /// </summary>
        private class Strip : DockPaneStripBase
        {
            private const int StripHeight = 22;
            private const int TabPadding = 12;

            public Strip(DockPane pane) : base(pane)
            {
                // AllPaintingInWmPaint with double buffering draws background and tabs in one
                // buffered pass.
                SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            }

            private bool IsDocument
            {
                get { return Appearance == DockPane.AppearanceStyle.Document; }
            }

            protected override int MeasureHeight()
            {
                // A tool-window pane holding a single panel gets a zero-high strip, so only its
                // caption names it. Documents keep the 22 px strip even with one tab.
                return IsDocument || Tabs.Count > 1 ? StripHeight : 0;
            }

            protected override void EnsureTabVisible(IDockContent content)
            {
                // Tabs are never scrolled, so making a tab visible only needs a repaint to show
                // the new active tab.
                Invalidate();
            }

            protected override int HitTest(Point point)
            {
                // The first tab whose bounds contain the point wins; -1 tells the base class that
                // no tab was hit.
                for (int index = 0; index < Tabs.Count; index++)
                {
                    if (GetTabBounds(Tabs[index]).Contains(point))
                    {
                        return index;
                    }
                }
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                // Tabs run left to right from x = 0 in Tabs order. Widths 60 and 80 put the second
                // tab at x = 60 with width 80.
                int left = 0;
                for (int index = 0; index < Tabs.Count; index++)
                {
                    int width = TabWidth(Tabs[index]);
                    if (Tabs[index] == tab)
                    {
                        return new Rectangle(left, 0, width, Height);
                    }
                    left += width;
                }
                // A tab not in this strip gets an empty rectangle, which contains no point and
                // draws nothing.
                return Rectangle.Empty;
            }

            private int TabWidth(Tab tab)
            {
                // The width is the text width plus 12 px. A null TabText is measured as empty,
                // giving a 12 px tab.
                return TextRenderer.MeasureText(tab.Content.DockHandler.TabText ?? string.Empty, Font).Width + TabPadding;
            }

            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath path = new GraphicsPath();
                // The outline is wanted in the pane's coordinates, so the strip-relative bounds
                // pass through screen coordinates. The caller owns the returned path.
                Rectangle bounds = RectangleToScreen(GetTabBounds(Tabs[index]));
                path.AddRectangle(DockPane.RectangleToClient(bounds));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                DockPaneStripSkin skin = DockPane.DockPanel.Theme.Skin.DockPaneStripSkin;
                DockPaneStripGradient gradient = IsDocument ? skin.DocumentGradient : skin.ToolWindowGradient;
                // The brush constructor rejects a rectangle with no width, so a zero-width strip
                // uses a 1×1 one; filling the empty client area then draws nothing.
                using (LinearGradientBrush background = new LinearGradientBrush(ClientRectangle.Width > 0 ? ClientRectangle : new Rectangle(0, 0, 1, 1),
                    gradient.DockStripGradient.StartColor, gradient.DockStripGradient.EndColor, gradient.DockStripGradient.LinearGradientMode))
                {
                    e.Graphics.FillRectangle(background, ClientRectangle);
                }
                for (int index = 0; index < Tabs.Count; index++)
                {
                    Tab tab = Tabs[index];
                    // A tab is active when its content is the pane's active content, compared by
                    // reference.
                    bool active = tab.Content == DockPane.ActiveContent;
                    TabGradient colors = active ? gradient.ActiveTabGradient : gradient.InactiveTabGradient;
                    Rectangle bounds = GetTabBounds(tab);
                    FillGradient(e.Graphics, bounds, colors);
                    // GDI+ draws a rectangle's right and bottom lines at X + Width and Y + Height,
                    // so one is taken off to keep the border inside the tab. A 60×22 tab gets its
                    // border at x 0–59, y 0–21.
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    // The text is centred in a tab sized to the text plus 12 px, which leaves
                    // about 6 px on each side.
                    TextRenderer.DrawText(e.Graphics, tab.Content.DockHandler.TabText, active ? new Font(Font, FontStyle.Bold) : Font, bounds, colors.TextColor,
                        TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                }
            }

            protected override void OnRefreshChanges()
            {
                Invalidate();
            }
        }

        private class AutoHideStripFactory : DockPanelExtender.IAutoHideStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel)
            {
                return new AutoHideStrip(panel);
            }
        }

        /// <summary>
        /// The console never auto-hides a panel, so the auto-hide strips take no room. The dock
        /// panel sizes this control to its whole area and leaves only the strips in its Region;
        /// Mono's windows ignore a Region, so the control is kept hidden or it covers the panels.
        /// </summary>
        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { Visible = false; }

            protected override int MeasureHeight()
            {
                // No auto-hide tabs exist, so the strip reserves no height on any side.
                return 0;
            }

            protected override IDockContent HitTest(Point point)
            {
                // Null means a click on the strip area never selects an auto-hide panel.
                return null;
            }

            protected override Rectangle GetTabBounds(Tab tab)
            {
                return Rectangle.Empty;
            }
        }

        private class AutoHideWindowFactory : DockPanelExtender.IAutoHideWindowFactory
        {
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel)
            {
                return new DockPanel.AutoHideWindowControl(panel);
            }
        }

        private class DockIndicatorFactory : DockPanelExtender.IDockIndicatorFactory
        {
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler)
            {
                return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler);
            }
        }

        private class DockOutlineFactory : DockPanelExtender.IDockOutlineFactory
        {
            public DockOutlineBase CreateDockOutline()
            {
                return new DockOutline();
            }
        }

        /// <summary>
        /// No outline is drawn while a pane is dragged.
        /// </summary>
        private class DockOutline : DockOutlineBase
        {
            protected override void OnShow()
            {
            }

            protected override void OnClose()
            {
            }
        }

        private class IndicatorFactory : DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme)
            {
                return new Indicator();
            }

            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme)
            {
                return new Indicator();
            }
        }

        /// <summary>
        /// Docking guides that offer no target: a dragged pane is floated, not docked elsewhere.
        /// </summary>
        private class Indicator : DockPanel.IPaneIndicator, DockPanel.IPanelIndicator, DockPanel.IHitTest
        {
            /// <summary>
            /// Location is kept so that Bounds and the edge properties follow it, but the size is
            /// always zero: Right equals Left and Bottom equals Top.
            /// </summary>
            public Point Location { get; set; }
            public bool Visible { get; set; }
            public int Left { get { return Location.X; } }
            public int Top { get { return Location.Y; } }
            public int Right { get { return Location.X; } }
            public int Bottom { get { return Location.Y; } }
            public Rectangle ClientRectangle { get { return Rectangle.Empty; } }
            public Rectangle Bounds { get { return new Rectangle(Location, Size.Empty); } }
            public int Width { get { return 0; } }
            public int Height { get { return 0; } }
            /// <summary>
            /// Each read returns a new, empty path, so no shape is drawn and no path is shared
            /// between callers.
            /// </summary>
            public GraphicsPath DisplayingGraphicsPath { get { return new GraphicsPath(); } }
            public DockStyle Status { get; set; }

            /// <summary>
            /// None is returned for every point, so a drag never finds a dock target.
            /// </summary>
            public DockStyle HitTest(Point point)
            {
                return DockStyle.None;
            }
        }
    }
}
