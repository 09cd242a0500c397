using System;
using System.Drawing.Imaging;
using System.IO;
using BarcodeLib;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Util
{
    /// <summary>
    /// The barcode printed on an order: the creation date (yyMMdd) followed by the order id padded to
    /// qrlong digits, drawn as CODE93 and answered as a Base64 PNG for an img tag's data URL.
    /// </summary>
    public class BarcodeOrder
    {
        public string GetBarcodeBase64(int qrlong, DateTime? date, int id)
        {
            var code = (date ?? DateTime.Now).ToString("yyMMdd") + id.ToString().PadLeft(qrlong, '0');
            var barcode = new Barcode { Height = 120, Width = 320, IncludeLabel = true };
            using (var image = barcode.Encode(TYPE.CODE93, code))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
