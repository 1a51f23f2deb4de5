namespace Call911.Managers
{
    using Call911.GameLogic;
    using LocalizationEditor;
    using UnityEngine.UI;

    /// <summary>
    /// Where the report is: while a call is being located, the progress of the phone location and
    /// a rough position; then the address and its coordinates.
    /// </summary>
    public class AddressPanel : DetailsPanel
    {
        public Slider slider;
        public Text lonlat;
        public Text address;

        public void setLocalizer()
        {
            slider.gameObject.SetActive(true);
            slider.value = 0;
            address.text = LEManager.Get("reportWindow.localizing");
        }

        public void setAddress(ReportInstance report)
        {
            slider.gameObject.SetActive(false);
            address.text = report.address;
            lonlat.text = "lat: " + report.lat.ToString("F6") + " lon: " + report.lon.ToString("F6");
        }
    }
}
