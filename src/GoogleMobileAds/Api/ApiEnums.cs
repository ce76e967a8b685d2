/*
 * A three-value Gender enum, and a NativeAdType whose only member is CustomTemplate.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum NativeAdType
    {
        CustomTemplate
    }
}
