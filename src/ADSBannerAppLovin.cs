/// <summary>
/// On Awake, becomes the static Instance and marks its ad type as AppLovin.
/// </summary>
public class ADSBannerAppLovin : BaseBanner
{
    public static ADSBannerAppLovin Instance;

    private void Awake()
    {
        Instance = this;
        AdsType = ADSType.AppLovin;
    }
}
