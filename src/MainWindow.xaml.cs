/*
 * Code-behind for the main window: it sets a new view model as DataContext, lets the user drag the
 * window by the grid, sizes the root grid to the primary screen once after loading, and switches
 * between that saved size and the full screen size as the window state changes. It also hooks the
 * window's message loop so that device-change notifications reach HIDService.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Interop;

namespace ValriVia
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// A factor of 1.0 leaves the screen sizes unchanged in the sizing arithmetic below.
        /// </summary>
        private const double WindowShadowPrecent = 1.0;                             //窗口阴影所占比例wid，文字计算用
        private double HeightOfAutomatic;                                           //自动模式下窗口的高度
        private double WidthOfAutomatic;                                            //自动模式下窗口的宽度

        public MainWindow()
        {
            InitializeComponent();
            // Sizing waits for Loaded, and the handler unsubscribes itself, so it runs once.
            this.Loaded += InitWindowActualHeight_OnLoaded;
            this.DataContext = new MainWindowViewModel();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The HwndSource exists only after the native window is created, which is why the hook
            // is added here and not in the constructor.
            HwndSource hWndSource = PresentationSource.FromVisual(this) as HwndSource;
            hWndSource.AddHook(new HwndSourceHook(WndProc));
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // 0x0219 is the Windows WM_DEVICECHANGE message, and its wParam event code is passed
            // on unchanged. handled is never set, so default processing of every message
            // continues.
            const int WM_DEVICE_CHANGE = 0x0219;
            if (msg == WM_DEVICE_CHANGE)
            {
                HIDService.HIDEventHandle(wParam);
            }
            return IntPtr.Zero;
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void thisWindow_StateChanged(object sender, EventArgs e)
        {
            // Minimized changes nothing, and Normal restores the size computed at load.
            if (this.WindowState == WindowState.Normal)
            {
                RootGrid.Width = WidthOfAutomatic;
                RootGrid.Height = HeightOfAutomatic;
            }
            else if (this.WindowState == WindowState.Maximized)
            {
                RootGrid.Width = SystemParameters.PrimaryScreenWidth;
                RootGrid.Height = SystemParameters.PrimaryScreenHeight;
            }

        }

        private void InitWindowActualHeight_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= InitWindowActualHeight_OnLoaded;
            InitWindowActualHeight();
        }

        /// <summary>
        /// 水平垂直的阈值内为等比例缩放，否则自适应
        /// </summary>
        private void InitWindowActualHeight()
        {
            double screenWindow_height = SystemParameters.PrimaryScreenHeight;
            double screenWindow_width = SystemParameters.PrimaryScreenWidth;
            // Each axis is handled the same way. Above the maximum, the grid clamps to it. Below
            // the minimum, the Viewbox scales uniformly instead. Otherwise the grid fills the
            // screen. Example: a 1080-high screen with a MaxHeight of 900 gives a height of 900.
            if (screenWindow_height * WindowShadowPrecent > RootGrid.MaxHeight) { RootGrid.Height = RootGrid.MaxHeight; }
            else if (screenWindow_height < RootGrid.MinHeight)
            {
                RootViewbox.Height = screenWindow_height;
                RootViewbox.Stretch = Stretch.Uniform;
            }
            else { RootGrid.Height = screenWindow_height * WindowShadowPrecent; }

            if (screenWindow_width * WindowShadowPrecent > RootGrid.MaxWidth) { RootGrid.Width = RootGrid.MaxWidth; }
            else if (screenWindow_width < RootGrid.MinWidth)
            {
                RootViewbox.Width = screenWindow_width;
                RootViewbox.Stretch = Stretch.Uniform;
            }
            else { RootGrid.Width = screenWindow_width * WindowShadowPrecent; }
            // In the Viewbox branch RootGrid's size is not assigned, so the saved value is
            // whatever it held before.
            HeightOfAutomatic = RootGrid.Height;
            WidthOfAutomatic = RootGrid.Width;
        }

    }
}
