/*
 * Marketplace tile. It takes its title and picture from AppData when it is built from saved
 * TileData, hands every gesture, look and resize action to the BaseAppTile generic_ helpers, and
 * opens the marketplace page when launched. No size-specific layout lives here, and
 * supportLargeTile is never set.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using ElleVan;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinPhone8.Data;

namespace WinPhone8.AppTile
{
    public partial class MktplaceAppTile : BaseAppTile
    {
        /// <summary>
        /// The parameterless form sets neither title nor image, so the tile shows whatever the XAML
        /// declares.
        /// </summary>
        public MktplaceAppTile()
        {
            InitializeComponent();
            this.tileData = new TileData() { appData = new AppData() };
        }

        public MktplaceAppTile(TileData tileData)
        {
            // InitializeComponent must run before tileTitle and tileImg are used, since both are
            // null until the XAML loads.
            InitializeComponent();
            this.tileData = tileData;
            this.tileTitle.Text = tileData.appData.title;
            // imgFilename is read from the app's content files, never from isolated storage.
            this.tileImg.Source = ImageIoUtil.loadFromContent(tileData.appData.imgFilename);
            // The stored size is applied last, after the title and image are in place.
            setTileSize(tileData.size);
        }

        protected override void onTap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            generic_onTap(e, this);
        }

        protected override void onHold(object sender, System.Windows.Input.GestureEventArgs e)
        {
            generic_onHold(e, this);
        }

        protected override void onManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            generic_onManipulationStarted(sender, e);
        }

        protected override void onDragStarted(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            generic_onDragStarted(sender, e, this, background);
        }

        protected override void onDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            generic_onDragDelta(sender, e, this, background);
        }

        protected override void onDragCompleted(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            generic_onDragCompleted(sender, e, this, background);
        }

        protected override void onTap_Unpin(object sender, System.Windows.Input.GestureEventArgs e)
        {
            generic_onTap_Unpin(e, this);
        }

        protected override void onTap_Resize(object sender, System.Windows.Input.GestureEventArgs e)
        {
            generic_onTap_Resize(e, this);
        }

        public override void openApp()
        {
            // Launching moves to another page of this app rather than starting a system task.
            NavigationUtil.goTo("/MarketplaceApp.xaml");
        }

        public override int getTileSize()
        {
            return generic_getTileSize(tileData);
        }

        public override void setTileSize(int tileSize)
        {
            // Only the shared helper runs, so there is no panel switching for this tile.
            generic_setTileSize(tileSize, tileData, this, tileTitle);
        }

        public override void setNormalLook()
        {
            generic_setNormalLook(this, unpinBtn);
        }

        public override void setReorderUnfocusedLook()
        {
            generic_setReorderUnfocusedLook(this, unpinBtn);
        }

        public override void setReorderFocusedLook()
        {
            generic_setReorderFocusedLook(this, unpinBtn);
        }

        public override void setReorderingLook()
        {
            generic_setReorderingLook(this, unpinBtn);
        }

        public override void setAccentColourBrush(System.Windows.Media.SolidColorBrush brush)
        {
            generic_setAccentColourBrush(brush, background);
        }

        protected override void stopAnimateShake()
        {
            generic_stopAnimateShake(this, LayoutRoot);
        }

        protected override void animateShake()
        {
            // The shake animation is applied to LayoutRoot, so the whole tile moves, buttons
            // included.
            generic_animateShake(this, LayoutRoot);
        }

        protected override void showResizeBtn(bool show)
        {
            // tileData goes with the button, so whether it is shown can depend on this tile's data
            // as well as on show.
            generic_showResizeBtn(show, resizeBtn, tileData);
        }

        public override void toggleSize()
        {
            generic_toggleSize(tileData, this, resizeBtn);
        }
    }
}
