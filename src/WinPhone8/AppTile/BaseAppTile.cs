/*
 * A base user control for app tiles: gesture handlers, size changes, the visual states used during
 * reordering, and a looping shake animation. The static generic_ helpers take the concrete tile's
 * own controls (background, title, unpin and resize buttons, LayoutRoot) as parameters, so a
 * subclass can implement each abstract member by passing its elements through. Gesture helpers
 * mark the event handled and forward the tile to MainPage.self.tilePanel, so MainPage.self must be
 * set before any gesture arrives. The look methods switch the Z offset, the opacity, the button
 * visibility and the shake together.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using ElleVan;
using WinPhone8.Data;

namespace WinPhone8.AppTile
{
	public abstract class BaseAppTile : UserControl
	{
		/// <summary>
		/// Sizes are {width, height} in pixels, so small and medium are square and only element [0]
		/// is read for them.
		/// </summary>
		public static int[] SMALL_TILE_SIZE = new int[]{ 100, 100 };
		public static int[] MEDIUM_TILE_SIZE = new int[]{ 212, 212 };
		public static int[] LARGE_TILE_SIZE = new int[]{ 438, 212 };

		/// <summary>
		/// Its size drives setTileSize, showResizeBtn and toggleSize, and its appData id decides
		/// whether the app opens or the unpin button shows.
		/// </summary>
		protected TileData tileData;

		/// <summary>
		/// These are non-null only while a shake is running, and stopAnimateShake sets them back to
		/// null.
		/// </summary>
		protected Storyboard reorderXStoryboard;
		protected Storyboard reorderYStoryboard;




		protected abstract void onTap(object sender, System.Windows.Input.GestureEventArgs e);
		protected abstract void onHold(object sender, System.Windows.Input.GestureEventArgs e);
		protected abstract void onManipulationStarted (object sender, ManipulationStartedEventArgs e);
		protected abstract void onDragStarted(object sender, Microsoft.Phone.Controls.GestureEventArgs e);
		protected abstract void onDragDelta(object sender, DragDeltaGestureEventArgs e);
		protected abstract void onDragCompleted(object sender, Microsoft.Phone.Controls.GestureEventArgs e);
		protected abstract void onTap_Unpin(object sender, System.Windows.Input.GestureEventArgs e);
		protected abstract void onTap_Resize(object sender, System.Windows.Input.GestureEventArgs e);


		public abstract void openApp();
		public abstract int getTileSize();
		public abstract void setTileSize(int tileSize);
		public abstract void setNormalLook();
		public abstract void setReorderUnfocusedLook();
		public abstract void setReorderFocusedLook();
		public abstract void setReorderingLook();
		public abstract void setAccentColourBrush(SolidColorBrush brush);


		protected abstract void stopAnimateShake();
		protected abstract void animateShake();
		protected abstract void showResizeBtn(bool show);
		public abstract void toggleSize();

		public TileData getTileData(){
			return tileData;
		}


		/// <summary>
		/// Setting Handled stops the routed gesture from bubbling further up to parent elements.
		/// </summary>
		protected static void generic_onTap(System.Windows.Input.GestureEventArgs e, BaseAppTile tile){
			e.Handled = true;
			MainPage.self.tilePanel.onTapTile(tile);
		}

		protected static void generic_onHold(System.Windows.Input.GestureEventArgs e, BaseAppTile tile){
			e.Handled = true;
			MainPage.self.tilePanel.onHoldTile(tile);
		}

		protected static void generic_onManipulationStarted(object sender, ManipulationStartedEventArgs e){
			// Do nothing.
		}

		/// <summary>
		/// Only drags that start on the background rectangle reach the panel, so drags on child
		/// controls are swallowed and ignored.
		/// </summary>
		protected static void generic_onDragStarted(object sender, Microsoft.Phone.Controls.GestureEventArgs e, BaseAppTile tile, Rectangle background){
			e.Handled = true;
			if(sender == background){
				MainPage.self.tilePanel.onDragTileStarted(tile);
			}
		}

		protected static void generic_onDragDelta(object sender, DragDeltaGestureEventArgs e, BaseAppTile tile, Rectangle background){
			e.Handled = true;
			if(sender == background){
				// The cast truncates each change toward zero, so a 3.7 px move becomes 3.
				MainPage.self.tilePanel.onDragTile(tile, (int)e.HorizontalChange, (int)e.VerticalChange);
			}
		}

		protected static void generic_onDragCompleted(object sender, Microsoft.Phone.Controls.GestureEventArgs e, BaseAppTile tile, Rectangle background){
			e.Handled = true;
			if(sender == background){
				MainPage.self.tilePanel.onDragTileEnded(tile);
			}
		}

		/// <summary>
		/// The panel removes the tile first, and only then is the app data passed to
		/// Common.uninstallApp.
		/// </summary>
		protected static void generic_onTap_Unpin(System.Windows.Input.GestureEventArgs e, BaseAppTile tile){
			e.Handled = true;
			MainPage.self.tilePanel.onUnpinTile(tile);

			Common.uninstallApp(tile.tileData.appData);
		}

		protected static void generic_onTap_Resize(System.Windows.Input.GestureEventArgs e, BaseAppTile tile){
			e.Handled = true;
			MainPage.self.tilePanel.onResizeTile(tile);
		}

		

		/// <summary>
		/// Only ids longer than five characters open the Marketplace detail page; a shorter id does
		/// nothing. The same length test gates the unpin button.
		/// </summary>
		public static void generic_openApp(AppData appData){
			if(appData.id.Length > 5){
				MarketplaceDetailTask task = new MarketplaceDetailTask();
				task.ContentIdentifier = appData.id;
				task.Show();
			}
		}

		public static int generic_getTileSize(TileData tileData){
			return tileData.size;
		}

		/// <summary>
		/// The size is stored before the branches run, so a value that matches none of the three
		/// constants is still saved while the dimensions stay unchanged. A small tile is 100x100
		/// with its title hidden, and a large one is 438x212.
		/// </summary>
		public static void generic_setTileSize(int tileSize, TileData tileData, BaseAppTile tile, TextBlock tileTitle){
			tileData.size = tileSize;
			
			if(tileSize == TileData.SMALL_TILE){
				tile.Width = tile.Height = SMALL_TILE_SIZE[0];
				UiUtil.setVisible(tileTitle, false);
			}
			else if(tileSize == TileData.MEDIUM_TILE){
				tile.Width = tile.Height = MEDIUM_TILE_SIZE[0];
				UiUtil.setVisible(tileTitle, true);
			}
			else if(tileSize == TileData.LARGE_TILE){
				tile.Width = LARGE_TILE_SIZE[0];
				tile.Height = LARGE_TILE_SIZE[1];
				UiUtil.setVisible(tileTitle, true);
			}
		}

		public static void generic_setNormalLook(BaseAppTile tile, Grid unpinBtn){
			TransformUtil.setGlobalOffsetZ(tile, 0);
			tile.Opacity = 1;
			UiUtil.setVisible(unpinBtn, false);
			tile.showResizeBtn(false);
			tile.stopAnimateShake();
		}
		
		public static void generic_setReorderUnfocusedLook(BaseAppTile tile, Grid unpinBtn){
			// The unfocused state pushes the tile back by -100 at half opacity and starts it
			// shaking.
			TransformUtil.setGlobalOffsetZ(tile, -100);
			tile.Opacity = 0.5;
			UiUtil.setVisible(unpinBtn, false);
			tile.showResizeBtn(false);
			tile.animateShake();
		}
		
		public static void generic_setReorderFocusedLook(BaseAppTile tile, Grid unpinBtn){
			TransformUtil.setGlobalOffsetZ(tile, 100);
			tile.Opacity = 1;
			// The focused tile comes forward and shows the resize button, but it shows unpin only
			// for ids longer than five characters.
			if(tile.tileData.appData.id.Length > 5) {UiUtil.setVisible(unpinBtn, true);}
			tile.showResizeBtn(true);
			tile.stopAnimateShake();
		}
		
		public static void generic_setReorderingLook(BaseAppTile tile, Grid unpinBtn){
			TransformUtil.setGlobalOffsetZ(tile, 100);
			// While being dragged, the tile stays forward at 0.75 opacity with both buttons
			// hidden.
			tile.Opacity = 0.75;
			UiUtil.setVisible(unpinBtn, false);
			tile.showResizeBtn(false);
			tile.stopAnimateShake();
		}

		protected static void generic_setAccentColourBrush(SolidColorBrush brush, Rectangle background){
			background.Fill = brush;
		}
		

		protected static void generic_stopAnimateShake(BaseAppTile tile, Grid LayoutRoot){
			if(tile.reorderXStoryboard != null){
				tile.reorderXStoryboard.Stop();
				tile.reorderXStoryboard = null;
			}
			if(tile.reorderYStoryboard != null){
				tile.reorderYStoryboard.Stop();
				tile.reorderYStoryboard = null;
			}
			// After stopping, the translation is reset to 0 so the tile sits at its resting
			// position.
			TransformUtil.setTranslateX(LayoutRoot, 0);
			TransformUtil.setTranslateY(LayoutRoot, 0);
		}

		protected static void generic_animateShake(BaseAppTile tile, Grid LayoutRoot){
			// Pausing, reading the offset, stopping and then writing the offset back lets the next
			// shake start from where the tile currently is, because Stop resets the animated
			// value.
			if(tile.reorderXStoryboard != null){
				tile.reorderXStoryboard.Pause();
				int x = (int)TransformUtil.getTranslateX(LayoutRoot);
				tile.reorderXStoryboard.Stop();
				TransformUtil.setTranslateX(LayoutRoot, x);
			}
			if(tile.reorderYStoryboard != null){
				tile.reorderYStoryboard.Pause();
				int y = (int)TransformUtil.getTranslateY(LayoutRoot);
				tile.reorderYStoryboard.Stop();
				TransformUtil.setTranslateY(LayoutRoot, y);
			}

			int randOffsetX = MathUtil.randomInt(-10, 10);
			int randOffsetY = MathUtil.randomInt(-10, 10);
			// Each step aims at a new random offset of up to 10 px on each axis. Only the Y
			// animation receives tile.animateShake, which is how the next step is chained.
			tile.reorderXStoryboard = AnimationUtil.translateX(LayoutRoot, randOffsetX, 1000, null);
			tile.reorderYStoryboard = AnimationUtil.translateY(LayoutRoot, randOffsetY, 1100, tile.animateShake);
		}

		protected static void generic_showResizeBtn(bool show, Grid resizeBtn, TileData tileData){
			if(show){
				UiUtil.setVisible(resizeBtn, true);

				// The checks follow the same order as toggleSize, so the rotation matches the size
				// it will pick: 320 when growing from small, 135 toward small, 0 toward large, and
				// 180 toward medium. The button is hidden when no other size is supported.
				if(tileData.size == TileData.SMALL_TILE){
					if(tileData.appData.supportMediumTile || tileData.appData.supportLargeTile) {TransformUtil.setRotateZ(resizeBtn, 320);}
					else {UiUtil.setVisible(resizeBtn, false);}
				}
				else if(tileData.size == TileData.MEDIUM_TILE){
					if(tileData.appData.supportSmallTile) {TransformUtil.setRotateZ(resizeBtn, 135);}
					else if(tileData.appData.supportLargeTile) {TransformUtil.setRotateZ(resizeBtn, 0);}
					else {UiUtil.setVisible(resizeBtn, false);}
				}
				else if(tileData.size == TileData.LARGE_TILE){
					if(tileData.appData.supportMediumTile) {TransformUtil.setRotateZ(resizeBtn, 180);}
					else if(tileData.appData.supportSmallTile) {TransformUtil.setRotateZ(resizeBtn, 135);}
					else {UiUtil.setVisible(resizeBtn, false);}
				}
			}
			else{
				UiUtil.setVisible(resizeBtn, false);
			}
		}

		public static void generic_toggleSize(TileData tileData, BaseAppTile tile, Grid resizeBtn){
			
			// The cycle is small to large (or medium), medium to small (or large), and large to
			// medium (or small). An app supporting all three sizes therefore goes small to large
			// to medium to small, and with no alternative the size stays the same.
			if(tileData.size == TileData.SMALL_TILE){
				if(tileData.appData.supportLargeTile) {tile.setTileSize(TileData.LARGE_TILE);}
				else if(tileData.appData.supportMediumTile) {tile.setTileSize(TileData.MEDIUM_TILE);}
			}
			else if(tileData.size == TileData.MEDIUM_TILE){
				if(tileData.appData.supportSmallTile) {tile.setTileSize(TileData.SMALL_TILE);}
				else if(tileData.appData.supportLargeTile) {tile.setTileSize(TileData.LARGE_TILE);}
			}
			else if(tileData.size == TileData.LARGE_TILE){
				if(tileData.appData.supportMediumTile) {tile.setTileSize(TileData.MEDIUM_TILE);}	
				else if(tileData.appData.supportSmallTile) {tile.setTileSize(TileData.SMALL_TILE);}
			}

			// The button's current visibility is passed back in so its rotation updates for the
			// new size, and a hidden button stays hidden.
			tile.showResizeBtn(UiUtil.isVisible(resizeBtn));
		}

	}
}
