// Stand-in for the camera barcode scanner (ZXing.Net.Mobile): Scan waits for the code the person shows the camera
// through the device shell (`scan CODE`, or `scan cancel` for none).
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZXing
{
	public enum BarcodeFormat { AZTEC, CODABAR, CODE_39, CODE_93, CODE_128, DATA_MATRIX, EAN_8, EAN_13, ITF, MAXICODE, PDF_417, QR_CODE, RSS_14, RSS_EXPANDED, UPC_A, UPC_E }

	public class Result
	{
		public Result(string text, BarcodeFormat format) { Text = text; BarcodeFormat = format; }
		public string Text { get; }
		public BarcodeFormat BarcodeFormat { get; }
	}
}

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		public List<BarcodeFormat> PossibleFormats { get; set; }
	}

	public class MobileBarcodeScanner
	{
		public MobileBarcodeScanner(Android.Content.Context context) { }
		public string TopText { get; set; }
		public string BottomText { get; set; }

		public async Task<Result> Scan(MobileBarcodeScanningOptions options)
		{
			var code = await AndroidDevice.Device.Current.OpenScanner(TopText);
			if (code == null) return null;
			var formats = options?.PossibleFormats;
			var format = formats == null || formats.Count == 0 || formats.Contains(BarcodeFormat.CODE_128) ? BarcodeFormat.CODE_128 : formats[0];
			return new Result(code, format);
		}
	}

	public class Resource
	{
		public class Id { public static int contentFrame; }
		public class Layout { public static int zxingscanneractivitylayout, zxingscannerfragmentlayout; }
	}
}
