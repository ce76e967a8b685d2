// Stand-in for the Google Mobile Ads SDK: only the types that the interfaces in src/GoogleMobileAds
// name.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }
}
