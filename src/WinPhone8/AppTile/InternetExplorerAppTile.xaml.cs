/*
 * Home-screen tile whose every gesture, look, size and animation override forwards to the matching
 * generic_ helper of BaseAppTile, passing this tile and its own XAML elements. Its only behaviour
 * of its own is openApp, which opens a fixed store page in the system browser and ignores
 * tileData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

namespace WinPhone8.AppTile {
public partial class InternetExplorerAppTile : BaseAppTile {

    /// <summary>
    /// Leaves tileData with an empty AppData so the forwarding members never see it null; title,
    /// image and size are not set here.
    /// </summary>
    public InternetExplorerAppTile() {
        InitializeComponent();
        tileData = new WinPhone8.Data.TileData{
            appData=new WinPhone8.Data.AppData()
        };
    }
    public InternetExplorerAppTile(WinPhone8.Data.TileData tileData) {
        InitializeComponent();
        this.tileData = tileData;
        tileTitle.Text = tileData.appData.title;
        // imgFilename must not be null. Images saved by a marketplace install live under
        // Common.APP_FOLDER in isolated storage, so that prefix picks loadFromIso; other paths
        // load from the package.
        if (tileData.appData.imgFilename.StartsWith(Common.APP_FOLDER)) {
            tileImg.Source = ElleVan.ImageIoUtil.loadFromIso(tileData.appData.imgFilename);
        } else {
            tileImg.Source = ElleVan.ImageIoUtil.loadFromContent(tileData.appData.imgFilename);
        }
        // Applies tileData.size through the base helper once the title and image are set.
        setTileSize(tileData.size);
    }

    protected override void onTap(object sender, System.Windows.Input.GestureEventArgs e) {
        generic_onTap(e, this);
    }
    protected override void onHold(object sender, System.Windows.Input.GestureEventArgs e) {
        generic_onHold(e, this);
    }
    protected override void onManipulationStarted(object sender, ManipulationStartedEventArgs e) { 
        generic_onManipulationStarted(sender, e);
    }
    /// <summary>
    /// The three drag handlers give the base helpers both the sender and this tile's background
    /// element.
    /// </summary>
    protected override void onDragStarted(object sender, Microsoft.Phone.Controls.GestureEventArgs e) {
        generic_onDragStarted(sender, e, this, background);
    }
    protected override void onDragDelta(object sender, DragDeltaGestureEventArgs e) {
        generic_onDragDelta(sender, e, this, background);
    }
    protected override void onDragCompleted(object sender, Microsoft.Phone.Controls.GestureEventArgs e) {
        generic_onDragCompleted(sender, e, this, background);
    }

    protected override void onTap_Unpin(object sender, System.Windows.Input.GestureEventArgs e) {
        generic_onTap_Unpin(e, this);
    }
    protected override void onTap_Resize(object sender, System.Windows.Input.GestureEventArgs e) {
        generic_onTap_Resize(e, this);
    }
	/// <summary>
	/// Opens a fixed publisher page in the system web browser via WebBrowserTask; tileData.appData
	/// is not consulted.
	/// </summary>
	public override void openApp() {
        WebBrowserTask task = new WebBrowserTask { 
            Uri = new Uri("http://www.windowsphone.com/en-SG/publishers/ExamplePublisher?appid=00000000-0000-0000-0000-000000000000&name=ExamplePublisher") 
        };

        task.Show();
    }

    public override int getTileSize() {
        return generic_getTileSize(tileData);
    }
    public override void setTileSize(int tileSize) {
        generic_setTileSize(tileSize, tileData, this, tileTitle);
    }

    /// <summary>
    /// The four look setters pass only this tile and its unpinBtn to the base helpers.
    /// </summary>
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
    public override void setAccentColourBrush(SolidColorBrush brush) {
        generic_setAccentColourBrush(brush, background);
    }
    protected override void stopAnimateShake() {
        generic_stopAnimateShake(this, LayoutRoot);
    }	
    /// <summary>
    /// Shake start and stop both act on LayoutRoot.
    /// </summary>
    protected override void animateShake() {
        generic_animateShake(this, LayoutRoot);
    }	
    protected override void showResizeBtn(bool show) { 
        generic_showResizeBtn(show, resizeBtn, tileData);
    }
    /// <summary>
    /// Gets the same tileData and resizeBtn that showResizeBtn uses.
    /// </summary>
    public override void toggleSize() {
        generic_toggleSize(tileData, this, resizeBtn);
    }
}
}
