// Stand-in for ZXing.Net.Mobile.Forms (ZXingScannerView), which cannot be had here. The scanner is
// the device camera: a frame it is shown (ShowFrame, BGRA pixels) is decoded with ZXing.Net
// (served) while scanning and analysing; a result is reported through OnScanResult and
// ScanResultCommand.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
        public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public ICommand ScanResultCommand { get => (ICommand)GetValue(ScanResultCommandProperty); set => SetValue(ScanResultCommandProperty, value); }

        public event System.Action<Result> OnScanResult;

        public void ShowFrame(byte[] bgra, int width, int height)
        {
            if (!IsScanning || !IsAnalyzing) return;
            var reader = new BarcodeReaderGeneric();
            var result = reader.Decode(new RGBLuminanceSource(bgra, width, height, RGBLuminanceSource.BitmapFormat.BGRA32));
            if (result == null) return;
            OnScanResult?.Invoke(result);
            if (ScanResultCommand?.CanExecute(result) == true) ScanResultCommand.Execute(result);
        }
    }
}
