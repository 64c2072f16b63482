/*
 * A pinned-app tile that, at medium size, flips a text container about its X axis to alternate
 * between a front text and a back text. It never offers the small size. Gesture, look and size
 * methods pass this tile's elements to the generic_ helpers of BaseAppTile. animateFlip and
 * stopAnimateFlip run the flip as a chain of storyboards, and flipStoryboard tracks the current
 * link. The normal look at medium size starts the flip, and every other look stops it with the
 * front text upright.
 */
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ElleVan;

namespace WinPhone8.AppTile {
    public partial class LumiaQuotesAppTile : BaseAppTile {
        /// <summary>
        /// The flip step that is running now. Each step overwrites it so a stop reaches whichever
        /// step is active. It is null before any flip.
        /// </summary>
        private Storyboard flipStoryboard = null;
        
        /// <summary>
        /// Gives the tile an empty TileData whose AppData already refuses the small size. No size
        /// or look is applied.
        /// </summary>
        public LumiaQuotesAppTile() {
            InitializeComponent();
            tileData = new Data.TileData();
            tileData.appData = new Data.AppData();
            tileData.appData.supportSmallTile = false;
        }

        public LumiaQuotesAppTile(Data.TileData tileData) {
            InitializeComponent();
            this.tileData = tileData;
            // This changes the AppData of the caller's TileData, which is shared and not copied.
            // It is set before setTileSize and setNormalLook run, so they already see it.
            tileData.appData.supportSmallTile = false; 
            setTileSize(tileData.size);
            setNormalLook();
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
    
        public override void openApp() {
            generic_openApp(tileData.appData);
        }
        
        public override int getTileSize() {
            return generic_getTileSize(tileData);
        }
        
        public override void setTileSize(int tileSize) {
            generic_setTileSize(tileSize, tileData, this, tileTitle);
        }
        
        /// <summary>
        /// The flip runs only for a medium tile. Other sizes get the resting front text.
        /// </summary>
        public override void setNormalLook() {
            generic_setNormalLook(this, unpinBtn);
            if (tileData.size == Data.TileData.MEDIUM_TILE) { 
                animateFlip();    
            } else {
                stopAnimateFlip(); 
            }     
        }
        
        public override void setReorderUnfocusedLook() {
            generic_setReorderUnfocusedLook(this, unpinBtn);
            stopAnimateFlip();
        }
        
        public override void setReorderFocusedLook() {
            generic_setReorderFocusedLook(this, unpinBtn);
            stopAnimateFlip();
        }
        
        public override void setReorderingLook() {
            generic_setReorderingLook(this, unpinBtn);
            stopAnimateFlip();
        }
        
        public override void setAccentColourBrush(SolidColorBrush brush) {
            generic_setAccentColourBrush(brush, background);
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
        
        protected void animateFlip() {
            // Begins from a clean state. Because the final step calls this method again, each loop
            // stops the finished chain and zeroes the angle before starting over.
            stopAnimateFlip();
            // Front text above the background and back text below it, so only the front is
            // visible.
            UiUtil.setZIndex(tileFrontText, 2);
            UiUtil.setZIndex(background, 1);
            UiUtil.setZIndex(tileBackText, 0);
            TransformUtil.setRotateX(textContainer, 0);
            int durationDelta = 200; 
            // Steps hand each other on as callbacks. The first step holds 0 and the fourth holds
            // 180, each for 4000 plus MathUtil.randomInt(0, 2000), so the pauses vary between
            // cycles. Each quarter turn in between takes 200.
            flipStoryboard = AnimationUtil.rotateX(textContainer, 0, 4000 + MathUtil.randomInt(0, 2000), delegate() {
                flipStoryboard = AnimationUtil.rotateX(textContainer, 90, durationDelta, delegate() {
                    // The swap happens at 90 degrees, while the container is edge-on, so the back
                    // text rises above the background without a visible jump.
                    UiUtil.setZIndex(tileFrontText, 0);
                    UiUtil.setZIndex(background, 1);
                    UiUtil.setZIndex(tileBackText, 2);
                    flipStoryboard = AnimationUtil.rotateX(textContainer, 180, durationDelta, delegate() {
                        flipStoryboard = AnimationUtil.rotateX(textContainer, 180, 4000 + MathUtil.randomInt(0, 2000), delegate() {
                            flipStoryboard = AnimationUtil.rotateX(textContainer, 270, durationDelta, delegate() {
                                // At 270 degrees the front text goes back on top. The chain then
                                // turns to 360 and calls animateFlip, which resets to 0.
                                UiUtil.setZIndex(tileFrontText, 2);
                                UiUtil.setZIndex(background, 1);
                                UiUtil.setZIndex(tileBackText, 0);
                                flipStoryboard = AnimationUtil.rotateX(textContainer, 360, durationDelta, animateFlip);
                            });
                        });  
                    });  
                });   
            });   
        }
        
        /// <summary>
        /// Stops the current step and returns the texts and the angle to rest. It is also the first
        /// step of animateFlip.
        /// </summary>
        protected void stopAnimateFlip() {
            if (flipStoryboard != null) {
                flipStoryboard.Stop();
            }
            UiUtil.setZIndex(tileFrontText, 2);
            UiUtil.setZIndex(background, 1);
            UiUtil.setZIndex(tileBackText, 0);
            TransformUtil.setRotateX(textContainer, 0); 
        }
    }
}
