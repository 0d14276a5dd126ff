// Stand-in for ZXing.Net.Mobile.Forms' camera scanner view, which no registry here serves. There
// is no camera: a scan is handed in as text (Scan), which sets Result and runs ScanResultCommand,
// as the real view does when the camera reads a code. Only the members ObroTra uses.
using System.Windows.Input;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);

        public static readonly BindableProperty ScanResultCommandProperty =
            BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        public Result Result
        {
            get { return (Result)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        public bool IsScanning
        {
            get { return (bool)GetValue(IsScanningProperty); }
            set { SetValue(IsScanningProperty, value); }
        }

        public bool IsAnalyzing
        {
            get { return (bool)GetValue(IsAnalyzingProperty); }
            set { SetValue(IsAnalyzingProperty, value); }
        }

        public ICommand ScanResultCommand
        {
            get { return (ICommand)GetValue(ScanResultCommandProperty); }
            set { SetValue(ScanResultCommandProperty, value); }
        }

        /// <summary>
        /// A code read while scanning and analysing: sets Result, then runs the command with it.
        /// </summary>
        public void Scan(string text)
        {
            if (!IsScanning || !IsAnalyzing)
            {
                return;
            }
            Result = new Result(text, null, null, BarcodeFormat.All_1D);
            if (ScanResultCommand != null && ScanResultCommand.CanExecute(Result))
            {
                ScanResultCommand.Execute(Result);
            }
        }
    }
}
