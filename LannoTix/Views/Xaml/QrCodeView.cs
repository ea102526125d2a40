/*
 * Encodes the web service base address as a QR code at error-correction level Q with QRCoder, and
 * shows the image with the address written below it.
 */
using System.IO;
using LannoTix.DataAccessLayer;
using QRCoder;
using Xamarin.Forms;

namespace LannoTix.Views.Xaml
{
    /// <summary>
    /// The QR code of the account's server address, to open the account from another device.
    /// </summary>
    public class QrCodeView : ContentPage
    {
        public QrCodeView()
        {
            Title = "QR Codes";
            var address = WebServiceBase.BaseAddress.ToString();
            // GetGraphic(10) draws each module 10 pixels square. The PNG bytes are kept so that
            // the image source's factory can open a new stream over them whenever it asks.
            var png = new PngByteQRCode(new QRCodeGenerator().CreateQrCode(address, QRCodeGenerator.ECCLevel.Q)).GetGraphic(10);
            Content = new StackLayout
            {
                Padding = 20,
                Children =
                {
                    new Label { Text = "Scannez ce code pour ouvrir votre compte sur un autre appareil.", HorizontalTextAlignment = TextAlignment.Center },
                    new Image { Source = ImageSource.FromStream(() => new MemoryStream(png)), HeightRequest = 250 },
                    new Label { Text = address, HorizontalTextAlignment = TextAlignment.Center }
                }
            };
        }
    }
}
