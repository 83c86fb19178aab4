/*
 * Constructing the bootstrap creates a BarCodeService and discards it immediately.
 */
using Acr.XamForms.BarCodeScanner;
using Xamarin.Forms;

namespace TelneRix
{
    public class BarCodeServiceBootstrap
    {
        public BarCodeServiceBootstrap()
        {
            new BarCodeService();

        }
    }
}
