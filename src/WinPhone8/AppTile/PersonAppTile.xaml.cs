/*
 * A pinned tile that opens the phone's share-status screen. At small size it shows a still image,
 * and at any other size it shows a hub tile. Gestures, looks, shaking and resizing pass this
 * tile's elements to the generic_ helpers of BaseAppTile. The accent colour goes straight to the
 * hub tile. setTileSize applies the shared size handling before it switches between the two
 * visuals.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ElleVan;

namespace WinPhone8.AppTile
{
    public partial class PersonAppTile : BaseAppTile {
        /// <summary>
        /// Creates empty TileData and AppData so the fields are not null. No size or look is
        /// applied.
        /// </summary>
        public PersonAppTile() {
            InitializeComponent();
            tileData = new Data.TileData();
            tileData.appData = new Data.AppData(); 
        }

        /// <summary>
        /// Keeps the given TileData by reference and applies only its size. No look is set here.
        /// </summary>
        public PersonAppTile(Data.TileData tileData) {
            InitializeComponent();
            this.tileData = tileData; 
            setTileSize(tileData.size);
        }
        
        protected override void onTap(System.Object sender, System.Windows.Input.GestureEventArgs e) {
            generic_onTap(e, this);
        }
        
        protected override void onHold(System.Object sender, System.Windows.Input.GestureEventArgs e) {
            generic_onHold(e, this); 
        }
        
        protected override void onManipulationStarted(System.Object sender, ManipulationStartedEventArgs e) {
            generic_onManipulationStarted(sender, e);
        }
        
        protected override void onDragStarted(System.Object sender, Microsoft.Phone.Controls.GestureEventArgs e) {
            generic_onDragStarted(sender, e, this, background);
        }
        
        protected override void onDragDelta(System.Object sender, DragDeltaGestureEventArgs e) {
            generic_onDragDelta(sender, e, this, background);
        }
        
        protected override void onDragCompleted(System.Object sender, Microsoft.Phone.Controls.GestureEventArgs e) {
            generic_onDragCompleted(sender, e, this, background);
        }
        
        protected override void onTap_Unpin(System.Object sender, System.Windows.Input.GestureEventArgs e) {
            generic_onTap_Unpin(e, this);
        }

        protected override void onTap_Resize(System.Object sender, System.Windows.Input.GestureEventArgs e) {
            generic_onTap_Resize(e, this);
        }
    
        /// <summary>
        /// Ignores the app data and always opens ShareStatusTask for posting a status.
        /// </summary>
        public override void openApp() {
            ShareStatusTask shareStatusTask = new ShareStatusTask();
            shareStatusTask.Show();
        }
        
        public override int getTileSize() {
            return generic_getTileSize(tileData);
        }
        
        public override void setTileSize(int tileSize) {
            generic_setTileSize(tileSize, tileData, this, tileTitle);
            // Only SMALL_TILE uses the still image. Medium, large and any other value show the hub
            // tile.
            if (tileSize == Data.TileData.SMALL_TILE) {
                UiUtil.setVisible(smallImg, true);
                UiUtil.setVisible(hubTile, false);
            } else {
                UiUtil.setVisible(smallImg, false);
                UiUtil.setVisible(hubTile, true); 
            } 
        }
        
        public override void setNormalLook() {
            generic_setNormalLook(this, unpinBtn);      
        }
        
        public override void setReorderUnfocusedLook() {
            generic_setReorderUnfocusedLook(this, unpinBtn);   
        }
        
        public override void setReorderFocusedLook() {
            generic_setReorderFocusedLook(this, unpinBtn); 
        }
        
        public override void setReorderingLook() {
            generic_setReorderingLook(this, unpinBtn);   
        }
        
        /// <summary>
        /// Colours the hub tile itself rather than a background element. The small image does not
        /// take the accent.
        /// </summary>
        public override void setAccentColourBrush(SolidColorBrush brush) {
            hubTile.Background = brush; 
        }
        
        protected override void stopAnimateShake() {
            generic_stopAnimateShake(this, LayoutRoot);
        }

        protected override void animateShake() {
            generic_animateShake(this, LayoutRoot);
        }
        
        protected override void showResizeBtn(bool show) {
            generic_showResizeBtn(show, resizeBtn, tileData);     
        }
         
        public override void toggleSize() {
            generic_toggleSize(tileData, this, resizeBtn);    
        }
    }
}
