// Plain stand-in for the ConsoliAds ad service: shows no ads, only records that the banner was hidden.
public class ConsoliAds
{
    static ConsoliAds instance;
    public static ConsoliAds Instance { get { return instance ?? (instance = new ConsoliAds()); } }

    public bool bannerShown = true;
    public bool hideAds;

    public void HideBanner() { bannerShown = false; }
}
