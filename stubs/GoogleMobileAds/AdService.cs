// Stand-in for the Google Mobile Ads service (GoogleMobileAds.Api): no ad is filled until a test or the host's `ad fill` sets Fill.
using System;

namespace GoogleMobileAds.Api
{
    // Stand-in only, not SDK API: tests or the host's `ad fill` set Fill = true to make later ad requests load.
    public static class AdService
    {
        public static bool Fill;

        internal static bool Load(object sender, EventHandler<EventArgs> onLoaded, EventHandler<AdFailedToLoadEventArgs> onFailed)
        {
            if (Fill)
            {
                onLoaded?.Invoke(sender, EventArgs.Empty);
                return true;
            }
            onFailed?.Invoke(sender, new AdFailedToLoadEventArgs { Message = "no fill" });
            return false;
        }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
        }
    }

    public enum AdPosition
    {
        Top,
    }

    public class Reward : EventArgs
    {
    }
}
