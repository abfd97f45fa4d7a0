using System;

namespace GoogleMobileAds.Api
{
    // The event arguments passed when an ad failed to load.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        // Constructs a Google Mobile Ads AdFailedToLoadEventArgs.
        public AdFailedToLoadEventArgs()
        {
        }

        // Gets the error message explaining why the ad failed to load.
        public string Message { get; set; }
    }
}
