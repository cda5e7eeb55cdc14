// Stand-in for Google Mobile Ads' GoogleMobileAds.Api basics (outside code, not available here): MobileAds, AdRequest, AdSize, AdPosition, event args.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static string AppId { get; private set; }

        /// <summary>
        /// Only records the app id; the SDK starts up and contacts its servers here.
        /// </summary>
        public static void Initialize(string appId)
        {
            AppId = appId;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public class AdSize
    {
        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdRequest
    {
        private AdRequest(Builder builder)
        {
            TestDevices = new List<string>(builder.testDevices);
            Extras = new Dictionary<string, string>(builder.extras);
        }

        public List<string> TestDevices { get; private set; }
        public Dictionary<string, string> Extras { get; private set; }

        public class Builder
        {
            internal readonly List<string> testDevices = new List<string>();
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();

            /// <summary>
            /// Test devices and extras are only copied into the built request; no ad loader in
            /// these stubs reads them.
            /// </summary>
            public Builder AddTestDevice(string deviceId)
            {
                testDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(this);
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
