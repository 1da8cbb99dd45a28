/*
 * Keeps a rectangular selection on a form and lets the mouse draw, move and resize it through
 * eight handles, shading everything outside it. The host passes mouse events to HandleMouseMove,
 * HandleMouseDown and HandleMouseUp, and calls Draw when painting. Draw stores the visible clip
 * bounds that the move handler later clamps against, and it rebuilds the handle rectangles that
 * hover hit-testing uses. While no action is active, HandleMouseMove sets the form cursor from
 * what lies under the pointer, and HandleMouseDown picks the action from that cursor alone, so a
 * hover must come before a press. A press sets at most one action flag, later moves update the
 * corners, and HandleMouseUp clears the flag.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace App
{
    /// <summary>
    /// StartPoint and EndPoint are the committed corners. SelectionBounds is recomputed from them
    /// only in Draw, so it lags one paint behind any mouse change.
    /// </summary>
    class SelectionOverlay
    {
        /// <summary>
        /// 维护当前已经选定的范围
        /// </summary>
        public Rectangle SelectionBounds = new Rectangle();

        /// <summary>
        /// Form whose Cursor property also serves as the hover state that HandleMouseDown reads to
        /// choose an action.
        /// </summary>
        private Form _Form;

        /// <summary>
        /// 表示能够选择的八个节点的范围
        /// </summary>
        private LayoutBounds handleBounds = new LayoutBounds();

        /// <summary>
        /// Top-left corner of the committed selection. Point.Empty (0,0) means there is none, which
        /// is why the clamps below write 1 instead of 0.
        /// </summary>
        public Point StartPoint = new Point();
        /// <summary>
        /// Bottom-right corner. It is set to Point.Empty while a new rectangle is being dragged, so
        /// Draw shows the preview instead.
        /// </summary>
        public Point EndPoint = new Point();

        /// <summary>
        /// 表示新的结构
        /// </summary>
        private Point newRectpointLeftTop = new Point();
        /// <summary>
        /// Together with the field above, these are the preview corners while a new rectangle is
        /// dragged. During a whole-area move they instead hold the offsets from StartPoint to the
        /// pointer and from the pointer to EndPoint.
        /// </summary>
        private Point newRectpointRightBottom = new Point();

        /// <summary>
        /// Pointer position at the press; the new-rectangle preview is built around it.
        /// </summary>
        private Point sDragStartPoint = new Point();

        private Pen pen;

        /// <summary>
        /// 是否正在画新的裁剪框
        /// </summary>
        private bool isDragStart;
        /// <summary>
        /// 表示当前是否可以拖动（整个矩阵范围）
        /// </summary>
        private bool isDragAreaMove;

        #region 图像节点的拖动----
        /// <summary>
        /// Corner resize modes, named by the corner that follows the pointer.
        /// </summary>
        private bool isRectPointMoveLeftTop;
        private bool isRectPointMoveRightTop;
        private bool isRectPointMoveLeftBottom;
        private bool isRectPointMoveRightBottom;

        /// <summary>
        /// Edge resize modes, each of which moves one side only.
        /// </summary>
        private bool isRectMoveTop;
        private bool isRectMoveBottom;
        private bool isRectMoveLeft;
        private bool isRectMoveRight;
        #endregion

        /// <summary>
        /// Visible clip bounds from the latest Draw. Until Draw runs it is empty, so mouse-move
        /// clamping works against a width and height of 0.
        /// </summary>
        private RectangleF orginDisplayrect = new RectangleF();
        private Point lastMousePoint = new Point();

        public SelectionOverlay(Form f)
        {
            // The same highlight-coloured pen draws the preview, the selection and the handles.
            pen = new Pen(SystemColors.Highlight, 1.4f);
            _Form = f;
        }
        #region 外公开属性
        /// <summary>
        /// A value set here is overwritten by the next Draw while StartPoint and EndPoint are both
        /// non-empty, because Draw rebuilds SelectionBounds from them.
        /// </summary>
        public Rectangle Selection
        {
            get { return SelectionBounds; }
            set { SelectionBounds = value; }
        }
        #endregion

        /// <summary>
        /// 画选择范围
        /// </summary>
        /// <param name="g"></param>
        public void Draw(Graphics g)
        {
            // Stored on every paint so HandleMouseMove can keep rectangles inside the visible
            // area.
            orginDisplayrect = g.VisibleClipBounds;
            // A committed selection needs both corners set. A press that starts a new rectangle
            // empties EndPoint, which sends painting to the preview branch.
            if (StartPoint != Point.Empty)
            {
                if (EndPoint != Point.Empty)
                {
                    // Size comes from the corner difference; for example, StartPoint (10,20) and
                    // EndPoint (110,70) give a 100 by 50 rectangle.
                    SelectionBounds = new Rectangle(StartPoint, new Size(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y));
                    g.DrawRectangle(pen, SelectionBounds);
                    // Shade is drawn before the handles, so the handles sit on top of it.
                    DrawShade(g);
                    DrawHandles(g);
                    return;
                }
            }
            if (isDragStart)
            {
                // Preview shown while a new rectangle is dragged; HandleMouseMove keeps its
                // corners ordered.
                Rectangle rect = new Rectangle(newRectpointLeftTop, new Size(newRectpointRightBottom.X - newRectpointLeftTop.X, newRectpointRightBottom.Y - newRectpointLeftTop.Y));
                g.DrawRectangle(pen, rect);
            }
        }

        public void HandleMouseMove(MouseEventArgs e)
        {
            Point location = e.Location;
            if (isDragStart)
            {
                // Quadrants are taken relative to the press point, so the user can drag in any
                // direction and the preview still keeps its left-top corner above and left of its
                // right-bottom corner. The corners the pointer does not set are the press point.
                if (location.X < sDragStartPoint.X && location.Y < sDragStartPoint.Y)
                {
                    newRectpointLeftTop = location;
                    newRectpointRightBottom = sDragStartPoint;
                }
                else if (location.X < sDragStartPoint.X && location.Y > sDragStartPoint.Y)
                {
                    newRectpointLeftTop.X = location.X;
                    newRectpointRightBottom.Y = location.Y;
                    newRectpointLeftTop.Y = sDragStartPoint.Y;
                    newRectpointRightBottom.X = sDragStartPoint.X;
                }
                else if (location.X > sDragStartPoint.X && location.Y < sDragStartPoint.Y)
                {
                    newRectpointLeftTop.Y = location.Y;
                    newRectpointRightBottom.X = location.X;
                    newRectpointLeftTop.X = sDragStartPoint.X;
                    newRectpointRightBottom.Y = sDragStartPoint.Y;
                }
                else
                {
                    newRectpointLeftTop = sDragStartPoint;
                    newRectpointRightBottom = location;
                }

                //去掉显示窗口之外的矩形范围
                if (location.X > orginDisplayrect.Width) newRectpointRightBottom.X = (int)orginDisplayrect.Width;
                if (location.Y > orginDisplayrect.Height) newRectpointRightBottom.Y = (int)orginDisplayrect.Height;
                // A negative pointer coordinate pins the near corner at 1 rather than 0, so the
                // corner copied into StartPoint at mouse-up does not become Point.Empty.
                if (location.X < 0) newRectpointLeftTop.X = 1;
                if (location.Y < 0) newRectpointLeftTop.Y = 1;
            }
            else if (isDragAreaMove)//移动虚框
            {
                // If the pointer or the current top-left is inside the view, the new position is
                // clamped by its corners. Otherwise it is clamped by the side the pointer went
                // past.
                if (orginDisplayrect.Contains(location) || orginDisplayrect.Contains(StartPoint))
                {
                    // The offsets saved at the press keep the grab point fixed inside the
                    // rectangle. For example, grabbing 30 px right of StartPoint and moving the
                    // pointer to x=200 puts the left edge at 170.
                    Point leftTop = new Point(location.X - newRectpointLeftTop.X, location.Y - newRectpointLeftTop.Y);
                    Point rightBottom = new Point(location.X + newRectpointRightBottom.X, location.Y + newRectpointRightBottom.Y);
                    if (!orginDisplayrect.Contains(leftTop) || !orginDisplayrect.Contains(rightBottom))
                    {
                        // Each overflow shifts both corners so the size taken from SelectionBounds
                        // is kept. For example, a 100 px wide box pushed to leftTop.X = -10
                        // becomes 1 to 101.
                        if (leftTop.X < 0)
                        {
                            leftTop.X = 1;
                            rightBottom.X = SelectionBounds.Width + 1;
                        }
                        if (leftTop.Y < 0)
                        {
                            leftTop.Y = 1;
                            rightBottom.Y = SelectionBounds.Height + 1;
                        }
                        if (rightBottom.Y > (int)orginDisplayrect.Height)
                        {
                            rightBottom.Y = (int)orginDisplayrect.Height;
                            leftTop.Y = (int)(orginDisplayrect.Height - SelectionBounds.Height);
                        }
                        // On the far side the box lands flush with the edge: in a view 800 wide, a
                        // box 100 wide gets a right edge at 800 and a left edge at 700.
                        if (rightBottom.X > (int)orginDisplayrect.Width)
                        {
                            rightBottom.X = (int)orginDisplayrect.Width;
                            leftTop.X = (int)(orginDisplayrect.Width - SelectionBounds.Width);
                        }
                    }
                    StartPoint = leftTop;
                    EndPoint = rightBottom;
                }
                else
                {
                    // Pointer outside the view: for each axis it has left, the box is pinned to
                    // that side.
                    Point leftTop = new Point(location.X - newRectpointLeftTop.X, location.Y - newRectpointLeftTop.Y);
                    Point rightBottom = new Point(location.X + newRectpointRightBottom.X, location.Y + newRectpointRightBottom.Y);
                    if (location.Y < 0)
                    {
                        leftTop.Y = 1;
                        rightBottom.Y = SelectionBounds.Height;
                    }
                    if (location.Y > orginDisplayrect.Height)
                    {
                        leftTop.Y = (int)(orginDisplayrect.Height - SelectionBounds.Height);
                        rightBottom.Y = (int)orginDisplayrect.Height;
                    }
                    if (location.X < 0)
                    {
                        leftTop.X = 1;
                        rightBottom.X = SelectionBounds.Width;
                    }
                    if (location.X > orginDisplayrect.Width)
                    {
                        leftTop.X = (int)(orginDisplayrect.Width - SelectionBounds.Width);
                        rightBottom.X = (int)orginDisplayrect.Width;
                    }
                    StartPoint = leftTop;
                    EndPoint = rightBottom;
                }
            }
            else if (isRectPointMoveLeftTop)
            {
                // Corner and edge resizes accept only a position that leaves at least 20 px to the
                // opposite side. With EndPoint.X at 200, the left edge can move to 179, but a
                // pointer at 185 leaves it where it was.
                if (location.X < EndPoint.X - 20) StartPoint.X = location.X;
                if (location.Y < EndPoint.Y - 20) StartPoint.Y = location.Y;
                // Checked after the size test, so a negative pointer first sets a negative corner,
                // which is then pulled back to 1.
                if (location.X < 0) StartPoint.X = 1;
                if (location.Y < 0) StartPoint.Y = 1;
            }
            else if (isRectPointMoveRightTop)
            {
                // The top-right handle moves EndPoint.X and StartPoint.Y, the two coordinates that
                // make up that corner.
                if (location.X > StartPoint.X + 20) EndPoint.X = location.X;
                if (location.Y < EndPoint.Y - 20) StartPoint.Y = location.Y;
                if (location.Y < 0) StartPoint.Y = 1;
                if (location.X > (int)orginDisplayrect.Width) EndPoint.X = (int)orginDisplayrect.Width;
            }
            else if (isRectPointMoveLeftBottom)
            {
                // The bottom-left handle pairs StartPoint.X with EndPoint.Y in the same way.
                if (location.X < EndPoint.X - 20) StartPoint.X = location.X;
                if (location.Y > StartPoint.Y + 20) EndPoint.Y = location.Y;
                if (location.Y > orginDisplayrect.Height) EndPoint.Y = (int)orginDisplayrect.Height;
                if (location.X < 0) StartPoint.X = 1;
            }
            else if (isRectPointMoveRightBottom)
            {
                if (location.X > StartPoint.X + 20) EndPoint.X = location.X;
                if (location.Y > StartPoint.Y + 20) EndPoint.Y = location.Y;
                if (location.X > orginDisplayrect.Width) EndPoint.X = (int)orginDisplayrect.Width;
                if (location.Y > orginDisplayrect.Height) EndPoint.Y = (int)orginDisplayrect.Height;
            }
            else if (isRectMoveTop)
            {
                if (location.Y < EndPoint.Y - 20) StartPoint.Y = location.Y;
                if (location.Y < 0) StartPoint.Y = 1;
            }
            else if (isRectMoveBottom)
            {
                if (location.Y > StartPoint.Y + 20) EndPoint.Y = location.Y;
                if (location.Y > orginDisplayrect.Height) EndPoint.Y = (int)orginDisplayrect.Height;
            }
            else if (isRectMoveLeft)
            {
                if (location.X < EndPoint.X - 20) StartPoint.X = location.X;
                if (location.X < 0) StartPoint.X = 1;
            }
            else if (isRectMoveRight)
            {
                if (location.X > StartPoint.X + 20) EndPoint.X = location.X;
                if (location.X > orginDisplayrect.Width) EndPoint.X = (int)orginDisplayrect.Width;
            }
            else if (handleBounds.TopBounds.Contains(location) || handleBounds.BottomBounds.Contains(location))
            {
                // Reached only when no action is active; TopBounds and BottomBounds are the top
                // and bottom midpoint handles.
                _Form.Cursor = Cursors.SizeNS;
            }
            else if (handleBounds.MarginBounds.Contains(location) || handleBounds.ContentBounds.Contains(location))
            {
                // ContentBounds is the left midpoint and MarginBounds the right midpoint, as
                // placed by DrawHandles.
                _Form.Cursor = Cursors.SizeWE;
            }
            else if (handleBounds.HeaderBounds.Contains(location))
            {
                // HeaderBounds is the top-left corner handle.
                _Form.Cursor = Cursors.SizeNWSE;
            }
            else if (handleBounds.FooterBounds.Contains(location))
            {
                // FooterBounds is the top-right corner handle.
                _Form.Cursor = Cursors.SizeNESW;
            }
            else if (handleBounds.LeftBounds.Contains(location))
            {
                // LeftBounds is the bottom-left corner handle, which shares the NESW cursor with
                // the top-right one.
                _Form.Cursor = Cursors.SizeNESW;
            }
            else if (handleBounds.RightBounds.Contains(location))
            {
                // RightBounds is the bottom-right corner handle.
                _Form.Cursor = Cursors.SizeNWSE;
            }
            else if (SelectionBounds.Contains(location))
            {
                // Inside the selection but on no handle means a whole-area move. Handles are
                // tested first because they overlap the rectangle's border.
                _Form.Cursor = Cursors.SizeAll;
            }
            else
            {
                // The default cursor marks a spot where a press starts a new rectangle.
                _Form.Cursor = Cursors.Default;
            }
            lastMousePoint = e.Location;
        }

        /// <summary>
        /// Picks the action from the cursor that HandleMouseMove last set. When two handles share a
        /// cursor, it uses the handle under the press. Any other cursor starts nothing.
        /// </summary>
        public void HandleMouseDown(MouseEventArgs e)
        {
            //开始画新的范围
            if (_Form.Cursor == Cursors.Default)
            {
                // The preview collapses to the press point and EndPoint is emptied, so Draw stops
                // showing the old selection until mouse-up.
                isDragStart = true;
                sDragStartPoint = e.Location;
                StartPoint = e.Location;
                newRectpointLeftTop = e.Location;
                newRectpointRightBottom = e.Location;
                EndPoint = Point.Empty;
                return;
            }
            //如果point在矩形内，说明是只要移动矩形
            if (_Form.Cursor == Cursors.SizeAll)
            {
                isDragAreaMove = true;
                sDragStartPoint = e.Location;
                // Offsets from StartPoint to the pointer and from the pointer to EndPoint, used by
                // the move branch of HandleMouseMove.
                newRectpointLeftTop = new Point(e.Location.X - StartPoint.X, e.Location.Y - StartPoint.Y);
                newRectpointRightBottom = new Point(EndPoint.X - e.Location.X, EndPoint.Y - e.Location.Y);
                return;
            }
            if (_Form.Cursor == Cursors.SizeNESW)
            {
                if (handleBounds.FooterBounds.Contains(e.Location))
                {
                    isRectPointMoveRightTop = true;
                    return;
                }
                if (handleBounds.LeftBounds.Contains(e.Location))
                {
                    isRectPointMoveLeftBottom = true;
                    return;
                }
            }
            else if (_Form.Cursor == Cursors.SizeNWSE)
            {
                if (handleBounds.HeaderBounds.Contains(e.Location))
                {
                    isRectPointMoveLeftTop = true;
                    return;
                }
                if (handleBounds.RightBounds.Contains(e.Location))
                {
                    isRectPointMoveRightBottom = true;
                    return;
                }
            }
            else if (_Form.Cursor == Cursors.SizeWE)
            {
                if (handleBounds.ContentBounds.Contains(e.Location))
                {
                    isRectMoveLeft = true;
                    return;
                }
                // Any SizeWE press not on the left midpoint is treated as the right one.
                isRectMoveRight = true;
            }
            else if (_Form.Cursor == Cursors.SizeNS)
            {
                if (handleBounds.TopBounds.Contains(e.Location))
                {
                    isRectMoveTop = true;
                    return;
                }
                // Any SizeNS press not on the top midpoint is treated as the bottom one.
                isRectMoveBottom = true;
            }
        }

        /// <summary>
        /// Ends the active action by clearing the first flag found set.
        /// </summary>
        public void HandleMouseUp(MouseEventArgs e)
        {
            if (isDragStart)
            {
                isDragStart = false;
                // The ordered preview corners become the committed selection.
                StartPoint = newRectpointLeftTop;
                EndPoint = newRectpointRightBottom;
                // The selection is discarded only when both sides are under 20 px. A plain click
                // gives 0 by 0 and clears everything, while a 10 by 50 drag is kept.
                if (EndPoint.X - StartPoint.X < 20)
                {
                    if (EndPoint.Y - StartPoint.Y < 20)
                    {
                        StartPoint = Point.Empty;
                        EndPoint = Point.Empty;
                        SelectionBounds = Rectangle.Empty;
                        newRectpointLeftTop = Point.Empty;
                        newRectpointRightBottom = Point.Empty;
                        // Emptying the handles stops hover from showing resize cursors over a
                        // selection that no longer exists.
                        handleBounds.HeaderBounds = handleBounds.TopBounds = handleBounds.FooterBounds = handleBounds.ContentBounds = handleBounds.LeftBounds = handleBounds.BottomBounds = handleBounds.RightBounds = handleBounds.MarginBounds = Rectangle.Empty;
                    }
                }
                newRectpointRightBottom = Point.Empty;
                newRectpointLeftTop = Point.Empty;
                return;
            }

            #region 节点全部为False
            if (isDragAreaMove)
            {
                isDragAreaMove = false;
                return;
            }
            if (isRectPointMoveLeftTop)
            {
                isRectPointMoveLeftTop = false;
                return;
            }
            if (isRectPointMoveRightTop)
            {
                isRectPointMoveRightTop = false;
                return;
            }
            if (isRectPointMoveLeftBottom)
            {
                isRectPointMoveLeftBottom = false;
                return;
            }
            if (isRectPointMoveRightBottom)
            {
                isRectPointMoveRightBottom = false;
                return;
            }
            if (isRectMoveTop)
            {
                isRectMoveTop = false;
                return;
            }
            if (isRectMoveBottom)
            {
                isRectMoveBottom = false;
                return;
            }
            if (isRectMoveLeft)
            {
                isRectMoveLeft = false;
                return;
            }
            if (isRectMoveRight)
            {
                isRectMoveRight = false;
            }
            #endregion
        }

        /// <summary>
        /// Swaps coordinates per axis so p1 ends up top-left and p2 bottom-right; for example,
        /// (50,10) and (20,30) become (20,10) and (50,30).
        /// </summary>
        public void NormalizePoints(ref Point p1, ref Point p2)
        {
            if (p1.X > p2.X)
            {
                int x = p1.X;
                p1.X = p2.X;
                p2.X = x;
            }
            if (p1.Y > p2.Y)
            {
                int y = p1.Y;
                p1.Y = p2.Y;
                p2.Y = y;
            }
        }

        /// <summary>
        /// Rebuilt on every paint so hit-testing in HandleMouseMove follows the current StartPoint
        /// and EndPoint.
        /// </summary>
        public void DrawHandles(Graphics g)
        {
            // Corner handles are 8 by 8 squares centred on the corners.
            handleBounds.HeaderBounds = new Rectangle(StartPoint.X - 4, StartPoint.Y - 4, 8, 8);
            handleBounds.FooterBounds = new Rectangle(EndPoint.X - 4, StartPoint.Y - 4, 8, 8);
            handleBounds.LeftBounds = new Rectangle(StartPoint.X - 4, EndPoint.Y - 4, 8, 8);
            handleBounds.RightBounds = new Rectangle(EndPoint.X - 4, EndPoint.Y - 4, 8, 8);
            // Edge handles are 6 by 6 and centred on the midpoints, found by integer halving. For
            // x from 10 to 111, the left edge of the handle is 10 + 50 - 3 = 57.
            handleBounds.TopBounds = new Rectangle((EndPoint.X - StartPoint.X) / 2 + StartPoint.X - 3, StartPoint.Y - 3, 6, 6);
            handleBounds.BottomBounds = new Rectangle((EndPoint.X - StartPoint.X) / 2 + StartPoint.X - 3, EndPoint.Y - 3, 6, 6);
            handleBounds.ContentBounds = new Rectangle(StartPoint.X - 3, (EndPoint.Y - StartPoint.Y) / 2 + StartPoint.Y - 3, 6, 6);
            handleBounds.MarginBounds = new Rectangle(EndPoint.X - 3, (EndPoint.Y - StartPoint.Y) / 2 + StartPoint.Y - 3, 6, 6);

            g.DrawRectangle(pen, handleBounds.HeaderBounds);
            g.DrawRectangle(pen, handleBounds.FooterBounds);
            g.DrawRectangle(pen, handleBounds.LeftBounds);
            g.DrawRectangle(pen, handleBounds.RightBounds);
            g.DrawRectangle(pen, handleBounds.TopBounds);

            g.DrawRectangle(pen, handleBounds.BottomBounds);
            g.DrawRectangle(pen, handleBounds.ContentBounds);
            g.DrawRectangle(pen, handleBounds.MarginBounds);
        }

        //选择区域外部颜色为灰色
        public void DrawShade(Graphics g)
        {
            // Black at alpha 32 out of 255 lightly darkens the area outside the selection.
            Color c = Color.FromArgb(32, 0, 0, 0);
            Brush b = new SolidBrush(c);
            // Four strips cover the outside without overlapping, so no area is darkened twice.
            // They are: above the selection from its left edge rightwards, the full-height column
            // to its left, right of it from its top down, and below it between its left and right
            // edges.
            g.FillRectangle(b, new Rectangle(StartPoint.X, 0, (int)g.VisibleClipBounds.Width * 2, StartPoint.Y));

            g.FillRectangle(b, new Rectangle(0, 0, StartPoint.X, (int)g.VisibleClipBounds.Height));
            g.FillRectangle(b, new Rectangle(EndPoint.X, StartPoint.Y, (int)g.VisibleClipBounds.Width - EndPoint.X, (int)g.VisibleClipBounds.Height - StartPoint.Y));
            g.FillRectangle(b, new Rectangle(StartPoint.X, EndPoint.Y, EndPoint.X - StartPoint.X, (int)g.VisibleClipBounds.Height - EndPoint.Y));
            // The brush is created on every call and released here.
            b.Dispose();
        }
    }
}
