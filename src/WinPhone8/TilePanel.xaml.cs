/*
 * Hosts the start-screen style grid of pinned tiles and the long-press reorder mode for it. Tiles
 * report taps, holds, drags, unpin and resize back through the public onX handlers, which run a
 * two-state machine keyed on state and currReorderTile. The grid model is tileLayout, a list of
 * four-cell rows in which a tile fills one cell (small), a 2x2 block (medium) or two full rows
 * (large). Every move goes through setTilePosition and then updateTileLayout, which drops empty
 * rows, animates each child to the pixel spot of its top-left cell, resizes the panel and calls
 * Common.save. While a tile is dragged near the viewport edge, a self-rescheduling loop scrolls
 * the list and moves the tile along with it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using WinPhone8.AppTile;
using System.Windows.Media.Effects;
using WinPhone8.Data;
using ElleVan;


namespace WinPhone8
{
    public partial class TilePanel : UserControl
    {
        public static int NORMAL_STATE = 0;
        public static int REORDER_STATE = 1;

        /// <summary>
        /// Either NORMAL_STATE or REORDER_STATE; every handler branches on it first.
        /// </summary>
        private int state;
        /// <summary>
        /// The tile that has focus in reorder mode; the drag, unpin and resize handlers act only
        /// when the calling tile is this one.
        /// </summary>
        private BaseAppTile currReorderTile;
        /// <summary>
        /// Grid model: each row is an array of exactly four cells, and a multi-cell tile is stored
        /// by reference in every cell it covers.
        /// </summary>
        private List<BaseAppTile[]> tileLayout;

        /// <summary>
        /// Added to the small tile width to give the pitch of one grid cell in pixels.
        /// </summary>
        private int TILE_GAP = 12;

        private ScrollViewer scrollViewer;
        /// <summary>
        /// True while an auto-scroll loop is running; scrollDown and scrollUp stop as soon as it is
        /// cleared.
        /// </summary>
        private bool isManualScrollingEnabled;
        /// <summary>
        /// Distance in pixels from the top or bottom of the viewport inside which a dragged tile
        /// starts auto-scrolling.
        /// </summary>
        private int autoScrollTriggerHeight = 100;
        /// <summary>
        /// Pixels scrolled, and pixels the tile is moved, on each auto-scroll step.
        /// </summary>
        private int autoScrollDelta = 20;

        public TilePanel()
        {

            this.state = NORMAL_STATE;
            this.tileLayout = new List<BaseAppTile[]>();

            InitializeComponent();

            // The ScrollViewer sits inside the ListBox template, so it can only be found after
            // loading; until then scrollViewer is null and enableNativeScrolling would fail.
            this.Loaded += delegate(object s, RoutedEventArgs e)
            {
                this.scrollViewer = listBox.findChildOfType<ScrollViewer>();
            };
        }

        /// <summary>
        /// A tap on empty space leaves reorder mode and does nothing in normal mode.
        /// </summary>
        public void onTapBackground(object sender, System.Windows.Input.GestureEventArgs e)
        {
            if (state != REORDER_STATE) return;

            stopReorderState();
        }

        public void onTapTile(BaseAppTile tile)
        {
            if (state == NORMAL_STATE)
            {
                tile.openApp();
            }
            else if (state == REORDER_STATE)
            {
                // Tapping the focused tile again ends reorder mode, and tapping another tile moves
                // the focus to it.
                if (currReorderTile == tile)
                {
                    stopReorderState();
                }
                else
                {
                    startReorderState(tile);
                }
            }
        }

        public void onHoldTile(BaseAppTile tile)
        {
            if (state == NORMAL_STATE)
            {
                // The zoom finishes before the callback enters reorder mode, so the hold gives
                // visual feedback first.
                tile.zoom(50, 700, delegate()
                {
                    startReorderState(tile);
                });
            }
            else if (state == REORDER_STATE)
            {
                if (currReorderTile != tile)
                {
                    startReorderState(tile);
                }
            }
        }

        public void onDragTileStarted(BaseAppTile tile)
        {
            if (state != REORDER_STATE) return;
            if (currReorderTile != tile) return;
            startReorderDragging(tile);
        }

        public void onDragTile(BaseAppTile tile, int xDelta, int yDelta)
        {
            if (state != REORDER_STATE) return;
            if (currReorderTile != tile) return;
            reorderDraggingDelta(xDelta, yDelta);
        }

        public void onDragTileEnded(BaseAppTile tile)
        {
            if (state != REORDER_STATE) return;
            if (currReorderTile != tile) return;
            stopReorderDragging();
        }

        public void onUnpinTile(BaseAppTile tile)
        {
            if (state != REORDER_STATE) return;
            if (currReorderTile != tile) return;

            // Cleared before removal so that the layout update does not refer to the unpinned
            // tile; the panel stays in reorder mode with no focused tile.
            currReorderTile = null;
            tilePanel.removeChild(tile);
            removeTileFromLayout(tile);
            updateTileLayout();
        }

        public void onResizeTile(BaseAppTile tile)
        {
            if (state != REORDER_STATE) return;
            if (currReorderTile != tile) return;

            // After the size change, the tile is placed again at its old top-left cell;
            // setTilePosition removes it and reinserts it at the new size, pushing other tiles
            // down if it no longer fits.
            currReorderTile.toggleSize();

            int[] pos = getTilePosition(currReorderTile);
            setTilePosition(currReorderTile, pos[0], pos[1], true);
        }

        private void startReorderState(BaseAppTile tile)
        {
            // state must be set before updateReorderLook, which picks its branch from it.
            this.state = REORDER_STATE;
            this.currReorderTile = tile;
            updateReorderLook();
            enableNativeScrolling(false);
        }

        private void stopReorderState()
        {
            this.state = NORMAL_STATE;
            // Clearing the focus after the look update is harmless here, because the normal branch
            // treats all tiles alike.
            updateReorderLook();
            enableNativeScrolling(true);
            currReorderTile = null;
        }

        private void startReorderDragging(BaseAppTile tile)
        {
            currReorderTile = tile;
            updateReorderLook();
            enableNativeScrolling(false);
        }

        private void reorderDraggingDelta(int xDelta, int yDelta)
        {
            // Each drag step keeps the dragging look applied; stopReorderDragging turns it back
            // into the focused look.
            currReorderTile.setReorderingLook();
            moveReorderTileWithinBounds(xDelta, yDelta);
            checkIfScrollingIsNeeded();
        }

        private void stopReorderDragging()
        {
            // If the drop point is outside the panel, the tile animates back to its current grid
            // cell; column index 1 gives x and row index 0 gives y.
            int[] pos = findNearestTilePosition();
            if (pos == null)
            {
                int[] tilePos = getTilePosition(currReorderTile);

                int xPos = positionToXY(tilePos[1]);
                int yPos = positionToXY(tilePos[0]);

                currReorderTile.translateX(xPos, 100);
                currReorderTile.translateY(yPos, 100);
            }
            else
            {
                setTilePosition(currReorderTile, pos[0], pos[1], true);
            }
            currReorderTile.setReorderFocusedLook();

            // Clearing the flag makes any pending scrollDown or scrollUp call return, which ends
            // the auto-scroll loop.
            isManualScrollingEnabled = false;
            enableNativeScrolling(true);
        }

        /// <summary>
        /// Normal mode resets every tile and the panel zoom; reorder mode dims all tiles but the
        /// focused one and raises that tile's z-index to 99 so it draws above the others while it
        /// is dragged.
        /// </summary>
        private void updateReorderLook()
        {
            if (state == NORMAL_STATE)
            {
                foreach (BaseAppTile tile in tilePanel.Children)
                {
                    tile.setNormalLook();
                    tile.setZIndex(0);
                }
                tilePanel.zoom(0, 100);
            }
            else if (state == REORDER_STATE)
            {

                foreach (BaseAppTile tile in tilePanel.Children)
                {
                    if (tile != currReorderTile) tile.setReorderUnfocusedLook();
                }
                tilePanel.zoom(-100, 100);

                if (currReorderTile != null)
                {
                    currReorderTile.setReorderFocusedLook();
                    currReorderTile.setZIndex(99);
                }
            }
        }

        /// <summary>
        /// Places a tile at an explicit cell; pass false for updateLayout to defer the row cleanup,
        /// animation and save until a later updateTileLayout call.
        /// </summary>
        public void pinTile(BaseAppTile tile, int row, int col, bool updateLayout)
        {
            tilePanel.addChild(tile);
            setTilePosition(tile, row, col, updateLayout);
            tile.applyTiltEffect();
        }

        /// <summary>
        /// Appends a tile after the existing ones, picking a spot from its size.
        /// </summary>
        public void pinTile(BaseAppTile tile)
        {
            int size = tile.getTileSize();
            if (size == TileData.SMALL_TILE) pinSmallTile(tile);
            else if(size == TileData.MEDIUM_TILE) pinMediumTile(tile);
            else if(size == TileData.LARGE_TILE) pinLargeTile(tile);

            tile.applyTiltEffect(); 
        }

        private void pinLargeTile(BaseAppTile tile)
        {
            // A large tile always takes two new rows at the end of the grid, starting in column 0.
            addLastRow();
            addLastRow();
            tilePanel.addChild(tile);
            setTilePosition(tile, tileLayout.Count - 2, 0, true);            
        }

        private void pinMediumTile(BaseAppTile tile)
        {
            // Makes sure at least two rows exist, since a medium tile needs two rows.
            if (tileLayout.Count == 0)
            {
                addLastRow();
                addLastRow();
            }
            else if (tileLayout.Count == 1)
            {
                addLastRow();
            }

            int topRowIdx = tileLayout.Count - 2;
            int bottomRowIdx = tileLayout.Count - 1;

            // Both of the last two rows must have room. The start column is the later of their
            // first free columns, and at least two empty cells must follow it in each row.
            // Example: top row [A, , , ] and bottom row empty give columns 1 and 0, so the tile
            // starts at column 1 with three free cells in each row.
            int firstFreeCol1 = findFirstFreeColumnInRow(topRowIdx, 0);
            int firstFreeCol2 = findFirstFreeColumnInRow(bottomRowIdx, 0);

            int firstFreeCol;
            if (firstFreeCol1 >= 0 && firstFreeCol2 >= 0)
            {
                firstFreeCol = Math.Max(firstFreeCol1, firstFreeCol2);
            } 
            else firstFreeCol = -1;

            if (firstFreeCol == -1)
            {
                //ok no more space, need to create new row
                addLastRow();
                addLastRow();
                topRowIdx = tileLayout.Count - 2;
                bottomRowIdx = tileLayout.Count - 1;
                firstFreeCol = 0;
            }
            else if (findEmptyColumnSize(topRowIdx, firstFreeCol) < 2 || findEmptyColumnSize(bottomRowIdx, firstFreeCol) < 2)
            {
                addLastRow();
                addLastRow();
                topRowIdx = tileLayout.Count - 2;
                bottomRowIdx = tileLayout.Count - 1;
                firstFreeCol = 0;
            }

            tilePanel.addChild(tile);
            setTilePosition(tile, topRowIdx, firstFreeCol, true);
        }

        private void pinSmallTile(BaseAppTile tile)
        {
            // The tile goes into the first empty cell of the last row, or into column 0 of a new
            // row if that row is full.
            if (tileLayout.Count == 0) addLastRow();

            int lastRowIdx = tileLayout.Count - 1;
            int firstRowFreeIdx = findFirstFreeColumnInRow(lastRowIdx, 0);

            if (firstRowFreeIdx == -1)
            {
                addLastRow();
                lastRowIdx++;
                firstRowFreeIdx = 0;
            }

            tilePanel.addChild(tile);
            setTilePosition(tile, lastRowIdx, firstRowFreeIdx, true);
        }

        /// <summary>
        /// Converts a row or column index to pixels using the cell pitch; for a small tile width W,
        /// index 3 maps to 3 * (W + 12).
        /// </summary>
        public int positionToXY(int pos)
        {
            return pos * (BaseAppTile.SMALL_TILE_SIZE[0] + TILE_GAP);
        }

        public void setTilePosition(BaseAppTile tile, int row, int col, bool callUpdateLayout)
        {
            DebugUtil.console("set pos tile=", tilePanel.indexOfChild(tile), " row=", row, " col=", col);

            // Removing the tile first keeps it from colliding with its own old cells.
            removeTileFromLayout(tile);
            if (row >= tileLayout.Count)
            {
                addLastRow();
            }

            int size = tile.getTileSize();
            if (size == TileData.SMALL_TILE)
            {
                // On a collision, a new row is inserted below and every tile whose top-left cell
                // is in this row moves down one row through recursive calls that do not update the
                // layout. If the occupant starts in an earlier row, meaning it is the lower half
                // of a taller tile, the small tile goes into the row below instead.
                if (tileLayout[row][col] != null)
                {
                    int[] otherPos = getTilePosition(tileLayout[row][col]);
                    if (otherPos[0] == row)
                    {
                        addRowAt(row + 1);
                        for (int i = 0; i < 4; i++)
                        {
                            if (tileLayout[row][i] != null)
                            {
                                otherPos = getTilePosition(tileLayout[row][i]);
                                if (otherPos[0] == row)
                                {
                                    setTilePosition(tileLayout[row][i], row + 1, i, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        addRowAt(row + 1);
                        for (int i = 0; i < 4; i++)
                        {
                            if (tileLayout[row][i] != null)
                            {
                                otherPos = getTilePosition(tileLayout[row][i]);
                                if (otherPos[0] == row)
                                {
                                    setTilePosition(tileLayout[row][i], row + 1, i, false);

                                }
                            }
                        }
                        row++;
                    }
                }

                tileLayout[row][col] = tile;
            }
            else if (size == TileData.MEDIUM_TILE)
            {
                // A medium tile covers row and row + 1, so the second row is added if it is
                // missing.
                if (tileLayout.Count - 1 == row)
                {
                    addLastRow();
                }
                // If two free cells are not available from col in both rows, four rows are
                // inserted, tiles starting in this row move down by four, and the medium tile
                // takes the two inserted rows at row + 2. Column 3 is moved to 0 because col + 1
                // would be outside the row.
                if (findEmptyColumnSize(row, col) < 2 || findEmptyColumnSize(row + 1, col) < 2)
                {
                    for (int i = 0; i < 4; i++) addRowAt(row + 1);
                    for (int i = 0; i < 4; i++)
                    {
                        if (tileLayout[row][i] != null)
                        {
                            int[] otherPos = getTilePosition(tileLayout[row][i]);
                            if (otherPos[0] == row)
                            {
                                setTilePosition(tileLayout[row][i], row + 4, i, false);
                            }
                        }
                    }
                    row += 2;
                    if (col == 3) col = 0;
                }

                tileLayout[row][col] = tile;
                tileLayout[row][col + 1] = tile;
                tileLayout[row + 1][col] = tile;
                tileLayout[row + 1][col + 1] = tile;

            }
            else if (size == TileData.LARGE_TILE)
            {
                if (tileLayout.Count - 1 == row)
                {
                    addLastRow();
                }
                // A large tile needs all four columns free in both of its rows; otherwise the same
                // four-row insert and shift is done, and the tile takes rows row + 2 and row + 3.
                if (findEmptyColumnSize(row, 0) < 4 || findEmptyColumnSize(row + 1, 0) < 4)
                {
                    for (int i = 0; i < 4; i++) addRowAt(row + 1);
                    for (int i = 0; i < 4; i++)
                    {
                        if (tileLayout[row][i] != null)
                        {
                            int[] otherPos = getTilePosition(tileLayout[row][i]);
                            if (otherPos[0] == row)
                            {
                                setTilePosition(tileLayout[row][i], row + 4, i, false);
                            }
                        }
                    }
                    row += 2;
                }
                for (int i = 0; i < 4; i++)
                {
                    tileLayout[row][i] = tile;
                    tileLayout[row + 1][i] = tile;
                }
            }


            // Recursive shifts pass false, so only the outermost call runs the row cleanup,
            // animation and save.
            if (callUpdateLayout) updateTileLayout();
        }


        /// <summary>
        /// Scans in row-major order, so the result is {row, col} of the tile's top-left cell; it
        /// returns null for a null tile or one that is not in the grid.
        /// </summary>
        public int[] getTilePosition(BaseAppTile tile)
        {
            if (tile == null) return null;
            for (int i = 0; i < tileLayout.Count; i++)
            {
                for (int j = 0; j < tileLayout[i].Length; j++)
                {
                    if (tileLayout[i][j] == tile)
                    {
                        return new int[] { i, j };
                    }
                }
            }
            return null;
        }

        //find nearest tile-position
        private int[] findNearestTilePosition()
        {
            // The centre of the dragged tile serves as the drop point. A result of null means the
            // centre is left of the panel or below its height.
            int cursorX = (int)(currReorderTile.getTranslateX()+currReorderTile.Width*0.5);
            int cursorY = (int)(currReorderTile.getTranslateY() + currReorderTile.Height * 0.5);
            if (cursorX < 0 || cursorY > tilePanel.Height) return null;

            int x = 0;
            int y = 0;

            int tileSize = currReorderTile.getTileSize();
            int size = BaseAppTile.SMALL_TILE_SIZE[0] + TILE_GAP;
            if (tileSize == TileData.SMALL_TILE)
            {
                // Counts whole cell pitches before the centre; with pitch s, a centre at 2.3s
                // gives column 2.
                for (; cursorX > (x + 1) * size; x++) ;
                for (; cursorY > (y + 1) * size; y++) ;

            }
            else if (tileSize == TileData.MEDIUM_TILE)
            {
                // Medium tiles snap to thirds of the panel width, giving start columns 0, 1 or 2,
                // so the 2-wide block fits into four columns.
                int smallWidth = (int)(tilePanel.Width * 0.333);
                if (cursorX < smallWidth) x = 0;
                else if (cursorX < smallWidth * 2) x = 1;
                else x = 2;

                // A row boundary counts as crossed only half a pitch further down, because the
                // tile is two rows tall. With pitch s, a centre at 2.0s gives row 1, since 1.5s <
                // 2.0s < 2.5s.
                while (cursorY > (y + 1.5) * size)
                {
                    y++;
                }
            }
            else if (tileSize == TileData.LARGE_TILE)
            {
                x = 0;
                for (; cursorY > (y + 1.5) * size; y++) ;
            }

            // Returned as {row, column}, the same order as getTilePosition.
            return new int[] { y, x };
        }

        public void updateTileLayout()
        {

            // remove empty rows
            for (int row = 0; row < tileLayout.Count; row++)
            {
                bool isEmpty = true;
                for (int col = 0; col < 4; col++)
                {
                    if (tileLayout[row][col] != null)
                    {
                        isEmpty = false;
                        break;
                    }
                }
                if (isEmpty)
                {
                    DebugUtil.console("empty row at " + row);
                    tileLayout.RemoveAt(row);
                    // After RemoveAt, the next row moves into this index, so the index is moved
                    // back to check it again.
                    row--;
                }
            }



            // animate re-ordering of tiles
            int numChildren = tilePanel.numChildren();
            for (int i = 0; i < numChildren; i++)
            {
                BaseAppTile tile = tilePanel.getChild(i) as BaseAppTile;

                // Every child must still be in the grid here, because pos is used without a null
                // check.
                int[] pos = getTilePosition(tile);
                int xPos = positionToXY(pos[1]);
                int yPos = positionToXY(pos[0]);

                tile.translateX(xPos, 100);
                tile.translateY(yPos, 100);
            }

            // One extra row of height is left below the last row of tiles.
            tilePanel.Height = positionToXY(tileLayout.Count + 1);

            Common.save();

            printLayout();

        }

        /// <summary>
        /// Returns the live list, so changes made by callers change the grid directly.
        /// </summary>
        public List<BaseAppTile[]> getTileLayout()
        {
            return tileLayout;
        }

        private BaseAppTile[] addLastRow()
        {
            BaseAppTile[] row = new BaseAppTile[4];
            tileLayout.Add(row);

            return row;
        }

        private BaseAppTile[] addRowAt(int idx)
        {
            BaseAppTile[] row = new BaseAppTile[4];
            tileLayout.Insert(idx, row);

            return row;
        }

        private void enableNativeScrolling(bool enable)
        {
            // Hidden keeps scrolling on but hides the bar, while Disabled turns off vertical
            // scrolling so drags move the tile instead of the list.
            if (enable)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
            else
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
        }

        private void checkIfScrollingIsNeeded()
        {
            // VerticalOffset is multiplied by the panel height, so here it is treated as a
            // fraction of the panel. The trigger bands are the top and bottom
            // autoScrollTriggerHeight pixels of the visible area.
            double scrollBottom = scrollViewer.RenderSize.Height + scrollViewer.VerticalOffset * tilePanel.ActualHeight - autoScrollTriggerHeight;
            double scrollTop = autoScrollTriggerHeight + scrollViewer.VerticalOffset * tilePanel.ActualHeight;

 
            double translateY = currReorderTile.getTranslateY();
            if (translateY > scrollBottom)
            {
                // The flag makes sure only one scroll loop starts; once the tile is back in the
                // middle band, the flag is cleared and the running loop stops.
                if (!isManualScrollingEnabled)
                {
                    isManualScrollingEnabled = true;
                    scrollDown();
                }
            }
            else if(translateY + currReorderTile.Height < scrollTop)
            {
                if (!isManualScrollingEnabled)
                {
                    isManualScrollingEnabled = true;
                    scrollUp();
                }
            }
            else
            {
                isManualScrollingEnabled = false;
            }
        }

        private void scrollDown()
        {
            if (!isManualScrollingEnabled) return;

            // Converts autoScrollDelta pixels into the ScrollViewer's offset units by using the
            // ratio of viewport extent to rendered height.
            double offsetPerPixel = scrollViewer.ViewportHeight / scrollViewer.RenderSize.Height;

            double scrollDelta = autoScrollDelta * offsetPerPixel;
            double newScrollOffset = scrollViewer.VerticalOffset + scrollDelta;
            scrollViewer.ScrollToVerticalOffset(newScrollOffset);

            // Moves the tile by the same number of pixels as the scroll so it stays under the
            // finger.
            moveReorderTileWithinBounds(0, autoScrollDelta);

            // Queues the next step on the dispatcher, so the scroll repeats until
            // isManualScrollingEnabled is cleared.
            Dispatcher.BeginInvoke(delegate()
            {
                scrollDown();
            });
        }


        /// <summary>
        /// Mirror of scrollDown with the offset and tile movement reversed.
        /// </summary>
        private void scrollUp()
        {
            if (!isManualScrollingEnabled) return;

            double offsetPerPixel = scrollViewer.ViewportHeight / scrollViewer.RenderSize.Height;

            double scrollDelta = autoScrollDelta * offsetPerPixel;
            double newScrollOffset = scrollViewer.VerticalOffset - scrollDelta;
            scrollViewer.ScrollToVerticalOffset(newScrollOffset);

            moveReorderTileWithinBounds(0, -autoScrollDelta);

            Dispatcher.BeginInvoke(delegate()
            {
                scrollUp();
            });
        }

        private void moveReorderTileWithinBounds(int xDelta, int yDelta)
        {

            // Horizontal bounds keep the tile centre inside the panel; a 200-wide tile in a
            // 480-wide panel gets x from -100 to 380.
            int minX = (int)-(currReorderTile.Width*0.5);
            int maxX = (int)(tilePanel.Width + minX);
            int currX = (int)(currReorderTile.getTranslateX());
            int newX = (int)MathUtil.range(currX + xDelta, minX, maxX);
            currReorderTile.setTranslateX(newX);

            // Vertical bounds let a quarter of the tile go past the top and three quarters past
            // the bottom of the panel.
            int minY = (int)-(currReorderTile.Height * 0.25);
            int maxY = (int)(tilePanel.Height - currReorderTile.Height*0.75);
            int currY = (int)(currReorderTile.getTranslateY());
            int newY = (int)MathUtil.range(currY + yDelta, minY, maxY);
            currReorderTile.setTranslateY(newY);
        }

        /// <summary>
        /// Clears every cell that holds the tile, so a multi-cell tile is fully removed.
        /// </summary>
        private void removeTileFromLayout(BaseAppTile tile)
        {
            for (int i = 0; i < tileLayout.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (tileLayout[i][j] == tile)
                    {
                        tileLayout[i][j] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Scans from column 0 and returns the first empty index, or -1 when all four cells are
        /// filled.
        /// </summary>
        private int findFirstFreeColumnInRow(int row, int startColIdx)
        {
            for (int i = 0; i < 4; i++)
            {
                if (tileLayout[row][i] == null) return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the tile itself, not its column, from startColIdx onward, or null if that
        /// stretch is empty.
        /// </summary>
        private BaseAppTile findFirstOccupiedCol(int row, int startColIdx)
        {
            for (int i = startColIdx; i < 4; i++)
            {
                if (tileLayout[row][i] != null) return tileLayout[row][i];
            }
            return null;
        }

        /// <summary>
        /// Counts empty cells from startColIdx up to the first occupied one; row [ , A, , ] from
        /// column 0 gives 1.
        /// </summary>
        private int findEmptyColumnSize(int row, int startColIdx)
        {
            int size = 0;
            for (int i = startColIdx; i < 4; i++)
            {
                if (tileLayout[row][i] != null) break;
                else size++;
            }
            return size;
        }


        /// <summary>
        /// Writes one line per row to the debug console, showing each cell's child index or a
        /// blank.
        /// </summary>
        private void printLayout()
        {
            for (int i = 0; i < tileLayout.Count; i++)
            {
                string s = i+".\t";
                for (int j = 0; j < 4; j++)
                {
                    if (tileLayout[i][j] != null) s += "["+tilePanel.indexOfChild(tileLayout[i][j])+"]";
                    else s += "[ ]";
                }
                DebugUtil.console(s);
            }
            DebugUtil.console("################################");
        }


        /// <summary>
        /// Passes the brush to each tile currently in the panel.
        /// </summary>
        public void setAccentColourBrush(SolidColorBrush brush)
        {
            foreach (BaseAppTile tile in tilePanel.Children)
            {
                tile.setAccentColourBrush(brush);
            }
        }

    }
}
